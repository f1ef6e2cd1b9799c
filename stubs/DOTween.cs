// Stand-in for DOTween (DG.Tweening): a small working replacement with value tweens, sequences, loops and
// callbacks, stepped by the stand-in frame loop through DOTween.ManualUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only four eases exist here, and a tween whose ease is never set runs Linear, whereas
    /// DOTween's default ease is OutQuad.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        public float timeScale = 1f;
        public object id;
        public object target;
        internal Sequence parent;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool complete;
        internal int loops = 1;
        internal Ease ease;
        internal bool relative;
        internal float elapsed;
        private int loopIndex;
        private float loopPos;

        public bool IsActive() => active;

        public bool IsPlaying() => active && playing && !complete;

        public void Pause()
        {
            playing = false;
        }

        public void Play()
        {
            playing = true;
        }

        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete && !this.complete && !float.IsInfinity(Duration()))
            {
                Advance(float.PositiveInfinity);
            }
            MarkKilled();
        }

        public float Duration(bool includeLoops = true)
        {
            float d = LoopDuration();
            if (!includeLoops)
            {
                return d;
            }
            return loops < 0 ? float.PositiveInfinity : d * loops;
        }

        internal abstract float LoopDuration();

        // Brings the tween to position pos of its current loop; atEnd means the loop's end was reached.
        internal abstract void Apply(float pos, bool atEnd);

        internal virtual void OnStart()
        {
        }

        internal virtual void OnLoopRestart()
        {
        }

        internal virtual void MarkKilled()
        {
            active = false;
        }

        // Back to the very beginning (used by a looping parent); the captured start value is kept.
        internal virtual void Rewind()
        {
            elapsed = 0f;
            loopIndex = 0;
            loopPos = 0f;
            complete = false;
        }

        // Moves the tween forward by dt; PositiveInfinity runs a finite tween to its end.
        internal void Advance(float dt)
        {
            if (complete || !active)
            {
                return;
            }
            if (!started)
            {
                started = true;
                OnStart();
            }
            elapsed += dt;
            float left = dt;
            while (active && !complete)
            {
                float d = LoopDuration();
                float room = d - loopPos;
                if (left < room)
                {
                    loopPos += left;
                    Apply(loopPos, false);
                    return;
                }
                left -= room;
                loopPos = d;
                Apply(d, true);
                loopIndex++;
                if (loops >= 0 && loopIndex >= loops)
                {
                    complete = true;
                    return;
                }
                OnLoopRestart();
                loopPos = 0f;
                if ((d > 0f && left <= 0f) || (d <= 0f && loops < 0))
                {
                    return;
                }
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly float duration;
        private readonly Action<bool> capture;
        private readonly Action<float> set;

        internal Tweener(float duration, Action<bool> capture, Action<float> set)
        {
            this.duration = duration;
            this.capture = capture;
            this.set = set;
        }

        internal override float LoopDuration() => duration;

        internal override void OnStart()
        {
            capture(relative);
        }

        internal override void Apply(float pos, bool atEnd)
        {
            set(Evaluate(atEnd || duration <= 0f ? 1f : pos / duration));
        }

        internal override void OnLoopRestart()
        {
            set(0f);
        }

        internal override void Rewind()
        {
            base.Rewind();
            if (started)
            {
                set(0f);
            }
        }

        private float Evaluate(float x)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(x * Math.PI / 2.0);
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2.0);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * x) - 1f) / 2f;
                default: return x;
            }
        }
    }

    internal sealed class CallbackTween : Tween
    {
        private readonly TweenCallback callback;

        internal CallbackTween(TweenCallback callback)
        {
            this.callback = callback;
        }

        internal override float LoopDuration() => 0f;

        internal override void Apply(float pos, bool atEnd)
        {
            if (atEnd && callback != null)
            {
                callback();
            }
        }
    }

    public class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> items = new List<(float start, Tween tween)>();
        private float intervalEnd;
        private float lastStart;

        internal Sequence()
        {
        }

        public Sequence Append(Tween t)
        {
            lastStart = LoopDuration();
            return Insert(lastStart, t);
        }

        public Sequence Join(Tween t) => Insert(lastStart, t);

        public Sequence AppendInterval(float interval)
        {
            lastStart = LoopDuration();
            intervalEnd = lastStart + interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => Append(new CallbackTween(callback));

        private Sequence Insert(float start, Tween t)
        {
            if (t != null)
            {
                DOTween.roots.Remove(t);
                t.parent = this;
                items.Add((start, t));
            }
            return this;
        }

        internal override float LoopDuration()
        {
            float d = intervalEnd;
            foreach ((float start, Tween tween) in items)
            {
                d = Math.Max(d, start + tween.Duration());
            }
            return d;
        }

        internal override void Apply(float pos, bool atEnd)
        {
            foreach ((float start, Tween tween) in items.ToArray())
            {
                if (!active)
                {
                    return;
                }
                if (!tween.active || tween.complete || pos < start)
                {
                    continue;
                }
                if (atEnd || pos - start >= tween.Duration())
                {
                    tween.Advance(float.PositiveInfinity);
                }
                else
                {
                    tween.Advance(Math.Max(0f, pos - start - tween.elapsed));
                }
            }
        }

        internal override void OnLoopRestart()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].tween.Rewind();
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            OnLoopRestart();
        }

        internal override void MarkKilled()
        {
            base.MarkKilled();
            foreach ((float start, Tween tween) in items)
            {
                tween.MarkKilled();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> roots = new List<Tween>();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t,
                    a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            roots.Add(s);
            return s;
        }

        /// <summary>
        /// Every active root tween is stepped by deltaTime times its own timeScale, and
        /// unscaledDeltaTime is ignored, whereas DOTween's ManualUpdate steps only tweens set to
        /// UpdateType.Manual.
        /// </summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in roots.ToArray())
            {
                if (t.active && t.playing && t.parent == null)
                {
                    t.Advance(deltaTime * t.timeScale);
                    if (t.complete)
                    {
                        t.MarkKilled();
                    }
                }
            }
            roots.RemoveAll(t => !t.active);
        }

        public static List<Tween> TweensByTarget(object target)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween t in roots)
            {
                if (t.active && Equals(t.target, target))
                {
                    found.Add(t);
                }
            }
            return found.Count > 0 ? found : null;
        }

        public static void Clear()
        {
            foreach (Tween t in roots.ToArray())
            {
                t.MarkKilled();
            }
            roots.Clear();
        }

        private static Tweener Make<T>(Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            T start = default(T);
            T end = endValue;
            Tweener t = new Tweener(duration,
                relative =>
                {
                    start = getter();
                    end = relative ? add(start, endValue) : endValue;
                },
                x => setter(lerp(start, end, x)));
            roots.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        /// <summary>
        /// Every loop restarts from the start value, as DOTween's LoopType.Restart does; this stub
        /// takes no LoopType, so DOTween's Yoyo and Incremental loops are not available.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }
    }
}
