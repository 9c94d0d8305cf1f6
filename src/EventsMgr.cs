/*
 * A lazily made single manager maps each event name to a list of handlers. A dispatch calls the
 * handlers in attach order with the given data.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// Named events: handlers attached to a name get the data of each dispatch of it.
    /// </summary>
    public class EventsMgr
    {
        private static EventsMgr m_instance;
        /// <summary>
        /// Duplicates are allowed: a handler attached twice runs twice, and each DetachEvent
        /// removes only its first occurrence.
        /// </summary>
        private Dictionary<string, List<Action<object>>> m_events = new Dictionary<string, List<Action<object>>>();

        public static EventsMgr Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new EventsMgr();
                }
                return m_instance;
            }
        }

        public void AttachEvent(string name, Action<object> handler)
        {
            if (!m_events.ContainsKey(name))
            {
                m_events[name] = new List<Action<object>>();
            }
            m_events[name].Add(handler);
        }

        public void DetachEvent(string name, Action<object> handler)
        {
            if (m_events.ContainsKey(name))
            {
                m_events[name].Remove(handler);
            }
        }

        public void DispatchEvent(string name, object data = null)
        {
            if (!m_events.ContainsKey(name))
            {
                return;
            }
            // Iterating a copy lets handlers attach or detach during a dispatch; such changes take
            // effect from the next dispatch.
            foreach (Action<object> handler in m_events[name].ToArray())
            {
                handler(data);
            }
        }
    }
}
