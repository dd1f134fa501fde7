using System;

public static class MgCommonUtils
{
    /// <summary>A version of four parts from a dotted string; missing or unreadable parts are 0.</summary>
    public static Version GetAppVersion(string version)
    {
        var parts = new int[4];
        var items = (version ?? string.Empty).Split('.');
        for (int i = 0; i < parts.Length && i < items.Length; i++)
        {
            int.TryParse(items[i], out parts[i]);
        }
        return new Version(parts[0], parts[1], parts[2], parts[3]);
    }

    /// <summary>The store's version code: 1.2.3.4 gives 1020304.</summary>
    public static int GetAppBundleCode(Version version)
    {
        return version.Major * 1000000 + version.Minor * 10000 + version.Build * 100 + version.Revision;
    }

    /// <summary>Asset bundles change with the major and minor version only: 1.2.3.4 gives 102.</summary>
    public static int GetAssetBundleCode(Version version)
    {
        return version.Major * 100 + version.Minor;
    }

    /// <summary>The active store's page of an app.</summary>
    public static string GetAppStoreUriWithoutRef(string appId)
    {
        switch (PrjSettings.instance.activePlatformSettings.appStore)
        {
            case MageAppStore.apple:
                return "itms-apps://itunes.apple.com/app/" + appId;
            case MageAppStore.amazon:
                return "amzn://apps/android?p=" + appId;
            case MageAppStore.xiaomi:
                return "mimarket://details?id=" + appId;
            default:
                return "market://details?id=" + appId;
        }
    }
}
