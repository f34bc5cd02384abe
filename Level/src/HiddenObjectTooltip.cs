using DG.Tweening;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using Belmera.Game.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Common.Profiles;
using Profile;

/// <summary>
/// Tooltip with two layouts. The overload that takes a level shows item, bonus, head and frame
/// icons and a "level x/3" line. The other shows only the head icon, a "none" description and an
/// empty level line. Each call resets the description, because the last call may have used the
/// other layout.
/// </summary>
public class HiddenObjectTooltip : SceneSingleton<HiddenObjectTooltip>
{
    [SerializeField] private Sprite[] frames;

    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private TextMeshProUGUI bonusLevel;

    [SerializeField] private Image itemIcon;
    [SerializeField] private Image bonusIcon;
    [SerializeField] private Image headIcon;
    [SerializeField] private Image frameIcon;

    /// <summary>
    /// Starts hidden and preloads the default description.
    /// </summary>
    protected override void Init()
    {
        gameObject.SetActive(false);
        description.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_meta_description"));
    }
    /// <summary>
    /// Needs at least three icons (item, bonus, head), and lvl must be a valid index into frames.
    /// With lvl 2 it picks frames[2] and shows the localized label followed by "2/3".
    /// </summary>
    public void Show(Vector3 position, string text, Sprite[] icons, int lvl)
    {
        title.SetText(text);
        transform.position = position;
        itemIcon.gameObject.SetActive(true);
        frameIcon.gameObject.SetActive(true);
        bonusIcon.gameObject.SetActive(true);
        description.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_meta_description"));
        itemIcon.sprite = icons[0];
        bonusIcon.sprite = icons[1];
        headIcon.sprite = icons[2];
        frameIcon.sprite = frames[lvl];
        bonusLevel.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_current_level") + " " + lvl.ToString() + "/3");
        gameObject.SetActive(true);

    }
    /// <summary>
    /// Here the head icon is icons[1], not icons[2], so a two-element array is enough.
    /// </summary>
    public void Show(Vector3 position, string text, Sprite[] icons)
    {
        title.SetText(text);
        transform.position = position;
        itemIcon.gameObject.SetActive(false);
        headIcon.sprite = icons[1];
        frameIcon.gameObject.SetActive(false);
        bonusIcon.gameObject.SetActive(false);
        description.SetText(SceneSingleton<LocalizationManager>.Instance.GetString("UI_meta_description_none"));
        // Cleared so no level text from an earlier layout remains.
        bonusLevel.SetText("");
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
