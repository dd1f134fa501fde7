// Stand-in for the Messenger event system: named events with typed listeners, broadcast synchronously.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V, X>(T arg1, U arg2, V arg3, X arg4);

public static class Messenger
{
    // Event name -> the combined listeners of that event; a name without listeners has no key.
    public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Callback handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T, U>(string eventType, Callback<T, U> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T, U, V, X>(string eventType, Callback<T, U, V, X> handler)
    {
        Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Callback<T> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T, U, V, X>(string eventType, Callback<T, U, V, X> handler)
    {
        Remove(eventType, handler);
    }

    public static void Broadcast(string eventType)
    {
        Callback callback = Listeners<Callback>(eventType);
        if (callback != null)
            callback();
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Callback<T> callback = Listeners<Callback<T>>(eventType);
        if (callback != null)
            callback(arg1);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        Callback<T, U> callback = Listeners<Callback<T, U>>(eventType);
        if (callback != null)
            callback(arg1, arg2);
    }

    public static void Broadcast<T, U, V, X>(string eventType, T arg1, U arg2, V arg3, X arg4)
    {
        Callback<T, U, V, X> callback = Listeners<Callback<T, U, V, X>>(eventType);
        if (callback != null)
            callback(arg1, arg2, arg3, arg4);
    }

    private static void Add(string eventType, Delegate handler)
    {
        Delegate current;
        eventTable.TryGetValue(eventType, out current);
        CheckSignature(eventType, current, handler.GetType(), "add a listener");
        eventTable[eventType] = Delegate.Combine(current, handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current))
            return;
        CheckSignature(eventType, current, handler.GetType(), "remove a listener");
        current = Delegate.Remove(current, handler);
        if (current == null)
            eventTable.Remove(eventType);
        else
            eventTable[eventType] = current;
    }

    private static TCallback Listeners<TCallback>(string eventType) where TCallback : Delegate
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current) || current == null)
            return null;
        CheckSignature(eventType, current, typeof(TCallback), "broadcast");
        return (TCallback)current;
    }

    private static void CheckSignature(string eventType, Delegate current, Type wanted, string action)
    {
        if (current != null && current.GetType() != wanted)
        {
            throw new InvalidOperationException(string.Format(
                "Messenger: cannot {0} for event \"{1}\" as {2}: its listeners are {3}.",
                action, eventType, wanted, current.GetType()));
        }
    }
}
