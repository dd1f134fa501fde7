using System;
using System.Collections.Generic;
using FullInspector;
using MTK.FileStorage;
using UnityEngine;

using Mage.Effects;
using MTK.Services.CrossPromotion;
#if UNITY_EDITOR
using UnityEditor;
#endif

#pragma warning disable CS0618 // Тип или член устарел

public class AppSettings : BaseScriptableObject<FullInspector.FullSerializerSerializer>
{
	[InspectorHeader("Параметры Application")]
    [InspectorMargin(16)]
	[ShowInInspector]
	[InspectorCategory("App Info")]
	[InspectorOrder(1)]
    public AppInformation appInfo;

	private const string appConfigFolderPath       = "Assets/AppConfig/";
	private const string assetName                 = "AppSettings";
	private const string subPath                   = "Settings/";
	private const string bundleVersionPattern      = "^([\\d\\.]+)$";

	private static string assetNameSuffix {
		get { return PrjSettings.GetAssetNameToActivePlatform(string.Empty);      }
	}
	public  static string assetFullName {	get {return PrjSettings.GetAssetNameToActivePlatform(AppSettings.assetName); }}

	private static AppSettings _instance;
	public static AppSettings instance {
		get {
            try {
                if (_instance == null) {
                    _instance = MgUnityHelper.CreateFromResources<AppSettings>(AppSettings.subPath, AppSettings.assetFullName, ".asset");
                }
            }
            catch {
                _instance = ScriptableObject.CreateInstance<AppSettings>();
            }
			return _instance;
		}
	}

    //===========================================================================
	#region [Declaration: Common properties]
    [InspectorMargin(12)]
    [NotSerialized]
    [ShowInInspector]
    [InspectorHeader("Active Runtime Platform")]
    [InspectorCategory("Services")]
    [InspectorCategory("App Info")]
    [InspectorOrder(100)]
    [InspectorDivider]
    public MageAppPlatform activePlatform { get { return MgUnityHelper.platform; } }

    private PrjSettings.PrjPlatformSettings _prjActivePlatformSettings;

	[InspectorMargin(20)]
	[InspectorHeader("Конфигурация сцен")]
	[InspectorTooltip("Параметры конфигурации сцен")]
	[InspectorDivider]
	[InspectorCategory("Scene")]
	[InspectorOrder(50)]
	[ShowInInspector]
	public SceneSettings scene;

	[ObsoleteAttribute("use field: scene")]
	[InspectorHidePrimary]
	public SceneSettings Scene {
		get { return scene; }
	}

	[SerializeField]
	[InspectorHidePrimary]
	private Dictionary<MageAppType, PNSSettings> _pnsList;

    public PNSSettings pns{ get { return _pnsList[appInfo.activeAppType]; } }

	[InspectorCategory("Services")]
	[InspectorName("PNSList")]
	[ShowInInspector]
    [InspectorMargin(20)]
	[InspectorOrder(10)]
	[InspectorHeader("Push Notification Service")]
	public Dictionary<MageAppType, PNSSettings> pnsList {
		get { return _pnsList; }
		private set { _pnsList = value; }
	}



	[InspectorMargin(20)]
	[InspectorHeader("AppMetrika")]
	[ShowInInspector]
	[InspectorCategory("Services")]
	[InspectorOrder(30)]
	public AppMetrikaSettings appMetrikaSettings;


	[InspectorMargin(20)]
	[InspectorHeader("File storage services")]
	[ShowInInspector]
	[InspectorCategory("Services")]
	[InspectorOrder(40)]
	public FileStorageSettings FileStorage;

    [ShowInInspector]
    [InspectorMargin(20)]
	[InspectorHeader("FireBase")]
	[InspectorCategory("Services")]
	[InspectorOrder(20)]
	public FireBaseSettings fireBaseSettings;

	[InspectorMargin(20)]
	[InspectorName("IAP")]
	[ShowInInspector]
	[InspectorHeader("IAP: in-app purchases")]
	[InspectorCategory("Services")]
	[InspectorOrder(1)]
	public IAPSettings iap;

	[ObsoleteAttribute("use field: iap")]
	[InspectorHidePrimary]
    public IAPSettings IAP {
		get { return iap; }
	}

	[InspectorMargin(20)]
	[InspectorName("Promo")]
	[ShowInInspector]
	[InspectorHeader("Cross promotion")]
	[InspectorCategory("Services")]
	[InspectorOrder(50)]
	public PromoSettings promo;

	[InspectorMargin(20)]
	[InspectorName("UI")]
	[ShowInInspector]
	[InspectorHeader("Параметры UI: язык, Resources, UIView")]
	[InspectorCategory("UI")]
	[InspectorOrder(30)]
	public UISettings ui;

