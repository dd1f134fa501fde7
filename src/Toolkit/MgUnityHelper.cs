/*
 * Maps the running platform to the app's platform enum and loads Resources assets that must exist.
 */
using System.IO;
using UnityEngine;

public static class MgUnityHelper
{
    public static MageAppPlatform platform
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return MageAppPlatform.android;
                case RuntimePlatform.IPhonePlayer:
                    return MageAppPlatform.ios;
                case RuntimePlatform.WebGLPlayer:
                    return MageAppPlatform.webgl;
                default:
                    // Editor, desktop and any other unlisted platform all report standalone.
                    return MageAppPlatform.standalone;
            }
        }
    }

    /// <summary>Loads subPath + name from Resources; throws when it is missing, so callers can fall back.</summary>
    public static T CreateFromResources<T>(string subPath, string name, string ext = "") where T : Object
    {
        // Resources.Load takes the path without its extension, so ext only goes into the error
        // text: subPath "ui/", name "logo" and ext ".png" load "ui/logo" and name
        // "Resources/ui/logo.png" on failure.
        var asset = Resources.Load<T>(subPath + name);
        if (asset == null)
        {
            throw new FileNotFoundException("MgUnityHelper: no " + typeof(T).Name + " at Resources/" + subPath + name + ext);
        }
        return asset;
    }
}
