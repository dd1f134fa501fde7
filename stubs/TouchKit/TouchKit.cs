// Stand-in for TouchKit's entry point: keeps the gesture recognizers and feeds them the engine's touches every frame.
using System.Collections.Generic;
using UnityEngine;

public static class TouchKit
{
    private const string PumpObjectName = "_auto_TouchKit";

    // Static, so the recognizers outlive the pump object; a new pump takes them over.
    private static readonly List<TKAbstractGestureRecognizer> _recognizers = new List<TKAbstractGestureRecognizer>();
    private static TouchKitPump _pump;

    static TouchKit()
    {
        // A fresh engine (a new test) starts with no recognizers and all of them switched on.
        PlayerLoop.onReset += () =>
        {
            _recognizers.Clear();
            _pump = null;
        };
    }

    public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        if (!_recognizers.Contains(recognizer))
        {
            _recognizers.Add(recognizer);
        }
        EnsurePump();
    }

    public static void removeGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        _recognizers.Remove(recognizer);
    }

    /// <summary>Switches every recognizer added so far on or off; one added later keeps its own switch.</summary>
    public static void enabledGestureRecognizers(bool enabled)
    {
        foreach (TKAbstractGestureRecognizer recognizer in _recognizers)
        {
            recognizer.enabled = enabled;
            if (!enabled)
            {
                recognizer.Reset();
            }
        }
    }

    private static void EnsurePump()
    {
        if (_pump)
        {
            return;
        }
        var go = new GameObject(PumpObjectName);
        Object.DontDestroyOnLoad(go);
        _pump = go.AddComponent<TouchKitPump>();
    }

    /// <summary>One frame of touches, given to every enabled recognizer.</summary>
    internal static void Process(TouchKitPump pump, Touch[] touches, float time)
    {
        if (pump != _pump)
        {
            return;
        }
        // A recognizer's handler may add, remove or switch recognizers, so work on a snapshot.
        foreach (TKAbstractGestureRecognizer recognizer in _recognizers.ToArray())
        {
            if (!recognizer.enabled || !_recognizers.Contains(recognizer))
            {
                recognizer.Reset();
                continue;
            }
            recognizer.Feed(touches, time);
        }
    }
}

/// <summary>The hidden component whose Update hands Input.touches to TouchKit.</summary>
internal sealed class TouchKitPump : MonoBehaviour
{
    private void Update()
    {
        TouchKit.Process(this, Input.touches, Time.time);
    }
}
