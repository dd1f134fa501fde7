// Stand-in for the Unity engine's services: remote config (RemoteSettings), Unity Analytics, scene loading and the UI Text component.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// The remote-config service: on the third frame, when online and the JSON file
    /// named by UNITY_REMOTE_SETTINGS (host-settable as source) exists, its values are fetched and Updated is raised.
    /// </summary>
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;

        private static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        private const int fetchFrame = 3;

        public static string source { get; set; } = Environment.GetEnvironmentVariable("UNITY_REMOTE_SETTINGS");

        internal static void Clear() { values.Clear(); }

        internal static void OnFrame()
        {
            if (Time.frameCount != fetchFrame) { return; }
            if (Application.internetReachability == NetworkReachability.NotReachable || string.IsNullOrEmpty(source) || !File.Exists(source)) { return; }
            using (var doc = JsonDocument.Parse(File.ReadAllText(source)))
            {
                values = doc.RootElement.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.Clone());
            }
            Updated?.Invoke();
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
        public static bool GetBool(string key, bool defaultValue = false)
        {
            if (!values.TryGetValue(key, out var v)) { return defaultValue; }
            return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.False ? false : defaultValue);
        }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>
    /// This stub has only Ok, while Unity's AnalyticsResult also has failure values such as
    /// NotInitialized.
    /// </summary>
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>Every event sent, for a host or test to read.</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> sentEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

        /// <summary>
        /// Unity uploads the event to Unity Analytics; this stub only records and prints it, and it
        /// always returns Ok.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            sentEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            var data = eventData == null ? string.Empty : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("[Analytics] " + customEventName + " {" + data + "}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    /// <summary>Loading a scene ends the frame by destroying every root not kept with DontDestroyOnLoad, then raises sceneLoaded so the host builds the scene.</summary>
    public static class SceneManager
    {
        private static int? pending;
        private static Scene active;

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Clear() { pending = null; }
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

        internal static void OnEndOfFrame()
        {
            if (pending == null) { return; }
            // The name here is built from the index, while Unity takes a scene's name from its
            // asset in the build settings.
            active = new Scene { buildIndex = pending.Value, name = "Scene" + pending.Value };
            pending = null;
            foreach (var go in PlayerLoop.sceneObjects.Where(g => g.transform.parent == null && !g.persistent).ToList())
            {
                PlayerLoop.DestroyNow(go);
            }
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}
