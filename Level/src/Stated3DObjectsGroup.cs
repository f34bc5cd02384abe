/*
 * Keeps every Stated3DObject on this GameObject in step with one LevelObject. Start gathers those
 * components and syncs them to the object's current state. From then on, each CurrentStateChanged
 * event for that object syncs them again.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Stated3DObjectsGroup : MonoBehaviour
{
    private List<Stated3DObject> _statedObjects;

    private LevelObject _levelObject;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
        
        _statedObjects = GetComponents<Stated3DObject>().ToList();
        // SetLevelObject has to run before Start, since this first sync reads the current state of
        // _levelObject.
        SyncStatedObjects(_levelObject);
    }

    public void SetLevelObject(LevelObject levelObject)
    {
        _levelObject = levelObject;
    }
    
    
    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target == _levelObject && levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged)
        {
            SyncStatedObjects(levelObjectEvent.Target);
        }
    }

    private void SyncStatedObjects(LevelObject levelObject)
    {
        foreach (var statedObject in _statedObjects)
        {
            // The animator state name of the current state is passed, not the state name, so the
            // states lists in Stated3DObject must hold animator state names.
            statedObject.CheckState(levelObject.CurrentState.AnimatorStateName);
        }
    }

    // Released only at destroy: Start, which listens, does not run again after a disable, and a
    // hidden group stays in step for when it shows again.
    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