	[InspectorHidePrimary]
	[ObsoleteAttribute("use field: ui")]
	public UISettings UI {
		get { return ui; }
	}

	[ShowInInspector]
	[InspectorMargin(20)]
	[InspectorOrder(30.1)]
	[InspectorHeader("Параметры Effects: fading")]
	[InspectorCategory("UI")]
	public EffectSettings effect;

	[ObsoleteAttribute("use field: effect")]
	[InspectorHidePrimary]
	public EffectSettings Effect { get { return effect; } }

	#endregion
	//===========================================================================



	#region [Defining: AppInformation]
	[System.Serializable]
	public class AppInformation
	{
        [InspectorOrder(1.1)]
        [ShowInInspector]
        public string companyName {
            get { return "BrideTia Ltd."; }
        }

        [InspectorOrder(1.1)]    
        [InspectorHidePrimary]
        [SerializeField]
        private Dictionary<MageAppType, string> _productNames;
        
        [InspectorOrder(1.11)]
        [ShowInInspector]
        public string productName {
            get { return (_productNames ?? (_productNames = new Dictionary<MageAppType, string>())).SafeGet(_activeAppType, "dummy"); }
            set { (_productNames ?? (_productNames = new Dictionary<MageAppType, string>())).SafeSet(_activeAppType, value); }
        }

		[InspectorHidePrimary]
		[InspectorOrder(1.2)]
        [SerializeField]
        private MageAppType _activeAppType = MageAppType.paid;

		[ShowInInspector]
		[InspectorOrder(1.21)]
		[InspectorMargin(12)]
		public MageAppType activeAppType {
			get { return _activeAppType; }
			private set { var oldType = _activeAppType; _activeAppType = value; _activeAppTypeStr = null; }
		}

		[InspectorHidePrimary]
		[InspectorOrder(1.3)]
		[SerializeField]
		private Dictionary<MageAppType, string> _bundleVersions;

		private System.Version GetVersion(string ver) { return MgCommonUtils.GetAppVersion(ver); }
		private int GetBundleCode(System.Version version) { return MgCommonUtils.GetAppBundleCode(version); }
		
		public int assetBundleCode {
			get {
				return MgCommonUtils.GetAssetBundleCode(GetVersion((_bundleVersions ?? (_bundleVersions = new Dictionary<MageAppType, string>())).SafeGet(_activeAppType, "1.0.0.0")));
			}
		}

		[ShowInInspector]
		[InspectorOrder(1.31)]
		public string bundleVersion {
			get { return (_bundleVersions ?? (_bundleVersions = new Dictionary<MageAppType, string>())).SafeGet(_activeAppType, "1.0.0.0"); }
			private set {
                var bv = GetVersion(value);
                var vString = bv.Major + "." + bv.Minor + "." + bv.Build + "." + bv.Revision;
				(_bundleVersions ?? (_bundleVersions = new Dictionary<MageAppType, string>())).SafeSet(_activeAppType, vString);
            }
		}

		public void UpdateBuildVersion(string newVersion, bool updatePlayerSetings = true) {
			bundleVersion = newVersion;
		}


		[InspectorDivider]
		[InspectorOrder(2.11)]
		[InspectorMargin(12)]
		[ShowInInspector]
		public bool prerenderedIcon {
			get {
				return _prerenderedIcon;
			}
			private set { _prerenderedIcon = value; }
		}

		[InspectorHidePrimary]
		[InspectorOrder(2.1)]
		[SerializeField]
		private bool _prerenderedIcon = true;

		[InspectorOrder(2.3)]
		[SerializeField]
		[InspectorHidePrimary]
		private Dictionary<MageAppType, string> _shortBundleIds;

		private void __InitShortBundlesId() {
			_shortBundleIds = new Dictionary<MageAppType, string>() {
					{ MageAppType.freemium, "dummy" + MageAppType.freemium.ConvertToString() },
					{ MageAppType.paid,     "dummy" + MageAppType.paid.ConvertToString() },
					{ MageAppType.free,     "dummy" + MageAppType.free.ConvertToString() }
			};
		}

		[ShowInInspector]
		[InspectorOrder(2.31)]
		[InspectorMargin(8)]
		[InspectorDivider]
		public string shortBundleId {
			get { return _shortBundleIds[_activeAppType]; }
			private set { _shortBundleIds[_activeAppType] = value; }
		}

		
		[InspectorOrder(2.35)]
		[InspectorHidePrimary]
		[SerializeField]
		private Dictionary<MageAppType, string> _prefixBundleId;

