/*
 * Lazily created global event bus that keeps one multicast delegate per event type. Listeners are
 * keyed by their generic type, while Invoke looks up the event's runtime type, so only listeners
 * registered for that exact type run.
 */
using System;
using System.Collections.Generic;

public class EventManager {
    public delegate void EventDelegate<T>(T e) where T : BaseEvent;

    private static EventManager s_Instance;
    private Dictionary<Type, Delegate> m_Events;

    public EventManager() {
        m_Events = new Dictionary<Type, Delegate>();
    }

    // Public

    public static EventManager GetInstance() {
        if (s_Instance == null) {
            s_Instance = new EventManager();
        }

        return s_Instance;
    }

    public void AddListener<T>(EventDelegate<T> listener) where T : BaseEvent {
        Type eventType = typeof(T);

        // Combines the listener with any existing ones for T, so adding the same listener twice
        // makes it run twice.
        m_Events[eventType] = m_Events.ContainsKey(eventType) ? Delegate.Combine(m_Events[eventType], listener) : listener;
    }

    public void RemoveListener<T>(EventDelegate<T> listener) where T : BaseEvent {
        Type eventType = typeof(T);

        if (m_Events.ContainsKey(eventType)) {
            Delegate d = Delegate.Remove(m_Events[eventType], listener);

            // Drops the key once its last listener is gone, so Invoke skips that event type.
            if (d == null) {
                m_Events.Remove(eventType);
            } else {
                m_Events[eventType] = d;
            }
        }
    }

    public void Invoke(BaseEvent e) {
        Type eventType = e.GetType();
        if (m_Events.ContainsKey(eventType)) {
            m_Events[eventType].DynamicInvoke(e);
        }
    }
}
