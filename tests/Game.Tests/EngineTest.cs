using System;
using System.IO;
using System.Reflection;
using LocalyticsUnity;
using UnityEngine;
using UnityEngine.Purchasing;

// Base of the tests: a clean engine, a fresh persistentDataPath and the game as at a fresh launch.
public abstract class EngineTest : IDisposable
{
    readonly string dataPath = Directory.CreateTempSubdirectory("game-tests-").FullName;

    protected EngineTest()
    {
        EngineHost.Reset(dataPath);
        Relaunch();
        typeof(GameLoader).GetField("SceneInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Localytics.ClearForTest();
        UnityPurchasing.ClearForTest();
        Swrve.SwrveSDK.ClearForTest();
        Android.NativeAppStoreController.OpenedInStore.Clear();
        (Android.HapticController.DeviceSupportsVibration, Android.HapticController.KeyClicks, StoreReview.ReviewPrompt.Requests) = (false, 0, 0);
    }

    // The game's static save state, as at a fresh launch.
    protected static void Relaunch()
    {
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(SaveLoad).GetField("_hasLoaded", flags).SetValue(null, false);
        typeof(SaveLoad).GetField("_savedGame", flags).SetValue(null, new GameSave());
        typeof(GameData).GetField("_instance", flags).SetValue(null, null);
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }
}