		[ShowInInspector]
		[InspectorOrder(2.36)]
		public string prefixBundleId {
			get { return _prefixBundleId[activeAppType]; }
			private set { _prefixBundleId[activeAppType] = value; }
		}

		public string GetPrefixBundleId(MageAppType appType) { return _prefixBundleId[appType]; }
		public string GetLowerInvariantPrefixBundleId() { return _prefixBundleId[activeAppType].ToLowerInvariant(); }


		[NotSerialized]
		[InspectorHeader("Application Bundle Identifier:")]
		[InspectorTooltip("!C BundleIdentifier = prefixBundleId + shortBundleId")]
		[InspectorOrder(2.40)]
		[InspectorDivider]
		[InspectorMargin(12)]
		[InspectorIndent]
		[ShowInInspector]
		public string bundleIdentifier {
			get {
                var sbid = shortBundleId;
                sbid = !string.IsNullOrEmpty(sbid) ? prefixBundleId + "." + sbid : prefixBundleId + ".*";
				return sbid;
			}
		}

		[SerializeField]
		[InspectorOrder(2.42)]
		[InspectorHidePrimary]
		private string _appTag;

		[ShowInInspector]
		[InspectorOrder(2.425)]
	    [InspectorIndent]
	    [NotSerialized]
	    [InspectorHeader("Application tag")]
		public string appTag {
			get { return _appTag; }
			private set { _appTag = value; }
		}

        public void UpdateAppTag(string tag) {
            if (string.IsNullOrEmpty(tag) || !string.IsNullOrEmpty(_appTag)) {
                return; 
            }
            _appTag = tag;
        }

		public string GetBundleIdentifier(MageAppType appType) {
			if (_shortBundleIds == null) {return GetPrefixBundleId(appType) + ".*";}

			var sbid = _shortBundleIds.SafeGet(appType, string.Empty);
			return !string.IsNullOrEmpty(sbid) ? GetPrefixBundleId(appType) + "." + sbid : GetPrefixBundleId(appType) + ".*";
		}

		[InspectorOrder(3.1)]
		[InspectorHidePrimary]
		[SerializeField]
		private Dictionary<MageAppType, string> _appIds;

		[InspectorMargin(12)]
		[InspectorIndent]
		[InspectorHeader("Application ID:")]
		[InspectorTooltip("App ID приложения используется при поиске в AppStore, etc.")]
		[InspectorOrder(3.11)]
		[InspectorDivider]
		[ShowInInspector]
		public string appId {
			get { return bundleIdentifier; }
			private set {}
		}


		public string appUrlScheme {
			get { return appId; }
		}

		private string _activeAppTypeStr;
		public string activeAppTypeStr {
			get {
				if (_activeAppTypeStr == null) { _activeAppTypeStr = _activeAppType.ConvertToString();}
				return _activeAppTypeStr;
			}
		}

		[InspectorHidePrimary]
		[InspectorOrder(3.15)]
		[SerializeField]
		private bool _usingLiteFullModel = true;

		[InspectorName("Using Lite-Full Model")]
		[InspectorOrder(3.16)]
		[InspectorMargin(12)]
		[InspectorDivider]
		[InspectorIndent]
		[ShowInInspector]
		public bool usingLiteFullModel {
			get { return _usingLiteFullModel; }
			private set { _usingLiteFullModel = value; }
		}


		[SerializeField]
		[InspectorOrder(3.17)]
		[InspectorHidePrimary]
		private bool _trackFullVersion;
        [ShowInInspector]
        [InspectorOrder(3.18)]
		[InspectorMargin(12)]
		[InspectorIndent]
		[InspectorShowIf("usingLiteFullModel")]
        [InspectorHeader("Отслеживать наличие полной врсии на устройстве")]
        public bool trackFullVersion {
            get { return _trackFullVersion && (_usingLiteFullModel && _activeAppType != MageAppType.paid); }
            private set { _trackFullVersion = value && (_usingLiteFullModel && _activeAppType != MageAppType.paid); }
        }

		[InspectorOrder(3.2)]
		[ShowInInspector]
		[InspectorShowIf("usingLiteFullModel")]
		[InspectorMargin(12)]
		[InspectorIndent]
		[InspectorTooltip("Используется в Lite версии: GetFullVersion, etc.!")]
		[InspectorComment(CommentType.Warning, "App ID полной версии приложения!")]
		public string fullVersionAppId {
			get { return usingLiteFullModel || activeAppType != MageAppType.freemium ? GetBundleIdentifier(MageAppType.paid) : GetBundleIdentifier(MageAppType.freemium); }
			private set {}
		}
        
