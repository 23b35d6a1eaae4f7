// Stand-in for DOTween: the tween engine (hidden driver, Tween, Tweener, Sequence, settings and eases).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Only a few of DOTween's eases exist in this stub.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, OutSine, InOutSine, OutQuad, InOutQuad, OutQuart, InCirc, OutBack
    }

    public enum LoopType
    {
        Restart, Yoyo
    }

    public enum LogBehaviour
    {
        Default, Verbose, ErrorsOnly
    }

    public enum PathType
    {
        Linear, CatmullRom
    }

    public enum PathMode
    {
        Ignore, Full3D, TopDown2D, Sidescroller2D
    }

    public enum RotateMode
    {
        Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd
    }

    public static class DOTween
    {
        // Every live tween, nested ones included; only those without a parent are advanced here.
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        internal static void Reset()
        {
            tweens.Clear();
        }

        /// <summary>
        /// In this stub all three arguments are ignored and only the updating object is made;
        /// DOTween applies them as its recycling, safe-mode and logging settings.
        /// </summary>
        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly)
        {
            EnsureDriver();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b) => a + b, (a, b, e) => a + (b - a) * e);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b) => a + b, (a, b, e) => (int)Math.Round(a + ((double)b - a) * e));
        }

        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b) => a + b, (a, b, e) => (long)Math.Round(a + ((double)b - a) * e));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b) => a + b, (a, b, e) => a + (b - a) * e);
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Register(s);
            return s;
        }

        /// <summary>
        /// In this stub tweens match by target alone, since they carry no id; DOTween's Kill
        /// matches either an id or a target.
        /// </summary>
        public static int Kill(object target, bool complete = false)
        {
            if (target == null) return 0;
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                t.Kill(complete);
                count++;
            }
            return count;
        }

        // A value tween: the start is read when the tween starts playing, the end made relative then.
        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, T> add, Func<T, T, float, T> lerp)
        {
            T start = default(T), end = endValue;
            return Create(duration, t =>
            {
                start = getter();
                end = t.isRelative ? add(start, endValue) : endValue;
            }, (t, p) => setter(lerp(start, end, t.Eased(p))));
        }

        // apply receives the raw progress 0..1 of the current loop (already mirrored on yoyo loops).
        internal static Tweener Create(float duration, Action<Tweener> startup, Action<Tweener, float> apply)
        {
            Tweener t = new Tweener(duration, startup, apply);
            Register(t);
            return t;
        }

        static void Register(Tween t)
        {
            EnsureDriver();
            tweens.Add(t);
        }

        static void EnsureDriver()
        {
            if (driver) return;
            GameObject go = new GameObject("[DOTween]");
            driver = go.AddComponent<DOTweenComponent>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        static void Tick(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.parent != null) continue;
                // In this stub the destroyed-target check and this catch run whatever Init was
                // given; DOTween leaves exceptions uncaught when safe mode is turned off.
                try
                {
                    if (t.TargetDestroyed())
                    {
                        t.Kill();
                        continue;
                    }
                    t.elapsed += deltaTime;
                    t.Goto(t.elapsed, true);
                    if (t.complete) t.Kill();
                }
                catch (Exception e)
                {
                    // Safe mode, as in DOTween: a failing tween is logged and killed, the others go on.
                    Host.Report(e);
                    t.Kill();
                }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Host.Report(e);
            }
        }

        // Penner's equations on 0..1; Unset falls back to OutQuad, DOTween's default ease.
        internal static float EaseValue(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -0.5f * ((2f * t - 1f) * (2f * t - 3f) - 1f);
                case Ease.OutQuart:
                    t = 1f - t;
                    return 1f - t * t * t * t;
                case Ease.InCirc:
                    return (float)-(Math.Sqrt(1 - t * t) - 1);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }

        sealed class DOTweenComponent : MonoBehaviour
        {
            void Update()
            {
                Tick(Time.deltaTime);
            }
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool isRelative;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal float elapsed;
        internal bool started, complete, killed;

        internal Tween()
        {
        }

        public float Duration(bool includeLoops = true)
        {
            float d = LoopDuration();
            if (!includeLoops) return d;
            return loops == -1 ? float.PositiveInfinity : d * loops;
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && parent == null && loops != -1 && !this.complete) Goto(delay + Duration(), false);
            killed = true;
            OnKill();
        }

        public bool IsActive()
        {
            return !killed;
        }

        public bool IsComplete()
        {
            return complete;
        }

        public CustomYieldInstruction WaitForCompletion()
        {
            return new CompletionWait(this);
        }

        internal float Span()
        {
            return delay + Duration();
        }

        internal float Eased(float p)
        {
            return DOTween.EaseValue(ease, p);
        }

        internal bool TargetDestroyed()
        {
            return target is UnityEngine.Object o && !o;
        }

        // time counts from the start of the delay; start values are captured once it is over.
        internal void Goto(float time, bool fireCallbacks)
        {
            if (time < delay)
            {
                if (!started) return;
                time = delay;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float full = Duration();
            bool atEnd = time >= delay + full;
            Render(atEnd ? full : time - delay, atEnd, fireCallbacks);
            if (killed) return;
            if (!atEnd)
            {
                complete = false;
            }
            else if (!complete)
            {
                complete = true;
                DOTween.Invoke(onComplete);
            }
        }

        internal abstract float LoopDuration();

        internal abstract void Startup();

        internal abstract void Render(float position, bool atEnd, bool fireCallbacks);

        internal virtual void OnKill()
        {
        }

        sealed class CompletionWait : CustomYieldInstruction
        {
            readonly Tween tween;

            internal CompletionWait(Tween tween)
            {
                this.tween = tween;
            }

            public override bool keepWaiting
            {
                get { return tween.IsActive() && !tween.IsComplete(); }
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action<Tweener> startup;
        readonly Action<Tweener, float> apply;

        internal Tweener(float duration, Action<Tweener> startup, Action<Tweener, float> apply)
        {
            this.duration = Math.Max(0f, duration);
            this.startup = startup;
            this.apply = apply;
        }

        internal override float LoopDuration()
        {
            return duration;
        }

        internal override void Startup()
        {
            startup(this);
        }

        internal override void Render(float position, bool atEnd, bool fireCallbacks)
        {
            int loop;
            float p;
            if (atEnd || duration <= 0f)
            {
                loop = Math.Max(loops, 1) - 1;
                p = 1f;
            }
            else
            {
                loop = (int)(position / duration);
                p = (position - loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            apply(this, p);
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float start;
            internal Tween tween;
            internal TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float intervalEnd, lastInsert;
        int curLoop;
        float curLocal = -1f;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(LoopDuration(), t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastInsert, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.parent != null || t == this) return this;
            t.parent = this;
            if (t.loops == -1) t.loops = 1;
            lastInsert = atPosition + t.delay;
            items.Add(new Item { start = atPosition, tween = t });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            intervalEnd = LoopDuration() + interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { start = LoopDuration(), callback = callback });
            return this;
        }

        internal override float LoopDuration()
        {
            float d = intervalEnd;
            foreach (Item item in items)
            {
                d = Math.Max(d, item.tween == null ? item.start : item.start + item.tween.Span());
            }
            return d;
        }

        internal override void Startup()
        {
        }

        // Moves from the current (loop, local) position to the new one, loop by loop.
        internal override void Render(float position, bool atEnd, bool fireCallbacks)
        {
            float d = LoopDuration();
            if (d <= 0f)
            {
                if (curLocal < 0f) RenderRange(-1f, 0f, fireCallbacks);
                curLocal = 0f;
                return;
            }
            int toLoop = atEnd ? loops - 1 : (int)(position / d);
            float toLocal = atEnd ? d : position - toLoop * d;
            bool yoyo = loopType == LoopType.Yoyo;
            if (toLoop > curLoop || toLoop == curLoop && toLocal >= curLocal)
            {
                for (int i = curLoop; i <= toLoop && !killed; i++)
                {
                    float a = curLocal;
                    if (i > curLoop)
                    {
                        a = yoyo ? 0f : -1f;
                        if (!yoyo) RenderRange(d, 0f, false);
                    }
                    Cycle(i, a, i == toLoop ? toLocal : d, fireCallbacks);
                }
            }
            else
            {
                for (int i = curLoop; i >= toLoop && !killed; i--)
                {
                    float a = curLocal;
                    if (i < curLoop)
                    {
                        a = d;
                        if (!yoyo) RenderRange(-1f, d, false);
                    }
                    Cycle(i, a, i == toLoop ? toLocal : 0f, fireCallbacks);
                }
            }
            curLoop = toLoop;
            curLocal = toLocal;
            // A silent rewind to the start (a parent restarting its loop) re-arms callbacks at 0.
            if (!fireCallbacks && position <= 0f)
            {
                curLoop = 0;
                curLocal = -1f;
            }
        }

        void Cycle(int loop, float from, float to, bool fireCallbacks)
        {
            RenderRange(Map(loop, from), Map(loop, to), fireCallbacks);
        }

        float Map(int loop, float local)
        {
            if (local < 0f) return -1f;
            float d = LoopDuration();
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = d - local;
            return ease == Ease.Linear ? local : d * DOTween.EaseValue(ease, local / d);
        }

        // from is exclusive (-1 = before the start), to inclusive; children go in order, reversed backwards.
        void RenderRange(float from, float to, bool fireCallbacks)
        {
            bool forward = to >= from;
            int n = items.Count;
            for (int k = 0; k < n && !killed; k++)
            {
                Item item = items[forward ? k : n - 1 - k];
                float s = item.start;
                if (item.tween == null)
                {
                    if (fireCallbacks && (forward ? from < s && s <= to : to <= s && s < from)) DOTween.Invoke(item.callback);
                    continue;
                }
                Tween t = item.tween;
                if (t.killed) continue;
                try
                {
                    if (t.TargetDestroyed())
                    {
                        t.Kill();
                        continue;
                    }
                    float span = t.Span();
                    float e = s + span;
                    if (forward ? to < s || from >= e : to > e || from <= s) continue;
                    t.Goto(to >= e ? span : to <= s ? 0f : to - s, fireCallbacks);
                }
                catch (Exception ex)
                {
                    Host.Report(ex);
                    t.Kill();
                }
            }
        }

        internal override void OnKill()
        {
            foreach (Item item in items)
            {
                if (item.tween != null) item.tween.Kill();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = Math.Max(0f, delay);
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null) t.isRelative = isRelative;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }
    }
}
