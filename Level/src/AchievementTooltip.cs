/*
 * Builds and shows a rich-text tooltip for one achievement, with a localized title, a localized
 * description stored under the achievement name plus "_descr", and a progress line read from the
 * active profile or the persistent resource store. Show cancels any pending delayed hide, fills
 * the text, places the tooltip beside the target and activates it. Hide is skipped while a
 * delayed-hide coroutine is recorded, and DelayedHide clears that record first so its own Hide
 * call goes through.
 */
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using System.Collections;
using TMPro;
using UnityEngine;
using Profile;


public class AchievementTooltip : SceneSingleton<AchievementTooltip>
{
    [SerializeField] private TextMeshProUGUI description;

    /// <summary>
    /// Handle of the pending delayed hide; while it is non-null, Hide returns without hiding.
    /// </summary>
    private Coroutine _hideCoroutine;
    protected override void Init()
    {
        gameObject.SetActive(false);
    }
    public void Show(Achievements achievement, GameObject target)
    {
        string text = string.Empty;

        // Cancelling the pending hide first keeps it from closing the tooltip that is about to be
        // shown.
        if (_hideCoroutine != null)
        {
            StopCoroutine(_hideCoroutine);
            _hideCoroutine = null;
        }
        text = "<size=26><color=#0c4e07>" + SceneSingleton<LocalizationManager>.Instance.GetString(achievement.ToString()) + "</color></size>";
        text += "\n";
        text += "<color=#45240c>" + SceneSingleton<LocalizationManager>.Instance.GetString(achievement.ToString() + "_descr") + "</color>";
        string current = string.Empty;
        CountryHeroesPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        text += "\n";
        switch (achievement)
        {
            case Achievements.UI_achieve_epic1:
            case Achievements.UI_achieve_epic2:
            case Achievements.UI_achieve_epic3:
            case Achievements.UI_achieve_epic4:
            case Achievements.UI_achieve_epic5:
            case Achievements.UI_achieve_epic6:
            case Achievements.UI_achieve_epic7:
            case Achievements.UI_achieve_lvl1:
            case Achievements.UI_achieve_lvl8:
            case Achievements.UI_achieve_lvl38_generally:
            case Achievements.UI_achieve_lvl50_generally:
            case Achievements.UI_achieve_noblecauses:
                // One-shot achievements show 1/1 once the profile marks them complete, otherwise
                // 0/1.
                current = (profile.IsAchievementComplete(achievement) ? 1 : 0) + "/1";
                break;
            case Achievements.UI_achieve_lvl38_full:
                // Progress is the number of results the profile returns for argument 3 over a
                // fixed total; 20 results gives "20/38".
                current = profile.GetNoBonusLevelResults(3).Count + "/38";
            break;
            case Achievements.UI_achieve_lvl50_full:
                current = profile.GetBonusLevelResults(3).Count + "/12";
            break;
            case Achievements.UI_achieve_heist10_generally:
                current = profile.GetHeistLevelResults(0).Count + "/10";
                break;
            case Achievements.UI_achieve_heist10_full:
                current = profile.GetHeistLevelResults(3).Count + "/10";
                break;
            case Achievements.UI_achieve_hobs:
                // This progress comes from the persistent resource store rather than the profile.
                current = ResourceMarket.GetPersistentResources("HOB") + "/150";
            break;

        }
        text += "<color=#45240c>" + current + "</color>";

        description.text = text;
        // World-space offset of 1.5 units up and 1 unit right of the target.
        gameObject.transform.position = target.transform.position + Vector3.up * 1.5f + Vector3.right;
        gameObject.SetActive(true);

    }

    /// <summary>
    /// Counts looting levels 1 to 9 whose Gold equals 100 and stops at the fifth match, so the
    /// result is at most 5.
    /// </summary>
    private int GetGold5()
    {
        int count = 0;
        CountryHeroesPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        var level = profile.GetLevelResult("level_looting_1");
        for (int i = 1; i <= 9; i++)
        {
            string item = "level_looting_";
            item += i.ToString();
            if (profile.GetLevelResult(item).Gold == 100)
            {
                count++;
                if (count == 5)
                {
                    return count;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Same scan as GetGold5 with a cap of 9, which equals the number of levels checked.
    /// </summary>
    private int GetGold9()
    {
        int count = 0;
        CountryHeroesPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        var level = profile.GetLevelResult("level_looting_1");
        for (int i = 1; i <= 9; i++)
        {
            string item = "level_looting_";
            item += i.ToString();
            if (profile.GetLevelResult(item).Gold == 100)
            {
                count++;
                if (count == 9)
                {
                    return count;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Adds levels 1 to 9 at Gold 100 and levels 10 to 12 at Gold 200; six early matches and two
    /// late ones give 8.
    /// </summary>
    private int GetGold12()
    {
        int count = 0;
        CountryHeroesPlayerProfile profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        var level = profile.GetLevelResult("level_looting_1");
        for (int i = 1; i <= 9; i++)
        {
            string item = "level_looting_";
            item += i.ToString();
            if (profile.GetLevelResult(item).Gold == 100)
            {
                count++;
            }
        }
        for (int i = 10; i <= 12; i++)
        {
            string item = "level_looting_";
            item += i.ToString();
            if (profile.GetLevelResult(item).Gold == 200)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Deactivates even while a delayed hide is pending.
    /// </summary>
    internal void ForceHide()
    {
        gameObject.SetActive(false);
    }

    public void Hide()
    {
        if (_hideCoroutine != null)
        {
            return;
        }
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Clears the handle before calling Hide, because Hide returns early while the handle is set.
    /// </summary>
    private IEnumerator DelayedHide(float delay)
    {
        yield return new WaitForSeconds(delay);
        _hideCoroutine = null;
        Hide();
    }
}
