/*
 * Switches two particle effects on a worker in response to bonus-button and worker events. The
 * Robin effect simply follows that bonus's activation and deactivation. The John bonus sets a
 * flag. While the flag is on, the John effect appears when the worker starts executing a task, or
 * at once if its current task's work progress is already above 0.01. It goes off when a task
 * completes or the bonus is deactivated. Bonuses are told apart by substrings in the button
 * object's name.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using WorkerLevelObject = Belmera.Game.LevelObject.Components.Worker;

public class BonusParticles : MonoBehaviour
{
    [SerializeField]
    private GameObject robinParticles;
    [SerializeField]
    private GameObject johnParticles;

    private WorkerComponent workerComponent;

    /// <summary>
    /// True only between the John bonus's activation and deactivation events; it gates the John
    /// effect on task execution.
    /// </summary>
    private bool isWorkBonus = false;
    private void OnEnable()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<Level.Bonuses.BonusButtonEvent>(OnBonusEvent);
        SceneSingleton<EventManager>.Instance.AddEventListener<WorkerComponentEvent>(OnWorkerEvent);
        workerComponent = GetComponent<WorkerComponent>();
    }

    private void OnWorkerEvent(WorkerComponentEvent workerComponentEvent)
    {

        // Every worker's events reach this handler, so only events from this object's own worker
        // are used.
        if (workerComponentEvent.Target != workerComponent)
        {
            return;
        }

        if (isWorkBonus && workerComponentEvent.EventSubtype == WorkerComponentEventType.TaskExecution)
        {
            johnParticles.SetActive(true);
        }
        // Not gated by the flag, so task completion hides the effect whether or not the bonus is
        // on.
        if (workerComponentEvent.EventSubtype == WorkerComponentEventType.TaskCompleted)
        {
            johnParticles.SetActive(false);
        }
    }
    private void OnBonusEvent(Level.Bonuses.BonusButtonEvent bonusButtonEvent)
    {
        // Button events are not filtered by worker, so every BonusParticles in the scene reacts to
        // the same button.
        if (bonusButtonEvent.EventSubtype == Level.Bonuses.BonusButtonEventType.BonusActivated
            && bonusButtonEvent.Target.name.Contains("Robin"))
        {
            robinParticles.SetActive(true);
        }
        if (bonusButtonEvent.EventSubtype == Level.Bonuses.BonusButtonEventType.BonusDeactivated
            && bonusButtonEvent.Target.name.Contains("Robin"))
        {
            robinParticles.SetActive(false);
        }
        if (bonusButtonEvent.EventSubtype == Level.Bonuses.BonusButtonEventType.BonusActivated
            && bonusButtonEvent.Target.name.Contains("John"))
        {
            isWorkBonus = true;

            TaskInQueue taskInQueue = workerComponent.CurrentTask;
            // A task with progress of 0.01 or less shows no effect until TaskExecution fires. The
            // task's Initiator must have a WorkComponent.
            if (taskInQueue != null && taskInQueue.Initiator.GetComponent<WorkComponent>().WorkProgress > 0.01f)
            {
                johnParticles.SetActive(true);
            }
        }
        if (bonusButtonEvent.EventSubtype == Level.Bonuses.BonusButtonEventType.BonusDeactivated
            && bonusButtonEvent.Target.name.Contains("John"))
        {
            isWorkBonus = false;
            johnParticles.SetActive(false);
        }
    }

    private void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<Level.Bonuses.BonusButtonEvent>(OnBonusEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<WorkerComponentEvent>(OnWorkerEvent);
    }
}
