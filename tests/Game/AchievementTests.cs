/*
 * Checks AchievementCounter and its UI: which achievements are raised when the level ends or by
 * task, hidden-object and good-deed events, and how the popup, window and list view show them. The
 * level's only goal is 1 gold, so setting gold to 1 is how the tests finish it. Raised
 * achievements are appended to _raised through the static handler. Dispose unsubscribes it so that
 * achievements raised in later tests don't reach this list.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Level;
using Profile;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ModelScene;

namespace Tests.Game;

public class AchievementTests : IDisposable
{
    Resource _gold = Asset<Resource>("Gold");
    Task _bridgeTask = Asset<Task>("Bridge"), _nannyTask = Asset<Task>("Nanny");
    CountryHeroesLevel _level;
    CountryHeroesPlayerProfile _profile;
    List<Achievements> _raised = new();

    public AchievementTests()
    {
        _level = HeroScene.Build(Asset<CountryHeroesLevelConfig>("Config", "_levelNum", "1", "_threeStarsTime", 100f, "_twoStarsTime", 200f, "_oneStarTime", 300f,
            "_numForHobs", "1", "_goals", new List<ResourceValue> { new ResourceValue { Resource = _gold, Count = 1 } }));
        _profile = HeroScene.Profile;
        Active(Add<AchievementCounter>(Inactive("Counter"), "repairHiddenBridgeTask", _bridgeTask, "unspellNannyTask", _nannyTask));
        AchievementCounter.AchievementCompleteHandler += _raised.Add;
    }

    public void Dispose() => AchievementCounter.AchievementCompleteHandler -= _raised.Add;

    /// <summary>
    /// Builds the window controller and its animated window, and returns the panel so tests can see
    /// whether it shows.
    /// </summary>
    static GameObject Windows()
    {
        GameObject window = Inactive("AchievementWindow"), panel = new GameObject("Panel");
        Add<Animator>(window);
        Active(Add<AchievementWindowsController>(Inactive("Controller"), "window", Active(Add<AchievementWindow>(window, "_window", panel))));
        return panel;
    }

    /// <summary>
    /// Stores completed three-star results for level_from through level_to, inclusive.
    /// </summary>
    void ThreeStars(int from, int to)
    {
        for (var i = from; i <= to; i++)
        {
            _profile.LevelResults["level_" + i] = new LevelResult { Complete = true, StarsCount = 3 };
        }
    }

    [Fact]
    public void LevelEndRecordsAndShowsAchievements()
    {
        // Only index 10 has a sprite, and the asserted popup icon must be that one.
        var icons = new Sprite[17];
        icons[10] = HeroScene.Sprite();
        var popup = Inactive("Popup");
        var slide = popup.AddComponent<RectTransform>();
        slide.anchoredPosition = new Vector2(-200f, 0f);
        var text = Add<TextMeshProUGUI>(popup);
        var icon = Add<Image>(popup);
        Active(Add<AchievementPopupWindow>(popup, "icon", icon, "msgText", text, "header", text, "sprites", icons, "speed", 1000f, "delay", 0.5f));
        var panel = Windows();
        Host.RunFrames(1);
        // Levels 2 to 38 are prefilled, and level 1's result comes from finishing this level. That
        // is what lets both the level-1 achievement and the all-38 achievement be raised.
        ThreeStars(2, 38);
        _level.ModifyResourceCount(_gold, 1);

        Assert.Equal(new[] { Achievements.UI_achieve_lvl1, Achievements.UI_achieve_lvl38_full }, _raised);
        Assert.True(_profile.IsAchievementComplete("UI_achieve_lvl38_full"));
        Assert.Equal(("Flawless Campaign", icons[10]), (text.text, icon.sprite));
        Host.RunFrames(20);
        Assert.False(panel.activeSelf);
        // Twenty frames on, the popup has slid from -200 to near 0 and the window panel is hidden.
        Assert.InRange(slide.anchoredPosition.x, -1f, 20f);
        Host.RunFrames(60);
        // After its 0.5 second delay, the popup has slid back out.
        Assert.True(slide.anchoredPosition.x <= -200f);
    }

    [Theory]
    [InlineData("heist_")]
    [InlineData("level_looting_")]
    public void HeistResultsCountAsHeistsNotLevels(string prefix)
    {
        for (var i = 1; i <= 10; i++)
        {
            _profile.LevelResults[prefix + i] = new LevelResult { Complete = true, StarsCount = 3 };
        }
        ThreeStars(2, 28);
        Windows();
        Host.RunFrames(1);
        _level.ModifyResourceCount(_gold, 1);

        // The ten prefixed results count toward the heist achievements only. With levels 1 to 28
        // done, no level-count achievement beyond level 1 is raised.
        Assert.Equal(new[] { Achievements.UI_achieve_lvl1, Achievements.UI_achieve_heist10_generally, Achievements.UI_achieve_heist10_full }, _raised);
    }

    [Fact]
    public void TasksHobsAndGoodDeedsCompleteOnce()
    {
        _profile.PersistentResources["HOB9A"] = 149f;
        var hob = HeroScene.Collider("Hob", "Untagged", 2f, 2f, 0).AddComponent<HiddenObject>();
        Set(hob, "objectResource", Asset<Resource>("HOB"), "particles", new GameObject("Particles"));
        var villager = Active(Add<LevelObject>(Inactive("Villager")));
        Active(Add<GoodDeeds.GoodDeeds>(Inactive("Deeds"), "_deeds", new List<LevelObject> { villager }));
        Host.RunFrames(1);
        // These four events raise the epic achievement exactly once; the TaskAdded event and the
        // second bridge completion add nothing.
        foreach (var (task, type) in new[] { (_bridgeTask, TaskManagerEventType.TaskAdded), (_nannyTask, TaskManagerEventType.TaskCompleted),
            (_bridgeTask, TaskManagerEventType.TaskCompleted), (_bridgeTask, TaskManagerEventType.TaskCompleted) })
        {
            EventManager.Instance.DispatchEvent(new TaskInQueueEvent(type, new TaskInQueue(task, villager, villager)));
        }
        HeroScene.Click(hob, 0);
        // The listed villager entering the Thanks state completes the good deeds achievement.
        villager.CurrentStateName = "Thanks";
        Assert.Equal(new[] { Achievements.UI_achieve_epic1, Achievements.UI_achieve_hobs, Achievements.UI_achieve_noblecauses }, _raised);
        Assert.Equal((0, true), (_profile.PushLeverCount, _profile.IsAchievementComplete(Achievements.UI_achieve_hobs)));
    }

    [Fact]
    public void ListShowsUnlockedAndProgress()
    {
        var unlocked = HeroScene.Sprite();
        _profile.CompleteAchievement("UI_achieve_lvl38_full");
        ThreeStars(1, 4);
        // Level 4 drops to two stars, which leaves three of the 38 levels at three stars, the 3/38
        // the tooltip shows.
        _profile.LevelResults["level_4"].StarsCount = 2;
        var tooltip = Inactive("Tooltip");
        var text = Add<TextMeshProUGUI>(tooltip);
        Active(Add<AchievementTooltip>(tooltip, "description", text));
        Active(Add<EventSystem>(Inactive("EventSystem")));
        var view = Inactive("View");
        var image = Add<Image>(view);
        Active(Add<AchievementView>(view, "achievement", Achievements.UI_achieve_lvl38_full, "unlockedSprite", unlocked));
        // The unlocked sprite is applied on activation, before any frame runs.
        Assert.Same(unlocked, image.sprite);
        // Hovering the view shows the tooltip after one frame, and leaving hides it.
        Host.SetPointer(view);
        Host.RunFrames(1);
        Assert.True(tooltip.activeSelf);
        Assert.Matches("Flawless Campaign.*\n.*Earn three stars on all 38 levels.*\n.*>3/38</color>$", text.text);
        Host.SetPointer(null);
        Host.RunFrames(1);
        Assert.False(tooltip.activeSelf);
    }
}
