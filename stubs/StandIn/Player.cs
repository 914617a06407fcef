// The host side of the engine stand-in: what the Unity player and the touch screen do. It runs
// frames of the player loop, taps objects by name, moves a finger, prints the screen and quits.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public class Player
    {
        /// <summary>Starts a fresh scene at time 0, with PlayerPrefs kept in the file at prefsPath.</summary>
        public Player(string prefsPath)
        {
            SceneRuntime.Reset();
            Resources.Reset();
            Debug.Errors.Clear();
            PlayerPrefs.Open(prefsPath);
        }

        /// <summary>Every error and exception logged since this player started.</summary>
        public IList<string> Errors
        {
            get { return Debug.Errors; }
        }

        /// <summary>The finger on the screen: its x in screen pixels, or null when no finger is down.</summary>
        private float? m_FingerX;

        public void Frame()
        {
            SceneRuntime.Frame();
        }

        /// <summary>Runs frames for this many simulated seconds.</summary>
        public void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60f - 0.001f);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>The active object of that name that is drawn last (the topmost window's first), or null.</summary>
        public GameObject Find(string name)
        {
            List<GameObject> all = SceneRuntime.AllInScene();
            for (int i = all.Count - 1; i >= 0; i--)
            {
                if (all[i].name == name && all[i].activeInHierarchy)
                {
                    return all[i];
                }
            }
            return null;
        }

        /// <summary>The k-th active object of that name in the order Screen prints them, counting from 1, or null.</summary>
        public GameObject Find(string name, int k)
        {
            foreach (GameObject go in SceneRuntime.AllInScene())
            {
                if (go.name == name && go.activeInHierarchy && --k == 0)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// Presses the active object of that name (the k-th as Screen prints them, when k is given)
        /// for 0.2 s and lets go: pointer down, 0.2 s of frames, pointer up, then click.
        /// </summary>
        public void Tap(string name, int k = 0)
        {
            GameObject target = k > 0 ? Find(name, k) : Find(name);
            if (target == null)
            {
                throw new InvalidOperationException("Nothing named " + name + " is on the screen");
            }
            PointerEventData data = new PointerEventData();
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Run(0.2f);
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>
        /// Sends a pointer event as Unity's ExecuteEvents.ExecuteHierarchy does: to the nearest
        /// object, from the target up its parents, that has an active and enabled component
        /// handling it, and there to each such component. A handler that throws is logged.
        /// </summary>
        private static void Send<T>(GameObject target, Action<T> send) where T : class
        {
            if (target == null)
            {
                return;
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (Component c in t.gameObject.m_Components)
                {
                    Behaviour b = c as Behaviour;
                    if (c is T && !c.m_Destroyed && c.gameObject.activeInHierarchy && (b == null || b.enabled))
                    {
                        handlers.Add(c as T);
                    }
                }
                if (handlers.Count == 0)
                {
                    continue;
                }
                foreach (T handler in handlers)
                {
                    try
                    {
                        send(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return;
            }
        }

        /// <summary>Puts a finger down at screen x, low on the screen where the cannon is, and runs a frame.</summary>
        public void Press(float x)
        {
            m_FingerX = x;
            FingerInput.Down(FingerPosition);
            Frame();
        }

        /// <summary>Moves the finger that is down to screen x and runs a frame.</summary>
        public void Drag(float x)
        {
            m_FingerX = x;
            FingerInput.Move(FingerPosition);
            Frame();
        }

        /// <summary>Lifts the finger and runs a frame.</summary>
        public void Release()
        {
            Vector2 position = FingerPosition;
            m_FingerX = null;
            FingerInput.Up(position);
            Frame();
        }

        private Vector2 FingerPosition
        {
            get { return new Vector2(m_FingerX ?? UnityEngine.Screen.width / 2f, UnityEngine.Screen.height * 0.2f); }
        }

        /// <summary>
        /// The active objects, one a line, indented by depth, each followed by its screen x and y in
        /// pixels when it has a 2D collider and by the text of its enabled Text components.
        /// </summary>
        public string Screen()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject root in SceneRuntime.Roots.ToArray())
            {
                Print(root.transform, 0, text);
            }
            return text.ToString();
        }

        private static void Print(Transform t, int depth, StringBuilder text)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            text.Append(' ', depth * 2).Append(t.name);
            if (t.gameObject.GetComponent<Collider2D>() != null)
            {
                // The game view spans the screen with its 1080 x 1920 design at 48 design units a world
                // unit, centred on the world's origin, and the cart takes a finger's x in that design;
                // screen y counts from the bottom.
                Vector3 p = t.position * 48f;
                text.Append(" (").Append(Mathf.RoundToInt(p.x + UnityEngine.Screen.width / 2f)).Append(", ").Append(Mathf.RoundToInt(p.y + UnityEngine.Screen.height / 2f)).Append(')');
            }
            foreach (Text label in t.gameObject.GetComponents<Text>())
            {
                if (label.isActiveAndEnabled)
                {
                    text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
                }
            }
            text.Append('\n');
            foreach (Transform child in t.m_Children)
            {
                Print(child, depth + 1, text);
            }
        }

        /// <summary>Quits as the player does: OnApplicationQuit, every object destroyed, PlayerPrefs saved.</summary>
        public void Quit()
        {
            SceneRuntime.Quit();
            PlayerPrefs.Save();
        }
    }
}
