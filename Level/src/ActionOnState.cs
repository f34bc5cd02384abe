/*
 * When its level object is triggered while in the configured state, waits a delay and then invokes
 * a UnityEvent.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Game.LevelObject;
using UnityEngine;
using UnityEngine.Events;

public class ActionOnState : TriggeredLevelObject
{
    [SerializeField]
    private UnityEvent _event;
    [SerializeField]
    private float delay;
    [SerializeField]
    private string targetState;

    protected override void TriggeredEvent(LevelObjectEvent levelObjectEvent)
    {
        base.TriggeredEvent(levelObjectEvent);
        if (levelObject.CurrentStateName == targetState)
        {
            StartCoroutine(DoAction());
        }
    }

    private IEnumerator DoAction()
    {
        // Real-time wait, so the delay is not affected by Time.timeScale. Each qualifying trigger
        // starts its own coroutine, so events can overlap.
        yield return new WaitForSecondsRealtime(delay);
        _event.Invoke();
    }
}
