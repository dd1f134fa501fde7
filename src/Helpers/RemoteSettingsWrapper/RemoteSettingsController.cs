/*
 * Turns remote configuration into PlayerPrefs entries for other code to read. With network access
 * the controller waits for Unity's RemoteSettings.Updated event, lays every key the server sends
 * over a fresh container of defaults, and saves the result. Offline it saves the defaults at once.
 * Saving splits the comma-separated strings into separate prefs keys, then merges the free-content
 * count into a per-language container on disk.
 */
using Telronix;
using UnityEngine;

namespace Helpers.RemoteSettingsWrapper
{
    /// <summary>
    /// These are the defaults used offline and for any key the server omits. The strings are parsed
    /// on save: rateAppChances needs two comma-separated integers, and each crossPromo entry needs
    /// a code and a value joined by an underscore.
    /// </summary>
    public class RemoteConfigContainer
    {
        public int rateThisAppMode = 1;
        public int freeContent = 4;
        public string adsHandleParam = "bubble:false,conveyer:false,hideseek:true";
        public string iapParams = "true, 1";
        public string rateAppChances = "1,1";
        public string crossPromo = "ru_10/2/4/6/8,en_10/2/4/6/8,de_10/2/4/6/8,es_10/2/4/6/8,pt_10/2/4/6/8,fr_10/2/4/6/8,it_10/2/4/6/8,tr_10/2/4/6/8,ja_10/2/4/6/8,ko_10/2/4/6/8,zh_10/2/4/6/8";
        public bool isRateAppEnabled = true;
        public bool isCrossPromoEnabled = true;
        public bool isChooseModeEnabled = true;
    }

    public class RemoteSettingsController: MonoBehaviour
    {
        /// <summary>
        /// OnDestroy checks this for null, because it stays unset when Awake takes the offline
        /// path.
        /// </summary>
        private RemoteSettings.UpdatedEventHandler _updatedEventHandler;
        private const string freeContentForEachLanguageKey = "freeContent";
        private const string crossPromoForEachLanguageKey = "crossPromo";
        private const string chancesForRateAppKey = "rateAppChances";
        private const string rateThisAppModeKey = "rateAppMode";
        private const string isRateAppEnabledKey = "isRateAppEnabled";
        private const string isCrossPromoEnabledKey = "isCrossPromoEnabled";
        private const string isChooseModeMenuEnabledKey = "isChooseModeEnabled";
        /// <summary>
        /// Its value is used both as the remote key and as the PlayerPrefs key.
        /// </summary>
        private const string iapAudioParams = "iapAudioParams";

        private void Awake()
        {
            // Reachability is checked once. A device that comes online later never subscribes and
            // keeps the defaults.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                _updatedEventHandler = GetValuesFromRemoteSettings;
                RemoteSettings.Updated += _updatedEventHandler;
            }
            else
            {
                SaveNewValuesToPrefs(new RemoteConfigContainer());
            }
        }

        private void OnDestroy()
        {
            if (_updatedEventHandler != null)
            {
                RemoteSettings.Updated -= _updatedEventHandler;
            }
        }

        private void GetValuesFromRemoteSettings()
        {
            // An update arriving while Time.frameCount is 0 or 1 is dropped and writes nothing.
            if(Time.frameCount < 2)
                return;
            // Because data starts from defaults, a key the server lacks overwrites any value saved
            // on an earlier run.
            RemoteConfigContainer data = new RemoteConfigContainer();

            if (RemoteSettings.HasKey(freeContentForEachLanguageKey))
            {
                data.freeContent = RemoteSettings.GetInt(freeContentForEachLanguageKey);
            }

            if (RemoteSettings.HasKey(crossPromoForEachLanguageKey))
            {
                data.crossPromo = RemoteSettings.GetString(crossPromoForEachLanguageKey);
            }

            if (RemoteSettings.HasKey(chancesForRateAppKey))
            {
                data.rateAppChances = RemoteSettings.GetString(chancesForRateAppKey);
            }

            if (RemoteSettings.HasKey(iapAudioParams))
            {
                data.iapParams = RemoteSettings.GetString(iapAudioParams);
            }

            if (RemoteSettings.HasKey(rateThisAppModeKey))
            {
                data.rateThisAppMode = RemoteSettings.GetInt(rateThisAppModeKey);
            }
            if (RemoteSettings.HasKey(isRateAppEnabledKey))
            {
                data.isRateAppEnabled = RemoteSettings.GetBool(isRateAppEnabledKey);
            }
            if (RemoteSettings.HasKey(isCrossPromoEnabledKey))
            {
                data.isCrossPromoEnabled = RemoteSettings.GetBool(isCrossPromoEnabledKey);
            }
            if (RemoteSettings.HasKey(isChooseModeMenuEnabledKey))
            {
                data.isChooseModeEnabled = RemoteSettings.GetBool(isChooseModeMenuEnabledKey);
            }
            // This key is built through AnalyticsKey from ads/handleShowParam rather than a
            // constant, and it is logged whether or not the server has it.
            var key = AnalyticsKey.Create(new AppAnalyticsKey("ads", "handleShowParam"));
            if (RemoteSettings.HasKey(key))
            {
                data.adsHandleParam = RemoteSettings.GetString(key);
            }
            Debug.Log(key);
            SaveNewValuesToPrefs(data);
        }

