/*
 * Handles right-clicks on level objects once the level has started. It decides whether to cancel
 * the object's pending task, start its first task, or explain why it can't. Init caches the fog
 * colliders and the base navigation point found by tag, which later clicks use for the fog test
 * and the path search. Feedback goes out as sounds, tooltips, a blocked-path drawing, and
 * NoResourceEvent and ContextMenuEvent dispatches for other listeners.
 */
using Level.Tutorial;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System.Linq;
using Belmera.Game.NavGraph;
using UnityEngine;

namespace Level.ContextMenu
{
    public class ContextMenu : SceneSingleton<ContextMenu>
    {
        /// <summary>
        /// _baseTag must match a tagged object that carries a NavGraphPoint; if no object has the
        /// tag, Init throws.
        /// </summary>
        [SerializeField] private string _baseTag;
        /// <summary>
        /// The sound played when a clicked task can't start, either because there is no path or
        /// because a cost isn't met.
        /// </summary>
        [SerializeField] public AudioData TaskUnavailableSound;
        [SerializeField] private AudioData _levelObjectClick;

        private NavGraphPoint _basePoint;
        private Collider2D[] _fogColliders;

        public NavGraphPoint BasePoint => _basePoint;

        protected override void Init()
        {
            // Fog objects are collected only once, in Init, so fog tagged later is never tested. A
            // fog object without a Collider2D adds a null entry.
            _fogColliders = GameObject.FindGameObjectsWithTag("Fog").Select(go => go.GetComponent<Collider2D>()).ToArray();
            _basePoint = GameObject.FindGameObjectWithTag(_baseTag).GetComponent<NavGraphPoint>();
            EventManager.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
        }

        protected override void OnDestroy()
        {
            EventManager.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
            base.OnDestroy();
        }

