/*
 * A static map from each GameEvent to its listeners, called in registration order when the event
 * is triggered. StartListening neither removes nor deduplicates, so a listener added twice runs
 * twice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static class EventManager
{
    private static Dictionary<GameEvent, List<UnityAction>> listeners = new Dictionary<GameEvent, List<UnityAction>>();

    public static void StartListening(GameEvent gameEvent, UnityAction listener)
    {
        if (!listeners.ContainsKey(gameEvent))
        {
            listeners.Add(gameEvent, new List<UnityAction>());
        }
        listeners[gameEvent].Add(listener);
    }

    /// <summary>
    /// Listeners whose object was destroyed, as by a scene change, are dropped and not called.
    /// </summary>
    public static void TriggerEvent(GameEvent gameEvent)
    {
        List<UnityAction> eventListeners;
        if (!listeners.TryGetValue(gameEvent, out eventListeners))
        {
            return;
        }
        // Only listeners bound to Unity objects are checked; Unity's == override reports a
        // destroyed object as null.
        eventListeners.RemoveAll(listener => listener.Target is Object && (Object)listener.Target == null);
        // Iterates a copy so a listener can register further listeners for this event without
        // breaking the loop.
        foreach (UnityAction listener in eventListeners.ToArray())
        {
            listener();
        }
    }
}
