using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>Sends the app's events on to the analytics service.</summary>
public class AnalyticsService : GlobalSingletonBehaviour<AnalyticsService>
{
    public void TrackEvent(string key, long value)
    {
        TrackEvent(key, new Dictionary<string, object> { ["value"] = value });
    }

    public void TrackEvent(string key, string value)
    {
        TrackEvent(key, new Dictionary<string, object> { ["value"] = value });
    }

    public void TrackEvent(string key, Dictionary<string, object> data)
    {
        Analytics.CustomEvent(key, data);
    }
}

/// <summary>An event or setting key: its parts joined by dots.</summary>
public class AnalyticsKey
{
    protected readonly List<string> parts = new List<string>();

    public AnalyticsKey(params string[] parts)
    {
        this.parts.AddRange(parts);
    }

    public static string Create(AnalyticsKey key)
    {
        return key.ToString();
    }

    public override string ToString()
    {
        return string.Join(".", parts);
    }
}

/// <summary>A key of the toolkit's own events.</summary>
public class MtkAnalyticsKey : AnalyticsKey
{
    public MtkAnalyticsKey(string group, string name) : base(group, name)
    {
    }

    /// <summary>Adds the active store, so each store's events stand apart.</summary>
    public MtkAnalyticsKey SetStore()
    {
        parts.Add(PrjSettings.instance.activePlatformSettings.appStore.ConvertToString());
        return this;
    }
}

namespace Telronix
{
    /// <summary>A key of the app's own events and settings.</summary>
    public class AppAnalyticsKey : AnalyticsKey
    {
        public AppAnalyticsKey(string group, string name) : base(group, name)
        {
        }
    }
}
