/*
 * Uses touch input, installed-app lists and remote config to test the full-version switch view,
 * the exit dialog and the remote settings controller. Tap sends a began touch for one frame, then
 * clears touches for a second frame. LastAction reads the action field of the newest analytics
 * event. Tests that swap the static settings instance or the remote source put them back in
 * finally blocks.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Helpers.RemoteSettingsWrapper;
using Telronix;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

public class SwitchExitRemoteTests : GameTest
{
    private static void Tap(float x, float y)
    {
        // A tap takes two frames: one with the began touch, then one after the touch is cleared.
        Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(x, y), phase = TouchPhase.Began });
        PlayerLoop.RunFrame();
        Input.SetTouches();
        PlayerLoop.RunFrame();
    }

    private static string LastAction()
    {
        // Enumerable.Last throws on an empty sequence, so callers rely on at least one event
        // having been sent.
        return (string)Analytics.sentEvents.Last().Value["action"];
    }

    [Fact]
    public void InstalledFullAppShowsSwitchViewThatWobblesOpensTheAppAndClosesToSceneZero()
    {
        var fullId = AppSettings.instance.appInfo.fullVersionAppId;
        AndroidDevice.installedApps.Add(fullId);
        var menu = new GameObject("Menu");
        var service = new GameObject("_auto_Service");
        var controller = GlobalSingletonBehaviour<FVTSwitchAppController>.instance;
        // With the full app installed, ten frames are expected to remove Menu, keep _auto_Service,
        // and create the controller and its button.
        PlayerLoop.RunFrames(10);
        var button = Object.FindObjectOfType<FVTSwitchAppButton>();
        Assert.True(menu == null && service != null && controller != null && button != null);

        var wobbled = false;
        // The button's scale must differ from one at least once in 150 frames; that is the wobble.
        for (int i = 0; i < 150; i++)
        {
            PlayerLoop.RunFrame();
            wobbled |= button.transform.localScale != Vector3.one;
        }
        Assert.True(wobbled);

        // A tap at screen centre must hit the button and open the full app by its id.
        Tap(Screen.width / 2f, Screen.height / 2f);
        Assert.Equal(new[] { fullId }, AndroidDevice.openedApps);

        var loaded = -1;
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (s, m) => loaded = s.buildIndex;
        // The handler is removed in finally so it does not outlive this test.
        SceneManager.sceneLoaded += onLoaded;
        try
        {
            // A tap near the corner, away from the button, must load scene 0; the button is then
            // gone and the controller remains.
            Tap(5, 5);
            PlayerLoop.RunFrames(5);
        }
        finally
        {
            SceneManager.sceneLoaded -= onLoaded;
        }
        Assert.Equal(0, loaded);
        Assert.True(button == null && controller != null);
    }

    [Fact]
    public void SwitchViewStaysHiddenWithoutTheFullAppAndAShortAppIdRemovesTheController()
    {
        var menu = new GameObject("Menu");
        var controller = GlobalSingletonBehaviour<FVTSwitchAppController>.instance;
        PlayerLoop.RunFrames(10);
        // Without the full app, the menu stays and no button appears.
        Assert.True(menu != null && controller != null);
        Assert.Null(Object.FindObjectOfType<FVTSwitchAppButton>());
        Object.DestroyImmediate(controller.gameObject);

        var field = typeof(AppSettings).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        var shipped = field.GetValue(null);
        var shortIds = ScriptableObject.CreateInstance<AppSettings>();
        // Settings whose paid prefix is just a give a short full-version id. With that id
        // installed, the new controller must remove itself while the menu stays.
        Json.Populate(shortIds, JsonDocument.Parse("{\"appInfo\":{\"_prefixBundleId\":{\"paid\":\"a\"}}}").RootElement);
        field.SetValue(null, shortIds);
        try
        {
            AndroidDevice.installedApps.Add(shortIds.appInfo.fullVersionAppId);
            controller = new GameObject("Switch").AddComponent<FVTSwitchAppController>();
            PlayerLoop.RunFrames(10);
            Assert.True(controller == null && menu != null);
        }
        finally
        {
            // The shipped settings instance is restored for later tests.
            field.SetValue(null, shipped);
        }
    }

    private static GameObject OpenExitDialog()
    {
        var dialog = new GameObject("ExitForm");
        dialog.AddComponent<ExitFormControllerUni>();
        foreach (var answer in new[] { ExitFormSelectAnswer.ExitFormAnswerType.ExitGame, ExitFormSelectAnswer.ExitFormAnswerType.CloseForm })
        {
            var go = new GameObject(answer.ToString(), typeof(BoxCollider));
            go.transform.SetParent(dialog.transform);
            // The exit answer sits at x -4 and close at x 4. With the camera at z -10, taps at a
            // quarter and three quarters of the screen width are expected to hit them.
            go.transform.position = new Vector3(answer == ExitFormSelectAnswer.ExitFormAnswerType.ExitGame ? -4 : 4, 0, 0);
            var select = go.AddComponent<ExitFormSelectAnswer>();
            select.ExitFormController = dialog;
            select.Answer = answer;
        }
        // Two frames let the dialog open, send open and set the dummy view mode.
        PlayerLoop.RunFrames(2);
        return dialog;
    }

    [Fact]
    public void ExitDialogQuitsOnExitClosesOnCloseAndIgnoresASecondAnswer()
    {
        new GameObject("Camera", typeof(Camera)).transform.position = new Vector3(0, 0, -10);
        // A tap recognizer standing in for game input; the dialog must disable it while open and
        // enable it again on close.
        var game = new TKTapRecognizer(1f, 10f);
        TouchKit.addGestureRecognizer(game);
        var state = GlobalSingletonBehaviour<AppState>.instance;
        float exitX = Screen.width * 0.25f, closeX = Screen.width * 0.75f, y = Screen.height / 2f;

        var dialog = OpenExitDialog();
        Assert.Equal("open", LastAction());
        Assert.True(state.uiViewMode.HasFlag(MageAppUIViewMode.DummyView));
        Assert.False(game.enabled);
        Tap(exitX, y);
        Assert.True(Application.quitRequested);
        Assert.Equal("exit", LastAction());
        // After exit, a close tap is ignored: the last action stays exit and the dialog still
        // exists.
        Tap(closeX, y);
        Assert.Equal("exit", LastAction());
        Assert.True(dialog != null);
        Object.DestroyImmediate(dialog);
        // The quit flag is global engine state, so it is cleared before the second run.
        Application.quitRequested = false;

        dialog = OpenExitDialog();
        Tap(closeX, y);
        Assert.True(dialog == null);
        Assert.Equal("close", LastAction());
        Assert.False(Application.quitRequested);
        Assert.False(state.uiViewMode.HasFlag(MageAppUIViewMode.DummyView));
        Assert.True(game.enabled);
    }

    [Fact]
    public void RemoteConfigSavesDefaultsOfflineAndRemoteValuesOnlineRaisingFreeContentOnly()
    {
        // Offline, adding the controller saves defaults at once: the en cross-promo list, free
        // content 4, and 4 for ja in the saved file.
        Application.internetReachability = NetworkReachability.NotReachable;
        new GameObject("Remote").AddComponent<RemoteSettingsController>();
        Assert.Equal("10/2/4/6/8", PlayerPrefs.GetString("Cross_en"));
        Assert.Equal(4, PlayerPrefs.GetInt("FreeContent"));
        Assert.Equal(4, ContainerForFreeContent.LoadFromFile().ja);

        // Prefs are cleared, and a file with ru 6 and en 2 is saved before the online run, so the
        // test can see which counts the remote value raises.
        PlayerPrefs.DeleteAll();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        new ContainerForFreeContent { ru = 6, en = 2 }.SaveToFile();
        var source = RemoteSettings.source;
        RemoteSettings.source = Path.Combine(tempFolder, "remote.json");
        // Remote values: free content 4, cross promo en 1/3 and ru 5, and cross promo disabled.
        File.WriteAllText(RemoteSettings.source, "{\"freeContent\":4,\"crossPromo\":\"en_1/3,ru_5\",\"isCrossPromoEnabled\":false}");
        try
        {
            new GameObject("Remote").AddComponent<RemoteSettingsController>();
            PlayerLoop.RunFrames(2);
            // After two frames FreeContent is still unset; the third frame applies the remote
            // values.
            Assert.False(PlayerPrefs.HasKey("FreeContent"));
            PlayerLoop.RunFrame();
        }
        finally
        {
            RemoteSettings.source = source;
        }
        Assert.Equal("1/3", PlayerPrefs.GetString("Cross_en"));
        Assert.Equal("5", PlayerPrefs.GetString("Cross_ru"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsCrossEnabled"));
        // Rate-this-app and chance-to-view, which the remote JSON lacks, are expected at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("IsRateThisAppEnabled"));
        Assert.Equal(1, PlayerPrefs.GetInt("ChanceToView"));
        var saved = ContainerForFreeContent.LoadFromFile();
        // A remote value of 4 raises en from 2 and sets ja to 4, but ru stays at 6, and
        // FreeContent is expected to be 6.
        Assert.Equal(new[] { 6, 4, 4 }, new[] { saved.ru, saved.en, saved.ja });
        Assert.Equal(6, PlayerPrefs.GetInt("FreeContent"));
    }
}
