/*
 * Keeps one multicast delegate per event name in a static dictionary, and the generic class keeps
 * a separate table for each T. Adding combines a handler in, removing drops its most recently
 * added copy, and broadcasting calls the handlers in the order they were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// String-keyed event bus without arguments. Removing a listener that was never added does nothing.
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, Action> table = new Dictionary<string, Action>();

    public static void AddListener(string eventType, Action handler)
    {
        Action current;
        // For a new event name current stays null, and null plus the handler is just the handler,
        // so the first add needs no special case.
        table.TryGetValue(eventType, out current);
        table[eventType] = current + handler;
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Action current;
        if (table.TryGetValue(eventType, out current))
        {
            // Taking out the last handler stores null under the name, which is why Broadcast
            // checks for null as well as for the key.
            table[eventType] = current - handler;
        }
    }

    public static void Broadcast(string eventType)
    {
        Action current;
        if (table.TryGetValue(eventType, out current) && current != null)
        {
            current();
        }
    }
}

/// <summary>
/// String-keyed event bus with one argument of type T.
/// </summary>
public static class Messenger<T>
{
    private static readonly Dictionary<string, Action<T>> table = new Dictionary<string, Action<T>>();

    public static void AddListener(string eventType, Action<T> handler)
    {
        Action<T> current;
        table.TryGetValue(eventType, out current);
        table[eventType] = current + handler;
    }

    public static void RemoveListener(string eventType, Action<T> handler)
    {
        Action<T> current;
        if (table.TryGetValue(eventType, out current))
        {
            table[eventType] = current - handler;
        }
    }

    public static void Broadcast(string eventType, T arg)
    {
        Action<T> current;
        if (table.TryGetValue(eventType, out current) && current != null)
        {
            current(arg);
        }
    }
}
