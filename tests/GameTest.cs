/*
 * Resets the fake engine loop, message table, purchase and store services, network state and fake
 * device lists in the constructor, so each xUnit test instance starts clean. Dispose resets the
 * loop again and deletes the temporary folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh engine, device, store and storage.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new GUID for each instance keeps the folders of separate tests apart.
    /// </summary>
    protected readonly string tempFolder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        PlayerLoop.Reset();
        Messenger.eventTable.Clear();
        Application.persistentDataPath = Path.Combine(tempFolder, "persistent");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        UnityEngine.Purchasing.UnityPurchasing.ResetForTest();
        UnityEngine.Store.StoreService.ResetForTest();
        AndroidDevice.installedApps.Clear();
        AndroidDevice.openedApps.Clear();
        AndroidDevice.sharedFolder = Path.Combine(tempFolder, "shared");
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        if (Directory.Exists(tempFolder))
        {
            Directory.Delete(tempFolder, true);
        }
    }
}
