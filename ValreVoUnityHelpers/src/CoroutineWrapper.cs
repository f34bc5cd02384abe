/*
 * Extension methods that start coroutines on a given MonoBehaviour. Each public method pairs an
 * owner with a private iterator that waits by seconds, by frames or on a yield instruction, then
 * runs a callback. The returned Coroutine can be passed to the owner's StopCoroutine, and a
 * routine ends early if its owner is destroyed or its GameObject is deactivated. There are
 * separate overloads because CustomYieldInstruction and YieldInstruction are unrelated types.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace ValreVo.UnityHelpers
{
    public static class CoroutineWrapper
    {
        /// <summary>
        /// The first item is handled during this call, then delay seconds pass after each item, the
        /// last one included. Three items with a delay of 0.5 s run at 0, 0.5 and 1.0 s, and
        /// onFinished runs at 1.5 s.
        /// </summary>
        public static Coroutine ForeachWithDelay<T>(
            this IList<T> list,
            MonoBehaviour owner,
            float delay,
            Action<T> action,
            Action onFinished = null)
        {
            return owner.StartCoroutine(ForeachWithDelayRoutine(delay, action, list, onFinished));
        }

        public static Coroutine ForeachWithYield<T>(
            this IList<T> list,
            MonoBehaviour owner,
            CustomYieldInstruction yield,
            Action<T> action,
            Action onFinished = null)
        {
            return owner.StartCoroutine(ForeachWithCustomYieldRoutine(yield, action, list, onFinished));
        }

        public static Coroutine ForeachWithYield<T>(
            this IList<T> list,
            MonoBehaviour owner,
            YieldInstruction yield,
            Action<T> action,
            Action onFinished = null)
        {
            return owner.StartCoroutine(ForeachWithYieldRoutine(yield, action, list, onFinished));
        }

        public static Coroutine RunDelayed(
            this MonoBehaviour behaviour,
            float delay,
            Action action)
        {
            return behaviour.StartCoroutine(RunDelayedRoutine(action, delay));
        }

        public static Coroutine WaitFramesAndRun(
            this MonoBehaviour behaviour,
            int framesCount,
            Action action)
        {
            return behaviour.StartCoroutine(WaitFramesRoutine(framesCount, action));
        }

        public static Coroutine WaitUntilAndRun(
            this MonoBehaviour behaviour,
            Func<bool> predicate,
            Action action)
        {
            return behaviour.StartCoroutine(CustomYieldRoutine(new WaitUntil(predicate), action));
        }

        public static Coroutine WaitUntilAndRun(
            this MonoBehaviour behaviour,
            WaitUntil waitUntil,
            Action action)
        {
            return behaviour.StartCoroutine(CustomYieldRoutine(waitUntil, action));
        }

        public static Coroutine YieldAndRun(
            this MonoBehaviour behaviour,
            CustomYieldInstruction yield,
            Action action)
        {
            return behaviour.StartCoroutine(CustomYieldRoutine(yield, action));
        }

        public static Coroutine YieldAndRun(
            this MonoBehaviour behaviour,
            YieldInstruction yield,
            Action action)
        {
            return behaviour.StartCoroutine(YieldRoutine(yield, action));
        }

        private static IEnumerator CustomYieldRoutine(
            CustomYieldInstruction yield,
            Action action)
        {
            yield return yield;

            action?.Invoke();
        }

        private static IEnumerator YieldRoutine(
            YieldInstruction yield,
            Action action)
        {
            yield return yield;

            action?.Invoke();
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so a Time.timeScale of 0 holds the action back.
        /// </summary>
        private static IEnumerator RunDelayedRoutine(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);

            action?.Invoke();
        }

        /// <summary>
        /// Each null yield resumes on the next frame; zero or negative frames run the action during
        /// the starting call.
        /// </summary>
        private static IEnumerator WaitFramesRoutine(int frames, Action action)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }

            action?.Invoke();
        }

        private static IEnumerator ForeachWithDelayRoutine<T>(
            float delay,
            Action<T> action,
            IList<T> list,
            Action onFinished)
        {
            // A single WaitForSeconds instance is reused for every item.
            var wait = new WaitForSeconds(delay);

            // If the list is a List<T> that is changed while the routine waits, its enumerator
            // throws on the next step.
            foreach (T item in list)
            {
                // The action must be non-null here, unlike onFinished; an empty list calls
                // onFinished at once.
                action.Invoke(item);

                yield return wait;
            }

            onFinished?.Invoke();
        }

        private static IEnumerator ForeachWithCustomYieldRoutine<T>(
            CustomYieldInstruction yield,
            Action<T> action,
            IList<T> list,
            Action onFinished)
        {
            foreach (T item in list)
            {
                action.Invoke(item);

                // The same instruction instance is yielded after every item.
                yield return yield;
            }

            onFinished?.Invoke();
        }

        private static IEnumerator ForeachWithYieldRoutine<T>(
            YieldInstruction yield,
            Action<T> action,
            IList<T> list,
            Action onFinished)
        {
            foreach (T item in list)
            {
                action.Invoke(item);

                yield return yield;
            }

            onFinished?.Invoke();
        }
    }
}
