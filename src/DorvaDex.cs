/*
 * ManagerAttribute tags properties with an optional init stage and a custom hookup string. The
 * Messenger classes are static event hubs for callbacks with zero to three arguments. All four
 * share the one MessengerInternal.eventTable, so an event name holds a single delegate, and a
 * broadcast must use the same signature as the listeners added under it. Each add, remove and
 * broadcast first calls the matching MessengerInternal hook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[global::System.AttributeUsage(AttributeTargets.Property)]
public class ManagerAttribute : System.Attribute {

    public int? InitStage;

    public string CustomHookup;

    /// <summary>
    /// A nullable field cannot be set as a named argument in attribute syntax, so this int wrapper
    /// sets it; it reads 0 when no stage was given.
    /// </summary>
    public int InitStageArg {
        get { return InitStage ?? 0; }
        set { this.InitStage = value; }
    }

}

/// <summary>Simple event messenger (no args) that handles the basic Observer pattern.
/// Provides a central point for managing events and agregating event handling to a degree.
/// Also prevents a lot of common mistakes when adding/removing listeners.
/// </summary>
public static class Messenger {
    static private Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

    //No parameters
    static public void AddListener(string eventType, Callback handler) {
        MessengerInternal.OnListenerAdding(eventType, handler);
        // The indexer read needs the key to exist, so it relies on OnListenerAdding creating the
        // entry. Combining with a null value simply yields the handler.
        eventTable[eventType] = (Callback)eventTable[eventType] + handler;
    }

    static public void RemoveListener(string eventType, Callback handler) {
        if (eventTable.ContainsKey(eventType)) {
            MessengerInternal.OnListenerRemoving(eventType, handler);
            // Removes the last matching registration; removing the only one leaves null stored
            // under the key.
            eventTable[eventType] = (Callback)eventTable[eventType] - handler;
            MessengerInternal.OnListenerRemoved(eventType);
        }
    }

    static public void Broadcast(string eventType) {
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    static public void Broadcast(string eventType, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        // An event name that was never added does nothing here. A stored null takes the throw
        // branch, just as a delegate of another type does.
        if (eventTable.TryGetValue(eventType, out d)) {
            Callback callback = d as Callback;
            if (callback != null) {
                callback();
            } else {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

/// <summary>
/// Extends the use of the event messenger to have a 1 parameter Broadcast call that handles the basic Observer pattern.
/// Will check for types during AddListener and RemoveListener calls to ensure the correct types were given. Otherwise
/// it will complain about the mismatched types in a broadcast event.
/// </summary>
/// <typeparam name="T"></typeparam>
static public class Messenger<T> {
    static private Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

    //Single parameter
    static public void AddListener(string eventType, Callback<T> handler) {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
    }

    static public void RemoveListener(string eventType, Callback<T> handler) {
        if (eventTable.ContainsKey(eventType)) {
            MessengerInternal.OnListenerRemoving(eventType, handler);
            eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
            MessengerInternal.OnListenerRemoved(eventType);
        }
    }

    static public void Broadcast(string eventType, T arg1) {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    static public void Broadcast(string eventType, T arg1, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d)) {
            // Delegate 'as' needs the exact type. For example, listeners added as Callback<string>
            // under "x" make Messenger<int>.Broadcast("x", 1) throw.
            Callback<T> callback = d as Callback<T>;
            if (callback != null) {
                callback(arg1);
            } else {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

/// <summary>
/// Provides a Broadcast method with 2 parameters.
/// </summary>
/// <typeparam name="T"></typeparam>
/// <typeparam name="U"></typeparam>
public static class Messenger<T, U> {
    static private Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

    //Two parameters
    static public void AddListener(string eventType, Callback<T, U> handler) {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
    }

    static public void RemoveListener(string eventType, Callback<T, U> handler) {
        if (eventTable.ContainsKey(eventType)) {
            MessengerInternal.OnListenerRemoving(eventType, handler);
            eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
            MessengerInternal.OnListenerRemoved(eventType);
        }
    }

    static public void Broadcast(string eventType, T arg1, U arg2) {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
    }

    static public void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d)) {
            // Both type arguments must match the registered handler exactly.
            Callback<T, U> callback = d as Callback<T, U>;
            if (callback != null) {
                callback(arg1, arg2);
            } else {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

/// <summary>
/// Provides a Broadcast method with 3 parameters.
/// </summary>
/// <typeparam name="T"></typeparam>
/// <typeparam name="U"></typeparam>
/// <typeparam name="V"></typeparam>
public static class Messenger<T, U, V> {
    static private Dictionary<string, Delegate> eventTable = MessengerInternal.eventTable;

    //Three parameters
    static public void AddListener(string eventType, Callback<T, U, V> handler) {
        MessengerInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
    }

    static public void RemoveListener(string eventType, Callback<T, U, V> handler) {
        if (eventTable.ContainsKey(eventType)) {
            MessengerInternal.OnListenerRemoving(eventType, handler);
            eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;
            MessengerInternal.OnListenerRemoved(eventType);
        }
    }

    static public void Broadcast(string eventType, T arg1, U arg2, V arg3) {
        Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
    }

    static public void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode) {
        MessengerInternal.OnBroadcasting(eventType, mode);
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d)) {
            // Likewise, all three type arguments must match exactly.
            Callback<T, U, V> callback = d as Callback<T, U, V>;
            if (callback != null) {
                callback(arg1, arg2, arg3);
            } else {
                throw MessengerInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}
