/*
 * Map button for one level scene that shows a hover tooltip with the level's details. When a
 * level-unlock check runs, it decides whether the button is interactable and picks a star sprite
 * from the active profile's saved result. On start it asks a child HiddenObjectIcon to check the
 * level's hob resource against a total of 3.
 */
using Level;
using Map;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class LevelButton : LevelCheck, IPointerEnterHandler, IPointerExitHandler{

    [SerializeField] private SceneField levelScene;

    [SerializeField] private Sprite _stars0Sprite;
    [SerializeField] private Sprite _stars1Sprite;
    [SerializeField] private Sprite _stars2Sprite;
    [SerializeField] private Sprite _stars3Sprite;

    [SerializeField] private CountryHeroesLevelConfig levelConfig;

    [SerializeField] private LevelButtonTooltip levelButtonTooltip;
    
    public string LevelScene => levelScene;

    void Start(){
        HiddenObjectIcon hob = GetComponentInChildren<HiddenObjectIcon>(true);
        // This is skipped when there is no such child or the level has no hob resource. The 3
        // matches the "/3" total that LevelButtonTooltip shows.
        if(hob == null || levelConfig.HobResource == null) return;
        hob.CheckHobsCount(levelConfig.HobResource, 3, levelConfig.NumForHobs);
    }

    public CountryHeroesLevelConfig LevelConfig { get => levelConfig; set => levelConfig = value; }


    public void OnPointerEnter(PointerEventData eventData){
        levelButtonTooltip.Show(LevelConfig, gameObject, LevelScene);
    }

    /// <summary>
    /// On pointer exit event
    /// </summary>
    public void OnPointerExit(PointerEventData eventData){
        levelButtonTooltip.Hide();
    }

    protected override void OnLevelUnlock(LevelUnlockEvent levelUnlockEvent = null){
        // A button with no scene is disabled even when it is inactive, because this runs before
        // the early return below.
        if ((string)levelScene == string.Empty) {
            Button.interactable = false;
        }

        if (!isActiveAndEnabled) {
            return;
        }

        base.OnLevelUnlock(levelUnlockEvent);

        // If ActiveAfterLevel names this scene, the button is enabled again after the base
        // handling.
        if (ActiveAfterLevel == (string)levelScene) {
            Button.interactable = true;
        }
        
        var result = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
            .GetLevelResult((string)levelScene);
        // A level that is not complete keeps whatever sprite it already has.
        if (!result.Complete) return;
        
        var image = GetComponent<Image>();
        // The thresholds run from highest down: 3 or more stars gives the three-star sprite, 2
        // gives two, 1 gives one, and 0 or less gives the zero-star sprite. For example,
        // StarsCount 2 fails "> 2" and matches "> 1".
        if (result.StarsCount > 2) {
            image.sprite = _stars3Sprite;
            return;
        }
        if (result.StarsCount > 1) {
            image.sprite = _stars2Sprite;
            return;
        }
        if (result.StarsCount > 0) {
            image.sprite = _stars1Sprite;
            return;
        }

        image.sprite = _stars0Sprite;
    }
}
