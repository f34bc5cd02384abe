/*
 * Shows this icon only while the player holds at least one of a given resource, checking once at
 * start and again whenever that resource is added.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class SwordResourceIcon : MonoBehaviour
{
    [SerializeField] private Resource resouce;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceChanded);
        // Called with no event to force the first check.
        OnResourceChanded();
    }

    private void OnResourceChanded(ResourceValueEvent resourceValueEvent = null)
    {
        // A null event skips the filters; a real event gets through only if it adds this exact
        // resource.
        if (resourceValueEvent!=null)
        {
            if (resourceValueEvent.EventSubtype != ResourceValueEventType.ResourceAdded)
                return;
            if (resourceValueEvent.Target.Resource!=resouce)
                return;
        }
        
        var haveMilitary = ResourceMarket.HaveResource(resouce, 1);
        // The listener stays registered while the object is inactive, so a later addition can
        // switch the icon back on.
        gameObject.SetActive(haveMilitary);
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceChanded);
    }
}