        [InspectorOrder(3.21)]
        [ShowInInspector]
        [InspectorShowIf("usingLiteFullModel")]
        [InspectorComment(CommentType.Warning, "App ID лайт версии приложения!")]
        [InspectorMargin(12)]
        [InspectorIndent]
        public string liteVersionAppId {
            get { return activeAppType != MageAppType.freemium ? GetBundleIdentifier(MageAppType.free) : GetBundleIdentifier(MageAppType.freemium); }
            private set { }
        }

        public string GetFullVersionUri() {
            return MgCommonUtils.GetAppStoreUriWithoutRef(GetBundleIdentifier(MageAppType.paid));
        }

        [NonSerialized]
        private string _fullVersionAppUrlScheme = string.Empty;

        [NotSerialized]
        public string fullVersionAppUrlScheme {
            get {
                if (string.IsNullOrEmpty(_fullVersionAppUrlScheme)) {
                    _fullVersionAppUrlScheme = fullVersionAppId;
                }
                return _fullVersionAppUrlScheme;
            }
        }

        public string GetFullVersionAppUrl() { return fullVersionAppUrlScheme; }

        public string fullVersionShortBundleId {
            get {
                if (_shortBundleIds == null) { __InitShortBundlesId(); }
                return _usingLiteFullModel || _activeAppType != MageAppType.freemium ? _shortBundleIds[MageAppType.paid] : _shortBundleIds[MageAppType.freemium];
            }
        }

        public string liteVersionShortBundleId {
            get {
                if (_shortBundleIds == null) { __InitShortBundlesId(); }
                return _shortBundleIds[MageAppType.free];
            }
        }

        private string GetShortBundleId(MageAppType appType) {
			if (_shortBundleIds == null) {__InitShortBundlesId();}
			return _shortBundleIds[appType];
		}

		public bool IsCurrentAppProduct(string shortBundleId) {
            if (_shortBundleIds == null) { __InitShortBundlesId(); }
            var id = _shortBundleIds[MageAppType.free];
			if (id == shortBundleId) {return true;}
			id = _shortBundleIds[MageAppType.freemium];
			if (id == shortBundleId) {return true;}
			id = _shortBundleIds[MageAppType.paid];
			if (id == shortBundleId) {return true;}
			return false;
		}


		[InspectorDivider]
		[ShowInInspector]
		[InspectorOrder(7.1)]
		[InspectorMargin(12)]
		[InspectorTooltip("Project number from the Google cloud service")]
		[InspectorShowIf("isAndroid")]
		[InspectorDisabled]
		public string googleProjectNumber {
			get { return _googleProjectNumber[_activeAppType]; }
			private set { _googleProjectNumber[_activeAppType] = value; }
		}

		[SerializeField]
		[InspectorHidePrimary]
		private Dictionary<MageAppType, string> _googleProjectNumber;

		[ShowInInspector]
		[InspectorOrder(7.2)]
		[InspectorTooltip("public key from the Android developer portal")]
		[InspectorShowIf("isAndroid")]
		[InspectorDisabled]
		public string googlePublicKey {
			get { return _googlePublicKey[_activeAppType]; }
			private set { _googlePublicKey[_activeAppType] = value; }
		}

		[InspectorHidePrimary]
		[SerializeField]
		private Dictionary<MageAppType, string> _googlePublicKey;

		[SerializeField]
		[InspectorHidePrimary]
		private Dictionary<MageAppType, bool> _splitBinary;

		[InspectorOrder(7.5)]
		[ShowInInspector]
		[InspectorShowIf("isAndroid")]
		[InspectorHeader("APK Expansion")]
		[InspectorMargin(10)]
		public bool splitBinary {
			get {
				if (_splitBinary == null) { // Set default false for all
                    _splitBinary = new Dictionary<MageAppType, bool>().DefValueForEnumKey(false);
				}

                return _splitBinary.SafeGet(_activeAppType, false);
			}
			private set {
				if (_splitBinary == null) { // Set default false for all
                    _splitBinary = new Dictionary<MageAppType, bool>().DefValueForEnumKey(false);
				}

				_splitBinary.SafeSet(_activeAppType, value);
			}
		}

		[NotSerialized]
		public bool isAndroid {
			get { return true; }
		}

	}
		#endregion



	#region [Defining: SceneSettings]
	[System.Serializable]
	public class SceneSettings
	{
        [ShowInInspector]
		public int logoIndex {
			get { return 0;}
		}

		[ShowInInspector]
		public int mainIndex {
			get { return _mainIndex; }
			set { _mainIndex = value;}
		}

		[SerializeField]
		[InspectorHidePrimary]
        private int _mainIndex = 1;
        

		[InspectorHeader("It is index for scene with banner to Push-Cross Service")]
		[InspectorMargin(16)]
		[ShowInInspector]
		public int bannerIndex {
			get { return _bannerIndex; }
			private set {}
		}

