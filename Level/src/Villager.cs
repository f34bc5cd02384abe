/*
 * Rewards a villager reaching its thanks state by cutting the cooldown of every bonus button. It
 * listens to level object events only while enabled and ignores events for other objects. On a
 * match it passes deltaTime, a fixed amount rather than frame time, to each BonusButton's
 * DecreaseCooldown.
 */
using Level.Bonuses;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Villager : MonoBehaviour
{
    [SerializeField] private float deltaTime = 10;
    [SerializeField] private string targetStateName = "Thanks";

    private LevelObject levelObject;

    private void OnEnable()
    {
        levelObject = GetComponent<LevelObject>();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }

    private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
    {
        // Instance IDs identify the exact Unity object, so events for other villagers are ignored.
        if (levelObjectEvent.Target.GetInstanceID() != levelObject.GetInstanceID())
        {
            return;
        }
        
        // Only the change into the target state shortens the cooldowns, so a completed task
        // (state change, then Triggered) shortens them once.
        if (levelObjectEvent.Target.CurrentStateName == targetStateName &&
            levelObjectEvent.EventSubtype == LevelObjectEventType.CurrentStateChanged)
        {
            DecreaseBonusesCooldown();
        }
    }

    private void DecreaseBonusesCooldown()
    {
        // FindObjectsOfType returns only active objects, so bonus buttons inactive at this moment
        // are skipped; with the default of 10, each found button gets DecreaseCooldown(10).
        var bonusButtons = FindObjectsOfType<BonusButton>();
        foreach (var bonusButton in bonusButtons)
        {
            bonusButton.DecreaseCooldown(deltaTime);
        }
    }

    private void OnDisable()
    {
        // Pairs with the registration in OnEnable, so repeated enabling never leaves the handler
        // registered twice.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
    }
}
