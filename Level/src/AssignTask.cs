/*
 * When its level object is triggered and the event's target is in the configured state, adds the
 * configured task to the task manager with taskInitiator as initiator.
 */
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class AssignTask : TriggeredLevelObject
{
    [SerializeField]
    private string targetState;
    [SerializeField]
    private Task task;
    [SerializeField]
    private LevelObject taskInitiator;

    protected override void TriggeredEvent(LevelObjectEvent levelObjectEvent)
    {
        // The base TriggeredEvent is not called. The state is read from the event's target, which
        // the base filter has already matched to this object.
        if (levelObjectEvent.Target.CurrentStateName == targetState)
            SceneSingleton<TaskManager>.Instance.AddTask(taskInitiator, task);
    }
}
