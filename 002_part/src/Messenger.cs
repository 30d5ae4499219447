/*
 * A string-keyed event system made of three static classes for handlers with zero, one or two
 * arguments. Each closed generic type keeps its own table, so a handler added through
 * Messenger<int> runs only for Messenger<int>.Invoke with the same key. Adding combines delegates
 * and removing the last handler drops the key. Add and remove lock the table; Invoke reads it
 * without locking and does nothing when no handler is registered.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Messenger {
  private static Dictionary<string, System.Delegate> eventTable = new Dictionary<string, System.Delegate>();
  public static void AddListener(string eventType, Callback handler) {
    lock (eventTable) {
      // For the first handler the entry is null, and null plus the handler gives just the handler.
      if (!eventTable.ContainsKey(eventType)) eventTable[eventType] = null;
      // Adding the same handler twice makes it run twice per Invoke.
      eventTable[eventType] = (Callback)eventTable[eventType] + handler;
    }
  }
  public static void RemoveListener(string eventType, Callback handler) {
    lock (eventTable) {
      if (eventTable.ContainsKey(eventType)) {
        // Removing a handler that was never added leaves the chain unchanged.
        eventTable [eventType] = (Callback)eventTable [eventType] - handler;
        if (eventTable [eventType] == null)
          eventTable.Remove (eventType);
      }
    }
  }

  public static void Invoke(string eventType) {
    System.Delegate del;
    if (eventTable.TryGetValue(eventType, out del)) {
      Callback callback = (Callback)del;
      // Handlers run in the order added; an exception in one stops the rest.
      if (callback != null) callback();
    }
  }
}

/// <summary>
/// Each distinct T gets a separate static table.
/// </summary>
public static class Messenger<T> {
  private static Dictionary<string, System.Delegate> eventTable = new Dictionary<string, System.Delegate>();
  public static void AddListener(string eventType, Callback<T> handler) {
    lock (eventTable) {
      if (!eventTable.ContainsKey(eventType)) eventTable.Add(eventType, null );
      eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
    }
  }
  public static void RemoveListener(string eventType, Callback<T> handler) {
    lock (eventTable) {
      if (eventTable.ContainsKey(eventType)) {
        eventTable [eventType] = (Callback<T>)eventTable [eventType] - handler;
        if (eventTable [eventType] == null)
          eventTable.Remove (eventType);
      }
    }
  }

  public static void Invoke(string eventType, T arg1) {
    System.Delegate del;
    if (eventTable.TryGetValue(eventType, out del)) {
      Callback<T> callback = (Callback<T>)del;
      if (callback != null) callback(arg1);
    }
  }
}

public static class Messenger<T, U> {
  private static Dictionary<string, System.Delegate> eventTable = new Dictionary<string, System.Delegate>();
  public static void AddListener(string eventType, Callback<T, U> handler) {
    lock (eventTable) {
      if (!eventTable.ContainsKey(eventType)) eventTable.Add(eventType, null );
      eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
    }
  }
  public static void RemoveListener(string eventType, Callback<T, U> handler) {
    lock (eventTable) {
      if (eventTable.ContainsKey(eventType)) {
        eventTable [eventType] = (Callback<T, U>)eventTable [eventType] - handler;
        if (eventTable [eventType] == null)
          eventTable.Remove (eventType);
      }
    }
  }

  public static void Invoke(string eventType, T arg1, U arg2) {
    System.Delegate del;
    if (eventTable.TryGetValue(eventType, out del)) {
      Callback<T, U> callback = (Callback<T, U>)del;
      if (callback != null) callback(arg1, arg2);
    }
  }
}
