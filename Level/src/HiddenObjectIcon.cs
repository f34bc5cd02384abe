/*
 * Shows a hidden-object icon only while fewer than targetCount of that resource are saved under
 * its name plus the level number.
 */
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Game.Resources;
using Profile;
using Belmera.Common.Profiles;

public class HiddenObjectIcon : MonoBehaviour
{
    public void CheckHobsCount(Resource resource, int targetCount, string lvlNum)
    {
        // Uses the second sprite of the resource, so Sprite needs at least two entries.
        GetComponent<Image>().sprite = resource.Sprite[1];
        var isActive = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourcesCount(resource.name + lvlNum) < targetCount;
        gameObject.SetActive(isActive);
    }
}
