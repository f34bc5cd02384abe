/*
 * Static helpers that read, write and exchange resource counts. Each Resource is routed by its
 * Persistent flag: persistent ones go to the active profile by asset name, and the rest go to the
 * current level's counts. In-level reads return 0 when no level singleton exists. Convert checks
 * the cost, takes it from one resource, adds to the other and dispatches a ValueChanged event.
 */
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using Profile;
using UnityEngine;

using GameLevel = Belmera.Game.Level.Level;

public class ResourceMarket : MonoBehaviour
{
    public static bool HaveResource(Resource resource, int value = 1)
    {
        int resourceValue = 0;
        if (resource.Persistent)
        {
            resourceValue = GetPersistentResource(resource);
        }
        else
        {
            resourceValue = GetResourceInGame(resource);
        }
        // True when the count is at least value; with the default of 1, any count of one or more
        // passes.
        return resourceValue >= value;
    }

    public static bool HavePersistentResource(string resourceName, int value = 1)
    {
        return GetPersistentResource(resourceName) >= value;
    }

    public static int GetPersistentResource(Resource resource)
    {
        return GetPersistentResource(resource.name);
    }

    public static int GetResource(Resource resource)
    {
        int resourceValue = 0;
        if (resource.Persistent)
        {
            resourceValue = GetPersistentResource(resource);
        }
        else
        {
            resourceValue = GetResourceInGame(resource);
        }
        return resourceValue;
    }

    /// <summary>
    /// Unlike GetPersistentResource, calls the profile's GetPersistentResourcesCount and returns
    /// its result with no cast.
    /// </summary>
    public static int GetPersistentResources(string resourceNane)
    {
        return SceneSingleton<ProfileManager>.Instance
            .GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourcesCount(resourceNane);
    }

    public static int GetPersistentResource(string resourceNane)
    {
        return (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount(resourceNane);
    }

    public static int GetResourceInGame(Resource resource)
    {
        if (SceneSingleton<GameLevel>.Instance == null)
            return 0;
        return SceneSingleton<GameLevel>.Instance.GetResourceCount(resource);
    }

    public static int GetResourceInGame(string resourceName)
    {
        if (SceneSingleton<GameLevel>.Instance == null)
            return 0;
        // First throws InvalidOperationException when no on-level resource has that name. The
        // matched entry's Resource is then used for the count.
        var r = SceneSingleton<GameLevel>.Instance.OnLevelResources.First(x => x.Resource.name == resourceName).Resource;
        return SceneSingleton<GameLevel>.Instance.GetResourceCount(r);
    }

    public static void SavePersistentResource(string resourceName, int value)
    {
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
            .SavePersistentResourceCount(resourceName, value);
    }

    /// <summary>
    /// Persistent resources are saved to the profile under the asset name. In-level ones pass value
    /// to the level's ModifyResourceCount.
    /// </summary>
    public static void SaveResource(Resource resource, int value)
    {
        if (resource.Persistent)
        {
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                .SavePersistentResourceCount(resource.name, value);
        }
        else
        {
            SceneSingleton<GameLevel>.Instance.ModifyResourceCount(resource, value);
        }
    }

    public static bool Convert(Resource resourceA, int aValue, Resource resourceB, int bValue)
    {
        int a = 0, b = 0;
        if (resourceA.Persistent)
        {
            a = GetPersistentResource(resourceA);
        }
        else
        {
            a = GetResourceInGame(resourceA);
        }

        if (resourceB.Persistent)
        {
            b = GetPersistentResource(resourceB);
        }
        else
        {
            b = GetResourceInGame(resourceB);
        }

        // Returns false with nothing changed when A cannot cover the cost; B's count is not
        // checked.
        if (a < aValue)
            return false;

        // Example: with A at 10 and B at 2, Convert(A, 4, B, 1) saves A as 6 and B as 3 and
        // returns true, while a cost of 12 returns false.
        a -= aValue;
        b += bValue;

        // Both totals are passed as full new values through SaveResource, so each one goes to the
        // profile or the level according to its own Persistent flag.
        SaveResource(resourceA, a);
        SaveResource(resourceB, b);

        // The event carries a newly constructed ResourceValue rather than either changed count.
        SceneSingleton<EventManager>.Instance.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ValueChanged, new ResourceValue()));

        return true;
    }
}
