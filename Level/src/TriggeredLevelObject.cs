/*
 * Base class for components that react when their own level object is triggered. Start finds the
 * LevelObject and subscribes to level-object events. OnLevelObjectEvent passes on only Triggered
 * events that target that object, and subclasses override TriggeredEvent to respond. OnDestroy
 * unsubscribes.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class TriggeredLevelObject : MonoBehaviour
{
    protected LevelObject levelObject;

    /// <summary>
    /// The subscription happens here, so a subclass that overrides Start must call base.Start or it
    /// receives no events.
    /// </summary>
    protected virtual void Start()
    {
        levelObject = GetComponent<LevelObject>();

        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    protected virtual void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        if (levelObjectEvent.Target == levelObject
            && levelObjectEvent.EventSubtype == LevelObjectEventType.Triggered)
        {
            TriggeredEvent(levelObjectEvent);
        }
    }

    protected virtual void TriggeredEvent(LevelObjectEvent levelObjectEvent)
    {

    }
    protected virtual void OnDestroy()
    {
        // Null-conditional because the EventManager singleton may already be gone when this object
        // is destroyed.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
