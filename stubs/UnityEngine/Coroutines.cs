// Stand-in for UnityEngine (not the real engine): coroutines and what they can yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>
    /// Runs its routine up to each yield: null (and anything unknown) waits for the next frame, WaitForSeconds for
    /// game time, WaitForEndOfFrame for the frame's end, a Coroutine until it ends; a yielded IEnumerator (also a
    /// CustomYieldInstruction) runs nested, starting at once.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private double _until;
        private int _yieldFrame;
        private bool _yieldAtEnd;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal bool Done { get; private set; }

        internal bool Ready(bool endOfFrame)
        {
            if (Done)
            {
                return false;
            }

            if (_wait is WaitForEndOfFrame)
            {
                return endOfFrame && (Time.frameCount > _yieldFrame || !_yieldAtEnd);
            }

            if (endOfFrame || Time.frameCount <= _yieldFrame)
            {
                return false;
            }

            return _wait is Coroutine c ? c.Done : !(_wait is WaitForSeconds) || Time._time + 1e-5 >= _until;
        }

        internal void Run()
        {
            while (!Done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;

                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }

                if (!moved)
                {
                    _stack.Pop();

                    if (_stack.Count == 0)
                    {
                        Stop();
                    }

                    continue;
                }

                object yielded = top.Current;

                if (yielded is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }

                _wait = yielded;
                _yieldFrame = Time.frameCount;
                _yieldAtEnd = Engine.InEndOfFrame;
                _until = Time._time + (yielded is WaitForSeconds w ? w.Seconds : 0);
                return;
            }
        }

        /// <summary>Ends it; coroutines waiting on it go on at once.</summary>
        internal void Stop()
        {
            if (Done)
            {
                return;
            }

            Done = true;
            Engine.Coroutines.Remove(this);

            foreach (Coroutine waiting in Engine.Coroutines.ToArray())
            {
                if (waiting._wait == this && !waiting.Done)
                {
                    waiting._wait = null;
                    waiting.Run();
                }
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
    }

    /// <summary>Counts unscaled time from its first check; reusable once it has ended.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double _until = -1;

        public WaitForSecondsRealtime(float time) => waitTime = time;

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0)
                {
                    _until = Time._unscaledTime + waitTime;
                }

                bool wait = Time._unscaledTime + 1e-5 < _until;

                if (!wait)
                {
                    _until = -1;
                }

                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate) => _predicate = predicate;

        public override bool keepWaiting => !_predicate();
    }

}
