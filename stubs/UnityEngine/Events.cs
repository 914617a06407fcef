// Stand-in for UnityEngine.Events: UnityAction and UnityEvent, the event a Button raises when it
// is clicked. Only listeners added from code are kept (none are set in prefabs), and they are
// runtime state: Instantiate does not copy them, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        /// <summary>Removes every registration of that listener (a method group compares by target and method).</summary>
        public void RemoveListener(UnityAction call)
        {
            m_Listeners.RemoveAll(l => l == call);
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        /// <summary>Calls the listeners in the order they were added; one that throws stops the rest, as in Unity.</summary>
        public void Invoke()
        {
            foreach (UnityAction listener in m_Listeners.ToArray())
            {
                listener();
            }
        }
    }
}
