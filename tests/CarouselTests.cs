using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Lornetra;
using HutongGames.PlayMaker;
using JalroVia.Carousel;
using Lornetra.CrossPromotion;
using MTK.Services.CrossPromotion;
using RENNOVIA.Services.CrossPromotion;
using RENNOVIA.Services.RiddleContent;
using SuperNumbers.Common.Server;
using UnityEngine;
using Xunit;

public class CarouselTests : GameTest
{
    public CarouselTests()
    {
        // The pool lives on a singleton that outlasts each test, so it is emptied before any test
        // loads characters into it.
        CarouselLogic.instance.charactersObjectPool.Clear();
    }

    private static void LoadPromos()
    {
        new GameObject("promo", typeof(RunPromoLoader));
        // Two frames are needed: the first fetches the promo state and leaves no icons, and the
        // second loads them.
        PlayerLoop.RunFrames(2);
    }

    private static PlayMakerFSM Host(params FsmStateAction[] actions)
    {
        var fsm = new GameObject("fsm").AddComponent<PlayMakerFSM>();
        fsm.AddState("s", actions);
        return fsm;
    }

    /// <summary>Six slots, each holding its spawn point, then the icon and the number backgrounds.</summary>
    private static GameObject[] Slots()
    {
        var points = new GameObject[6];
        for (int i = 0; i < points.Length; i++)
        {
            var slot = new GameObject("slot" + i).transform;
            points[i] = new GameObject("point" + i);
            points[i].transform.SetParent(slot);
            new GameObject("icon").transform.SetParent(slot);
            new GameObject("number").transform.SetParent(slot);
        }
        return points;
    }

    private static string Names(GameObject[] points)
    {
        // "_PERS_CONTROL" is stripped so expectations read as "3" or "1_Icon_Pool".
        return string.Join(",", points.Select(p => p.transform.GetChild(0).name.Replace("_PERS_CONTROL", string.Empty)));
    }

    [Fact]
    public void RunPromoLoader_FetchesStateAndLoadsThreePromosWithoutOwnApp()
    {
        new GameObject("promo", typeof(RunPromoLoader));
        // After one frame no icon is loaded yet; they appear only after the second frame.
        PlayerLoop.RunFrame();
        Assert.Equal(0, CrossManager.instance.CountIconsForCurrentLanguage());
        PlayerLoop.RunFrame();
        var ids = Enumerable.Range(0, CrossManager.instance.CountIconsForCurrentLanguage())
            .Select(i => CrossManager.instance.GetIconCopyByIndex(i).appId);
        Assert.Equal(new[] { "shapesgame", "colorsgame", "clocksgame" }, ids);
        Assert.True(File.Exists(CrossPromoState.localUri));
    }

    [Fact]
    public void CrossManager_RetriesAfterMissingStateThenUsesSavedStateAndCountPerLanguage()
    {
        var cross = CrossManager.instance;
        cross.SetNumberOfPromosForLanguage(MageAppUILang.ru, 3);
        cross.SetNumberOfPromosForLanguage(MageAppUILang.none, 2);
        var root = FileStorageServer.root;
        // An empty temp root makes the state fetch fail with a 404, so no state file is written.
        FileStorageServer.root = tempFolder;
        try
        {
            cross.LoadPromoForCurrentLanguage();
            PlayerLoop.RunFrames(2);
        }
        finally
        {
            // Restored in finally so a failed call cannot leave later steps reading from the temp
            // root.
            FileStorageServer.root = root;
        }
        Assert.Equal(0, cross.CountIconsForCurrentLanguage());
        Assert.False(File.Exists(CrossPromoState.localUri));
        Assert.Contains(Debug.messages, m => m.Contains("404"));
        Directory.CreateDirectory(Application.persistentDataPath);
        // With a saved state present, loading takes effect at once, with no frame run.
        File.WriteAllText(CrossPromoState.localUri, "{\"en\":[\"a\",\"b\",\"c\"],\"ru\":[\"d\",\"e\",\"f\"]}");
        cross.LoadPromoForCurrentLanguage();
        // The count set for MageAppUILang.none caps this at 2 of the three ids. ru is capped at 3,
        // and de has neither ids in the file nor a count, so it gets 0.
        Assert.Equal(2, cross.CountIconsForCurrentLanguage());
        AppState.instance.currentLang = MageAppUILang.ru;
        cross.ChangedLanguage();
        Assert.Equal(3, cross.CountIconsForCurrentLanguage());
        AppState.instance.currentLang = MageAppUILang.de;
        cross.ChangedLanguage();
        Assert.Equal(0, cross.CountIconsForCurrentLanguage());
    }

