/*
 * Puts its own level object back into the waiting state each time a location finishes loading, and
 * hides the sprites of any hero that changes into the finish state. It listens to the scene's
 * event manager from Start until destroy, and the null-conditional calls there skip removal when
 * no manager instance is returned.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Ship : MonoBehaviour
{
    private LevelObject levelObject;

    private void Start()
    {
        // Fetched before subscribing, since the location handler writes to this field.
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(OnLevelEvent);
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelEvent(LevelEvent levelEvent)
    {
        if (levelEvent.EventSubtype == LevelEventType.LocationLoadingCompleted)
        {
            // Every location loading sends this object back to waiting.
            levelObject.CurrentStateName = "waitHeroes";
        }
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        // A hero that reaches the finish state has all its child sprite renderers hidden; this is
        // not undone here.
        if (levelObjectEvent.Target.TagCollection.Contains("Hero".Yield()) &&
            levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged
            && levelObjectEvent.Target.CurrentStateName == "Finish")
        {
            // GetComponentsInChildren also returns renderers on the hero's own object, but skips
            // inactive ones, so those stay as they were.
            foreach (var spriteRenderer in levelObjectEvent.Target.GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.enabled = false;
            }
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
