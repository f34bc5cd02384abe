// Stand-in for DOTween (not the real package): tweens, tweeners and sequences advanced each frame by a hidden runner.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        InFlash
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum LogBehaviour
    {
        Default,
        Verbose,
        ErrorsOnly
    }

    public delegate void TweenCallback();

    /// <summary>
    /// A tween plays from its first frame on (not before). Goto renders a time on its whole timeline; a time
    /// already rendered is not rendered again, so a finished tween no longer writes its target.
    /// </summary>
    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool isRelative;
        internal UnityEngine.Object target;
        internal Sequence owner;
        internal bool begun, started, complete, killed;
        internal float elapsed;
        private float _lastTime = -1f;
        internal const float Epsilon = 1e-5f;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        public float Duration(bool includeLoops = true) => includeLoops ? FullDuration : duration;

        /// <summary>As DOTween's autoplay: a tween plays from its creation, even before its first frame moves it.</summary>
        public bool IsPlaying() => !killed && !complete;

        /// <summary>As DOTween's auto-kill: a killed or completed tween is no longer active.</summary>
        public bool IsActive() => !killed && !complete;

        public float Elapsed(bool includeLoops = true) => elapsed;

        /// <summary>Stops the tween where it stands (or at its end when complete is true).</summary>
        public void Kill(bool complete = false)
        {
            if (complete && !float.IsInfinity(FullDuration))
            {
                Goto(FullDuration);
            }
            killed = true;
        }

        internal virtual void Begin()
        {
        }

        internal abstract void Render(float localTime);

        internal void Goto(float time)
        {
            // A tween whose target was destroyed stops quietly.
            if (killed || (!ReferenceEquals(target, null) && target == null))
            {
                killed = true;
                return;
            }
            // Frame times add up in floats: a hair short of the end counts as the end.
            time = time > FullDuration - Epsilon ? FullDuration : time;
            if (time == _lastTime)
            {
                return;
            }
            _lastTime = time;
            if (!begun)
            {
                begun = true;
                Begin();
            }
            int loop = duration > 0 ? (int)(time / duration) : 0;
            float local = time - loop * duration;
            if (loops > 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            Render(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local);
            complete |= time >= FullDuration;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(Tween Tween, float At, TweenCallback Callback)> _items = new List<(Tween, float, TweenCallback)>();
        private float _lastAt;
        private float _previousLocal = -1f;

        internal Sequence()
        {
            DOTweenComponent.Add(this);
        }

        public Sequence Append(Tween t) => Locked() ? this : Insert(duration, t);

        public Sequence Join(Tween t) => Locked() ? this : Insert(_lastAt, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            if (Locked())
            {
                return this;
            }
            DOTweenComponent.Remove(t);
            t.owner = this;
            return Add(t, atPosition, null);
        }

        public Sequence AppendCallback(TweenCallback callback) => Locked() ? this : Add(null, duration, callback);

        /// <summary>
        /// As DOTween: once a sequence has started (or was killed) nothing can be added to it; a warning is logged and
        /// a tween that was not added plays on its own.
        /// </summary>
        private bool Locked()
        {
            bool locked = started || begun || killed;
            if (locked)
            {
                UnityEngine.Debug.LogWarning("The Sequence has started or was killed and is now locked: nothing can be added to it");
            }
            return locked;
        }

        private Sequence Add(Tween t, float at, TweenCallback callback)
        {
            _items.Add((t, at, callback));
            _lastAt = at;
            duration = Math.Max(duration, at + (t?.FullDuration ?? 0));
            return this;
        }

        internal override void Render(float localTime)
        {
            foreach (var (tween, at, callback) in _items.ToArray())
            {
                if (killed)
                {
                    return;
                }
                if (callback != null)
                {
                    if (_previousLocal + Epsilon < at && at <= localTime + Epsilon)
                    {
                        callback();
                    }
                }
                else if (localTime >= at || tween.begun)
                {
                    tween.Goto(Math.Max(localTime - at, 0));
                }
            }
            _previousLocal = localTime;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    public struct ColorOptions
    {
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Tweens a value read by a getter and written by a setter; the start value is read when it begins.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly DOGetter<T2> _getter;
        private readonly DOSetter<T2> _setter;
        private readonly Func<T2, T2, float, T2> _lerp;
        private readonly Func<T2, T2, T2> _add;
        private readonly Func<T2, T2, T2> _resolveEnd;
        private T2 _start;
        private T2 _end;

        internal TweenerCore(UnityEngine.Object target, DOGetter<T2> getter, DOSetter<T2> setter, T2 endValue, float duration,
            Func<T2, T2, float, T2> lerp, Func<T2, T2, T2> add, Func<T2, T2, T2> resolveEnd = null)
        {
            this.target = target;
            this.duration = duration;
            _getter = getter;
            _setter = setter;
            _end = endValue;
            _lerp = lerp;
            _add = add;
            _resolveEnd = resolveEnd;
            DOTweenComponent.Add(this);
        }

        internal override void Begin()
        {
            Safely(() =>
            {
                _start = _getter();
                _end = isRelative ? _add(_start, _end) : _resolveEnd != null ? _resolveEnd(_start, _end) : _end;
            });
        }

        internal override void Render(float localTime)
        {
            if (!killed)
            {
                Safely(() => _setter(_lerp(_start, _end, EaseCurve.Evaluate(ease, duration > 0 ? localTime / duration : 1f))));
            }
        }

        // As DOTween's safe mode: a getter or setter that fails (its object gone) stops the tween quietly.
        private void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception)
            {
                killed = true;
            }
        }
    }

    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.InQuad:
                // The flashes of InFlash are not modelled: it eases in like InQuad and ends on the end value.
                case Ease.InFlash:
                    return p * p;
                case Ease.InOutQuad:
                    return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
                default:
                    // Unset is DOTween's default ease, OutQuad.
                    return p * (2 - p);
            }
        }
    }

    /// <summary>The hidden runner: advances every playing top-level tween each frame by the scaled delta time.</summary>
    internal sealed class DOTweenComponent : UnityEngine.MonoBehaviour
    {
        private static DOTweenComponent _instance;
        [NonSerialized] private List<Tween> _tweens = new List<Tween>();

        internal static void Ensure()
        {
            if (_instance == null)
            {
                var go = new UnityEngine.GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DOTweenComponent>();
                // Started at once, so tweens made in a Start already play in that frame's Update, as with DOTween.
                _instance._started = true;
            }
        }

        internal static void Add(Tween tween)
        {
            Ensure();
            if (!_instance._tweens.Contains(tween))
            {
                _instance._tweens.Add(tween);
            }
        }

        internal static void Remove(Tween tween)
        {
            if (_instance != null)
            {
                _instance._tweens.Remove(tween);
            }
        }

        private void Update()
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.killed && !tween.complete && tween.owner == null)
                {
                    tween.started = true;
                    tween.elapsed += UnityEngine.Time.deltaTime;
                    tween.Goto(tween.elapsed);
                }
                if (tween.killed || tween.complete || tween.owner != null)
                {
                    _tweens.Remove(tween);
                }
            }
        }
    }
}
