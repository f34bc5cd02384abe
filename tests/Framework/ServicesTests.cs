/*
 * Exercises the shared services a level uses: event dispatch, bonus trigger handlers, profile
 * saving, scene and application singletons, scene switching and sound playback. Each test gets a
 * reset Host harness and one fresh EventManager. Unity's lifecycle advances only through
 * Host.RunFrames, so Start calls, scene loads and deferred destruction happen inside those calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Common.Triggers;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using Level.Bonuses;
using Level.Tutorial;
using Profile;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Scene-scoped singleton whose Start sets a flag, so a test can check whether Start ran before
    /// a callback fired.
    /// </summary>
    public class LevelUi : SceneSingleton<LevelUi>
    {
        public bool Started;

        private void Start() => Started = true;
    }

    private readonly EventManager _events;

    public ServicesTests()
    {
        Host.Reset();
        _events = new GameObject("Events").Add<EventManager>();
    }

    [Fact]
    public void ListenerRemovedDuringDispatchIsSkippedAndOneAddedWaitsForTheNextEvent()
    {
        var calls = new List<string>();
        Action<TutorialEvent> second = e => calls.Add("second " + e.Target);
        Action<TutorialEvent> added = e => calls.Add("added " + e.Target);
        // While event 1 is being dispatched, this listener removes second and registers added.
        _events.AddEventListener<TutorialEvent>(e =>
        {
            calls.Add("first " + e.Target);
            _events.RemoveEventListener(second);
            _events.AddEventListener(added);
        });
        _events.AddEventListener(second);

        _events.DispatchEvent(new TutorialEvent(TutorialEventType.Show, 1));
        _events.DispatchEvent(new TutorialEvent(TutorialEventType.Show, 2));

        // Event 1 gives only "first 1". The listener second was removed before its turn and is
        // skipped, and added, registered mid-dispatch, is not called for this event. Event 2 gives
        // "first 2" and "added 2"; repeating the removal and the registration during it changes
        // nothing visible here.
        Assert.Equal(new[] { "first 1", "first 2", "added 2" }, calls);
    }

    [Fact]
    public void TriggerHandlerStopsAtItsNeededCountOfFittingEventsOfItsSubtype()
    {
        Bonus robin = ScriptableObject.CreateInstance<Bonus>(), john = ScriptableObject.CreateInstance<Bonus>();
        var trigger = ScriptableObject.CreateInstance<BonusButtonTrigger>();
        // The handler counts only BonusActivated events for robin and needs two of them.
        Host.SetField(trigger, "_possibleBonuses", new List<Bonus> { robin });
        Host.SetField(trigger, "_neededCount", 2);
        Host.SetField(trigger, "_eventType", BonusButtonEventType.BonusActivated);
        var stops = new List<ITriggerHandler>();
        // Other handler subtypes are recorded as null, so any of them would break the final check.
        _events.AddEventListener<TriggerHandlerEvent>(e => stops.Add(e.EventSubtype == TriggerHandlerEventType.Stop ? e.Target : null));
        ITriggerHandler handler = trigger.GetHandler(), stoppedFromOutside = trigger.GetHandler();
        handler.Start();
        stoppedFromOutside.Start();

        _events.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.BonusReady, robin));
        _events.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.BonusActivated, john));
        // Only this event fits: the first has subtype BonusReady, and the second names john, who
        // is not a possible bonus. The count is now 1 of 2.
        _events.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.BonusActivated, robin));
        stoppedFromOutside.Stop();
        Assert.Empty(stops);
        _events.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.BonusActivated, robin));
        // The first of these brings handler's count to 2 and raises one Stop. The second raises
        // none, and stoppedFromOutside never reports.
        _events.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.BonusActivated, robin));

        Assert.Equal(new[] { handler }, stops);
    }

    [Fact]
    public void ProfileChangeSavedBySetActiveProfileIsReadBackFromDiskByANewManager()
    {
        // A unique name keeps the test away from any existing profile file; the finally block
        // deletes the file written for it.
        var name = "test-" + Guid.NewGuid();
        try
        {
            var manager = new GameObject("Profiles").Add<ProfileManager>();
            manager.SetActiveProfile<CountryHeroesPlayerProfile>(name);
            var profile = manager.GetActiveProfile<CountryHeroesPlayerProfile>();
            Assert.Equal(1f, profile.GetPersistentResourceCount("tutorial"));
            profile.PersistentResources["tutorial"] = 0f;
            profile.GetLevelResult("level_1").StarsCount = 3;
            manager.SetActiveProfile<CountryHeroesPlayerProfile>(name);

            Host.Reset();
            var loaded = new GameObject("Profiles").Add<ProfileManager>();
            // This manager is created after a harness reset and is expected to read the edited
            // values back from that file.
            loaded.SetActiveProfile<CountryHeroesPlayerProfile>(name);

            var read = loaded.GetActiveProfile<CountryHeroesPlayerProfile>();
            Assert.Equal((name, 0f, 3), (read.PlayerName, read.GetPersistentResourceCount("tutorial"), read.GetLevelResult("level_1").StarsCount));
        }
        finally
        {
            File.Delete(Path.Combine(Application.persistentDataPath, name + ".json"));
        }
    }

    [Fact]
    public void ApplicationSingletonOutlivesSceneLoadsAndInstanceIsNullOnceDestroyed()
    {
        var ui = new GameObject("Ui").Add<LevelUi>();
        var copy = new GameObject("Events 2").Add<EventManager>();
        Host.RegisterScene("Next", () => { });
        // Loading "Next" should destroy the duplicate EventManager and the scene-scoped LevelUi,
        // and keep the first EventManager.
        SceneManager.LoadScene("Next");
        Host.RunFrames(1);

        // Unity's overloaded == reports destroyed objects as null, which Assert.Null would miss.
        Assert.True(copy == null);
        Assert.Same(_events, SceneSingleton<EventManager>.Instance);
        Assert.Null(SceneSingleton<LevelUi>.Instance);
        Assert.True(ui == null);
        UnityEngine.Object.Destroy(_events.gameObject);
        // Destroy is deferred to the end of the frame, so a frame runs before Instance is checked.
        Host.RunFrames(1);
        Assert.Null(EventManager.Instance);
    }

    [Fact]
    public void SwitchSceneWithoutNameGoesToTheMapAndReportsOnceTheSceneHasStarted()
    {
        LevelUi mapUi = null;
        Host.RegisterScene("Map", () => mapUi = new GameObject("Map Ui").Add<LevelUi>());
        var reports = new List<bool>();
        // Reads Started at the moment loading reports completion, so a true entry shows that the
        // map's Start had already run.
        Action report = () => reports.Add(mapUi.Started);
        SceneLoader.LoadCompleteHandler += report;
        try
        {
            new GameObject("Switcher").Add<SceneSwitcher>().SwitchScene(null);
            Host.RunFrames(3);
        }
        finally
        {
            // The handler is static, so the delegate is removed even when switching throws.
            SceneLoader.LoadCompleteHandler -= report;
        }

        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { true }, reports);
    }

    [Fact]
    public void SoundPlaysAtTheSoundVolumeOnTheGivenOrTheManagersSource()
    {
        var audio = new GameObject("Audio").Add<AudioManager>();
        var unit = new GameObject("Unit").Add<AudioComponent>();
        var data = ScriptableObject.CreateInstance<AudioData>();
        var clip = AudioClip.Create("Click", 4410, 1, 44100, false);
        Host.SetField(data, "_clip", clip);

        audio.SetSoundVolume(0.5f);
        audio.PlaySound(null, data);
        audio.PlaySound(null, null);
        // A null source plays on the manager's AudioSource, null data plays nothing, and a unit
        // plays on its own AudioSource, both at volume 0.5.
        audio.PlaySound(unit, data);

        Assert.Equal(new[] { (clip, 0.5f) }, audio.GetComponent<AudioSource>().Played);
        Assert.Equal(new[] { (clip, 0.5f) }, unit.GetComponent<AudioSource>().Played);
    }
}
