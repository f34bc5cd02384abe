/*
 * Collectible placed in a level scene. On start it picks, from its candidate resources, the one
 * whose number matches the current level, and destroys itself if the level already holds that
 * resource. It also listens for level-object events. When its own LevelObject enters the
 * "AddResource" state, it adds one unit to the level and destroys itself.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using GameLevel = Belmera.Game.Level.Level;

public class MetaObject : MonoBehaviour
{
    [SerializeField] private string resourceName;

    /// <summary>
    /// Chosen in Start; it stays null when no candidate's number matches the level.
    /// </summary>
    private Resource objectResource;
    
    [SerializeField] private List<Resource> metaResources;
    
    public static Action<int> HiddenObjectFoundHandler;
    
    private LevelObject levelObject;

    private int levelNum;
    
    void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent){
        // Grants one unit only when this object's state changes to "AddResource", then destroys
        // itself so it cannot be collected twice.
        if (levelObjectEvent.Target == levelObject && levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged && levelObject.CurrentStateName == "AddResource") {
            var resourceValue = new ResourceValue();
            resourceValue.Resource = objectResource;
            resourceValue.Count = 1;
            SceneSingleton<GameLevel>.Instance.ModifyResourceCount(resourceValue);
            Destroy(gameObject);
        }
    }
    void Start()
    {
        // LevelNum must parse as an integer, and so must each candidate's name with resourceName
        // removed, or int.Parse throws. For example, resourceName "X" and a resource named "X3"
        // give 3.
        levelNum = int.Parse((SceneSingleton<GameLevel>.Instance.LevelConfig as Level.CountryHeroesLevelConfig).LevelNum);
        foreach (var resource in metaResources) {
            int metaLevelNum = int.Parse(resource.name.Replace(resourceName, string.Empty));
            if (levelNum == metaLevelNum) {
                objectResource = resource;
                break;
            }
        }

        // A positive count already in this level removes the object, so it cannot be picked up
        // again.
        if (objectResource != null && SceneSingleton<GameLevel>.Instance.GetResourceCount(objectResource) > 0) {
            Destroy(gameObject);
        }
    }

    void OnDisable()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
