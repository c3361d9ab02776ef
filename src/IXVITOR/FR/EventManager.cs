/*
 * A shared event bus: AddListener files a handler under its exact event type, and Broadcast calls
 * each handler filed under the event's runtime type, so a handler for a base event type never
 * hears subclass events. Instance creates the one manager on first use.
 */
using System;
using System.Collections.Generic;

namespace IXVITOR.FR
{
    /// <summary>
    /// Sends each FrEvent to the handlers added for its type.
    /// </summary>
    public class EventManager
    {
        public delegate void EventDelegate<T>(T e) where T : FrEvent;

        static EventManager _instance;
        readonly Dictionary<Type, List<Delegate>> _handlers = new Dictionary<Type, List<Delegate>>();

        public static EventManager Instance
        {
            get { return _instance ?? (_instance = new EventManager()); }
        }

        public void AddListener<T>(EventDelegate<T> handler) where T : FrEvent
        {
            List<Delegate> handlers;
            if (!_handlers.TryGetValue(typeof(T), out handlers))
            {
                handlers = new List<Delegate>();
                _handlers[typeof(T)] = handlers;
            }
            // There is no duplicate check, so a handler added twice runs twice per broadcast.
            handlers.Add(handler);
        }

        public void RemoveListener<T>(EventDelegate<T> handler) where T : FrEvent
        {
            List<Delegate> handlers;
            if (_handlers.TryGetValue(typeof(T), out handlers))
            {
                // Removes one matching entry only.
                handlers.Remove(handler);
            }
        }

        public void Broadcast(FrEvent e)
        {
            List<Delegate> handlers;
            if (!_handlers.TryGetValue(e.GetType(), out handlers))
            {
                return;
            }
            // A copy, so handlers added during the broadcast wait for the next one; a handler
            // removed meanwhile is skipped.
            foreach (var handler in handlers.ToArray())
            {
                if (handlers.Contains(handler))
                {
                    // An exception from a handler comes out wrapped in TargetInvocationException
                    // and stops the handlers after it.
                    handler.DynamicInvoke(e);
                }
            }
        }
    }
}
