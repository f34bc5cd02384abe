/*
 * Holds particle prefabs, a position and a scale factor, and subscribes to bonus events only while
 * the component is enabled. The handler reads the event subtype.
 */
using UnityEngine;
using Belmera.Utils.Singleton;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;

public class GeneratorsBonusParticles : MonoBehaviour
{
    [SerializeField]
    private GameObject enableParticlesPrefab;
    [SerializeField]
    private GameObject disableParticlesPrefab;
    
    [SerializeField]
    private Vector3 position;    
    
    [SerializeField]
    private float scaleFactor = 1f;

    private GameObject enableParticles;
    private GameObject disableParticles;

    private void OnEnable()
    {
        // Subscription is tied to OnEnable and OnDisable, so disabled instances receive no bonus
        // events.
        SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
    }
    private void OnDisable()
    {
        // The null-conditional skips removal when no EventManager instance is available.
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
    }

    private void OnBonusEvent(BonusEvent bonusEvent)
    {
        var type = bonusEvent.EventSubtype;
    }
}
