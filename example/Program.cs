/*
 * Runs the game without an engine window. It points remote settings at a JSON file beside the
 * program unless a source is already set, prints every purchase result, and builds the menu scene
 * in code, rebuilding it on every scene load. It then runs two seconds of frames, asks for the
 * pick-purchase of "buyall" and drags the carousel left over 90 frames. Last it prints whether the
 * full-version switch view is shown, the carousel slots, the "buyall" unlock and the count of
 * loaded sound bundles.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Lornetra;
using Helpers.RemoteSettingsWrapper;
using HutongGames.PlayMaker;
using JalroVia.Carousel;
using Lornetra.CrossPromotion;
using SuperNumbers.Common.Server;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Does the engine's part: builds scene 0 in code, runs the frame loop and prints what the game did.</summary>
public static class Program
{
    /// <summary>
    /// Both are replaced by each BuildScene, so after a scene load they point at the new scene's
    /// carousel and spawn points.
    /// </summary>
    private static GameObject _carousel;
    private static GameObject[] _spawnPoints;

    public static int Main()
    {
        RemoteSettings.source = RemoteSettings.source ?? Path.Combine(AppContext.BaseDirectory, "remote-settings.json");
        Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete",
            (action, product, result, reason) => Console.WriteLine("Purchase of " + product + ": " + (result ? "bought" : "not bought (" + reason + ")")));
        // Any later scene load rebuilds the whole scene through BuildScene, which also resets
        // _carousel and _spawnPoints.
        SceneManager.sceneLoaded += (scene, mode) => BuildScene();
        BuildScene();

        // Two seconds of game time pass before the purchase request, giving the scene's components
        // frames to start.
        PlayerLoop.RunFor(2f);
        Messenger.Broadcast<IAPAction, string>("mg_iapAction", IAPAction.PurchasePick, "buyall");
        for (int i = 0; i < 90; i++)
        {
            // Unity's bool test on a GameObject is false once it is destroyed, so the drag stops
            // if the carousel is removed.
            if (_carousel)
            {
                // Ninety frames at -10 each move the carousel 900 units left in all.
                _carousel.transform.position += new Vector3(-10f, 0f, 0f);
            }
            PlayerLoop.RunFrame();
        }

        Console.WriteLine("Full-version switch view: " + (UnityEngine.Object.FindObjectOfType<FVTSwitchAppButton>() != null ? "shown" : "not shown"));
        PrintCarousel();
        Console.WriteLine("Full version (buyall unlocked): " + InAppProducts.instance.GetUnlock("buyall"));
        Console.WriteLine("Sound bundles loaded: " + ContentDownloader.instance.assetBundles.Count);
        return 0;
    }

    private static void BuildScene()
    {
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("RemoteSettings", typeof(RemoteSettingsController));
        // Only reading instance matters here; the values are discarded.
        _ = GlobalSingletonBehaviour<IAPProxyController>.instance;
        _ = GlobalSingletonBehaviour<FVTSwitchAppController>.instance;
        new GameObject("PromoLoader", typeof(RunPromoLoader), typeof(LoadCharactersAsync));
        ContentDownloader.instance.EnableDownloader();

        _carousel = new GameObject("Carousel");
        _spawnPoints = new GameObject[6];
        // Each of the six slots holds a spawn point, an icon frame and a character frame as
        // siblings; PrintCarousel later reads each spawn point's first child.
        for (int i = 0; i < _spawnPoints.Length; i++)
        {
            var slot = new GameObject("Slot" + i);
            slot.transform.SetParent(_carousel.transform);
            _spawnPoints[i] = new GameObject("SpawnPoint" + i);
            _spawnPoints[i].transform.SetParent(slot.transform);
            new GameObject("IconFrame").transform.SetParent(slot.transform);
            new GameObject("CharacterFrame").transform.SetParent(slot.transform);
        }

        var menu = new GameObject("MainMenuFSM", typeof(Animation));
        // The clip name must match the animName given to the Scroll state below.
        menu.GetComponent<Animation>().clips.Add(new AnimationClip { name = "CarouselTurn", length = 1f });
        var fsm = menu.AddComponent<PlayMakerFSM>();
        fsm.AddState("WaitForContent");
        // Init gets the same six spawn points that the carousel holds and PrintCarousel reads.
        fsm.AddState("Init", new SpawnpointInitialization { spawnPoints = _spawnPoints, neededNum = 1, lastCharacter = new FsmString() });
        fsm.AddState("Scroll", new ReinitSpawnpoints
        {
            GOWithAnim = new FsmOwnerDefault(),
            animName = "CarouselTurn",
            GOWithBobruyskScript = _carousel,
            spawnPoints = _spawnPoints,
            Length = 100
        });
        // WaitForContent is left only on the ContentReady event, which the ContentReady component
        // sends; Init then moves on to Scroll once it finishes.
        fsm.AddTransition("WaitForContent", "ContentReady", "Init");
        fsm.AddTransition("Init", Fsm.FinishedEvent, "Scroll");
        menu.AddComponent<ContentReady>();
    }

    private static void PrintCarousel()
    {
        if (!_carousel)
        {
            Console.WriteLine("Carousel: cleared");
            return;
        }
        foreach (var point in _spawnPoints)
        {
            // The first child of a spawn point counts as its character; an empty point prints "-".
            var character = point.transform.childCount > 0 ? point.transform.GetChild(0).gameObject : null;
            // A character is locked when any of its descendants, searched depth first, is named
            // "Lock(Clone)".
            var locked = character != null && character.FindChild("Lock(Clone)") != null;
            Console.WriteLine(point.name + ": " + (character == null ? "-" : character.name) + (locked ? " [locked]" : string.Empty));
        }
    }

    /// <summary>The scene's wait: the carousel starts once the characters are pooled (one each 0.1 s).</summary>
    private class ContentReady : MonoBehaviour
    {
        private void Update()
        {
            // Polled every frame; at ten pooled characters the event goes out and the component
            // removes itself, so the event is sent once per built scene.
            if (CarouselLogic.instance.charactersObjectPool.Count >= 10)
            {
                GetComponent<PlayMakerFSM>().SendEvent("ContentReady");
                Destroy(this);
            }
        }
    }
}
