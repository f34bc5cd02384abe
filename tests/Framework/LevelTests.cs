/*
 * xUnit tests for the level. xUnit runs the constructor once per fact, so each test gets a freshly
 * reset Host and a level built by ModelScene. The tests subscribe to the scene's EventManager and
 * record each broadcast as a short string in _events. They drive the level either directly or by
 * running frames through Host.RunFrames, then compare the recorded sequence with the expected one.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using Xunit;
using static ModelScene;
using GameLevel = Belmera.Game.Level.Level;

public class LevelTests
{
    /// <summary>
    /// A trigger that accepts every resource event, so a condition holding it counts each resource
    /// change.
    /// </summary>
    public class AnyResourceChange : Trigger<ResourceValueEvent, ResourceValueEventType, ResourceValue>
    {
        public override bool EventFitsConditions(ResourceValueEvent triggerEvent, TriggerHandler<ResourceValueEvent, ResourceValueEventType, ResourceValue> triggerHandler) => true;
    }

    private readonly GameLevel _level;
    private readonly Resource _gold;
    private readonly List<string> _events = new List<string>();

    public LevelTests()
    {
        Host.Reset();
        _level = BuildLevel();
        _gold = Asset<Resource>("Gold");
    }

    [Fact]
    public void ResourceCountIsSetOrAddedAndAnnounced()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(e => _events.Add(e.EventSubtype + " " + e.Target.Resource.name + " " + e.Target.Count));

        // The (resource, count) overload sets the count and the ResourceValue overload adds to it:
        // set to 4, then 4 + 3 = 7, then set to 1.
        _level.ModifyResourceCount(_gold, 4);
        _level.ModifyResourceCount(new ResourceValue { Resource = _gold, Count = 3 });
        _level.ModifyResourceCount(_gold, 1);

        Assert.Equal(1, _level.GetResourceCount(_gold));
        Assert.Equal(new[] { "ValueChanged Gold 4", "ValueChanged Gold 7", "ValueChanged Gold 1" }, _events);
    }

    [Fact]
    public void ConditionReportsEachCountWhileListening()
    {
        // Only this condition gets a trigger, written into its private _trigger field.
        var counted = Set(new LevelCondition(), "_trigger", Asset<AnyResourceChange>("Trigger"));
        var untriggered = new LevelCondition();
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelConditionEvent>(e => _events.Add((e.Target == counted ? "counted " : "untriggered ") + e.Target.CurrentCount));

        counted.StartListen();
        untriggered.StartListen();
        Host.RunFrames(1);
        _level.ModifyResourceCount(_gold, 1);
        _level.ModifyResourceCount(_gold, 2);
        counted.StopListen();
        _level.ModifyResourceCount(_gold, 3);

        // The trigger-less condition reports its count 0 once, and the counted one reports 1 and
        // 2. The change made after StopListen is not counted.
        Assert.Equal(new[] { "untriggered 0", "counted 1", "counted 2" }, _events);
    }

    [Fact]
    public void LevelStartsWithItsBonusesWhichEndAfterTheirDuration()
    {
        var bonus = Asset<Haste>("Haste", "_duration", 1f);
        SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(e => _events.Add(e.Target.name + " " + e.EventSubtype));
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(e => _events.Add(e.EventSubtype.ToString()));
        _level.AddBonus(bonus);
        // Adding the bonus announces nothing; its activation only shows up once frames have run.
        Assert.Empty(_events);

        Host.RunFrames(40);
        Assert.True(_level.Started);
        Assert.Equal(new[] { "Haste Activated", "LocationLoadingCompleted" }, _events);
        Assert.False(bonus.Ended);

        Host.RunFrames(15);
        Assert.True(bonus.Ended);
        var time = _level.CurrentLevelTime;
        // The level time, read once the one-second bonus has ended, must lie between 1 and 1.2
        // seconds.
        Assert.InRange(time, 1f, 1.2f);

        _level.Paused = true;
        Host.RunFrames(10);
        // While paused, frames pass without advancing the level time.
        Assert.Equal(time, _level.CurrentLevelTime);
    }

    private class Haste : Bonus
    {
        public bool Ended;

        protected override void PerformDeactivation() => Ended = true;
    }
}
