/*
 * Shows the persistent money resource in a TextMeshPro field as the localized label, an inline
 * Gold sprite tag and the amount. It redraws at Start and whenever UpgradeField raises its upgrade
 * handler.
 */
using UnityEngine;
using Belmera.Utils.Singleton;
using Belmera.Game.LevelObject;
using TMPro;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Common.Events;

public class MoneyView : MonoBehaviour
{
    [SerializeField] private string localizationKey;
    [SerializeField] private Resource moneyResource;
    private TextMeshProUGUI textField;
    
    private void Start()
    {
        textField = GetComponent<TextMeshProUGUI>();        
        // The handler is removed in OnDestroy, so a destroyed view no longer receives redraws.
        UpgradeField.UpradeHandler += UpdateView;
        
        UpdateView();
    }

    private void UpdateView()
    {
        int currentMoney = ResourceMarket.GetPersistentResource(moneyResource);
        // For an amount of 150, this renders the label, then the Gold sprite, then 150.
        textField.text = SceneSingleton<LocalizationManager>.Instance.GetString(localizationKey) + " <sprite=\"Gold\" index=0> " + currentMoney;
    }

    private void OnDestroy()
    {
        UpgradeField.UpradeHandler -= UpdateView;
    }
}
