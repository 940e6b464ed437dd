// Stand-in for DOTween: the tweens, sequences and shortcuts the scripts start really change their
// values over their duration; a hidden object of the stand-in's own ticks them after the coroutines.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, OutQuad }

    public abstract class Tween
    {
        internal object target;
        internal float duration, position;
        internal bool independentUpdate;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        protected Tween() { DOTween.tweens.Add(this); }

        /// <summary> Moves the tween to the given time; true once it has ended. </summary>
        internal abstract bool Goto(float time);

        protected bool Ended(float time)
        {
            if (time < duration)
                return false;
            onComplete?.Invoke();
            return true;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> begin;
        Action<float> apply;

        // begin reads the start value when the tween first plays and returns how to set a point of it.
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override bool Goto(float time)
        {
            apply = apply ?? begin();
            float t = duration <= 0f ? 1f : Mathf.Clamp01(time / duration);
            apply(ease == Ease.Linear ? t : t * (2f - t));
            return Ended(time);
        }
    }

    public class Sequence : Tween
    {
        class Step { public float start; public Tween tween; public bool done; }
        readonly List<Step> steps = new List<Step>();
        float lastStart;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { return Insert(duration, t); }
        public Sequence Join(Tween t) { return Insert(lastStart, t); }

        Sequence Insert(float start, Tween t)
        {
            DOTween.tweens.Remove(t);
            steps.Add(new Step { start = start, tween = t });
            lastStart = start;
            duration = Math.Max(duration, start + t.duration);
            return this;
        }

        internal override bool Goto(float time)
        {
            foreach (Step s in steps.ToArray())
                if (!s.done && time >= s.start)
                    s.done = s.tween.Goto(time - s.start);
            return Ended(time);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static GameObject ticker;

        class Ticker : MonoBehaviour
        {
            /// <summary>
            /// Tweens advance in LateUpdate in this stub, whereas DOTween's default update type
            /// runs them in Update.
            /// </summary>
            void LateUpdate() { Tick(); }
        }

        static T Play<T>(T t) where T : Tween
        {
            if (ticker == null)
            {
                ticker = new GameObject("[DOTween]");
                ticker.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(ticker);
                ticker.AddComponent<Ticker>();
            }
            return t;
        }

        static void Tick()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!tweens.Contains(t))
                    continue;
                t.position += t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                if ((t.target is UnityEngine.Object o && o == null) || t.Goto(t.position))
                    tweens.Remove(t);
            }
        }

        internal static Tweener To(object target, float duration, Func<Action<float>> begin)
        {
            return Play(new Tweener(target, duration, begin));
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return To(null, duration, () => { float from = getter(); return t => setter(from + (endValue - from) * t); });
        }

        public static Sequence Sequence() { return Play(new Sequence()); }

        internal static int Kill(object target)
        {
            return tweens.RemoveAll(t => t.target == target);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, duration, () => { Vector3 from = target.localScale; return t => target.localScale = from + (endValue - from) * t; });
        }

        /// <summary>
        /// snapping is ignored here and a single Tweener comes back, whereas DOTween's DOLocalJump
        /// returns a Sequence and rounds values when snapping is true.
        /// </summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            Tweener jump = DOTween.To(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return t => target.localPosition = from + (endValue - from) * t + Vector3.up * jumpPower * Mathf.Abs(Mathf.Sin(Mathf.PI * numJumps * t));
            });
            jump.ease = Ease.Linear;
            return jump;
        }

        /// <summary>
        /// complete is ignored here: the tween stops at its current value and never fires
        /// OnComplete, while DOTween's DOKill(true) first jumps it to its end and fires its
        /// callback.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target); }
    }

    public static class TweenSettingsExtensions
    {
        // The scripts only ask for one play (SetLoops(0) plays once in DOTween), which is what every tween does.
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
