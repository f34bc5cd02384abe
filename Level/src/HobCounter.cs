/*
 * Displays the saved persistent count for one resource followed by a postfix, e.g. 7 with postfix
 * "/150" gives "7/150".
 */
using TMPro;
using UnityEngine;
using Belmera.Utils.Singleton;
using Belmera.Game.Resources;
using Profile;
using Belmera.Common.Profiles;

public class HobCounter : MonoBehaviour
{
    [SerializeField]
    private Resource resource;
    [SerializeField]
    private string postfix;
    private TextMeshProUGUI text;
    private void Start()
    {
        text = GetComponent<TextMeshProUGUI>();

        // Called only from Start, so the text stays fixed until the object starts again.
        UpdateResources();
    }
    private void UpdateResources()
    {
        var resourceCount = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourcesCount(resource.name);
        text.SetText(resourceCount.ToString() + postfix); 
    }

}
