/*
 * Counts firings of a level trigger and announces each count as a CountChanged event on the
 * scene's event manager. With a trigger, StartListen subscribes to trigger-handler events and
 * starts a handler from the trigger; without one, it only schedules a single report for the next
 * frame as a coroutine on the event manager. Each Stop event from the current handler adds one,
 * swaps in a fresh handler and reports. StopListen unsubscribes and stops whichever handler is
 * current.
 */
using System;
using System.Collections;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Level
{
    public enum LevelConditionEventType
    {
        CountChanged
    }

    public class LevelConditionEvent : BaseEvent<LevelConditionEventType, LevelCondition>
    {
        public LevelConditionEvent(LevelConditionEventType eventType, LevelCondition target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }

    /// <summary>
    /// Counts the times its trigger fires while listening and reports each count. One with no
    /// trigger reports count 0 on the frame after it starts listening (once its listener is set up).
    /// </summary>
    [Serializable]
    public class LevelCondition
    {
        [SerializeField] private BaseTrigger _trigger;
        [SerializeField] private int _neededCount = 1;

        private ITriggerHandler _handler;

        public int NeededCount => _neededCount;

        /// <summary>
        /// Reset only by StartListen, so the last count is still readable after StopListen.
        /// </summary>
        public int CurrentCount { get; private set; }

        public void StartListen()
        {
            CurrentCount = 0;
            if (_trigger == null)
            {
                SceneSingleton<EventManager>.Instance.StartCoroutine(ReportNextFrame());
                return;
            }
            SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
            Listen();
        }

        public void StopListen()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
            _handler?.Stop();
            _handler = null;
        }

        private void Listen()
        {
            _handler = _trigger.GetHandler();
            _handler.Start();
        }

        private void OnTriggerHandlerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            // Events from any other handler are ignored, including a handler this condition has
            // already replaced, and so is every subtype except Stop.
            if (triggerHandlerEvent.Target != _handler || triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.Stop)
            {
                return;
            }
            CurrentCount++;
            // A fresh handler counts towards the next firing.
            Listen();
            // The fresh handler is in place before the report goes out, so a listener that calls
            // StopListen while handling the report stops that new handler instead of leaving one
            // running with no listener.
            Report();
        }

        private IEnumerator ReportNextFrame()
        {
            yield return null;
            Report();
        }

        private void Report()
        {
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new LevelConditionEvent(LevelConditionEventType.CountChanged, this));
        }
    }
}
