/*
 * Small static helpers: coroutines that wait a time or a number of frames before calling back, a
 * UI click sound loaded from Resources by the path in the settings, and device queries passed on
 * to the Android platform layer.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MgCoroutineHelper
{
    /// <summary>
    /// The wait goes through WaitForSeconds, so it counts scaled game time, and nothing runs unless
    /// the coroutine is started with StartCoroutine.
    /// </summary>
    public static IEnumerator WaitThenCallback(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }

    /// <summary>
    /// With 3 the callback runs on the fourth step, after three frames; 0 or less calls back on the
    /// first step.
    /// </summary>
    public static IEnumerator WaitThenCallback(int frames, Action callback)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        callback();
    }
}

public static class MgAudioHelper
{
    /// <summary>Plays the UI click sound named in the settings.</summary>
    public static void Click()
    {
        // A missing clip plays nothing and raises no error.
        var clip = Resources.Load<AudioClip>(AppSettings.instance.ui.uriClick);
        if (clip != null)
        {
            // PlayClipAtPoint creates a temporary source at the world origin.
            AudioSource.PlayClipAtPoint(clip, Vector3.zero);
        }
    }
}

/// <summary>The device's answers, through the platform layer.</summary>
public static class SysUtilsProxy
{
    public static bool isTV
    {
        get { return AndroidDevice.isTV; }
    }

    public static int apiLevel
    {
        get { return AndroidDevice.apiLevel; }
    }

    public static bool AppIsInstalled(string appId)
    {
        return AndroidDevice.IsInstalled(appId);
    }

    public static bool OpenApp(string appId)
    {
        return AndroidDevice.OpenApp(appId);
    }
}
