// Stand-in for DOTween (DG.Tweening): tweens advanced each frame by a hidden "[DOTween]" object, with the shortcuts, settings and Sequence the game calls.
using System;
using System.Collections.Generic;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Ease curves (the default, as in DOTween, is OutQuad).</summary>
    public enum Ease
    {
        Linear,
        OutQuad
    }

    /// <summary>
    /// A tween: waits its delay, then moves from the value read when it starts to its end value over its duration,
    /// fires OnComplete and is killed. A tween takes its first step at the "[DOTween]" object's next Update, which runs
    /// among the scripts' Updates.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool started;
        internal Sequence sequence;

        /// <summary>Moves to the given time since the tween was made (delay included); true when the end is reached.</summary>
        internal virtual bool GoTo(float time)
        {
            elapsed = time;
            if (elapsed < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            float p = duration > 0 ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
            Apply(EaseManager.Evaluate(ease, p));
            return p >= 1f;
        }

        internal abstract void Begin();
        internal abstract void Apply(float t);

        internal void Finish()
        {
            active = false;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        internal virtual void Deactivate()
        {
            active = false;
        }

        /// <summary>Stops the tween; with complete it first jumps to the end and fires OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                GoTo(float.PositiveInfinity);
                Finish();
            }
            Deactivate();
        }
    }

    /// <summary>A tween of one value, set through the callbacks its shortcut gives.</summary>
    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override void Begin() { begin(); }
        internal override void Apply(float t) { apply(t); }
    }

    /// <summary>
    /// Plays its tweens one after another. Append only works before the sequence has started (its first frame);
    /// after that, or once it is killed, Append does nothing and the tween plays on its own, as in DOTween.
    /// An empty sequence completes on its first frame.
    /// </summary>
    public class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        readonly List<float> offsets = new List<float>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal Sequence Add(Tween t)
        {
            if (started || !active || t == null || !t.active || t.sequence != null)
            {
                return this;
            }
            t.sequence = this;
            children.Add(t);
            offsets.Add(duration);
            duration += t.delay + t.duration;
            return this;
        }

        internal override bool GoTo(float time)
        {
            elapsed = time;
            if (elapsed < delay)
            {
                return false;
            }
            started = true;
            float local = elapsed - delay;
            for (int i = 0; i < children.Count; i++)
            {
                Tween child = children[i];
                if (child.active && local >= offsets[i] && child.GoTo(local - offsets[i]))
                {
                    child.Finish();
                }
            }
            return local >= duration;
        }

        internal override void Begin() { }
        internal override void Apply(float t) { }

        internal override void Deactivate()
        {
            active = false;
            foreach (Tween child in children)
            {
                child.active = false;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.target == target)
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.sequence != null)
                {
                    continue;
                }
                // A tween whose Unity target was destroyed is killed silently.
                UnityEngine.Object unityTarget = t.target as UnityEngine.Object;
                if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
                {
                    t.Deactivate();
                }
                else if (t.GoTo(t.elapsed + dt))
                {
                    t.Finish();
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Clear()
        {
            tweens.Clear();
        }
    }

    /// <summary>The behaviour on the hidden "[DOTween]" object that advances every tween by Time.deltaTime.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }

        void OnDestroy()
        {
            DOTween.Clear();
        }
    }

    /// <summary>SetEase, SetDelay and OnComplete, chainable on any tween.</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>Adds the tween at the sequence's end; on a null sequence it does nothing.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            return s == null ? null : s.Add(t);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>The tween shortcuts on Unity objects that the game calls.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => start = target.position, t => target.position = start + (endValue - start) * t));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => start = target.localPosition, t => target.localPosition = start + (endValue - start) * t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(target, duration, () => start = target.localScale, t => target.localScale = start + (endValue - start) * t));
        }

        /// <summary>Tweens anchoredPosition.y only; x is left as it is.</summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Add(new Tweener(target, duration, () => start = target.anchoredPosition.y, t =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = start + (endValue - start) * t;
                target.anchoredPosition = p;
            }));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Add(new Tweener(target, duration, () => start = target.color.a, t =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * t;
                target.color = c;
            }));
        }

        /// <summary>Kills every tween made by a shortcut on this target; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        /// <summary>Eased progress for t in [0,1].</summary>
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                default:
                    return t * (2 - t);
            }
        }
    }
}