		[SerializeField]
		[InspectorHidePrimary]
		private int _bannerIndex = -1;
	}

	#endregion



	#region [Defining: OneSignal]
	[System.Serializable]
	public class PNSSettings
	{
		[InspectorHidePrimary]
		public bool enabled { get { return !SysUtilsProxy.isTV && SysUtilsProxy.apiLevel >= 16; } }

		[InspectorDisabled]
		[InspectorMargin(1)]
		public string oneSignalAppId;

		[InspectorHeader("Время ожидания Push инициализации (в сек.)")]
        [InspectorMargin(2)]
        [InspectorRange(0, 10)]
		public float timeWaitPushInit;
	}
	#endregion



	#region [Defining: AppMetrikaSettings]
	[System.Serializable]
	public class AppMetrikaSettings
	{
		[InspectorComment(CommentType.None, "Application KEY")]
		[InspectorOrder(1)]
        public string key = string.Empty;
	}
	#endregion



	#region [Defining: FileStorageSettings]
	[System.Serializable]
	public class FileStorageSettings
	{
		[ShowInInspector]
		[InspectorComment(CommentType.None, "Выбор сервиса хранения файлов по умолчанию")]
		public MageAppStorageServices defaultStorage = MageAppStorageServices.OVH;

		[InspectorComment(CommentType.None, "Выбор сервиса хранения файлов оболочки")]
        [ShowInInspector]
        public MageAppStorageServices StorageForShell = MageAppStorageServices.OVH;

		[ShowInInspector]
		[InspectorComment(CommentType.None, "Выбор сервиса хранения файлов для звуков")]
        public MageAppStorageServices StorageForAudioLoader = MageAppStorageServices.OVH;

		[ShowInInspector]
		[InspectorComment(CommentType.None, "Выбор сервиса хранения файлов для Cross promotion")]
		public MageAppStorageServices StorageForCrossPromo = MageAppStorageServices.OVH;
	}
	#endregion



	#region [Defining: FireBaseSettings]
	[System.Serializable]
	public class FireBaseSettings
	{
		[InspectorComment(CommentType.None, "Домен для DynamicLinks")]
		[InspectorOrder(1)]
        public string dynamicLinksDomain = string.Empty;


        [InspectorOrder(2)]
        [InspectorComment(CommentType.None, "ProviderToken для DynamicLinks")]
        public string ProviderToken = string.Empty;
	}
	#endregion



	#region [Defining: IAPSettings]
	[System.Serializable]
	public class IAPSettings
	{
        [InspectorOrder(1)]
		public bool enabled;

		[InspectorShowIf("enabled")]
		[InspectorName("UIView Mode")]
		[InspectorOrder(2)]
		public MageAppUIViewMode uiViewMode = MageAppUIViewMode.InAppView;

        [InspectorHideIf("enabled")]
        [InspectorOrder(2.05)]
        public MageAppUIViewMode getFullVersionViewMode = MageAppUIViewMode.BuyFullVersionView;

		[InspectorName("Broadcast PlayMaker Events")]
		[InspectorOrder(2.1)]
		public bool broadcastPMEvents = true;

	    [InspectorShowIf("enabled")]
        [InspectorOrder(3.1)]
        [ShowInInspector]
        public Dictionary<MageAppUILang, string> uriPrefabs {
	        get { return _uriPrefabs; }
	        private set { _uriPrefabs = value; }
	    }

        [InspectorHideIf("enabled")]
        [InspectorOrder(3.15)]
        [ShowInInspector]
        public Dictionary<MageAppUILang, string> getFullVersionUriPrefabs
        {
            get { return _uriGfVPrefabs; }
            private set { _uriGfVPrefabs = value; }
        }

		[InspectorHidePrimary]
		[InspectorOrder(3)]
		[SerializeField]
		private Dictionary<MageAppUILang, string> _uriPrefabs;

		[InspectorHidePrimary]
        [InspectorOrder(3.05)]
        [SerializeField]
        private Dictionary<MageAppUILang, string> _uriGfVPrefabs;


		[InspectorRange(0.2f, 2.5f)]
		[InspectorTooltip("Задержка перед закрытием UIView InApp/GetFullVersion для создания эффектов")]
		[InspectorOrder(4.1)]
		public float timeWaitBeforeClose = 0.2f;


	}
		#endregion



	#region [Defining: PromoSettings]
	[System.Serializable]
    public class PromoSettings
    {
        [System.Serializable]
        public class PromoUsageAnalyticsLog
        {
            [UnityEngine.SerializeField]
            private bool _enabled;
            
