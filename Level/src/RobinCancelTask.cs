/*
 * Cancels a task when this level object enters one of the listed states. It does so only if the
 * task on the target object's WorkComponent is the same one the Robin-tagged worker currently
 * holds.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class RobinCancelTask : MonoBehaviour
{
    [SerializeField]
    private List<string> statesForCancelTask;

    [SerializeField]
    private GameObject targetObject;
    
    private LevelObject levelObject;

    void Start()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged && levelObjectEvent.Target == levelObject &&
            statesForCancelTask.Contains(levelObjectEvent.Target.CurrentStateName))
        {
            // Looked up by tag on every matching event rather than cached at Start.
            WorkerComponent worker = GameObject.FindGameObjectWithTag("Robin").GetComponent<WorkerComponent>();
            WorkComponent workComponent =
                targetObject.GetComponent<WorkComponent>();
            // Comparing task references limits the cancel to the task Robin shares with the
            // target, so a task on the target that Robin does not hold is left running.
            if (workComponent.CurrentTask == worker.CurrentTask)
            {
                SceneSingleton<TaskManager>.Instance.CancelTask(workComponent.CurrentTask);
            }
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
