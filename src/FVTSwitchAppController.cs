/*
 * A global singleton that clears the scene and shows a SwitchAppUIView prefab over it when the
 * configured full-version app is installed. The check runs on first launch, on resume from pause
 * and on a CreateUIView action, and actions from the view arrive through "mg_fvtAction". Closing
 * the view, or tapping it after the app is gone, restarts the game: the scene is emptied, a blank
 * camera covers a few frames, AppState is reset and scene 0 reloads. A push notification received
 * during the wait cancels one pending display.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Получает конфигурацию и проверяет, установлен ли основной проект
/// Если проект установлен - выводит собственный UIView на передний план, удаляет все остальные объекты сцены
/// UIView: при закрытии уведомляет глобальный контроллер, который перезапускает приложение
/// UIView: При тапе проверяет установлен ли проект, если проект установлен перенаправляет на основную игру.
/// </summary>
public class FVTSwitchAppController : GlobalSingletonBehaviour<FVTSwitchAppController>
{

	#region const
	/// <summary>
	/// Number of frames the restart waits before it reloads the scene.
	/// </summary>
	public const int frameWaitAsync = 3;
	#endregion

	#region private
	private GameObject _uiView;
	private bool _lockAsyncTap = false;
	private bool _pushOpened = false;

	#endregion

	#region member
	private string _afvUrl = string.Empty;
	#endregion

	/// <summary>
	/// Static, so it keeps its value across the scene reload. A restart clears it so DoAwake does
	/// not schedule the check again, and DoDestroy sets it back to true.
	/// </summary>
	static bool __firstLaunch = true;

	//перезапуск приложения
	void RestartLevel()
	{
		__firstLaunch = false;

		if (Messenger.eventTable.ContainsKey("mg_SysRestartApp"))
			Messenger.Broadcast("mg_SysRestartApp");

		CleanAppObject();



		// This camera renders no layers and clears to white, giving a plain screen while the
		// destroyed objects go away.
		var tmpCamera = new GameObject("TmpCamera", typeof(Camera)).GetComponent<Camera>();
		tmpCamera.cullingMask = 0;
		tmpCamera.backgroundColor = Color.white;
		tmpCamera.clearFlags = CameraClearFlags.SolidColor;

		this.StartCoroutine(MgCoroutineHelper.WaitThenCallback(frameWaitAsync, () => {

			if (tmpCamera != null)
			{
				tmpCamera.gameObject.SetActive(false);
				Destroy(tmpCamera);
				tmpCamera = null;
			}

			var state = GlobalSingletonBehaviour<AppState>.instance;
			state.ResetState();

			SceneManager.LoadScene(0);
		}));
	}

	void CleanAppObject()
	{

		// Only root objects are picked, and their children are destroyed with them. Kept are this
		// object, roots with the three listed names and roots whose names start with either of the
		// two _auto prefixes.
		var allObject = GameObject.FindObjectsOfType<Transform>();
		if (allObject == null)
			return;

		var gameObjects = allObject.
		Where(item =>
				item.parent == null && item.gameObject != this.gameObject
				&& item.gameObject.name != "prime[31]"
				&& item.gameObject.name != "MessengerHelper"
				&& item.gameObject.name != "[DOTween]"
				&& !item.gameObject.name.StartsWith("_auto_")
				&& !item.gameObject.name.StartsWith("_autoGlobal_")

			).
		Select(item => item.gameObject).
		ToArray();

		if (gameObjects != null)
		{
			for (int i = 0, n = gameObjects.Length; i < n; i++)
			{
				// Each object is deactivated first because Destroy takes effect only at the end of
				// the frame.
				gameObjects[i].SetActive(false);
				Destroy(gameObjects[i]);
				gameObjects[i] = null;
			}
		}
	}


	IEnumerator AsyncTrackApp(int waitFrames)
	{
		// Skips when a check is already running, a view already exists or the app is not
		// installed.
		if (_lockAsyncTap)
		{
			yield break;
		}

		if (_uiView != null)
		{
			yield break;
		}

		if (!SysUtilsProxy.AppIsInstalled(_afvUrl))
		{
			yield break;
		}

		// The lock keeps overlapping calls, such as a resume during the first-launch wait, from
		// showing the view twice.
		_lockAsyncTap = true;
		for (int i = 0; i < waitFrames; i++)
		{
			yield return null;
		}

		// A push notification received during the wait cancels this display: ten more frames pass,
		// then both flags are cleared without showing the view.
		if (_pushOpened)
		{
			for (int i = 0; i < 10; i++)
			{
				yield return null;
			}
			_pushOpened = false;
			_lockAsyncTap = false;
			yield break;
		}

		// The scene is emptied and one frame passes, so the destroyed objects are gone before the
		// view is instantiated.
		CleanAppObject();
		yield return null;
		DoCreateUIView();
		_lockAsyncTap = false;
	}

    private void OnPushOpened(string message, Dictionary<string, object> data)
    {
        _pushOpened = true;
    }

    private void OnAction(FVTAction action)
	{
		switch (action)
		{
			case FVTAction.CreateUIView:
				this.StartCoroutine(AsyncTrackApp(1));
				break;
			case FVTAction.CloseUIView:
				DoCloseUIView();
				break;
			case FVTAction.OpenApp:
				DoOpenApp();
				break;
			default:
				Debug.LogError("FVTSwitchAppController:OnAction not support " + action);
				break;
		}
	}

    private void DoCreateUIView()
    {
        if (this._uiView != null)
        {
            return;
        }

        var uiViewName = "UI/SwitchAppUIView";

        // Portrait screens load the prefab with the _P suffix; for example, 1080x1920 loads
        // UI/SwitchAppUIView_P.
        if (Screen.width < Screen.height)
            uiViewName += "_P";

        var uiViewObj = Resources.Load(uiViewName);

        if (uiViewObj == null)
            return;

        //вывод инструкции
        GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(GetType().Name, new Dictionary<string, object>
        {
            ["action"] = "create",
            ["timeSinceStartup"] = Time.realtimeSinceStartup
        });

        this._uiView = Instantiate(uiViewObj, Vector3.zero, Quaternion.identity) as GameObject;


        // A loaded asset that is not a GameObject leads straight to a restart.
        if (this._uiView == null)
            DoCloseUIView();
    }

    private void DoCloseUIView()
	{
        //закрытие инструкции
        GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent(GetType().Name, new Dictionary<string, object>
        {
            ["action"] = "close",
			["timeSinceStartup"] = Time.realtimeSinceStartup
        });

		_uiView = null;

		RestartLevel();
	}


	private void DoOpenApp()
	{
		// Installation is checked again at tap time; if the app is gone, the view closes and the
		// game restarts.
		if (SysUtilsProxy.AppIsInstalled(_afvUrl))
		{
			GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent (GetType ().Name, new Dictionary<string, object> {
				["action"] = "open",
				["timeSinceStartup"] = Time.realtimeSinceStartup
			});

			SysUtilsProxy.OpenApp(_afvUrl);
		}
		else
		{
			DoCloseUIView();
		}
	}

	protected override void DoAwake()
	{
		base.DoAwake();

		var appID = AppSettings.instance.appInfo.fullVersionAppId;
		// Without an app id of at least 9 characters, the controller destroys its object and
		// registers no listeners.
		if (string.IsNullOrEmpty(appID) || appID.Length < 9)
		{
			Destroy(this.gameObject);
			return;
		}

		//Менеджер сообещний
		Messenger.AddListener<FVTAction>("mg_fvtAction", OnAction);
        Messenger.AddListener<string, Dictionary<string, object>>("mg_pnsNotification", OnPushOpened);

        //получили конфигурацию
        _afvUrl = AppSettings.instance.appInfo.GetFullVersionAppUrl();

        //открытие происходит один раз при запуске приложения, перевод на другую сцену при этом то же сохраняет DontDestroyOnLoad
        if (__firstLaunch)
        {
            //если проект установлен
            if (SysUtilsProxy.AppIsInstalled(_afvUrl))
                this.StartCoroutine(AsyncTrackApp(5));
		}
	}

	protected override void DoDestroy()
	{
        //удаляем созданного наблюдателя сообщений
        if (Messenger.eventTable.ContainsKey("mg_fvtAction"))
			Messenger.RemoveListener<FVTAction>("mg_fvtAction", OnAction);

        if (Messenger.eventTable.ContainsKey("mg_pnsNotification"))
            Messenger.RemoveListener<string, Dictionary<string, object>>("mg_pnsNotification", OnPushOpened);

        __firstLaunch = true;

		base.DoDestroy();
	}

	//проверка установлен ли был проект при возвращении в основное приложение, если установлен - выводим UIView
	void OnApplicationPause(bool pauseStatus) {
		// Only resume is handled: an installed app schedules the view with no frame wait, and an
		// open view is closed when the app has been removed.
		if (pauseStatus)
		{
			return;
		}

		if (SysUtilsProxy.AppIsInstalled(_afvUrl)) {
			this.StartCoroutine(AsyncTrackApp(0));
		}
		else if (_uiView != null) {
			DoCloseUIView();
		}
	}
}
