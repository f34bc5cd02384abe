/*
 * Shows how many of its listed resources the active profile owns. Each resource with a positive
 * persistent count is counted once, and the count is recomputed on enable or whenever
 * UpdateResource is called.
 */
using System.Collections.Generic;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class MetaResourceIndicator : MonoBehaviour
{
    private Text text;
    [SerializeField]private List<Resource> resources;

    void OnEnable(){
        text = GetComponent<Text>();
        UpdateResource();
    }

    public void UpdateResource(){
        int count = 0;
        foreach (var resource in resources) {
            // The int cast truncates, so a count below 1 is not counted.
            if((int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount(resource.name) > 0){
                count++;
            }
        }

        text.text = count.ToString();
    }

    void OnDisable(){
        
    }
}
