/*
 * Shows one achievement icon. Hovering opens the scene's tooltip for this achievement and anchors
 * it to this object, and leaving hides it at once. Each time the object is enabled, it asks the
 * active profile whether the achievement is complete, using the enum value's string name as the
 * key. If it is complete, it swaps in the unlocked sprite.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AchievementView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Achievements achievement;
    [SerializeField]
    private Sprite unlockedSprite;
    public Achievements Achievement => achievement;
    public void OnPointerEnter(PointerEventData eventData)
    {
        SceneSingleton<AchievementTooltip>.Instance.Show(this.Achievement, this.gameObject);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        SceneSingleton<AchievementTooltip>.Instance.ForceHide();
    }
    private void OnEnable()
    {
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        // The sprite is only ever set here, never reset, so an icon already showing unlocked keeps
        // that sprite when re-enabled.
        if (profile.IsAchievementComplete(Achievement.ToString()))
        {
            GetComponent<Image>().sprite = unlockedSprite;
        }
    }
    private void Start()
    {
    }
}
