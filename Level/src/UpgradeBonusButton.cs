/*
 * Buys levels of a bonus upgrade at a fixed price of 3 from a persistent currency total, saving
 * only the new upgrade level to the active profile.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class UpgradeBonusButton : MonoBehaviour
{
    [SerializeField] private string currencyString;

    [SerializeField]
    private Resource upgrade;

    private int price = 3;
    private int currency;
    private int bonusState;

    private void Start()
    {
        currency = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
            .GetPersistentResourcesCount(currencyString);
        bonusState = (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
            .GetPersistentResourceCount(upgrade.name);
        // Spent currency is never stored, so it is rebuilt here: a total of 10 with two levels
        // bought leaves 10 - 2*3 = 4, enough for one more level.
        currency -= bonusState * price;
    }

    public void Upgrade()
    {
        if (currency >= price)
        {
            bonusState++;
            currency -= price;
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>()
                .SavePersistentResourceCount(upgrade.name, bonusState);
        }
    }
}