            [NotSerialized]
            public bool enabled {
                get { return AppSettings.instance.promo.logMessages && _enabled; }
            }

            [InspectorComment(CommentType.None, "Отрисовка границ иконки, и цветовая сигнализация смены ее состояния видимости.")]
            [InspectorShowIf("enabled")]
            [UnityEngine.SerializeField]
            private bool _drawIconBoundingBox;

            public bool drawIconBoundingBox
            {
                get { return enabled && _drawIconBoundingBox; }
            }

            [InspectorShowIf("enabled")]
            public Color messageColor = Color.cyan;
            
            [InspectorComment(CommentType.None, "Иконка видна пользователю.")]
            [InspectorShowIf("drawIconBoundingBox")]
            public Color iconIsVisibleColor = Color.green;
            
            [InspectorComment(CommentType.None, "Осуществляется переключение иконки между состояниями видимости.")]
            [InspectorShowIf("drawIconBoundingBox")]
            public Color iconIsChangingStateColor = Color.gray;

            [InspectorComment(CommentType.None, "Иконка не видна пользователю.")]
            [InspectorShowIf("drawIconBoundingBox")]
            public Color iconIsHiddenColor = Color.red;

            [InspectorComment(CommentType.None, "Цвет границ камеры.")]
            [InspectorShowIf("drawIconBoundingBox")]
            public Color cameraColor = Color.cyan;

            [InspectorComment(CommentType.None, "Цвет границ объектов, за которые иконка может спрятаться.")]
            [InspectorShowIf("drawIconBoundingBox")]
            public Color iconOverlappingObjectsColor = Color.magenta;
        }
        
        [System.Serializable]
        public class LogOptions
        {
            [UnityEngine.SerializeField]
            private bool _enabled;
            
            [NotSerialized]
            public bool enabled {
                get { return AppSettings.instance.promo.logMessages && _enabled; }
            }

            [InspectorShowIf("enabled")]
            public Color messageColor = Color.cyan;
        }

        [System.Serializable]
        public class PromoUsageLog
        {
            public LogOptions processing;
            public PromoUsageAnalyticsLog analytics;
        }

        [System.Serializable]
        public class ProcessingAndAnalyticsLog
        {
            public LogOptions processing;
            public LogOptions analytics;
        }

        [System.Serializable]
        public class PromoIconSettings
        {
            [InspectorComment(CommentType.None, "Автоматически запускать анимацию при создании иконки.")]
            [InspectorMargin(5)]
            [ShowInInspector]
            public bool autoRunAnimation = true;

            [InspectorComment(CommentType.None, "Создавать копии иконок во включенном состоянии.")]
            [InspectorMargin(5)] 
            [ShowInInspector]
            public bool autoEnable = true;

			[InspectorCollapsedFoldout]
	        [InspectorMargin(20)]
			[InspectorComment(CommentType.None, "Параметры эффекта нажатия на иконку.")]
			[ShowInInspector]
            public TouchEffectParameters touchEffect;

			[InspectorComment(CommentType.None, "Характер движения иконок по сцене.")]
			[InspectorMargin(5)]
			[ShowInInspector]
			public IconMovementType movementType;

			[InspectorCollapsedFoldout]
			[InspectorMargin(20)]
			[InspectorComment(CommentType.None, "Настройки анимации префаба по умолчанию.")]
            [ShowInInspector]
            public PromoPrefabAnimationSettings animation;
        }

        [System.Serializable]
        public class PromoBannerSettings
        {
        
        	[InspectorComment(CommentType.None, "Путь к баннеру по умолчанию в Resources.")]
        	[InspectorOrder(0.1)]
	        [ShowInInspector]
			public string uriDefaultBanner {
        		get{return "UI/cp_default_banner";}
        	}

			[InspectorComment(CommentType.None, "Тип баннера в системе менюшек.")]
			[InspectorMargin(10)]
			[InspectorOrder(0.3)]
			[ShowInInspector]
			public MageAppUIViewMode uiViewMode = MageAppUIViewMode.CrossPromotionView;

			[InspectorComment(CommentType.None, "Использовать стандартный UI Container для баннеров.")]
			[InspectorOrder(0.3)]
			[ShowInInspector]
			public bool useDefaultUIContainer = true;

			[InspectorComment(CommentType.None, "Применить дополнительный скейл к баннеру.")]
			[InspectorOrder(0.3)]
			[ShowInInspector]
			public Vector3 additionalScale = Vector3.one;


	        [InspectorCollapsedFoldout]
	        [ShowInInspector]
	        [InspectorMargin(20)]
	        [InspectorComment(CommentType.None, "Настройки анимации баннера.")]
	        public PromoPrefabAnimationSettings animation;

