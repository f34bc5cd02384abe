/*
 * Shows, in a UI Text, the active profile's persistent count of the configured resource, looked up
 * by the resource asset's name and cast to int.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

using GameLevel = Belmera.Game.Level.Level;

public class BonusUpgradeResourceIndicator : MonoBehaviour
{
    [SerializeField]
    private Resource resource;

    private Text text;

    private void OnEnable()
    {
        text = GetComponent<Text>();

        // Refreshes on every enable. Between enables, the text changes only when UpdateResource is
        // called from elsewhere.
        UpdateResource();
    }

    public void UpdateResource()
    {
        int value = (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount(resource.name);
        text.text = value.ToString();
    }
}
