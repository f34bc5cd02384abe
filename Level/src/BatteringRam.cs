/*
 * Moves a level object along a chain of waypoint objects, keeping only the current waypoint
 * active. Each time the object is triggered in the RunFinished state, the current waypoint is
 * destroyed and the next one is shown. The object's state is then set back to Idle, or to Ready
 * once the last waypoint is gone. It listens to the scene EventManager only while enabled.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class BatteringRam : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> waypoints;

    [SerializeField]
    private Queue<GameObject> waypointsQueue;
    private LevelObject levelObject;

    private void OnEnable()
    {
        // Rebuilt on every enable from the waypoints not yet used up (destroyed), so a re-enabled
        // ram goes on from the first one left; with none left, none is shown.
        waypoints.RemoveAll(waypoint => waypoint == null);
        waypointsQueue = new Queue<GameObject>();
        levelObject = GetComponent<LevelObject>();
        foreach (var waypoint in waypoints)
        {
            waypointsQueue.Enqueue(waypoint);
            waypoint.SetActive(false);
        }
        // Guarded because an empty list, for example after every waypoint has been destroyed,
        // would throw on index 0.
        if (waypoints.Count > 0)
        {
            waypoints[0].SetActive(true);
        }

        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target == levelObject
            && levelObjectEvent.EventSubtype == LevelObjectEventType.Triggered
            && levelObject.CurrentStateName == "RunFinished")
        {
            // The dequeued head is the waypoint just reached. Destroying it also means the null
            // filter drops it from waypoints on the next enable.
            Destroy(waypointsQueue.Dequeue());
            if (waypointsQueue.Count > 0)
            {
                waypointsQueue.Peek().SetActive(true);
                // With three waypoints, the first two RunFinished triggers set Idle and show
                // waypoints two and three. The third destroys the last waypoint and sets Ready.
                levelObject.CurrentStateName = "Idle";
            }
            else
            {
                levelObject.CurrentStateName = "Ready";
            }
        }
    }
    private void OnDisable()
    {
        // Null-conditional because the EventManager singleton may already be gone when this object
        // is disabled during teardown.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
