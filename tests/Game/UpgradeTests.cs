/*
 * Builds a hero level holding ten wood and a profile holding ten persistent gold, then checks
 * upgrades from purchase to effect. UpgradeField rows show level and cost, and a click spends
 * gold, raises the saved upgrade count and refreshes every row, the money view and the indicators.
 * UpgradeBonusButton and ResourceMarket conversions are checked, and so is BonusActivator firing
 * the bonus that matches a saved count. xUnit creates a new instance per test, so the
 * constructor's level and profile are rebuilt each time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Resources;
using Level;
using Level.Bonuses;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ModelScene;

namespace Tests.Game;

public class UpgradeTests
{
    /// <summary>
    /// Gold and the two upgrade counters are marked persistent so their counts live in the profile;
    /// wood is an ordinary level resource.
    /// </summary>
    Resource _gold = Asset<Resource>("Persistent_Gold", "_persistent", true), _robin = Asset<Resource>("RobinUpgrade", "_persistent", true),
        _john = Asset<Resource>("JohnUpgrade", "_persistent", true), _wood = Asset<Resource>("Wood");
    CountryHeroesLevel _level;
    CountryHeroesPlayerProfile _profile;

    public UpgradeTests()
    {
        _level = HeroScene.Build(Asset<CountryHeroesLevelConfig>("Config"), new ResourceValue { Resource = _wood, Count = 10 });
        _profile = HeroScene.Profile;
        // Ten gold is the budget every test starts from, and the costs used below are chosen
        // against it.
        _profile.PersistentResources["Persistent_Gold"] = 10f;
    }

    (TextMeshProUGUI level, TextMeshProUGUI cost, Button button) Field(Resource upgrade, params int[] costs)
    {
        // Builds one upgrade row while inactive so every serialized field is set before the
        // component wakes. Title, description and effects share one text, and the frame sprites
        // and bonus info are empty five-slot arrays.
        var go = Inactive(upgrade.name);
        var info = Add<TextMeshProUGUI>(HeroScene.Child(go));
        TextMeshProUGUI level = Add<TextMeshProUGUI>(HeroScene.Child(go)), cost = Add<TextMeshProUGUI>(HeroScene.Child(go));
        var image = Add<Image>(HeroScene.Child(go));
        var button = Add<Button>(image.gameObject, "_targetGraphic", image);
        Active(Add<UpgradeField>(go, "costs", costs, "upgradeResource", upgrade, "moneyResource", _gold, "frameSprites", new Sprite[5], "frameImage", Add<Image>(HeroScene.Child(go)),
            "levelText", level, "costText", cost, "titleText", info, "descriptionText", info, "effectsText", info, "upgradeInfo", new UpgradeBonusInfo[5]));
        return (level, cost, button);
    }

    [Fact]
    public void BuyingSpendsMoneyRaisesLevelRefreshes()
    {
        var robin = Field(_robin, 3, 5, 8, 10);
        var john = Field(_john, 8);
        var money = Inactive("Money");
        var gold = Add<TextMeshProUGUI>(money);
        Active(Add<MoneyView>(money, "moneyResource", _gold));
        Active(Add<EventSystem>(Inactive("EventSystem")));
        var panel = Inactive("Panel");
        var count = Add<Text>(HeroScene.Child(panel));
        Add<BonusUpgradeResourceIndicator>(count.gameObject, "resource", _robin);
        var owned = Add<Text>(HeroScene.Child(panel));
        Add<MetaResourceIndicator>(owned.gameObject, "resources", new List<Resource> { _robin, _john });
        Host.RunFrames(1);
        // Four costs give five levels, so the row starts at 1/5 showing the first cost of 3.
        // John's single cost of 8 is still payable from 10 gold.
        Assert.Equal(("1/5", "<sprite=\"Gold\" index=0>3", true), (robin.level.text, robin.cost.text, john.button.interactable));
        HeroScene.Click(robin.button, 0);
        Assert.Equal(("2/5", "<sprite=\"Gold\" index=0>5"), (robin.level.text, robin.cost.text));
        // 10 gold minus the cost of 3 leaves 7, so John's cost of 8 can no longer be paid and his
        // button turns off.
        Assert.EndsWith("> 7", gold.text);
        Assert.False(john.button.interactable);
        // The saved count is 1 while the label reads 2/5, so the shown level is the saved count
        // plus one.
        Assert.Contains("\"RobinUpgrade\": 1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Player.json")));
        // The indicators are activated only after the purchase, so they read the count that was
        // already saved.
        panel.SetActive(true);
        Assert.Equal(("1", "1"), (count.text, owned.text));
    }

    [Fact]
    public void BonusButtonCountsSpentGoldAndMarketRefusesShort()
    {
        _profile.PersistentResources["RobinUpgrade"] = 2f;
        var button = Active(Add<UpgradeBonusButton>(Inactive("Upgrade"), "currencyString", "Persistent_Gold", "upgrade", _robin));
        Host.RunFrames(1);
        button.Upgrade();
        button.Upgrade();
        // Converting 4 of the 10 wood leaves 6, so the next request for 7 is refused.
        Assert.True(ResourceMarket.Convert(_wood, 4, _gold, 2));
        Assert.False(ResourceMarket.Convert(_wood, 7, _gold, 2));
        // Two Upgrade calls move the saved count from 2 only to 3.
        Assert.Equal((3, 6, 12), (ResourceMarket.GetPersistentResource(_robin), _level.GetResourceCount(_wood), ResourceMarket.GetResource(_gold)));
    }

    [Fact]
    public void SavedLevelAddsItsBonus()
    {
        Bonus[] bonuses = { Asset<Bonus>("One"), Asset<Bonus>("Two") };
        _profile.PersistentResources["RobinUpgrade"] = 2f;
        var activated = new List<Bonus>();
        EventManager.Instance.AddEventListener<BonusEvent>(e => activated.Add(e.Target));
        Active(Add<BonusActivator>(Inactive("Bonuses"), "_bonusByResources", new[]
        {
            Set(new BonusActivator.BonusByResource(), "_resource", _robin, "_bonuses", bonuses),
            Set(new BonusActivator.BonusByResource(), "_resource", _john, "_bonuses", new[] { Asset<Bonus>("John") })
        }));
        Host.RunFrames(1);
        // A saved count of 2 fires only the second bonus of Robin's list, and John, with no saved
        // count, fires nothing.
        Assert.Equal(new[] { bonuses[1] }, activated);
    }
}
