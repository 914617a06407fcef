// Stand-in for DOTween (DG.Tweening): tweens and sequences that interpolate over the frames of the
// engine stand-in's player loop and fire their callbacks as they pass. Every ease is linear; the
// end values are exact. A tween whose target has been destroyed is killed, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only these eight eases. DOTween's Ease has many more, such as InSine,
    /// OutBounce and Flash.
    /// </summary>
    public enum Ease
    {
        Linear,
        InBack,
        InCirc,
        OutCirc,
        InCubic,
        InOutCubic,
        InOutQuad,
        InQuint
    }

    /// <summary>
    /// DOTween's LoopType also has Incremental, which this stub lacks. Only Restart and Yoyo are
    /// told apart here: Yoyo plays odd loops backward, and Restart sends a sequence's items back to
    /// their start.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// DOTween's RotateMode also has WorldAxisAdd, which this stub does not define.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }

    public enum UpdateType
    {
        Normal
    }

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Delay;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal bool m_Independent;
        internal bool m_AutoKill = true;
        internal TweenCallback m_OnComplete;
        internal bool m_Playing = true;
        internal bool m_Killed;
        internal bool m_Nested;
        internal bool m_Started;
        internal bool m_Completed;
        internal float m_DelayElapsed;
        internal float m_Elapsed;

        /// <summary>The length of one loop.</summary>
        internal abstract float Duration { get; }

        /// <summary>The length of the whole tween with its delay and loops, as a sequence that holds it sees it.</summary>
        internal float Span
        {
            get { return m_Delay + Duration * Math.Max(1, m_Loops); }
        }

        /// <summary>Reads the start values the first time the tween is reached.</summary>
        internal abstract void Begin();

        /// <summary>Shows the tween at a position within one loop, from 0 to Duration.</summary>
        internal abstract void Render(float position, bool forward);

        internal bool TargetGone()
        {
            UnityEngine.Object o = m_Target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && !o;
        }

        /// <summary>Shows the tween at a position of its whole run (all loops), going forward or back.</summary>
        internal void Goto(float position, bool forward)
        {
            if (!m_Started)
            {
                m_Started = true;
                Begin();
            }
            float d = Duration;
            int loops = m_Loops < 0 ? int.MaxValue : Math.Max(1, m_Loops);
            int loop = d <= 0f ? loops - 1 : Math.Min(loops - 1, (int)Math.Floor(position / d));
            float local = d <= 0f ? 0f : Math.Min(d, position - loop * d);
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                local = d - local;
                forward = !forward;
            }
            NewLoop(loop);
            Render(local, forward);
        }

        internal virtual void NewLoop(int loop)
        {
        }

        /// <summary>The player loop's step for a tween that is not in a sequence.</summary>
        internal void Update(float unscaled, float scaled)
        {
            if (m_Killed || !m_Playing || m_Completed)
            {
                return;
            }
            if (TargetGone())
            {
                KillNow();
                return;
            }
            float dt = m_Independent ? unscaled : scaled;
            if (m_DelayElapsed < m_Delay)
            {
                m_DelayElapsed += dt;
                if (m_DelayElapsed < m_Delay)
                {
                    return;
                }
                dt = m_DelayElapsed - m_Delay;
            }
            m_Elapsed += dt;
            float total = m_Loops < 0 && Duration > 0f ? float.PositiveInfinity : Duration * Math.Max(1, m_Loops);
            Goto(Math.Min(m_Elapsed, total), true);
            if (m_Elapsed >= total)
            {
                Finish();
            }
        }

        internal void Finish()
        {
            if (m_Completed)
            {
                return;
            }
            m_Completed = true;
            Invoke(m_OnComplete);
            if (m_AutoKill && !m_Nested)
            {
                KillNow();
            }
        }

        internal void KillNow()
        {
            m_Killed = true;
            DOTween.s_Tweens.Remove(this);
        }

        internal void GoBack(bool includeDelay)
        {
            if (m_Started)
            {
                Goto(0f, false);
            }
            m_Elapsed = 0f;
            m_DelayElapsed = includeDelay ? 0f : m_Delay;
            m_Completed = false;
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>A tween of one value from its start (read when the tween starts) to its end.</summary>
    public abstract class Tweener : Tween
    {
        /// <summary>Swaps the ends: the target jumps to the given end now and tweens back to what it held.</summary>
        internal abstract void FromNow();
    }

    internal sealed class ValueTweener<TValue> : Tweener
    {
        private readonly float m_Duration;
        private readonly Func<TValue> m_Get;
        private readonly Action<TValue> m_Set;
        private readonly Func<TValue, TValue, float, TValue> m_Lerp;
        private TValue m_Start;
        private TValue m_End;
        private bool m_HasStart;

        internal ValueTweener(object target, float duration, Func<TValue> get, Action<TValue> set, TValue end, Func<TValue, TValue, float, TValue> lerp)
        {
            m_Target = target;
            m_Duration = Math.Max(0f, duration);
            m_Get = get;
            m_Set = set;
            m_End = end;
            m_Lerp = lerp;
        }

        internal override float Duration
        {
            get { return m_Duration; }
        }

        internal override void Begin()
        {
            if (!m_HasStart)
            {
                m_HasStart = true;
                m_Start = m_Get();
            }
        }

        internal override void FromNow()
        {
            m_Start = m_End;
            m_End = m_Get();
            m_HasStart = true;
            m_Set(m_Start);
        }

        internal override void Render(float position, bool forward)
        {
            if (!TargetGone())
            {
                m_Set(m_Lerp(m_Start, m_End, m_Duration <= 0f ? (forward ? 1f : 0f) : position / m_Duration));
            }
        }
    }

    /// <summary>Tweens and callbacks placed on one timeline.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            internal float At;
            internal Tween Tween;
            internal TweenCallback Callback;
            internal bool Done;
        }

        private readonly List<Item> m_Items = new List<Item>();
        private float m_End;
        private float m_LastStart;
        private float m_Position;
        private int m_Loop;

        internal override float Duration
        {
            get { return m_End; }
        }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.m_Nested = true;
                DOTween.s_Tweens.Remove(tween);
                m_End = Math.Max(m_End, at + tween.Span);
            }
            m_End = Math.Max(m_End, at);
            m_LastStart = at;
            m_Items.Add(new Item { At = at, Tween = tween, Callback = callback });
        }

        internal float End
        {
            get { return m_End; }
        }

        internal float LastStart
        {
            get { return m_LastStart; }
        }

        internal void Extend(float interval)
        {
            m_End += interval;
        }

        internal override void Begin()
        {
        }

        /// <summary>On a new Restart loop everything goes back to its start, the last item first.</summary>
        internal override void NewLoop(int loop)
        {
            if (loop == m_Loop)
            {
                return;
            }
            m_Loop = loop;
            if (m_LoopType == LoopType.Restart)
            {
                RenderItems(0f, false);
                foreach (Item item in m_Items)
                {
                    item.Done = false;
                }
                m_Position = 0f;
            }
        }

        internal override void Render(float position, bool forward)
        {
            forward = position >= m_Position;
            m_Position = position;
            RenderItems(position, forward);
        }

        private void RenderItems(float position, bool forward)
        {
            for (int n = 0; n < m_Items.Count; n++)
            {
                Item item = m_Items[forward ? n : m_Items.Count - 1 - n];
                if (item.Tween == null)
                {
                    if (forward && !item.Done && position >= item.At)
                    {
                        item.Done = true;
                        Invoke(item.Callback);
                    }
                    continue;
                }
                Tween t = item.Tween;
                if (t.m_Killed || (position < item.At && !t.m_Started))
                {
                    continue;
                }
                float local = Math.Max(0f, Math.Min(t.Span, position - item.At));
                if (local < t.m_Delay && !t.m_Started)
                {
                    continue;
                }
                t.Goto(Math.Max(0f, local - t.m_Delay), forward);
                if (forward && local >= t.Span && !item.Done)
                {
                    item.Done = true;
                    t.m_Completed = false;
                    t.Finish();
                }
            }
        }
    }

    /// <summary>The tweens' manager: it steps every playing tween once a frame.</summary>
    public static partial class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        static DOTween()
        {
            SceneRuntime.FrameHooks.Add(Step);
            SceneRuntime.ResetHooks.Add(s_Tweens.Clear);
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            s_Tweens.Add(tween);
            return tween;
        }

        private static void Step()
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                t.Update(Time.unscaledDeltaTime, Time.deltaTime);
            }
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        /// <summary>Kills the tweens whose target is that object; with complete, they jump to their end first.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                // Only the tween's target is compared here. DOTween also kills tweens whose id
                // equals the argument, but these tweens carry no id, so an id that is not also a
                // target matches nothing and 0 is returned.
                if (Equals(t.m_Target, targetOrId))
                {
                    if (complete)
                    {
                        t.Goto(t.Duration * Math.Max(1, t.m_Loops), true);
                        t.Finish();
                    }
                    t.KillNow();
                    killed++;
                }
            }
            return killed;
        }
    }
}