            [InspectorCollapsedFoldout]
            [InspectorMargin(20)]
            [ShowInInspector]
            [InspectorComment(CommentType.None, "Параметры эффекта нажатия на кнопку перехода.")]
            public TouchEffectParameters appLinkBtnTouchEffect;

	        [InspectorComment(CommentType.None, "Параметры эффекта нажатия на кнопку закрытия менюхи.")]
	        [InspectorMargin(20)]
	        [InspectorCollapsedFoldout]
	        [ShowInInspector]
	        public TouchEffectParameters closeBtnTouchEffect;
        }


		[InspectorCollapsedFoldout]
		[InspectorOrder(1.4)]
        [InspectorMargin(20)]
        [InspectorComment(CommentType.None, "Настройки поведения иконки по умолчанию.")]
        [ShowInInspector]
        public PromoIconSettings iconSettings;

        [InspectorOrder(1.5)]
        [InspectorMargin(20)]
        [InspectorCollapsedFoldout]
        [InspectorComment(CommentType.None, "Настройки поведения баннера.")]
        [ShowInInspector]
        public PromoBannerSettings bannerSettings;

        [InspectorMargin(5)]
        [InspectorOrder(1.51)]
        [InspectorComment(CommentType.None, "Включить отправку аналитики при работе в редакторе.")]
        [ShowInInspector]
        public bool sendAnalyticsInEditor;

		[InspectorOrder(1.6)]
        [InspectorMargin(5)]
        [InspectorComment(CommentType.None, "Вывод в консольку сообщений о процессе работы со встречкой.")]
        [ShowInInspector]
        public bool logMessages;

        [InspectorShowIf("logMessages")]
        [InspectorOrder(1.61)]
        [InspectorComment(CommentType.None, "Вывод сообщений о работе с конфигурационным файлом appsidentifiersstate.")]
        public LogOptions appIdentifiersStateLog;

        [InspectorShowIf("logMessages")]
        [InspectorOrder(1.62)]
        [InspectorComment(CommentType.None, "Вывод сообщений о работе с конфигурационным файлом crosspromostate. Processing - загрузка и использование, analytics - сообщения аналитики.")]
        public ProcessingAndAnalyticsLog crossPromoStateLog;
        
        [InspectorShowIf("logMessages")]
        [InspectorOrder(1.63)]
        [InspectorComment(CommentType.None, "Вывод сообщений о работе с иконками и баннерами. Processing - использование, analytics - сообщения аналитики.")]
        public PromoUsageLog promoUsageLog;

        [InspectorShowIf("logMessages")]
        [InspectorOrder(1.636)]
        [InspectorComment(CommentType.None, "Вывод сообщений о работе с баннером после покупки. Processing - использование, analytics - сообщения аналитики.")]
        public ProcessingAndAnalyticsLog inappBannerUsageLog;
        
        [InspectorOrder(1.64)]
        [InspectorShowIf("logMessages")]
        [InspectorComment(CommentType.None, "Загрузка бандлов встречки. Processing - загрузка и использование, analytics - сообщения аналитики.")]
        public ProcessingAndAnalyticsLog loadingBundlesLog;
        
        [InspectorMargin(5)]
        [InspectorOrder(0.2)]
        [InspectorComment(CommentType.None, "(сек) Время ожидания перед загрузкой бандлов нового языка.")]
        [SerializeField]
        [ShowInInspector]
        public int loadNewLangDelay = 60;

        [InspectorMargin(5)]
        [InspectorOrder(0.3)]
        [InspectorComment(CommentType.None, "(сек) Время ожидания перед удалением неиспользуемых бандлов.")]
        [SerializeField]
        [ShowInInspector]
        public int unloadUnusedPromoDelay = 120;

        [InspectorOrder(0.1)]
        [InspectorComment(CommentType.None, "Позиция контейнера, в котором хранится встречка. В эту же позицию встречка выгружается по умолчанию.")]
        [InspectorMargin(5)]
        [ShowInInspector]
        public Vector3 containerPosition = new Vector3(-10000, -10000, 10000);
    }

    #endregion



    #region [Defining: UISettings]
	[System.Serializable]
	public class UISettings
	{
		[InspectorHidePrimary]
		[SerializeField]
		private bool _isMultiLang = true;

        [InspectorHidePrimary]
        [SerializeField]
        private MageAppUILang _defaultLang = MageAppUILang.en;

        private string _defaultLangStr = string.Empty;

        [InspectorHidePrimary]
        [SerializeField]
        private Dictionary<MageAppUILang, bool> _supportedLang;

