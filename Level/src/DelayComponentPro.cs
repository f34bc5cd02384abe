/*
 * Holds a level object in a state for a set time and then moves it on. When the object is
 * triggered, the first entry whose State1 matches the current state and whose Delay is positive
 * restarts the timer. When the timer ends, the object's state becomes State2, or the whole game
 * object is destroyed if State2 is Destroy. If the state changed during the wait, nothing happens.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class DelayComponentPro : MonoBehaviour
{

    [SerializeField] private List<StateDelay> stateDelays;
    
    /// <summary>
    /// Together with currentState, holds the entry chosen by the latest trigger; WaitSec reads both
    /// after its wait.
    /// </summary>
    private string nextState;
    private string currentState;

    private LevelObject levelObject;

    void Awake()
    {
        levelObject = GetComponent<LevelObject>();

        // Subscribed in Awake, and again on each enable, since OnDisable removes it.
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnEnable()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
    
    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target == levelObject && levelObjectEvent.EventSubtype == LevelObjectEventType.Triggered)
        {
            for(int i = 0; i < stateDelays.Count; i++)
            {
                var sd = stateDelays[i];
                // Entries are checked in list order and the first match wins. An entry with zero
                // or negative delay is skipped, so a later entry for the same state can apply
                // instead.
                if (sd.State1 == levelObject.CurrentStateName && sd.Delay > 0)
                {
                    currentState = sd.State1;
                    nextState = sd.State2;
                    // Stops any earlier wait so that only the latest trigger's timer can change
                    // the state.
                    StopAllCoroutines();
                    StartCoroutine(WaitSec(sd.Delay));
                   return;
                }
            }
        }
    }

    private IEnumerator WaitSec(float delay)
    {
        // Uses scaled time: a Delay of 2 at timeScale 0.5 lasts 4 real seconds, and the wait does
        // not advance while timeScale is 0.
        yield return new WaitForSeconds(delay);
        // Stops here if something else changed the state during the wait, for example Idle left
        // for another state before the delay ended.
        if (currentState != levelObject.CurrentStateName)
            yield break;


        Debug.Log(levelObject.CurrentStateName + " => " + nextState, levelObject.gameObject);

        // Destroy is a reserved name that removes this whole game object instead of setting a
        // state.
        if (nextState == "Destroy")
        {
            Destroy(this.gameObject);
        }
        else
        {
            levelObject.CurrentStateName = nextState;
        }
    }
    
    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    
    [System.Serializable]
    private struct StateDelay
    {
        [Header("While state of this object equal:")]
        public string State1;
        [Header("object will be paused on current state")]
        public float Delay;
        [Header("after that will be switched to:")]
        public string State2;
        
        public static bool operator ==(StateDelay s1, StateDelay s2)
        {
            return (s1.Delay == s2.Delay && s1.State1 == s2.State1 && s1.State2 == s2.State2);
        }

        public static bool operator !=(StateDelay s1, StateDelay s2)
        {
            return !(s1.Delay == s2.Delay && s1.State1 == s2.State1 && s1.State2 == s2.State2);
        }
    }
    

}
