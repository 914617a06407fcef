// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the parts attached to a
// GameObject. Behaviours receive the lifecycle messages (Awake, OnEnable, Start, Update, ...)
// by name, private ones included; MonoBehaviours also run coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        internal override string NameOf()
        {
            return m_GameObject == null ? "" : m_GameObject.name;
        }

        internal override void SetName(string value)
        {
            m_GameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_OnEnableCalled;
        [NonSerialized] internal bool m_PauseSent;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                SceneRuntime.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield now, then once a frame as its yields say.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            SceneRuntime.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(Messages.Invoke(this, methodName) as IEnumerator);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        /// <summary>
        /// Unity's string overload stops only coroutines started with StartCoroutine(string), but
        /// this stub stops every coroutine of this behaviour whose recorded MethodName equals the
        /// name, however it was started.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in SceneRuntime.Coroutines.ToArray())
            {
                if (c.Owner == this && c.MethodName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            SceneRuntime.StopCoroutines(this);
        }

        /// <summary>Calls the method of that name after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time)
        {
            SceneRuntime.Invokes.Add(new SceneRuntime.Invocation(this, methodName, Time.time + time));
        }

    }

    /// <summary>The base of what a coroutine can yield to wait.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Resumes the coroutine once this many seconds of scaled time have passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Resumes the coroutine once this many seconds of unscaled time have passed.</summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        /// <summary>
        /// In Unity this type derives from CustomYieldInstruction, with a waitTime property and
        /// keepWaiting. In this stub it is a plain YieldInstruction, and only Coroutine.Step reads
        /// its seconds.
        /// </summary>
        internal float m_Seconds;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
        }
    }

    /// <summary>Resumes the coroutine at the end of the frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly string MethodName;
        internal bool Done;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private int m_ResumeFrame;
        private double m_ResumeTime = -1.0;
        private double m_ResumeRealtime = -1.0;
        private bool m_EndOfFrame;
        private Coroutine m_Awaited;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            MethodName = Messages.IteratorMethodName(routine);
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            SceneRuntime.Coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (Done || endOfFrame != m_EndOfFrame)
            {
                return false;
            }
            if (m_EndOfFrame)
            {
                return true;
            }
            if (m_Awaited != null)
            {
                return m_Awaited.Done;
            }
            if (Time.frameCount < m_ResumeFrame)
            {
                return false;
            }
            if (m_ResumeTime >= 0.0)
            {
                return Time.s_Time >= m_ResumeTime - 1E-06;
            }
            if (m_ResumeRealtime >= 0.0)
            {
                return Time.s_UnscaledTime >= m_ResumeRealtime - 1E-06;
            }
            return true;
        }

        /// <summary>Moves the routine to its next yield and records what that yield waits for.</summary>
        internal void Step()
        {
            m_ResumeTime = -1.0;
            m_ResumeRealtime = -1.0;
            m_EndOfFrame = false;
            m_Awaited = null;
            while (!Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    m_Stack.Push((IEnumerator)current);
                    continue;
                }
                m_ResumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds)
                {
                    m_ResumeTime = Time.s_Time + ((WaitForSeconds)current).m_Seconds;
                }
                else if (current is WaitForSecondsRealtime)
                {
                    m_ResumeRealtime = Time.s_UnscaledTime + ((WaitForSecondsRealtime)current).m_Seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    m_EndOfFrame = true;
                }
                else if (current is Coroutine)
                {
                    m_Awaited = (Coroutine)current;
                }
                return;
            }
        }
    }
}
