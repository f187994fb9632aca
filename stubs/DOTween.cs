// Stand-in for the DOTween tween library: tweens, sequences, eases, loops and callbacks run on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear, OutSine, InOutSine, OutQuad, OutQuart, InOutQuart, InBack, OutBack, InOutBack
    }

    public enum LoopType
    {
        Restart
    }

    public enum RotateMode
    {
        Fast, FastBeyond360
    }

    public static class DOTween
    {
        // Frame steps add up in float; an end this close counts as reached.
        internal const float Eps = 1e-4f;
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.onFrame += Update;
            Engine.onReset += () =>
            {
                foreach (Tween t in tweens)
                {
                    t.active = false;
                }
                tweens.Clear();
            };
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static int KillWhere(Func<Tween, bool> match)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && match(t))
                {
                    t.DoKill();
                    n++;
                }
            }
            return n;
        }

        // Tweens made during this pass (in callbacks) wait for the next frame.
        static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (t.Gone)
                {
                    t.DoKill();
                    continue;
                }
                t.elapsed += dt;
                try
                {
                    if (t.elapsed + Eps >= t.delay)
                    {
                        t.Goto(Math.Max(0f, t.elapsed - t.delay));
                    }
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a failing tween or callback is logged and killed.
                    Debug.LogException(e);
                    t.DoKill();
                }
            }
        }

        internal static float EaseValue(Ease ease, float x)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.OutSine: return MathF.Sin(x * MathF.PI / 2);
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * x) - 1) / 2;
                case Ease.OutQuad: return 1 - (1 - x) * (1 - x);
                case Ease.OutQuart: return 1 - MathF.Pow(1 - x, 4);
                case Ease.InOutQuart: return x < 0.5f ? 8 * x * x * x * x : 1 - MathF.Pow(2 - 2 * x, 4) / 2;
                case Ease.InBack: return (s + 1) * x * x * x - s * x * x;
                case Ease.OutBack: return 1 + (s + 1) * MathF.Pow(x - 1, 3) + s * MathF.Pow(x - 1, 2);
                case Ease.InOutBack:
                    return x < 0.5f
                        ? MathF.Pow(2 * x, 2) * ((s2 + 1) * 2 * x - s2) / 2
                        : (MathF.Pow(2 * x - 2, 2) * ((s2 + 1) * (2 * x - 2) + s2) + 2) / 2;
            }
            return x;
        }
    }

    public abstract class Tween
    {
        public object target;
        internal float delay, duration, elapsed;
        internal int loops = 1, completedLoops;
        internal Ease ease;
        internal bool active = true, started, isComplete;
        internal Sequence parent;
        internal TweenCallback onComplete, onStepComplete;

        internal Tween()
        {
            DOTween.Add(this);
        }

        internal bool Gone => target is UnityEngine.Object o && o == null;

        internal Tween Root => parent == null ? this : parent.Root;

        internal virtual void Startup()
        {
        }

        // Shows the state at time `local` inside the current loop.
        internal abstract void Render(float local);

        // Called between loops; a sequence rewinds its children there.
        internal virtual void RestartLoop()
        {
        }

        internal abstract void Rewind();

        // Moves forward to `t` seconds after the start (delay excluded), firing callbacks on the way.
        internal void Goto(float t)
        {
            if (Gone)
            {
                Root.DoKill();
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            while (active && !isComplete)
            {
                float loopStart = completedLoops * duration;
                if (t + DOTween.Eps < loopStart + duration)
                {
                    Render(t - loopStart);
                    return;
                }
                Render(duration);
                if (!active)
                {
                    return;
                }
                completedLoops++;
                onStepComplete?.Invoke();
                if (!active)
                {
                    return;
                }
                if (loops >= 0 && completedLoops >= loops)
                {
                    isComplete = true;
                    onComplete?.Invoke();
                    if (parent == null)
                    {
                        DoKill();
                    }
                    return;
                }
                if (duration <= 0)
                {
                    return;
                }
                RestartLoop();
            }
        }

        internal void DoKill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            DOTween.Remove(this);
            OnKilled();
        }

        internal virtual void OnKilled()
        {
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> setter;

        // `setup` reads the start value when the tween starts and returns the setter for an eased 0..1 position.
        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            ease = Ease.OutQuad;
        }

        internal override void Startup()
        {
            setter = setup();
        }

        internal override void Render(float local)
        {
            setter(DOTween.EaseValue(ease, duration > 0 ? local / duration : 1f));
        }

        internal override void Rewind()
        {
            completedLoops = 0;
            isComplete = false;
            if (started && !Gone)
            {
                Render(0);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Entry
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Entry> entries = new List<Entry>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            t.parent = this;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            entries.Add(new Entry { at = duration, tween = t });
            duration += t.delay + t.duration * t.loops;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            entries.Add(new Entry { at = duration, callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Render(float local)
        {
            float pos = duration > 0 ? duration * DOTween.EaseValue(ease, local / duration) : 0f;
            foreach (Entry e in entries)
            {
                if (pos + DOTween.Eps < e.at)
                {
                    break;
                }
                if (e.callback != null)
                {
                    if (!e.done)
                    {
                        e.done = true;
                        e.callback();
                    }
                }
                else if (!e.tween.isComplete && pos + DOTween.Eps >= e.at + e.tween.delay)
                {
                    e.tween.Goto(Math.Max(0f, pos - e.at - e.tween.delay));
                }
                if (!active)
                {
                    return;
                }
            }
        }

        internal override void RestartLoop()
        {
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                entries[i].done = false;
                entries[i].tween?.Rewind();
            }
        }

        internal override void Rewind()
        {
            completedLoops = 0;
            isComplete = false;
            RestartLoop();
        }

        internal override void OnKilled()
        {
            foreach (Entry e in entries)
            {
                if (e.tween != null)
                {
                    e.tween.active = false;
                }
            }
        }
    }

    sealed class WaitForTween : CustomYieldInstruction
    {
        readonly Tween tween;

        public WaitForTween(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting => tween.active && !tween.isComplete;
    }

    public static class TweenExtensions
    {
        // Safe on null: fields holding a sequence start out null.
        public static void Kill(this Tween t, bool complete = false)
        {
            // The complete argument is ignored, so the tween always stops where it stands without
            // firing OnComplete, whereas DOTween's Kill(true) first completes the tween.
            t?.DoKill();
        }

        // Tweens play from the start, so Play has nothing to do.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTween(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    // Present because two game files import the namespace; nothing in it is used.
    public abstract class TweenerCore<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Present because two game files import the namespace; nothing in it is used.
    public struct VectorOptions
    {
    }
}