        [ShowInInspector]
        [InspectorComment(CommentType.None, "!R")]
        public bool isMultiLang {
            get { return _isMultiLang; }
            private set {
                _isMultiLang = value;
                if (_isMultiLang) {
                    _defaultLang = MageAppUILang.en;
                    _defaultLangStr = string.Empty;
                }
            }
        }

        private const int langCount = 19;

        [ShowInInspector]
        [InspectorShowIf("_isMultiLang")]
        public Dictionary<MageAppUILang, bool> supportedLang {
            get {
                if (_supportedLang == null || _supportedLang.Count < langCount) {
                    if (_supportedLang == null) { _supportedLang = new Dictionary<MageAppUILang, bool>(); }
                    foreach (MageAppUILang al in System.Enum.GetValues(typeof(MageAppUILang))) {
                        if (!_supportedLang.ContainsKey(al)) {
                            _supportedLang.Add(al, false);
                        }
                    }
                    _supportedLang[MageAppUILang.en] = true;
                }
                return _supportedLang;
            }
            private set {
                if (value == null || value.Count != langCount) { return; }
                _supportedLang = value;
            }
        }

		[ShowInInspector]
		[InspectorComment(CommentType.None, "!R")]
        public MageAppUILang defaultLang {
            get {
                return _defaultLang;
            }
            private set {
                _defaultLangStr = string.Empty;
                if (_isMultiLang) {
                    if (value != MageAppUILang.none && supportedLang[value]) {
                        _defaultLang = value;
                    }
                    else {
                        Debug.LogError(MgUnityExtension.AddTime("AppSettings:DefaultLang: '") + value + "' is not suppoerted lang!");
                    }
                                      
                }
                else {
                    if (value != MageAppUILang.none) {
                        _defaultLang = value;
                    }
                }
            }
        }

        public string defaultLangStr {
            get {
                if (string.IsNullOrEmpty(_defaultLangStr)) {
                    _defaultLangStr = defaultLang.ConvertToString();
                }
                return _defaultLangStr;
            }
        }

        [Obsolete("AppSettings.UI.Nested.cs - use property uriHome")]
        public string UrlHome {
            get { return uriHome; }
        }

		[InspectorMargin(12)]
		[ShowInInspector]
		[InspectorComment(CommentType.None,"Сайт: домашняя страница")]
		public string uriHome {
			get{ return "http://bridetia.com"; }
		}


        [Obsolete("AppSettings.UI.Nested.cs - use property uriTexts")]
        public string UriTexts {
            get { return uriTexts; }
        }

		[ShowInInspector]
		[InspectorComment(CommentType.None, "Путь к текстовым assets в Resources")]
		public string uriTexts {
			get { return "UI/Texts/"; }
		}


        [Obsolete("AppSettings.UI.Nested.cs - use property uriTextures")]
        public string UriTextures {
            get { return uriTextures; }
        }

		[ShowInInspector]
		[InspectorComment(CommentType.None, "Путь к текстурам в Resources")]
		public string uriTextures {
			get { return "UI/Textures/"; }
		}


        [Obsolete("AppSettings.UI.Nested.cs - use property uriSounds")]
        public string UriSounds {
            get { return uriSounds; }
        }

		[InspectorComment(CommentType.None, "Путь к звуковым эффектам в Resources")]
		[ShowInInspector]
		public string uriSounds {
			get { return "UI/Sounds/"; }
		}

		[SerializeField]
		private string _clickName = "SingleClick";
        
		[ShowInInspector] 
		[InspectorComment(CommentType.None, "Имя аудиофайла клика")]
		public string clickName {
            get {
                return _clickName;
            }
            private set {
                if (!string.IsNullOrEmpty(value)) {
                    _clickName = value;
                }
                else {
                    _clickName = "SingleClick";
                }
            }
        }

		[ShowInInspector]
		public string uriClick {
			get { return uriSounds + clickName; }
		}


		[InspectorRange(-2, 300)]
		[InspectorComment(CommentType.None, "Screen SleepTimeout.NeverSleep = -1 or SleepTimeout.SystemSetting = -2")]
		public int sleepTimeout = -1; // Screen SleepTimeout.NeverSleep = -1 or SleepTimeout.SystemSetting = -2
	}
	#endregion



	#region [Defining: EffectSettings]
	[System.Serializable]
	public class EffectSettings
	{
		[InspectorTooltip("Параметры по умолчанию для ScreenFading")]
		public FadingParams fading;

		[InspectorTooltip("Параметры по умолчанию для фона затемнения Parental Gate")]
		public BackScreenParams parentalGateBackScreen;

		[InspectorTooltip("Параметры по умолчанию для фона затемнения банера Cross Promotion")]
		public BackScreenParams crossPromoBannerBackScreen;
	}
	#endregion
}
