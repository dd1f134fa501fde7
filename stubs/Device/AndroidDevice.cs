// Stand-in for the Android device the game runs on: its installed apps, app launches, TV mode, API level and the folder its apps share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class AndroidDevice
{
    /// <summary>Ids of the apps installed on the device: from DEVICE_INSTALLED_APPS (comma-separated); host-settable.</summary>
    public static List<string> installedApps = Split(Environment.GetEnvironmentVariable("DEVICE_INSTALLED_APPS"));

    /// <summary>Each app the game opened, in order.</summary>
    public static readonly List<string> openedApps = new List<string>();

    public static bool isTV;
    public static int apiLevel = 26;

    private static string _sharedFolder;

    /// <summary>The device-wide folder that every app of one maker can read: DEVICE_SHARED_FOLDER, else SharedStorage beside the program.</summary>
    public static string sharedFolder
    {
        get
        {
            var folder = _sharedFolder ?? Environment.GetEnvironmentVariable("DEVICE_SHARED_FOLDER") ?? Path.Combine(AppContext.BaseDirectory, "SharedStorage");
            Directory.CreateDirectory(folder);
            return folder;
        }
        set { _sharedFolder = value; }
    }

    public static bool IsInstalled(string appId)
    {
        return !string.IsNullOrEmpty(appId) && installedApps.Contains(appId);
    }

    /// <summary>Launches an installed app: recorded and printed; false when it is not installed.</summary>
    public static bool OpenApp(string appId)
    {
        if (!IsInstalled(appId))
        {
            return false;
        }
        openedApps.Add(appId);
        Console.WriteLine("[Device] open app " + appId);
        return true;
    }

    private static List<string> Split(string list)
    {
        return (list ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
    }
}
