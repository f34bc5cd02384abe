using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Profiles;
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

namespace Tests.Game
{
    public class AchievementTests : IDisposable
    {
        private readonly Resource _gold = Asset<Resource>("Gold");
        private readonly Task _bridgeTask = Asset<Task>("Bridge"), _nannyTask = Asset<Task>("Nanny");
        private readonly CountryHeroesLevel _level;
        private readonly CountryHeroesPlayerProfile _profile;
        private readonly Sprite[] _icons = Enumerable.Range(0, 17).Select(_ => Sprite.Create(null, default, default)).ToArray();
        private readonly RectTransform _popup;
        private readonly TextMeshProUGUI _popupText;
        private readonly Image _popupIcon;
        private readonly GameObject _window;
        private readonly List<Achievements> _raised = new List<Achievements>();
        private readonly Action _closed;
        private int _closes;

        public AchievementTests()
        {
            var config = Asset<CountryHeroesLevelConfig>("Config", "_levelNum", "1", "_threeStarsTime", 100f, "_twoStarsTime", 200f, "_oneStarTime", 300f,
                "_numForHobs", "1", "_goals", new List<ResourceValue> { new ResourceValue { Resource = _gold, Count = 1 } });
            _level = HeroScene.Build(config);
            _profile = ProfileManager.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
            _window = new GameObject("Window");
            Active(Add<AchievementCounter>(Inactive("Counter"), "repairHiddenBridgeTask", _bridgeTask, "unspellNannyTask", _nannyTask));
            var popup = Inactive("Popup");
            _popup = popup.AddComponent<RectTransform>();
            _popup.anchoredPosition = new Vector2(-200f, 0f);
            _popupText = Add<TextMeshProUGUI>(popup);
            _popupIcon = Add<Image>(popup);
            Active(Add<AchievementPopupWindow>(popup, "icon", _popupIcon, "msgText", _popupText, "header", _popupText, "sprites", _icons, "speed", 1000f, "delay", 0.5f));
            var window = Inactive("AchievementWindow");
            Add<Animator>(window);
            var controller = Active(Add<AchievementWindowsController>(Inactive("Controller"), "window", Active(Add<AchievementWindow>(window, "_window", _window))));
            AchievementCounter.AchievementCompleteHandler += _raised.Add;
            _closed = () => _closes++;
            AchievementWindow.CloseHandler += _closed;
            Host.RunFrames(1);
        }

        public void Dispose()
        {
            AchievementCounter.AchievementCompleteHandler -= _raised.Add;
            AchievementWindow.CloseHandler -= _closed;
        }

        [Fact]
        public void LevelCompletionRecordsItsAchievementsRaisesThePopupAndRunsTheQueueBeforeTheWinMenu()
        {
            for (var i = 2; i <= 38; i++)
            {
                _profile.LevelResults["level_" + i] = new LevelResult { Complete = true, StarsCount = 3 };
            }

            _level.ModifyResourceCount(_gold, 1);

            Assert.Equal(new[] { Achievements.UI_achieve_lvl1, Achievements.UI_achieve_lvl38_full }, _raised);
            Assert.True(_profile.IsAchievementComplete(Achievements.UI_achieve_lvl1) && _profile.IsAchievementComplete(Achievements.UI_achieve_lvl38_full));
            Assert.Equal("Flawless Campaign", _popupText.text);
            Assert.Same(_icons[10], _popupIcon.sprite);
            Assert.Equal(3, _closes);
            Host.RunFrames(20);
            Assert.False(_window.activeSelf);
            Assert.InRange(_popup.anchoredPosition.x, -1f, 20f);
            Host.RunFrames(60);
            Assert.True(_popup.anchoredPosition.x <= -200f);
        }

        [Fact]
        public void ConfiguredTaskCompletionsCompleteTheirAchievementOnce()
        {
            var target = Active(Add<LevelObject>(Inactive("Target")));
            void Completed(Task task, TaskManagerEventType type = TaskManagerEventType.TaskCompleted) =>
                HeroScene.Events.DispatchEvent(new TaskInQueueEvent(type, new TaskInQueue(task, target, target)));

            Completed(_bridgeTask, TaskManagerEventType.TaskAdded);
            Completed(_nannyTask);
            Assert.Empty(_raised);
            Completed(_bridgeTask);
            Completed(_bridgeTask);

            Assert.Equal(new[] { Achievements.UI_achieve_epic1 }, _raised);
            Assert.Equal(0, _profile.PushLeverCount);
        }

        [Fact]
        public void TheHundredFiftiethHiddenObjectAndFullGoodDeedsCompleteTheirAchievements()
        {
            _profile.PersistentResources["HOB9A"] = 149f;
            var hob = Inactive("Hob", 2f, 2f);
            Add<BoxCollider2D>(hob);
            Active(Add<HiddenObject>(hob, "objectResource", Asset<Resource>("HOB"), "particles", new GameObject("Particles")));
            var villager = Active(Add<LevelObject>(Inactive("Villager")));
            Active(Add<GoodDeeds.GoodDeeds>(Inactive("Deeds"), "_deeds", new List<LevelObject> { villager }));
            Host.RunFrames(1);

            Host.SetMouse(Camera.main.WorldToScreenPoint(hob.transform.position));
            Host.SetMouseButton(0, true);
            Host.RunFrames(1);
            villager.CurrentStateName = "Thanks";

            Assert.Equal(new[] { Achievements.UI_achieve_hobs, Achievements.UI_achieve_noblecauses }, _raised);
            Assert.True(_profile.IsAchievementComplete(Achievements.UI_achieve_hobs));
        }

        [Fact]
        public void CompletedAchievementShowsItsUnlockedSpriteAndHoverShowsItsProgress()
        {
            var unlocked = Sprite.Create(null, default, default);
            _profile.CompleteAchievement("UI_achieve_lvl38_full");
            for (var i = 1; i <= 3; i++)
            {
                _profile.LevelResults["level_" + i] = new LevelResult { Complete = true, StarsCount = 3 };
            }
            var tooltip = Inactive("Tooltip");
            var text = Add<TextMeshProUGUI>(tooltip);
            Active(Add<AchievementTooltip>(tooltip, "description", text));
            Active(Add<EventSystem>(Inactive("EventSystem")));
            var view = Inactive("View");
            var image = Add<Image>(view);
            Active(Add<AchievementView>(view, "achievement", Achievements.UI_achieve_lvl38_full, "unlockedSprite", unlocked));
            Assert.Same(unlocked, image.sprite);

            Host.SetPointer(view);
            Host.RunFrames(1);
            Assert.True(tooltip.activeSelf);
            Assert.Contains("Flawless Campaign", text.text);
            Assert.Contains("Earn three stars on all 38 levels.", text.text);
            Assert.EndsWith(">3/38</color>", text.text);

            Host.SetPointer(null);
            Host.RunFrames(1);
            Assert.False(tooltip.activeSelf);
        }
    }
}
