/*
 * A ScriptableObject of project settings, loaded from Resources under Settings/PrjSettings through
 * a lazy static instance; an empty instance is used when loading throws. It holds the brand and a
 * dictionary of per-platform settings, and activePlatformSettings picks the entry for the platform
 * that MgUnityHelper reports. Each PrjPlatformSettings holds package and debug flags, each stored
 * in a hidden serialized field and shown through a property, plus inspector buttons that delete
 * cached cross-promotion files and bundles.
 */
using System;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class PrjSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer>
{
    private const string assetName = "PrjSettings";
    private const string subPath = "Settings/";

    private static PrjSettings _instance;
    public static PrjSettings instance {
        get {
            // The first read loads the asset. If loading throws, a new empty instance is cached
            // instead, so later reads do not retry. A null result is not cached, so the next read
            // tries the load again.
            try {
                if (_instance == null) {
                    _instance = MgUnityHelper.CreateFromResources<PrjSettings>(subPath, assetName);
                }
            }
            catch {
                _instance = ScriptableObject.CreateInstance<PrjSettings>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Joins assetName, the current platform and the active store's string form with underscores,
    /// as in Name_&lt;platform&gt;_&lt;store&gt;; reading instance loads the settings asset if
    /// needed.
    /// </summary>
    public static string GetAssetNameToActivePlatform (string assetName) {
        var appStore = instance.activePlatformSettings.appStore;
        return assetName + "_" + MgUnityHelper.platform.ConvertToString () + "_" + appStore.ConvertToString ();
    }

    /// <summary>
    /// The field is saved but hidden in the inspector, where the brand property shows it; the same
    /// field-plus-property pattern repeats for the settings below.
    /// </summary>
    [InspectorHidePrimary]
    [InspectorOrder (1)]
    [SerializeField]
    MageAppBrand _brand = MageAppBrand.MAGE;
    [ShowInInspector]
    [InspectorOrder (1.1)]
    public MageAppBrand brand {
        get { return _brand; }
        private set { _brand = value; }
    }

    /// <summary>
    /// Per-platform settings keyed by MageAppPlatform; activePlatformSettings reads and writes the
    /// entry for the current platform.
    /// </summary>
    [InspectorHidePrimary]
    [InspectorOrder (2)]
    [SerializeField]
    Dictionary<MageAppPlatform, PrjPlatformSettings> _platformSettings;

    /// <summary>
    /// Computed on each read and marked NotSerialized, so it is only shown in the inspector and
    /// never saved.
    /// </summary>
    [ShowInInspector]
    [InspectorOrder (1.2)]
    [NotSerialized]
    public MageAppPlatform activeRuntimePlatform {
        get { return MgUnityHelper.platform; }
    }
    
    [SerializeField]
    [InspectorMargin (16)]
    [InspectorHidePrimary]
    [InspectorOrder (0.05)]
    PrjPlatformSettings _defaultSettings = new PrjPlatformSettings();

    [ShowInInspector]
    [InspectorOrder (2.1)]
    [InspectorHeader ("Platform dependency settings")]
    [InspectorDivider]
    [InspectorMargin (16)]
    public PrjPlatformSettings activePlatformSettings {
        get {
            var platform = MgUnityHelper.platform;
            // Uses the Dictionary indexer, so a platform with no entry throws KeyNotFoundException
            // rather than returning null.
            return _platformSettings [platform];
        }
        // The private setter stores the value through SafeSet under the current platform key.
        private set {
            var platform = MgUnityHelper.platform;
            _platformSettings.SafeSet (platform, value);
        }
    }

    /// <summary>
    /// A serializable settings block for one platform. InspectorOrder groups the members: 1 for the
    /// store, 3.x for package flags, 6.x for third-party flags and 20.x for debug tools.
    /// </summary>
    [Serializable]
    public class PrjPlatformSettings
    {   
        [InspectorOrder(1)]
        [InspectorHidePrimary]
        [SerializeField]
        MageAppStore _appStore = MageAppStore.std;
        
        /// <summary>
        /// The store for this platform; GetAssetNameToActivePlatform puts its string form into
        /// asset names.
        /// </summary>
        [ShowInInspector]
        [InspectorOrder(1.1)]
        public MageAppStore appStore {
            get {
                return _appStore;
            }
            set {
                _appStore = value;
            }
        }

        [InspectorHeader ("Mage packages")]
        [InspectorHidePrimary]
        [InspectorMargin (8)]
        [InspectorOrder (3.1)]
        [SerializeField]
        bool _usingPush;
        /// <summary>
        /// These setters are private, so other code can only read usingPush; of the flags, only
        /// usingFBA, usingFBDL and usingYAM have public setters.
        /// </summary>
        [ShowInInspector]
        [InspectorOrder (3.11)]
        public bool usingPush {
            get { return _usingPush; }
            private set { _usingPush = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (3.2)]
        [SerializeField]
        bool _usingAds;
        [ShowInInspector]
        [InspectorOrder (3.21)]
        [InspectorTooltip ("MAGE_ADS - On/off Ads")]
        public bool usingAds {
            get { return _usingAds; }
            private set { _usingAds = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (6.1)]
        [SerializeField]
        bool _usingIAP;
        [ShowInInspector]
        [InspectorOrder (6.11)]
        [InspectorName ("using IAP")]
        [InspectorHeader ("3rd party packages")]
        [InspectorMargin (8)]
        public bool usingIAP {
            get { return _usingIAP; }
            private set { _usingIAP = value; }
        }

        /// <summary>
        /// usingPlayMaker, usingAnima2d and usingUni2d start as true in new instances; every other
        /// flag starts as false.
        /// </summary>
        [InspectorHidePrimary]
        [InspectorOrder (6.2)]
        [SerializeField]
        bool _usingPlayMaker = true;
        [ShowInInspector]
        [InspectorOrder (6.21)]
        [InspectorName ("using Play Maker")]
        public bool usingPlayMaker {
            get { return _usingPlayMaker; }
            private set { _usingPlayMaker = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (6.3)]
        [SerializeField]
        bool _usingAnima2d = true;
        [ShowInInspector]
        [InspectorOrder (6.31)]
        [InspectorName ("using Anima 2d")]
        public bool usingAnima2d {
            get { return _usingAnima2d; }
            private set { _usingAnima2d = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (6.4)]
        [SerializeField]
        bool _usingUni2d = true;
        [ShowInInspector]
        [InspectorOrder (6.41)]
        [InspectorName ("using Uni 2d")]
        public bool usingUni2d {
            get { return _usingUni2d; }
            private set { _usingUni2d = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (6.5)]
        [SerializeField]
        bool _usingGalleryScreenshot;
        [ShowInInspector]
        [InspectorOrder (6.51)]
        public bool usingGalleryScreenshot {
            get { return _usingGalleryScreenshot; }
            private set { _usingGalleryScreenshot = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (6.7)]
        [SerializeField]
        bool _usingFBA;
        [ShowInInspector]
        [InspectorOrder (6.71)]
        [InspectorName ("using FireBase Analytics")]
        public bool usingFBA {
            get { return _usingFBA; }
            set { _usingFBA = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (6.8)]
        [SerializeField]
        bool _usingFBDL;
        [ShowInInspector]
        [InspectorOrder (6.81)]
        [InspectorName ("using FireBase Dynamic Links")]
        public bool usingFBDL {
            get { return _usingFBDL; }
            set { _usingFBDL = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (6.9)]
        [SerializeField]
        bool _usingYAP;
        /// <summary>
        /// The property usingYAM reads and writes the field _usingYAP; the two names differ, so
        /// search for both when tracing this flag.
        /// </summary>
        [ShowInInspector]
        [InspectorOrder (6.91)]
        [InspectorName ("using AppMetrika")]
        public bool usingYAM {
            get { return _usingYAP; }
            set { _usingYAP = value; }
        }

        [InspectorHidePrimary]
        [InspectorHeader ("Debug settings")]
        [InspectorOrder (20.1)]
        [InspectorMargin (8)]
        [SerializeField]
        bool _mageDebug;
        /// <summary>
        /// The tooltip names MAGE_DEBUG; the IAP, push, file storage, TV and prefs debug flags
        /// below follow the same pattern, each naming its own MAGE_ symbol.
        /// </summary>
        [ShowInInspector]
        [InspectorOrder (20.11)]
        [InspectorTooltip ("MAGE_DEBUG - расширенный вывод сообщений в консоль")]
        public bool mageDebug {
            get { return _mageDebug; }
            private set { _mageDebug = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (20.2)]
        [SerializeField]
        bool _iapDebug;
        [ShowInInspector]
        [InspectorOrder (20.21)]
        [InspectorName ("IAP Debug")]
        [InspectorTooltip ("MAGE_IAP_DEBUG - тестовый режим для проверки IAP")]
        public bool iapDebug {
            get { return _iapDebug; }
            private set { _iapDebug = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (20.4)]
        [SerializeField]
        bool _pushDebug;
        [ShowInInspector]
        [InspectorOrder (20.41)]
        [InspectorTooltip ("MAGE_PUSH_DEBUG - тестовый режим для проверки push notification")]
        public bool pushDebug {
            get { return _pushDebug; }
            private set { _pushDebug = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (20.5)]
        [SerializeField]
        bool _fileStorageDebug;
        [ShowInInspector]
        [InspectorOrder (20.51)]
        [InspectorTooltip ("MAGE_FS_DEBUG - тестовый режим для проверки file starage")]
        public bool fileStorageDebug {
            get { return _fileStorageDebug; }
            private set { _fileStorageDebug = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (20.6)]
        [SerializeField]
        bool _tvDebug;
        [ShowInInspector]
        [InspectorOrder (20.61)]
        [InspectorName ("TV Debug")]
        [InspectorTooltip ("MAGE_TV_DEBUG - test mode for TV")]
        public bool tvDebug {
            get { return _tvDebug; }
            private set { _tvDebug = value; }
        }

        [InspectorHidePrimary]
        [InspectorOrder (20.72)]
        [SerializeField]
        bool _prefsDebug;
        [ShowInInspector]
        [InspectorOrder (20.73)]
        [InspectorMargin (4)]
        [InspectorName ("Prefs Debug")]
        [InspectorTooltip ("MAGE_PREFS_DEBUG - test mode for local prefs")]
        public bool prefsDebug {
            get { return _prefsDebug; }
            private set { _prefsDebug = value; }
        }

        /// <summary>
        /// A plain public field rather than a hidden field with a property; InspectorShowIf on the
        /// three buttons below refers to it, so they appear only while it is true.
        /// </summary>
        [ShowInInspector]
        [InspectorOrder (20.8)]
        [InspectorMargin (4)]
        [InspectorName ("CP Debug")]
        [InspectorTooltip ("Test tools for cross promo")]
        public bool cpDebug = false;
        /// <summary>
        /// An inspector button that removes the local app identifiers file through DeleteFile.
        /// </summary>
        [InspectorOrder (20.81)]
        [InspectorButton]
        [InspectorName ("Delete appsidentifiersstate.json")]
        [InspectorTooltip ("Удалить загруженный с сервера файл")]
        [InspectorShowIf ("cpDebug")]
        public void DeleteAppsIdentifiersState () {
            DeleteFile (MTK.Services.DynamicLinks.AppsIdentifiersState.localUri);
        }
        [InspectorOrder (20.82)]
        [InspectorButton]
        [InspectorName ("Delete crosspromostate.json")]
        [InspectorTooltip ("Удалить загруженный с сервера файл для текущего стора")]
        [InspectorShowIf ("cpDebug")]
        public void DeleteCrossPromoState () {
            DeleteFile (MTK.Services.CrossPromotion.CrossPromoState.localUri);
        }
        [InspectorOrder (20.83)]
        [InspectorButton]
        [InspectorName ("Delete cp bundles")]
        [InspectorTooltip ("Удалить загруженные с сервера бандлы для текущего стора")]
        [InspectorShowIf ("cpDebug")]
        public void DeleteCPBundles () {
            // Unlike the two file buttons, this one calls CrossBundleManager directly instead of
            // going through DeleteFile.
            MTK.Services.CrossPromotion.CrossBundleManager.DeleteCachedBundles ();
        }

        void DeleteFile (string path) {
            // Log messages are tagged with the outer class's asset name, PrjSettings.
            var logTag = assetName;
            try {
                // A missing file only logs an info message. An exception from the check or the
                // delete is caught and logged as an error with its message and path, so it does
                // not reach the caller.
                if (System.IO.File.Exists (path)) {
                    System.IO.File.Delete (path);
                    MTK.Services.CrossPromotion.CrossLogger.LogInfoMsg (logTag, "Deleted file at ", path, ".");
                }
                else {
                    MTK.Services.CrossPromotion.CrossLogger.LogInfoMsg (logTag, "No file to delete at ", path, ".");
                }
            }
            catch (Exception exception) {
                MTK.Services.CrossPromotion.CrossLogger.LogErrorMsg (logTag, "Failed to delete file:", exception.Message, ". Path = ", path, ".");
            }
        }

        /// <summary>
        /// MemberwiseClone copies each field value into a new object, so bool flags changed on the
        /// copy leave the original unchanged; a reference-typed field would be shared by both.
        /// </summary>
        public PrjPlatformSettings ShallowCopy () {
            return (PrjPlatformSettings) MemberwiseClone ();
        }
    }
}
