/*
 * Outfit picker for one hero. In Start it switches on the toggle that matches the skin stored in
 * the active profile, locks and hides options whose unlocking resource is not owned, and
 * subscribes to the toggles. Each toggle that is turned on shows its ClothesSet sprite on the unit
 * and writes its SkinType into the hero's skin slot in the profile. WardrobeWhitey overrides this
 * apply step.
 */
using Level;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;


public class Wardrobe : MonoBehaviour{
    /// <summary>
    /// Selects which profile skin slot is read in Start and written in UpdateSkins.
    /// </summary>
    [SerializeField] protected HeroSkinType hero;
    [SerializeField] protected SpriteRenderer unit;

    /// <summary>
    /// Child toggles in hierarchy order. UpdateToggles relies on this order, using index 0, 1 and 2
    /// for STANDART, THIEF and RICH.
    /// </summary>
    protected Toggle[] toggles;


    // Start is called before the first frame update
    void Start(){
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        var skins = profile.Skins;
        toggles = GetComponentsInChildren<Toggle>();

        switch (hero){
            case HeroSkinType.ROBIN:
                UpdateToggles(skins.robin);
                break;
            case HeroSkinType.JOHN:
                UpdateToggles(skins.john);
                break;
            case HeroSkinType.WILL:
                UpdateToggles(skins.will);
                break;
            case HeroSkinType.TUCK:
                UpdateToggles(skins.tuck);
                break;
            case HeroSkinType.MARY:
                UpdateToggles(skins.mary);
                break;
            case HeroSkinType.IVANHOE:
                UpdateToggles(skins.ivanhoe);
                break;
            case HeroSkinType.WHITHEY:
                UpdateToggles(skins.whitey);
                break;
            case HeroSkinType.FLAG:
                UpdateToggles(skins.flag);
                break;
        }

        foreach (var toggle in toggles) {
            var clothesSet = toggle.GetComponent<ClothesSet>();
            // Options without a resource are left as they are. Others are enabled and shown only
            // when their persistent count is positive, and a locked one shows ClothesSet's tooltip
            // on hover.
            if (clothesSet.Resource != null) {
                var isOn = ResourceMarket.GetPersistentResource(clothesSet.Resource) > 0;
                toggle.interactable = isOn;
                toggle.GetComponent<Image>().enabled = isOn;
            }

            // Listeners are added after the stored choice is switched on, so that first change
            // does not call OnClick; the UpdateSkins(true) call below applies it once instead.
            toggle.onValueChanged.AddListener(OnClick);
        }

        UpdateSkins(true);
    }

    void UpdateToggles(SkinType skinType){
        switch (skinType){
            case SkinType.STANDART:
                toggles[0].isOn = true;
                break;
            case SkinType.THIEF:
                toggles[1].isOn = true;
                break;
            case SkinType.RICH:
                toggles[2].isOn = true;
                break;
        }
    }

    void OnClick(bool isOn){
        UpdateSkins(isOn);
    }

    
    protected virtual void UpdateSkins(bool isOn){
        // A switch also raises an event for the toggle being turned off. Those events are ignored,
        // and the loop applies whichever toggle is on.
        if (!isOn) return;
        
        foreach (var toggle in toggles) {
            if (toggle.isOn) {
                var clothesSet = toggle.GetComponent<ClothesSet>();
                unit.sprite = clothesSet.Sprite;
                var skins = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Skins;
                switch (hero){
                    case HeroSkinType.ROBIN:
                        skins.robin = clothesSet.SkinType;
                        break;
                    case HeroSkinType.JOHN:
                        skins.john = clothesSet.SkinType;
                        break;
                    case HeroSkinType.WILL:
                        skins.will = clothesSet.SkinType;
                        break;
                    case HeroSkinType.TUCK:
                        skins.tuck = clothesSet.SkinType;
                        break;
                    case HeroSkinType.MARY:
                        skins.mary = clothesSet.SkinType;
                        break;
                    case HeroSkinType.IVANHOE:
                        skins.ivanhoe = clothesSet.SkinType;
                        break;
                    case HeroSkinType.FLAG:
                        skins.flag = clothesSet.SkinType;
                        break;
                }

                // The edited skins value is assigned back through the Skins property.
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Skins = skins;
            }
        }
    }

    protected void OnDestroy(){
        // Removes every listener on these toggles, not only OnClick.
        foreach (var toggle in toggles) {
            toggle.onValueChanged.RemoveAllListeners();
        }
    }
}
