/*
 * Shows an aim marker with a whole-second countdown while the object works. A state change of its
 * own LevelObject into one of statesActivateAim shows the aim and starts the count from the work
 * component's WorkTime. Update then lowers the shown number once per second. The count stops when
 * it reaches zero or when the object is found in a state from statesDeactivateAim.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

public class TimerShoot : MonoBehaviour
{
    [SerializeField]
    private GameObject aim;
    [SerializeField]
    private TextMeshPro time;
    [SerializeField]
    private List<string> statesActivateAim;
    [SerializeField]
    private List<string> statesDeactivateAim;

    private LevelObject levelObject;
    private WorkComponent workComponent;

    private bool countdown;
    private int workTime;

    private float timer = 0;

    private void Start()
    {
        workComponent = GetComponent<WorkComponent>();
        levelObject = GetComponent<LevelObject>();

        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged && levelObjectEvent.Target == levelObject)
        {
            if (statesActivateAim.Contains(levelObjectEvent.Target.CurrentStateName))
            {
                aim.SetActive(true);
                // The cast drops the fraction, so a WorkTime of 5.7 shows 5; a repeat activation
                // restarts the count from the full value.
                workTime = (int)workComponent.WorkTime;
                UpdateText();
                countdown = true;
            }
        }
    }

    private void UpdateText() => time.text = workTime.ToString();


    private void Update()
    {
        if (!countdown)
            return;
        
        Tick();
    }

    private void Tick()
    {
        // The count moves only once more than one second has built up, and the stop states are
        // checked only at these steps, so the aim can stay visible up to about a second after the
        // object leaves its work state.
        if (timer > 1)
        {
            workTime--;
            UpdateText();
            if (workTime <= 0 || statesDeactivateAim.Contains(levelObject.CurrentStateName))
            {
                aim.SetActive(false);
                countdown = false;
            }
            
            // Time beyond one second is dropped here, so each step waits a full second or more
            // again.
            timer = 0;
        }

        timer += Time.deltaTime;
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
