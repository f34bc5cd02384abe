/*
 * Turns a hero level object into a porridge state and back, and signals the first hero spawn of a
 * level. SelectStatePorridge hides the body sprite, shows a unit model, widens the collider and
 * cancels the current task. The next completed task this object initiates restores the sprite and
 * collider. The busy flag is cleared only when the object enters one of statesCheckChange, and
 * IsCalculateBusy combines it with a free-waypoint check near the heroes' flag.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System;
using UnityEngine;

public class Porridge : MonoBehaviour
{
    /// <summary>
    /// A public static delegate field, so it is shared by all Porridge instances and any code can
    /// assign or raise it.
    /// </summary>
    public static Action HeroSpawnHandler;
    public static int countSpawnHeroes;

	[SerializeField]
	private SpriteRenderer body;

    [SerializeField]
    private GameObject unitInPorridge;
    
    [SerializeField]
    [StatesListSelector]
    private LevelObjectStatesList statesCheckChange;
    
	private LevelObject levelObject;
	
    private WorkerComponent workerComponent;
    
    private WorkComponent workComponent;
    
    private NavGraphPoint basePoint;

    private bool isBusy = false;
    
    private CircleCollider2D collider2D;

    public bool IsBusy => isBusy;

    private void Start()
    {
        levelObject = GetComponent<LevelObject>();
        workerComponent = GetComponent<WorkerComponent>();
        workComponent = GetComponent<WorkComponent>();
        basePoint = GameObject.FindGameObjectWithTag("HeroesFlag").GetComponent<NavGraphPoint>();
        collider2D = GetComponent<CircleCollider2D>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        // The static counter is reset when the level's heroes go, so the handler fires for the
        // first hero started in each level.
        countSpawnHeroes++;
        if (countSpawnHeroes == 1)
        {
            HeroSpawnHandler?.Invoke();
        }
    }
    
    public void SelectStatePorridge()
    {
        isBusy = true;
        levelObject.CurrentStateName = "Porridge";
        body.enabled = false;
        unitInPorridge.SetActive(true);
        unitInPorridge.GetComponent<Animator>().Play("Idle");
        // The larger radius lasts until OnTaskEvent sets it back to 0.1.
        collider2D.radius = 0.75f;
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        // Any running task is cancelled so the worker stops it while in porridge.
        if(workerComponent.CurrentTask != null)
            SceneSingleton<TaskManager>.Instance.CancelTask(workerComponent.CurrentTask);
    }

    private void OnTaskEvent(TaskInQueueEvent taskEvent)
    {
        if (taskEvent.EventSubtype != TaskManagerEventType.TaskCompleted || taskEvent.Target.Initiator != levelObject)
            return;
        body.enabled = true;
        unitInPorridge.SetActive(false);
        collider2D.radius = 0.1f;
        // Unsubscribes so only the first completion after entering porridge restores the visuals.
        // isBusy stays set until a state change clears it.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }

    public bool IsCalculateBusy()
    {
        if (workComponent == null)
        {
            Debug.LogError("Not _workComponent");
            return true;
        }

        if (IsBusy) return true;
        
        (Waypoint waypoint, float distance) nearest = workComponent.GetNearestFreeWaypointWithDistance(basePoint.AffectedEdges);
        
        return nearest.waypoint == null;
    }
    
    protected void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target != levelObject)
            return;
        if (statesCheckChange.Contains(levelObjectEvent.Target.CurrentStateName))
        {
            isBusy = false;
        }
    }
    
    protected void OnDestroy()
    {
        // Destroying any Porridge resets the shared counter to 0, so the next Porridge Start
        // raises HeroSpawnHandler again.
        countSpawnHeroes = 0;
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
    }
}
