using System.IO;
using UnityEngine;

namespace MTK.Services.CrossPromotion
{
    public static class CrossLogger
    {
        public static void LogInfoMsg(string tag, params string[] message)
        {
            Debug.Log(tag + ": " + string.Concat(message));
        }

        public static void LogErrorMsg(string tag, params string[] message)
        {
            Debug.LogError(tag + ": " + string.Concat(message));
        }
    }

    /// <summary>The cross-promotion state fetched from the file storage: the promoted apps per language.</summary>
    public static class CrossPromoState
    {
        public const string fileName = "crosspromostate.json";

        public static string localUri
        {
            get { return Path.Combine(Application.persistentDataPath, fileName); }
        }
    }

    /// <summary>The cross-promotion bundles cached on the device.</summary>
    public static class CrossBundleManager
    {
        private const string logTag = "CrossBundleManager";

        public static string cacheFolder
        {
            get { return Path.Combine(Application.persistentDataPath, "crossbundles"); }
        }

        public static void DeleteCachedBundles()
        {
            if (Directory.Exists(cacheFolder))
            {
                Directory.Delete(cacheFolder, true);
                CrossLogger.LogInfoMsg(logTag, "Deleted cached bundles at ", cacheFolder, ".");
            }
            else
            {
                CrossLogger.LogInfoMsg(logTag, "No cached bundles at ", cacheFolder, ".");
            }
        }
    }
}

namespace MTK.Services.DynamicLinks
{
    /// <summary>The app identifiers state fetched from the file storage.</summary>
    public static class AppsIdentifiersState
    {
        public static string localUri
        {
            get { return Path.Combine(Application.persistentDataPath, "appsidentifiersstate.json"); }
        }
    }
}
