/*
 * Wardrobe variant for Whitey. Applying an outfit also swaps the dog bed sprite, shows or hides
 * the dish, and stores the choice in the whitey slot.
 */
using Profile;
using Belmera.Common.Profiles;
using UnityEngine;


public class WardrobeWhitey : Wardrobe{
    [SerializeField] private SpriteRenderer dogBed;
    [SerializeField] private GameObject dish;

    protected override void UpdateSkins(bool isOn){
        if (!isOn) return;
        
        foreach (var toggle in toggles) {
            if (toggle.isOn) {
                // Each toggle must carry a WhiteySet rather than a plain ClothesSet.
                var clothesSet = toggle.GetComponent<WhiteySet>();
                unit.sprite = clothesSet.Sprite;
                dogBed.sprite = clothesSet.SpriteDogBed;
                dish.SetActive(clothesSet.Dish);
                var skins = ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Skins;
                skins.whitey = clothesSet.SkinType;
                ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Skins = skins;
            }
        }
    }
}
