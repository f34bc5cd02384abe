/*
 * Describes one selectable outfit: its skin type, its preview sprite and the resource that unlocks
 * it, which Wardrobe reads when it sets up and applies toggles. Hovering a locked
 * (non-interactable) toggle shows a localized tooltip below it, and leaving the toggle hides the
 * tooltip.
 */
using Level;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;


public class ClothesSet : MonoBehaviour, IPointerEnterHandler , IPointerExitHandler{
    [SerializeField] private SkinType skinType;
    [SerializeField] private Sprite sprite;
    [SerializeField] private Resource resource;

    public Sprite Sprite => sprite;

    public SkinType SkinType => skinType;

    public Resource Resource => resource;


    public void OnPointerEnter(PointerEventData eventData){
        // Only locked options get a tooltip, and its key comes from the nearest
        // LocalizationKeyTooltip up the hierarchy.
        if (GetComponent<Toggle>().interactable == false) {
            var key = GetComponentInParent<LocalizationKeyTooltip>().Key;
            SceneSingleton<Tooltip>.Instance.Show(LocalizationManager.Instance.GetString(key), gameObject, Vector3.down);
        }
    }

    public void OnPointerExit(PointerEventData eventData){
        SceneSingleton<Tooltip>.Instance.Hide();
    }
}