    [Fact]
    public void LoadCharactersAsync_PoolsOneCharacterEachTenthSecondThenIcons()
    {
        LoadPromos();
        new GameObject("carousel", typeof(LoadCharactersAsync));
        var pool = CarouselLogic.instance.charactersObjectPool;
        // One character is pooled each tenth of a second, so 0.45 s yields five.
        PlayerLoop.RunFor(0.45f);
        Assert.Equal(5, pool.Count);
        PlayerLoop.RunFor(1f);
        // The ten numbered characters come first, then the three promo icons.
        Assert.Equal("1,2,3,4,5,6,7,8,9,10,1_Icon_Pool,2_Icon_Pool,3_Icon_Pool", string.Join(",", pool.Select(g => g.name)));
        Assert.All(pool.Take(10), c =>
        {
            Assert.False(c.activeSelf);
            Assert.Same(CarouselLogic.instance.numberPoolObjContainer.transform, c.transform.parent);
            Assert.NotNull(c.GetComponent<PlayMakerFSM>());
            // The FSM sits on the pooled root, not on its first child.
            Assert.Null(c.transform.GetChild(0).GetComponent<PlayMakerFSM>());
        });
    }

    /// <summary>
    /// The wanted number always lands in the third of six slots, wrapping past 10 (1 gives
    /// "9,10,1,…"). Icons follow the stored positions 3 and 7 only when cross promo is on. A
    /// non-empty lastCharacter centres that icon instead.
    /// </summary>
    [Theory]
    [InlineData(1, 3, "", 4, false, "1,2,3,1_Icon,4,5")]
    [InlineData(1, 1, "", 4, false, "9,10,1,2,3,1_Icon")]
    [InlineData(1, 10, "", 4, false, "8,9,10,1,2,3")]
    [InlineData(1, 5, "2_Icon", 7, false, "6,7,2_Icon,8,9,10")]
    [InlineData(0, 3, "", 4, false, "1,2,3,4,5,6")]
    [InlineData(0, 8, "", 4, true, "6,7,8,9,10,1")]
    public void SpawnpointInitialization_PutsWantedEntryInThirdSlot(int cross, int number, string lastName, int free, bool full, string expected)
    {
        if (full)
        {
            // With the full bundle bought, no number gets a lock.
            InAppProducts.instance.SetBundleAsBought(InAppProducts.instance.GetInAppProductID("buyall"));
        }
        PlayerPrefs.SetInt("IsCrossEnabled", cross);
        PlayerPrefs.SetString("Cross_en", "3/7");
        // 4 is what the action uses when FreeContent is unset, so the pref is written only for
        // other values.
        if (free != 4)
        {
            PlayerPrefs.SetInt("FreeContent", free);
        }
        LoadPromos();
        var points = Slots();
        var last = new FsmString(lastName);
        Host(new SpawnpointInitialization { spawnPoints = points, neededNum = number, lastCharacter = last });
        PlayerLoop.RunFrame();
        Assert.Equal(expected, Names(points));
        // The action clears lastCharacter after using it.
        Assert.Equal(string.Empty, last.Value);
        foreach (var point in points)
        {
            var go = point.transform.GetChild(0).gameObject;
            bool icon = go.name.Contains("_Icon");
            // Child 1 of a slot is the icon background and child 2 is the number background; only
            // one of them is active.
            Assert.Equal(icon, point.transform.parent.GetChild(1).gameObject.activeSelf);
            Assert.Equal(!icon, point.transform.parent.GetChild(2).gameObject.activeSelf);
            // A number above the free count gets a lock unless everything is bought.
            Assert.Equal(!icon && !full && int.Parse(go.name.Split('_')[0]) > free, go.FindChild("Lock(Clone)") != null);
        }
    }

    [Fact]
    public void ReinitSpawnpoints_ShiftsOnEachStepSamplesClipAndReloadsPromosOnLanguageChange()
    {
        PlayerPrefs.SetInt("IsCrossEnabled", 1);
        PlayerPrefs.SetString("Cross_en", "3/7");
        LoadPromos();
        new GameObject("carousel", typeof(LoadCharactersAsync));
        PlayerLoop.RunFor(1.1f);
        var points = Slots();
        var scroller = new GameObject("scroller");
        var anim = new GameObject("menu").AddComponent<Animation>();
        anim.clips.Add(new AnimationClip { name = "Scroll", length = 2f });
        var fsm = anim.gameObject.AddComponent<PlayMakerFSM>();
        fsm.AddState("init", new SpawnpointInitialization { spawnPoints = points, neededNum = 1, lastCharacter = string.Empty });
        fsm.AddState("scroll", new ReinitSpawnpoints { animName = "Scroll", GOWithBobruyskScript = scroller, spawnPoints = points, Length = 100 });
        // The FINISHED event moves from placement to scrolling, so scroll steps start from the
        // placed slots.
        fsm.AddTransition("init", Fsm.FinishedEvent, "scroll");
        PlayerLoop.RunFrame();
        // Icons are now taken from the pool, hence the "_Pool" suffix.
        Assert.Equal("9,10,1,2,3,1_Icon_Pool", Names(points));

        // With Length 100, x = -150 is 1.5 steps: one shift, and the 0.5 remainder samples the 2 s
        // clip at 1 s.
        scroller.transform.position = new Vector3(-150f, 0f, 0f);
        PlayerLoop.RunFrame();
        Assert.Equal("10,1,2,3,1_Icon_Pool,4", Names(points));
        Assert.Equal(1f, anim.sampledTime, 3);
        var nine = CarouselLogic.instance.charactersObjectPool.First(c => c.name == "9");
        // A character shifted out goes back to the pool inactive, with its PERS_0 animation
        // playing.
        Assert.False(nine.activeSelf);
        Assert.Same(CarouselLogic.instance.numberPoolObjContainer.transform, nine.transform.parent);
        Assert.True(nine.transform.GetChild(0).GetComponent<Animation>().IsPlaying("PERS_0"));

        // x = -30 is 0.3 steps, so the original slots return and the clip is sampled at 0.6 s.
        scroller.transform.position = new Vector3(-30f, 0f, 0f);
        PlayerLoop.RunFrame();
        Assert.Equal("9,10,1,2,3,1_Icon_Pool", Names(points));
        Assert.Equal(0.6f, anim.sampledTime, 3);
        // Putting 9 back into a slot must not add a second lock.
        Assert.Single(nine.transform.Cast<Transform>(), t => t.name == "Lock(Clone)");

        AppState.instance.currentLang = MageAppUILang.ru;
        Host(new SendLangChangedEvent());
        PlayerLoop.RunFrame();
        // The language change both reaches the FSM and reloads promos for ru.
        Assert.Contains("Lornetra/OnLangChange", fsm.receivedEvents);
        Assert.Equal(1, CrossManager.instance.CountIconsForCurrentLanguage());
    }