        /// <summary>
        /// Keys are written in order, and a malformed string throws partway through. For example,
        /// rateAppChances "3" has one part, so rateChances[1] throws. FreeContent, cross promo, IAP
        /// and ads keep their old values, and CheckFreeContent never runs.
        /// </summary>
        private void SaveNewValuesToPrefs(RemoteConfigContainer data)
        {
            var divider = new[]{','};
            var underscoreChar = new[] { '_' };
            PlayerPrefs.SetInt("IsRateThisAppEnabled", data.isRateAppEnabled ? 1 : 0);
            PlayerPrefs.SetInt("IsCrossEnabled", data.isCrossPromoEnabled ? 1 : 0);
            PlayerPrefs.SetInt("RateAppMode", data.rateThisAppMode);

            string[] rateChances = data.rateAppChances.Split(divider);
            PlayerPrefs.SetInt("FirstChanceToView", int.Parse(rateChances[0]));
            PlayerPrefs.SetInt("ChanceToView", int.Parse(rateChances[1]));
            PlayerPrefs.SetInt("FreeContent", data.freeContent);

            // An entry such as "ru_10/2/4/6/8" becomes key Cross_ru with value 10/2/4/6/8. Text
            // after a second underscore is dropped, and an entry with no underscore throws.
            string[] crossPromoForLanguage = data.crossPromo.Split(divider);
            for (int i = 0; i < crossPromoForLanguage.Length; i++)
            {
                var splitData = crossPromoForLanguage[i].Split(underscoreChar);
                var key = "Cross_" + splitData[0];
                PlayerPrefs.SetString(key, splitData[1]);
            }
            PlayerPrefs.SetString(iapAudioParams, data.iapParams);
            PlayerPrefs.SetString("ads.handleParams", data.adsHandleParam);
            CheckFreeContent();
        }

        /// <summary>
        /// Reads back the count just saved (4 if absent) and raises each language to at least that
        /// count, never lowering one. With en 6 and ru 3 on file and a remote 4, en stays 6 and ru
        /// becomes 4. When LoadFromFile gives null, every language starts at the remote count.
        /// </summary>
        private static void CheckFreeContent()
        {
            int dataFromRemoteSettings = PlayerPrefs.GetInt("FreeContent", 4);
            var containerForFreeContent = ContainerForFreeContent.LoadFromFile() ?? new ContainerForFreeContent()
            {
                de = dataFromRemoteSettings,
                en = dataFromRemoteSettings,
                ru = dataFromRemoteSettings,
                ja = dataFromRemoteSettings,
                fr = dataFromRemoteSettings,
                es = dataFromRemoteSettings,
                it = dataFromRemoteSettings,
                ko = dataFromRemoteSettings,
                zh = dataFromRemoteSettings,
                tr = dataFromRemoteSettings,
                pt = dataFromRemoteSettings
            };
            containerForFreeContent.de = Mathf.Max(containerForFreeContent.de, dataFromRemoteSettings);
            containerForFreeContent.en = Mathf.Max(containerForFreeContent.en, dataFromRemoteSettings);
            containerForFreeContent.ru = Mathf.Max(containerForFreeContent.ru, dataFromRemoteSettings);
            containerForFreeContent.ja = Mathf.Max(containerForFreeContent.ja, dataFromRemoteSettings);
            containerForFreeContent.fr = Mathf.Max(containerForFreeContent.fr, dataFromRemoteSettings);
            containerForFreeContent.es = Mathf.Max(containerForFreeContent.es, dataFromRemoteSettings);
            containerForFreeContent.it = Mathf.Max(containerForFreeContent.it, dataFromRemoteSettings);
            containerForFreeContent.ko = Mathf.Max(containerForFreeContent.ko, dataFromRemoteSettings);
            containerForFreeContent.zh = Mathf.Max(containerForFreeContent.zh, dataFromRemoteSettings);
            containerForFreeContent.tr = Mathf.Max(containerForFreeContent.tr, dataFromRemoteSettings);
            containerForFreeContent.pt = Mathf.Max(containerForFreeContent.pt, dataFromRemoteSettings);
            containerForFreeContent.SaveToFile();
            // The shared FreeContent pref ends as the ru count, which can exceed the remote value.
            PlayerPrefs.SetInt("FreeContent", containerForFreeContent.ru);
        }
    }
}
