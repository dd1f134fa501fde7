/*
 * Drives the in-app purchase proxy through messenger broadcasts and the fake store, and records
 * completion and readiness messages. It checks unlocks, saved prefs and receipts, the purchase
 * view, the country code, the sign-in gate of the xiaomi store and the locked-version gate. The
 * controller keeps its store and prefs in statics, so NewProcess clears them by reflection to act
 * like a restart. StartIAP then gets the instance and runs three frames so initialization finishes
 * before the assertions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using Lornetra.InApp;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests : GameTest
{
    /// <summary>
    /// Broadcasts use the short name buyall, while completion messages report this full product id.
    /// </summary>
    private const string buyall = "com.bridetia.numbersgame.buyall";
    private const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
    /// <summary>
    /// Each mg_iapActionComplete message is stored as "action product success", so tests compare
    /// the last entry.
    /// </summary>
    private readonly List<string> _completions = new List<string>();
    /// <summary>
    /// Readiness flags from mg_iapReqProductComplete; an empty list means the message never came.
    /// </summary>
    private readonly List<bool> _ready = new List<bool>();

    public PurchaseTests()
    {
        // Runs before the listeners are added, so each test starts without a store controller or
        // prefs left by an earlier test.
        NewProcess();
        Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete", (a, p, ok, r) => _completions.Add(a + " " + p + " " + ok));
        Messenger.AddListener<bool>("mg_iapReqProductComplete", _ready.Add);
    }

    // The controller keeps its store and prefs in statics, which live as long as the process.
    private static void NewProcess()
    {
        // With all three nulled, the next StartIAP begins as a fresh process would.
        foreach (var field in new[] { "m_StoreController", "m_StoreExtensionProvider", "_localPrefs" })
        {
            typeof(IAPProxyController).GetField(field, statics).SetValue(null, null);
        }
    }

    private static IAPProxyController StartIAP()
    {
        var iap = IAPProxyController.instance;
        // Three frames give initialization time to finish; tests then expect its readiness
        // message.
        PlayerLoop.RunFrames(3);
        return iap;
    }

    private static bool Sent(string key, object value)
    {
        // Matches by key and the event's value entry. Equals compares boxed values, so a long 0L
        // does not equal an int 0.
        return Analytics.sentEvents.Any(e => e.Key == key && Equals(e.Value["value"], value));
    }

    [Fact]
    public void PurchaseFailsUnpaidUnlocksWhenApprovedAndIsRestoredOnReinstall()
    {
        StartIAP();
        // A fresh start is expected to give one readiness true and a FinishInit event with value 0
        // for the std store.
        Assert.Equal(new[] { true }, _ready);
        Assert.True(Sent("iap.FinishInit.std", 0L));

        // Without approval, the fake store fails the purchase, so the completion reports False and
        // nothing unlocks.
        Messenger.Broadcast("mg_iapAction", IAPAction.PurchasePick, "buyall");
        PlayerLoop.RunFrames(2);
        Assert.Equal("Purchase " + buyall + " False", _completions.Last());
        Assert.False(InAppProducts.instance.GetUnlock("buyall"));

        // Approving the next purchase makes the retry succeed and unlock buyall.
        UnityPurchasing.ApproveNextPurchaseForTest();
        Messenger.Broadcast("mg_iapAction", IAPAction.PurchasePick, "buyall");
        PlayerLoop.RunFrames(2);
        Assert.Equal("Purchase " + buyall + " True", _completions.Last());
        Assert.Equal(new[] { "numbersgame" }, IAPProxyController.GetSharedInfo());
        // SetBundleAsBought returns false both for the bundle already bought and for a product id
        // of another app.
        Assert.False(InAppProducts.instance.SetBundleAsBought(buyall));
        Assert.False(InAppProducts.instance.SetBundleAsBought("com.bridetia.other"));
        var store = (IStoreController)typeof(IAPProxyController).GetField("m_StoreController", statics).GetValue(null);
        // The stored receipt is parsed to check its order id prefix, that it does not auto-renew,
        // and that its purchase time is positive.
        var receipt = new GooglePurchaseData(store.products.WithID(buyall).receipt).json;
        Assert.StartsWith("GPA.", receipt.orderId);
        Assert.False(receipt.autoRenewing);
        Assert.True(receipt.purchaseTime > 0);

        // Swapping persistentDataPath shows that the unlock is read from that folder: a fresh
        // folder has none, and the original still has it.
        var path = Application.persistentDataPath;
        Application.persistentDataPath = path + "2";
        Assert.False(InAppProducts.instance.GetUnlock("buyall"));
        Application.persistentDataPath = path;
        Assert.True(InAppProducts.instance.GetUnlock("buyall"));

        // Acts like a reinstall: the loop is reset, the statics are cleared and the data folder is
        // empty. The unlock is still expected back once the store initializes.
        PlayerLoop.Reset();
        NewProcess();
        Application.persistentDataPath = path + "2";
        StartIAP();
        Assert.True(InAppProducts.instance.GetUnlock("buyall"));
        // A restore with an empty product reports success with an empty id, hence the two spaces.
        // SendRestoreEvents then reports buyall as restored.
        Messenger.Broadcast("mg_iapAction", IAPAction.Restore, string.Empty);
        Assert.Equal("Restore  True", _completions.Last());
        InAppProducts.instance.SendRestoreEvents();
        Assert.Equal("Restore " + buyall + " True", _completions.Last());
    }

    [Fact]
    public void UIViewOpensOnceClosesAfterTheWaitAndGivesWayToTheInstalledFullApp()
    {
        var shown = new List<bool>();
        var fvt = new List<FVTAction>();
        Messenger.AddListener<bool>("mg_iapShowUIView", shown.Add);
        Messenger.AddListener<FVTAction>("mg_fvtAction", fvt.Add);
        // An FSM in the scene receives the MG_IAP events the close sequence sends.
        var fsm = new GameObject("Fsm").AddComponent<PlayMakerFSM>();
        fsm.AddState("idle");
        StartIAP();

        // A second create while the view is open is expected to send false instead of opening
        // another view.
        Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", "buyall", null);
        Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", "buyall", null);
        Assert.Equal(new[] { true, false }, shown);
        Assert.Equal(MageAppUIViewMode.InAppView, AppState.instance.uiViewMode);
        var view = GameObject.Find("InAppUIView");
        Assert.True(view);

        // The close is delayed: the view survives the first frame and is gone after 0.25 s. Then
        // the mode is none, and the before-close and close events have arrived in that order.
        Messenger.Broadcast("mg_iapCloseUIView", false);
        PlayerLoop.RunFrame();
        Assert.True(view);
        PlayerLoop.RunFor(0.25f);
        Assert.False(view);
        Assert.Equal(MageAppUIViewMode.none, AppState.instance.uiViewMode);
        Assert.Equal(new[] { "MG_IAP_BEFORE_CLOSE_UIVIEW", "MG_IAP_CLOSE_UIVIEW" }, fsm.receivedEvents.Where(e => e.StartsWith("MG_IAP")));

        // With the full app installed, create sends false and a CreateUIView full-version action
        // instead of opening the purchase view.
        AndroidDevice.installedApps.Add(AppSettings.instance.appInfo.GetFullVersionAppUrl());
        Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", "buyall", null);
        Assert.Equal(new[] { true, false, false }, shown);
        Assert.Equal(new[] { FVTAction.CreateUIView }, fvt);
    }

    [Fact]
    public void CountryCodeIsSavedFromMetaInfoAndEmptyIgnored()
    {
        var iap = StartIAP();
        // The first meta string yields RU. The second carries an empty code and must not overwrite
        // it.
        iap.ReceiveMageIAPMetaInfo("xx_RU@yy");
        iap.ReceiveMageIAPMetaInfo("xx@");
        Assert.Equal(MageAppCountryCode.RU, InAppProducts.instance.CountryCode);

        // A fresh folder reads UN, and DoRunInit on the original folder reloads RU, so the code is
        // persisted there.
        var path = Application.persistentDataPath;
        Application.persistentDataPath = path + "2";
        Assert.Equal(MageAppCountryCode.UN, InAppProducts.instance.CountryCode);
        Application.persistentDataPath = path;
        var reloaded = InAppProducts.instance;
        reloaded.DoRunInit();
        Assert.Equal(MageAppCountryCode.RU, reloaded.CountryCode);
    }

    [Fact]
    public void XiaomiStoreInitializesOnlyAfterSignIn()
    {
        Assert.NotNull(AppSettings.instance.appInfo);
        var platform = PrjSettings.instance.activePlatformSettings;
        // The store setting is shared across tests, so the finally block restores std.
        platform.appStore = MageAppStore.xiaomi;
        try
        {
            // Without a sign-in, no readiness message arrives and a failed login event is sent.
            StartIAP();
            Assert.Empty(_ready);
            Assert.True(Sent("iap.XiaomiLogin.xiaomi", "fail"));

            PlayerLoop.Reset();
            NewProcess();
            // Allowing the login before the restart lets init finish and log ok.
            UnityEngine.Store.StoreService.AllowLoginForTest("user", "xiaomi");
            StartIAP();
            Assert.Equal(new[] { true }, _ready);
            Assert.True(Sent("iap.XiaomiLogin.xiaomi", "ok"));
            Assert.True(Sent("iap.FinishInit.xiaomi", 0L));
        }
        finally
        {
            platform.appStore = MageAppStore.std;
        }
    }

    /// <summary>
    /// When not bought, the main menu starts the game if the cube has one child and opens the
    /// purchase view if it has two; outside the main menu, it opens the view. When bought, the game
    /// starts.
    /// </summary>
    [Theory]
    [InlineData(false, true, 2, "inapp")]
    [InlineData(false, true, 1, "game")]
    [InlineData(false, false, 0, "inapp")]
    [InlineData(true, false, 0, "game")]
    public void LockedVersionGateStartsTheGameOrOpensThePurchaseView(bool bought, bool isMainMenu, int cubeChildren, string state)
    {
        if (bought)
        {
            // Bought before StartIAP, so the unlock is already saved when the store initializes.
            InAppProducts.instance.SetBundleAsBought(buyall);
        }
        StartIAP();
        new GameObject("LockObj").AddComponent<IAPUILockButton>();
        var platform = new GameObject("Platform");
        var cube = new GameObject("Cube");
        cube.transform.SetParent(platform.transform);
        for (int i = 0; i < cubeChildren; i++)
        {
            new GameObject("Item").transform.SetParent(cube.transform);
        }
        var fsm = new GameObject("Gate").AddComponent<PlayMakerFSM>();
        fsm.AddState("check", new IsLockedVersion { isMainMenu = isMainMenu, centralPlatform = platform, startGame = new FsmEvent("startGame"), createInApp = new FsmEvent("createInApp") });
        fsm.AddState("game");
        fsm.AddState("inapp");
        fsm.AddTransition("check", "startGame", "game");
        fsm.AddTransition("check", "createInApp", "inapp");

        // Two frames let the gate action run and fire its event. The purchase view object must
        // exist only in the inapp rows.
        PlayerLoop.RunFrames(2);
        Assert.Equal(state, fsm.ActiveStateName);
        Assert.Equal(state == "inapp", (bool)GameObject.Find("InAppUIView"));
    }
}
