/*
 * Keeps one combined delegate per event name in a static dictionary. Add and Remove fold handlers
 * in and out with Delegate.Combine and Delegate.Remove. A dispatch casts the stored delegate to
 * the Action type that matches its arguments.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide events by name, with no, one or two arguments. A dispatch reaches the listeners
/// added with the same argument types.
/// </summary>
public static class Messenger
{
    static readonly Dictionary<string, Delegate> m_Events = new Dictionary<string, Delegate>();

    static void Add(string eventName, Delegate handler)
    {
        m_Events.TryGetValue(eventName, out Delegate current);
        // With no entry yet, current is null and Combine returns the handler itself; a handler of
        // a different Action type under the same name makes Combine throw.
        m_Events[eventName] = Delegate.Combine(current, handler);
    }

    static void Remove(string eventName, Delegate handler)
    {
        if (m_Events.TryGetValue(eventName, out Delegate current))
        {
            m_Events[eventName] = Delegate.Remove(current, handler);
        }
    }

    static T Get<T>(string eventName) where T : Delegate
    {
        m_Events.TryGetValue(eventName, out Delegate current);
        // A mismatched type, or a name whose handlers were all removed, gives null, so the
        // dispatch does nothing.
        return current as T;
    }

    public static void AddListener(string eventName, Action handler) { Add(eventName, handler); }
    public static void AddListener<T>(string eventName, Action<T> handler) { Add(eventName, handler); }
    public static void AddListener<T, U>(string eventName, Action<T, U> handler) { Add(eventName, handler); }
    public static void RemoveListener(string eventName, Action handler) { Remove(eventName, handler); }
    public static void RemoveListener<T>(string eventName, Action<T> handler) { Remove(eventName, handler); }
    public static void RemoveListener<T, U>(string eventName, Action<T, U> handler) { Remove(eventName, handler); }

    public static void DispatchEvent(string eventName) { Get<Action>(eventName)?.Invoke(); }
    public static void DispatchEvent<T>(string eventName, T arg) { Get<Action<T>>(eventName)?.Invoke(arg); }
    public static void DispatchEvent<T, U>(string eventName, T arg1, U arg2) { Get<Action<T, U>>(eventName)?.Invoke(arg1, arg2); }
}
