using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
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
        private const string logTag = "CrossPromoState";

        public static string localUri
        {
            get { return Path.Combine(Application.persistentDataPath, fileName); }
        }

        /// <summary>
        /// Gives the promoted app ids per language: at once from the saved file, else on a later frame from the
        /// storage, saving the file; null when the storage has none.
        /// </summary>
        public static void Load(Action<Dictionary<MageAppUILang, List<string>>> onLoaded)
        {
            if (File.Exists(localUri))
            {
                onLoaded(Parse(File.ReadAllText(localUri)));
                return;
            }
            var service = AppSettings.instance.FileStorage.StorageForCrossPromo.ConvertToString();
            FileStorageServer.Request(service, "crosspromo/" + fileName, (bytes, code) =>
            {
                if (code != 200)
                {
                    CrossLogger.LogErrorMsg(logTag, "No state from ", service, ": ", code.ToString());
                    onLoaded(null);
                    return;
                }
                File.WriteAllBytes(localUri, bytes);
                onLoaded(Parse(Encoding.UTF8.GetString(bytes)));
            });
        }

        private static Dictionary<MageAppUILang, List<string>> Parse(string json)
        {
            return JsonSerializer.Deserialize<Dictionary<MageAppUILang, List<string>>>(json);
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