        private void OnLevelMouseEventHandler(LevelMouseEvent levelMouseEvent)
        {
            // Clicks are ignored entirely until the level has started.
            if (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
            {
                return;
            }
            if (levelMouseEvent.EventSubtype != LevelMouseEventType.RightButton)
            {
                return;
            }

            LevelObject levelObject = levelMouseEvent.Target as LevelObject;
            if (levelObject == null)
            {
                return;
            }
            // The mouse's world position is read from the main camera on each click, and Z is
            // dropped for the 2D physics query.
            Vector2 realPos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
            // A zero-direction, zero-distance RaycastAll returns every collider overlapping that
            // point. Any Roof-tagged collider under the cursor therefore swallows the click.
            var hits = Physics2D.RaycastAll(realPos, Vector2.zero, 0);
            foreach (var hit in hits)
            {
                if (hit.transform.tag == "Roof")
                {
                    return;
                }
            }

            if (_fogColliders.Length != 0) // if mouse on fog
            {
                // The same point query runs again and is intersected with the cached fog
                // colliders; a hit shows the under-fog tooltip instead of acting.
                if (Physics2D.RaycastAll(realPos, Vector2.zero, 0).Select(h => h.collider).Intersect(_fogColliders).Any())
                {
                    SceneSingleton<Tooltip>.Instance.Show(levelObject, SceneSingleton<LocalizationManager>.Instance.GetString("object_under_fog"));
                    return;
                }
            }

            WorkComponent objectWorkComponent = levelObject.GetComponent<WorkComponent>();

            // A task that is assigned but whose work hasn't begun turns the click into a cancel
            // request. The tutorial's NoCancelable flag and the Work_Kelt state both block the
            // cancel, and every path through this branch ends the click.
            if (objectWorkComponent != null && objectWorkComponent.CurrentTask != null && !objectWorkComponent.WorkStarted)
            {
                if (SceneSingleton<TutorialUI>.Instance.NoCancelable)
                {
                    return;
                }
                if (levelObject.CurrentState.Name == "Work_Kelt")
                {
                    return;
                }
                SceneSingleton<TaskManager>.Instance.CancelTask(objectWorkComponent.CurrentTask);
                return;
            }

            // Only the first task of the current state is considered, and the click does nothing
            // if the level config restricts that task.
            if (levelObject.CurrentState?.Tasks != null && levelObject.CurrentState.Tasks.Count > 0 
                && !SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.RestrictedTasks.Contains(levelObject.CurrentState.Tasks[0]))
            {
                // Kelt-tagged objects without a WorkComponent are skipped silently, and so are
                // objects carrying GOTooptipComponent.
                if (objectWorkComponent == null && levelObject.gameObject.tag == "Kelt")
                {
                    return;
                }
                if (levelObject.gameObject.GetComponent<GOTooptipComponent>())
                {
                    return;
                }
                // A null Item1 from the waypoint search against the base point's edges counts as
                // no path. The || short-circuit keeps the search from running when there is no
                // WorkComponent.
                bool noPath = objectWorkComponent == null || objectWorkComponent.GetNearestFreeWaypointWithDistance(_basePoint.AffectedEdges).Item1 == null;
                if (objectWorkComponent == null || noPath)
                {
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, TaskUnavailableSound);
                    SceneSingleton<Tooltip>.Instance.Show(levelObject, SceneSingleton<LocalizationManager>.Instance.GetString("no_path"));
                    // The drawer receives the WorkComponent, which is null when the object has
                    // none.
                    SceneSingleton<BlockedPathDrawer>.Instance.Show(objectWorkComponent, _basePoint);
                    return;
                }

                // Any blinking no-resource indicator is stopped before deciding whether the task
                // can start.
                SceneSingleton<EventManager>.Instance.DispatchEvent(new NoResourceEvent(NoResourceEventType.STOP_BLINK));
                // While the tutorial restricts tasks, a click goes ahead only if the state's tasks
                // include at least one of them. A null or empty restriction list allows
                // everything.
                if (SceneSingleton<TutorialUI>.Instance.RestrictedTasks != null && SceneSingleton<TutorialUI>.Instance.RestrictedTasks.Length != 0 && !levelObject.CurrentState.Tasks.Intersect(SceneSingleton<TutorialUI>.Instance.RestrictedTasks).Any()) 
                {
                    return;
                }

                var level = SceneSingleton<Belmera.Game.Level.Level>.Instance;
                // IsTaskAvailable alone decides whether the task starts; costs are examined only
                // after it refuses.
                bool canStart = levelObject.CurrentState.Tasks[0].IsTaskAvailable(levelObject);
                if (canStart)
                {
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, _levelObjectClick);
                    SceneSingleton<TaskManager>.Instance.AddTask(levelObject, levelObject.CurrentState.Tasks[0], null);
                }
                else
                {
                    bool noHeroes = false;
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, TaskUnavailableSound);
                    // Each cost the level can't cover dispatches both a ContextMenuEvent for the
                    // task and a NoResourceEvent for the resource, so two short resources send
                    // four events. A cost of 3 with 2 in stock counts as short; exactly 3 does
                    // not.
                    foreach (TaskCost taskCost in levelObject.CurrentState.Tasks[0].GetCurrentCosts(levelObject))
                    {
                        if (level.GetResourceCount(taskCost.Resource) < taskCost.ResourceCount)
                        {
                            if (taskCost.Resource is WorkerResource)
                            {
                                noHeroes = true;
                            }
                            SceneSingleton<EventManager>.Instance.DispatchEvent(new ContextMenuEvent(ContextMenuEventType.NO_RESOURCE, levelObject.CurrentState.Tasks[0]));
                            SceneSingleton<EventManager>.Instance.DispatchEvent(new NoResourceEvent(NoResourceEventType.NO_RESOURCE, taskCost.Resource));
                        }
                    }

                    // A missing worker resource takes priority: the no-heroes tooltip replaces the
                    // task tooltip even if other resources are short too. When IsTaskAvailable
                    // refuses while every cost is covered, the task tooltip is shown.
                    if (noHeroes)
                    {
                        SceneSingleton<Tooltip>.Instance.Show(levelObject, SceneSingleton<LocalizationManager>.Instance.GetString("no_heroes"));
                    }
                    else
                    {
                        // objectWorkComponent is non-null here, because the no-path branch already
                        // returned for objects without one.
                        SceneSingleton<Tooltip>.Instance.Show(levelObject, levelObject.CurrentState.Tasks[0], true, objectWorkComponent.transform);
                    }
                }
            }
        }
    }
}
