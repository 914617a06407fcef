// Stand-in for UnityEngine.Animator: nothing is animated, so it holds only its play state, its bool
// parameters and the events of its clip. The events are data in the prefab ("events":[{"time":0.6,
// "method":"StartChangeChestImage"}]). The clip starts when the animator becomes enabled and active,
// and again on Play and Rebind; each event is then sent once, as SendMessage to the object's
// MonoBehaviours, in the first Update after its time (in seconds of scaled time) has passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>An event of the clip: the method sent by name once the clip has played for time seconds.</summary>
        /// <remarks>A struct, so that Instantiate copies it along with the list that holds it.</remarks>
        [Serializable]
        public struct ClipEvent
        {
            public float time;
            public string method;
        }

        /// <summary>Far less than a frame: an event due on a whole frame goes on that frame despite the clock's rounding.</summary>
        private const float TimeTolerance = 0.0001f;

        public List<ClipEvent> events = new List<ClipEvent>();

        [NonSerialized] internal readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] internal string m_StateName = "";
        [NonSerialized] internal float m_PlayStartTime;
        [NonSerialized] private bool[] m_Sent = new bool[0];

        /// <summary>Starts the named state from its beginning. A clip's length is not known here, so normalizedTime is not applied.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_StateName = stateName;
            Restart();
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        /// <summary>Puts the animator back to its first state with its parameters cleared, and starts the clip again.</summary>
        public void Rebind()
        {
            m_Bools.Clear();
            m_StateName = "";
            Restart();
        }

        private void OnEnable()
        {
            Restart();
        }

        private void Restart()
        {
            m_PlayStartTime = Time.time;
            m_Sent = new bool[events == null ? 0 : events.Count];
        }

        private void Update()
        {
            bool[] sent = m_Sent;
            float played = Time.time - m_PlayStartTime;
            for (int i = 0; events != null && i < sent.Length && i < events.Count; i++)
            {
                if (sent != m_Sent || !isActiveAndEnabled || m_Destroyed)
                {
                    return;
                }
                if (!sent[i] && played + TimeTolerance >= events[i].time)
                {
                    sent[i] = true;
                    gameObject.SendMessage(events[i].method, null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
