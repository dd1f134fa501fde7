/*
 * Checks the settings assets the game loads: the app identity, language and version data from the
 * shipped asset, the empty fallback when the platform asset is missing, the debug delete buttons,
 * and a global singleton that survives scene loads. Tests that change the static settings instance
 * or the platform store restore them in finally blocks, so later tests see the shipped values.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void AppSettingsGiveTheAppIdentityFromTheShippedAsset()
    {
        // The asset name joins the base name with the active platform and store, here android and
        // std.
        Assert.Equal("AppSettings_android_std", PrjSettings.GetAssetNameToActivePlatform("AppSettings"));
        var info = AppSettings.instance.appInfo;
        Assert.Equal(MageAppType.free, info.activeAppType);
        Assert.Equal("com.bridetia.numbersgame.lite", info.bundleIdentifier);
        Assert.Equal("com.bridetia.numbersgame.full", info.fullVersionAppId);
        Assert.Equal("com.bridetia.numbersgame.lite", info.liteVersionAppId);
        Assert.Equal("market://details?id=com.bridetia.numbersgame.full", info.GetFullVersionUri());
        Assert.Equal("numbersgame", info.appTag);
        // Both full and lite ids of this app count as its products; an id under another tag does
        // not.
        Assert.True(info.IsCurrentAppProduct("numbersgame.full"));
        Assert.True(info.IsCurrentAppProduct("numbersgame.lite"));
        Assert.False(info.IsCurrentAppProduct("othergame.full"));
        Assert.Equal(19, AppSettings.instance.ui.supportedLang.Count);
        Assert.True(AppSettings.instance.ui.supportedLang[MageAppUILang.ru]);
        Assert.Equal(MageAppUILang.en, AppSettings.instance.ui.defaultLang);

        var version = info.bundleVersion;
        info.UpdateBuildVersion("2.1");
        Assert.Equal("2.1.0.0", info.bundleVersion);
        Assert.Equal(201, info.assetBundleCode);
        info.UpdateBuildVersion(version);
    }

    [Fact]
    public void AppSettingsFallBackToAnEmptyInstanceWhenTheAssetIsMissing()
    {
        var field = typeof(AppSettings).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        var platform = PrjSettings.instance.activePlatformSettings;
        // Clearing _instance forces a reload. With the amazon store, the expected result is a
        // non-null instance with no appInfo. The finally block clears it again so the next access
        // reloads the shipped asset.
        field.SetValue(null, null);
        platform.appStore = MageAppStore.amazon;
        try
        {
            Assert.NotNull(AppSettings.instance);
            Assert.Null(AppSettings.instance.appInfo);
        }
        finally
        {
            platform.appStore = MageAppStore.std;
            field.SetValue(null, null);
        }
    }

    [Fact]
    public void DebugButtonsDeleteTheCachedCrossPromoFilesAndLogIt()
    {
        var settings = PrjSettings.instance.activePlatformSettings;
        var statePath = MTK.Services.CrossPromotion.CrossPromoState.localUri;
        var idsPath = MTK.Services.DynamicLinks.AppsIdentifiersState.localUri;
        // Both cached files and a language folder in the bundle cache are created, so every delete
        // has something to remove.
        File.WriteAllText(statePath, "{}");
        File.WriteAllText(idsPath, "{}");
        Directory.CreateDirectory(Path.Combine(MTK.Services.CrossPromotion.CrossBundleManager.cacheFolder, "en"));

        settings.DeleteCrossPromoState();
        settings.DeleteAppsIdentifiersState();
        settings.DeleteCPBundles();
        // The second delete finds no file and must log the no-file message instead.
        settings.DeleteCrossPromoState();

        Assert.False(File.Exists(statePath));
        Assert.False(File.Exists(idsPath));
        Assert.False(Directory.Exists(MTK.Services.CrossPromotion.CrossBundleManager.cacheFolder));
        Assert.Contains("PrjSettings: Deleted file at " + statePath + ".", Debug.messages);
        Assert.Contains("PrjSettings: Deleted file at " + idsPath + ".", Debug.messages);
        Assert.Contains("PrjSettings: No file to delete at " + statePath + ".", Debug.messages);

        // ShallowCopy must return a separate object: changing the copy's store leaves the original
        // at std.
        var copy = settings.ShallowCopy();
        copy.appStore = MageAppStore.google;
        Assert.Equal(MageAppStore.std, settings.appStore);
    }

    [Fact]
    public void GlobalSingletonIsKeptThroughSceneLoadsAndASecondOneGoes()
    {
        // Reading instance creates an object named _autoGlobal_AppState. A second AppState added
        // by hand, and a plain scene object, are expected to be destroyed when scene 0 loads,
        // while the singleton survives.
        var state = GlobalSingletonBehaviour<AppState>.instance;
        Assert.Equal("_autoGlobal_AppState", state.gameObject.name);
        var second = new GameObject("Second").AddComponent<AppState>();
        var scene = new GameObject("SceneObject");
        SceneManager.LoadScene(0);
        PlayerLoop.RunFrame();

        Assert.False(second);
        Assert.False(scene);
        Assert.Same(state, GlobalSingletonBehaviour<AppState>.instance);
    }
}
