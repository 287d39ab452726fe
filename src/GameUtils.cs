/*
 * A message bus that keeps one combined delegate per message type, so code can raise a message
 * without knowing its listeners; handlers of one type run in the order they were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Typed message bus: handlers are kept per message type.
/// </summary>
public static class GameUtils
{
    static Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();

    public static void EventHandlerIni()
    {
        // Drops every handler registered so far.
        handlers = new Dictionary<Type, Delegate>();
    }

    public static void AddHandler<T>(Action<T> handler)
    {
        Delegate current;
        handlers.TryGetValue(typeof(T), out current);
        // When the type has no handler yet, current is null and Delegate.Combine returns the
        // handler itself.
        handlers[typeof(T)] = Delegate.Combine(current, handler);
    }

    public static void RemoveHandler<T>(Action<T> handler)
    {
        Delegate current;
        if (handlers.TryGetValue(typeof(T), out current))
        {
            // Removing the last handler leaves null under the key, which RaiseMessage checks for.
            handlers[typeof(T)] = Delegate.Remove(current, handler);
        }
    }

    public static void RaiseMessage<T>(T message)
    {
        Delegate current;
        // The lookup uses the static type argument T, so a message raised as a base type reaches
        // only handlers of that base type.
        if (handlers.TryGetValue(typeof(T), out current) && current != null)
        {
            ((Action<T>)current)(message);
        }
    }
}