    [Theory]
    [InlineData("3/7/9/10", 4, "1,2,3,1_Icon,4,5,6,7,2_Icon,8,9,3_Icon,10")]
    [InlineData("3/20", 2, "1,2,3,1_Icon,4,5,6,7,8,9,10")]
    [InlineData("", 3, "1,2,3,4,5,6,7,8,9,10")]
    public void PromoInitialize_InsertsAtMostThreeIconsAfterStoredPositions(string positions, int count, string expected)
    {
        PlayerPrefs.SetInt("IsCrossEnabled", 1);
        PlayerPrefs.SetString("Cross_en", positions);
        // At most three icons are used: "3/7/9/10" drops 10, a position past 10 gives no icon, and
        // an empty list gives none.
        Assert.Equal(expected, string.Join(",", PromoInitialize.GetCorrectPromoList(count)));
    }

    [Fact]
    public void CarouselLogic_FallsBackToFirstIconWhenNoIconHasTheNumber()
    {
        LoadPromos();
        CrossManager.instance.SetNumberOfPromosForLanguage(MageAppUILang.none, 1);
        CrossManager.instance.LoadPromoForCurrentLanguage();
        var icon = CarouselLogic.instance.InstantiateCharacter("2_Icon");
        // No icon carries the number 2, so the first icon is used.
        Assert.Equal("shapesgame", icon.GetComponent<PromoIconCopy>().appId);
    }

    [Fact]
    public void ClearMainMenuCharacters_RemovesFirstChildOfEachControl()
    {
        var full = new GameObject("full");
        var empty = new GameObject("empty");
        new GameObject("first").transform.SetParent(full.transform);
        new GameObject("second").transform.SetParent(full.transform);
        Host(new ClearMainMenuCharacters { persControls = new FsmGameObject[] { full, empty } });
        PlayerLoop.RunFrame();
        // Only the first child of each control is removed, and a control without children is left
        // alone.
        Assert.Equal("second", full.transform.GetChild(0).name);
        Assert.Equal(1, full.transform.childCount);
        Assert.Equal(0, empty.transform.childCount);
    }

    [Fact]
    public void ContentDownloader_KeepsArrivedBundlesAndLogsMissingOnes()
    {
        var downloader = ContentDownloader.instance;
        downloader.assetBundles.Clear();
        downloader.EnableDownloader();
        // Nothing arrives until frames run.
        Assert.Empty(downloader.assetBundles);
        PlayerLoop.RunFrames(2);
        // Three bundles arrive and each missing one logs "404", twenty in all.
        Assert.Equal(3, downloader.assetBundles.Count);
        Assert.Equal(20, Debug.messages.Count(m => m == "404"));
    }

    [Fact]
    public void AudioLoader_RetriesOfflineUntilTimeout()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        var codes = new List<long>();
        // Offline, the request with 4 ends within a second with code 0. The one with 120 keeps
        // retrying and reports 200 once the network returns.
        AudioLoader.GetAssetBundle("music", 120, 5f).OnComplited += p => codes.Add(p.result ? p.responseCode : -1);
        AudioLoader.GetAssetBundle("music", 4, 5f).OnComplited += p => codes.Add(p.responseCode);
        PlayerLoop.RunFor(1f);
        Assert.Equal(new long[] { 0 }, codes);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PlayerLoop.RunFor(5f);
        Assert.Equal(new long[] { 0, 200 }, codes);
    }
}
