// Stand-in for DOTween's extension methods: a tween's settings and controls, a sequence's
// Append/Join/Insert, and DOTween.To, which tweens a float or Vector3 through a getter and a setter.
// An extension called on a null tween does nothing, as DOTween's do.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored in this stub and the tween comes back unchanged, unlike DOTween,
        /// which stores the given ease on the tween and shapes its progress with it.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null)
            {
                t.m_Loops = loops == 0 ? 1 : loops;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null)
            {
                t.m_LoopType = loopType;
            }
            return t.SetLoops(loops);
        }

        /// <summary>An independent tween runs on unscaled time, so it runs at timeScale 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null)
            {
                t.m_Independent = isIndependentUpdate;
            }
            return t;
        }

        /// <summary>
        /// The update type is ignored in this stub and only isIndependentUpdate is kept, unlike
        /// DOTween, which runs the tween in the chosen Normal, Late, Fixed or Manual update.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            return t.SetUpdate(isIndependentUpdate);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null)
            {
                t.m_AutoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
            {
                t.m_Delay = delay;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.m_OnComplete = action;
            }
            return t;
        }

        /// <summary>Turns the tween around: the target jumps to the given end value now and tweens back to where it was.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null)
            {
                t.FromNow();
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null)
            {
                s.Add(s.End, t, null);
            }
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null)
            {
                s.Add(s.LastStart, t, null);
            }
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null)
            {
                s.Add(atPosition, t, null);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null)
            {
                s.Extend(interval);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null)
            {
                s.Add(s.End, null, callback);
            }
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null)
            {
                s.Add(atPosition, null, callback);
            }
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.m_Playing = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.m_Playing = false;
            }
            return t;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.m_Killed)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.KillNow();
        }

        /// <summary>Jumps to the end of the last loop and fires OnComplete.</summary>
        public static void Complete(this Tween t)
        {
            if (t == null || t.m_Killed || t.m_Completed)
            {
                return;
            }
            t.Goto(t.Duration * Math.Max(1, t.m_Loops), true);
            t.Finish();
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || t.m_Killed)
            {
                return;
            }
            t.GoBack(includeDelay);
            t.m_Playing = true;
        }
    }

    public static partial class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, duration, () => getter(), v => setter(v), endValue, ShortcutExtensions.Lerp);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(null, duration, () => getter(), v => setter(v), endValue, ShortcutExtensions.Lerp);
        }

        /// <summary>A tween of one value, playing from the next frame; one of no length shows its end value at once.</summary>
        internal static Tweener Make<TValue>(object target, float duration, Func<TValue> get, Action<TValue> set, TValue endValue, Func<TValue, TValue, float, TValue> lerp)
        {
            Tweener tween = Add(new ValueTweener<TValue>(target, duration, get, set, endValue, lerp));
            if (duration <= 0f)
            {
                tween.Goto(0f, true);
            }
            return tween;
        }
    }
}
