// The engine stand-in's player loop: the scene's roots, the live behaviours and their lifecycle,
// coroutines, Invoke and the end-of-frame Destroy. One Frame() is one frame of 1/60 s.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneRuntime
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> Invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        private static float s_FixedAccumulator;

        /// <summary>Work of the other stand-ins run once a frame (tweens), and what they drop with the scene.</summary>
        internal static readonly List<Action> FrameHooks = new List<Action>();
        internal static readonly List<Action> ResetHooks = new List<Action>();

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour Target;
            internal readonly string Method;
            internal readonly float Time;

            internal Invocation(MonoBehaviour target, string method, float time)
            {
                Target = target;
                Method = method;
                Time = time;
            }
        }

        /// <summary>Drops the scene: its objects count as destroyed, with no messages sent.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in AllInScene())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            Roots.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            s_Destroys.Clear();
            s_FixedAccumulator = 0f;
            Time.Reset();
            Physics2D.Reset();
            foreach (Action hook in ResetHooks)
            {
                hook();
            }
        }

        /// <summary>Every object of the scene in drawing order: each root, then its children depth first.</summary>
        internal static List<GameObject> AllInScene()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in Roots.ToArray())
            {
                Collect(root.transform, all);
            }
            return all;
        }

        private static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.gameObject);
            foreach (Transform child in t.m_Children)
            {
                Collect(child, all);
            }
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            foreach (GameObject go in AllInScene())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        /// <summary>Runs Awake (once) and OnEnable on a component of an object active in the scene.</summary>
        internal static void Awaken(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.m_Destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Behaviours.Add(b);
                Messages.Invoke(b, "Awake");
            }
            if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_OnEnableCalled = true;
                Messages.Invoke(b, "OnEnable");
            }
        }

        private static void Disable(Behaviour b)
        {
            if (b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                Messages.Invoke(b, "OnDisable");
            }
        }

        /// <summary>Sends the activation messages down the tree after an object's active state or parent changed.</summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive == wasActive)
            {
                return;
            }
            if (isActive)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Awaken(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    Disable(b);
                    StopCoroutines(b);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b.m_Enabled)
            {
                Awaken(b);
            }
            else
            {
                Disable(b);
            }
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Owner == owner)
                {
                    c.Stop();
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        /// <summary>Destroys an object now: OnDisable and OnDestroy down its tree, then it is gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                Transform t = go.transform;
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                }
                else
                {
                    Roots.Remove(go);
                }
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    Disable(b);
                    DestroyBehaviour(b);
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    DestroyBehaviour(b);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        private static void DestroyBehaviour(Behaviour b)
        {
            StopCoroutines(b);
            Invokes.RemoveAll(i => i.Target == b);
            if (b.m_Awoken && !b.m_Destroyed)
            {
                Messages.Invoke(b, "OnDestroy");
            }
            b.m_Destroyed = true;
            Behaviours.Remove(b);
        }

        private static bool Live(Behaviour b)
        {
            return !b.m_Destroyed && b.m_Enabled && b.gameObject.activeInHierarchy;
        }

        /// <summary>One frame: Start, the fixed steps (FixedUpdate, physics), Update, Invoke, coroutines, the other stand-ins' work, LateUpdate, the end of the frame.</summary>
        internal static void Frame()
        {
            Time.s_FrameCount++;
            Time.s_DeltaTime = Time.FrameStep * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_UnscaledTime += Time.FrameStep;

            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (!b.m_Destroyed && !b.m_PauseSent && b.gameObject.activeInHierarchy)
                {
                    b.m_PauseSent = true;
                    Messages.Send(b, "OnApplicationPause", false);
                }
                if (Live(b) && !b.m_Started)
                {
                    b.m_Started = true;
                    object routine = Messages.Invoke(b, "Start");
                    if (routine is System.Collections.IEnumerator && b is MonoBehaviour)
                    {
                        ((MonoBehaviour)b).StartCoroutine((System.Collections.IEnumerator)routine);
                    }
                }
            }

            s_FixedAccumulator += Time.s_DeltaTime;
            // This stub has no Time.maximumDeltaTime cap, so a large timeScale makes this loop run
            // every fixed step that fits in the accumulator. Unity clamps the frame's delta time
            // and with it the fixed steps per frame.
            while (s_FixedAccumulator >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                foreach (Behaviour b in Behaviours.ToArray())
                {
                    if (Live(b) && b.m_Started)
                    {
                        Messages.Invoke(b, "FixedUpdate");
                    }
                }
                Physics2D.Step(Time.fixedDeltaTime);
            }

            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (Live(b) && b.m_Started)
                {
                    Messages.Invoke(b, "Update");
                }
            }

            foreach (Invocation i in Invokes.ToArray())
            {
                if (Time.time >= i.Time && Invokes.Remove(i) && i.Target)
                {
                    // A name with no parameterless method of that name is silently skipped in this
                    // stub, unlike Unity, which logs an error when an Invoke cannot find its
                    // method.
                    Messages.Invoke(i.Target, i.Method);
                }
            }

            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Ready(false))
                {
                    c.Step();
                }
            }

            foreach (Action hook in FrameHooks.ToArray())
            {
                hook();
            }

            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (Live(b) && b.m_Started)
                {
                    Messages.Invoke(b, "LateUpdate");
                }
            }

            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Ready(true))
                {
                    c.Step();
                }
            }

            foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
            {
                if (Time.time >= d.Value)
                {
                    s_Destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
        }

        /// <summary>Quitting: OnApplicationQuit to every behaviour, then every object is destroyed.</summary>
        internal static void Quit()
        {
            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (!b.m_Destroyed)
                {
                    Messages.Invoke(b, "OnApplicationQuit");
                }
            }
            Application.s_IsPlaying = false;
            foreach (GameObject root in Roots.ToArray())
            {
                DestroyNow(root);
            }
            Application.s_IsPlaying = true;
        }
    }

    /// <summary>Finds a component's message methods by name, private ones included, as Unity does.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        private static MethodInfo[] Find(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo[] found;
            if (!s_Cache.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                s_Cache[key] = found;
            }
            return found;
        }

        /// <summary>Calls the parameterless method of that name; an exception is logged, as Unity does.</summary>
        internal static object Invoke(object target, string name)
        {
            foreach (MethodInfo m in Find(target.GetType(), name))
            {
                if (m.GetParameters().Length == 0)
                {
                    return Call(m, target, null);
                }
            }
            return null;
        }

        /// <summary>Calls the method of that name with value if it takes one parameter, else with none; false when there is none.</summary>
        internal static bool Send(object target, string name, object value)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    Call(m, target, new object[] { value });
                    return true;
                }
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    Call(m, target, null);
                    return true;
                }
            }
            return false;
        }

        private static object Call(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>The name of the method a compiler-made iterator was written in, for StopCoroutine(string).</summary>
        internal static string IteratorMethodName(object routine)
        {
            string typeName = routine.GetType().Name;
            int open = typeName.IndexOf('<');
            int close = typeName.IndexOf('>');
            return open >= 0 && close > open ? typeName.Substring(open + 1, close - open - 1) : typeName;
        }
    }
}
