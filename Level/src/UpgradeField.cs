/*
 * Displays one upgrade card with its level, frame, cost and localized effects, and buys the next
 * level when its button is clicked. The current level is read from the upgrade resource and
 * indexes frameSprites, costs and upgradeInfo alike, so those arrays must line up. Every card
 * subscribes to the static UpradeHandler, so a purchase on one card refreshes them all, since
 * buying spends money shared by every card.
 */
using System;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeField : MonoBehaviour
{
    public static event Action UpradeHandler;
    
    [SerializeField]
    private string titleKey;
    [SerializeField]
    private string descriptionKey;
    [SerializeField]
    private Sprite[] frameSprites;
    [SerializeField]
    private Sprite maxLvlBtnSprite;
    [SerializeField]
    private int[] costs;
    [SerializeField]
    private Resource upgradeResource;
    [SerializeField]
    private Resource moneyResource;
    [SerializeField]
    private TextMeshProUGUI levelText;
    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI descriptionText;
    [SerializeField]
    private TextMeshProUGUI effectsText; 
    [SerializeField]
    private TextMeshProUGUI costText;
    [SerializeField]
    private Image frameImage;

    [SerializeField]
    private bool simpleInfo = false;
    [SerializeField]
    private string infoKey;
    [SerializeField]
    private UpgradeBonusInfo[] upgradeInfo;

    private int bonusLevel;
    private int money;
    
    private Button btn;

    private int SE_FLAG;

    private void Start()
    {
        UpradeHandler += OnUpgrade;
        
        btn = GetComponentInChildren<Button>();
        // This runs before UpdateView, so bonusLevel is still 0 here and the click listener is
        // added whenever costs has more than SE_FLAG entries.
        if (bonusLevel < costs.Length - SE_FLAG)
        {
            btn.onClick.AddListener(Upgrade);
        }

        UpdateView();
    }

    private void OnDestroy()
    {
        UpradeHandler -= OnUpgrade;
    }

    private void OnUpgrade()
    {
        UpdateView();
    }

    private void UpdateView()
    {        
        bonusLevel = ResourceMarket.GetPersistentResource(upgradeResource);

        // frameSprites and upgradeInfo are indexed by the level itself, so they need an entry even
        // for the top level, where no cost is shown.
        frameImage.sprite = frameSprites[bonusLevel];
        // Shows the level counted from 1: a stored level of 2 shows 3/5 while SE_FLAG is 0.
        levelText.text = (bonusLevel + 1) + "/" + (5-SE_FLAG);
        titleText.text = SceneSingleton<LocalizationManager>.Instance.GetString(titleKey);
        descriptionText.text = SceneSingleton<LocalizationManager>.Instance.GetString(descriptionKey);

        // Past the last purchasable level, the button is hidden instead of a cost being shown.
        if (bonusLevel < costs.Length - SE_FLAG)
        {
            costText.text = "<sprite=\"Gold\" index=0>" + costs[bonusLevel];
            // The next level costs costs[bonusLevel]; with costs {100, 250} and level 1, the card
            // asks for 250.
            if (!ResourceMarket.HaveResource(moneyResource, costs[bonusLevel])) 
                btn.interactable = false;
        }
        else 
        {
            btn.gameObject.SetActive(false);
        }

        effectsText.text = SceneSingleton<LocalizationManager>.Instance.GetString(infoKey);
        if (!simpleInfo)
        {
            // A Multiplier of 20 appends " +20%"; simple cards show only the localized text.
            effectsText.text += " +" + upgradeInfo[bonusLevel].Multiplier + "%";
        }

        effectsText.text += "\n";
        effectsText.text += GetString("UI_ability_duration") + " " + upgradeInfo[bonusLevel].Duration + " " + GetString("UI_bonus_time");
        effectsText.text += "\n";
        effectsText.text += GetString("UI_ability_cooldown") + " " + upgradeInfo[bonusLevel].Cooldown + " " + GetString("UI_bonus_time");
    }

    private string GetString(string key) => SceneSingleton<LocalizationManager>.Instance.GetString(key);

    private void Upgrade()
    {
        ResourceMarket.Convert(moneyResource, costs[bonusLevel], upgradeResource, 1);
        UpdateView();
        // The static event refreshes every card, this one included, so affordability updates
        // across the whole screen.
        UpradeHandler?.Invoke();
    }
}
