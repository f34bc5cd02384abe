/*
 * Settings window that edits the active profile live. Each control handler writes its value
 * straight into the profile, re-applies the profile by its player name, and updates the audio,
 * cursor or screen size. Show snapshots the starting values and sets the controls from them.
 * Discard writes that snapshot back and closes the window, undoing changes made since Show.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;

using UnityEngine;
using UnityEngine.UI;

public class Options : Window
{
    [SerializeField] private Slider _soundSlider;
    [SerializeField] private Slider _musicSlider;
    [SerializeField] private Toggle _fullscreenToggle;
    [SerializeField] private Toggle _tutorialToggle;
    [SerializeField] private Toggle _cursorToggle;
    
    /// <summary>
    /// Snapshot taken in Show and restored by Discard.
    /// </summary>
    private bool _initialFullscreen;
    private bool _initialTutorial;
    private bool _initialCursor;
    private float _initialSound;
    private float _initialMusic;
    
    public override void Show()
    {
        base.Show();
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        _initialMusic = profile.MusicVolume;
        _initialSound = profile.SoundVolume;
        _initialFullscreen = profile.Fullscreen;
        _initialCursor = profile.SystemCursor;
        // The tutorial flag is stored as a persistent resource count. Any value above
        // float.Epsilon counts as on, and the handlers store 1 or 0.
        _initialTutorial = profile.GetPersistentResourceCount("tutorial") > float.Epsilon;
        _soundSlider.value = _initialSound;
        _musicSlider.value = _initialMusic;
        _fullscreenToggle.isOn = _initialFullscreen;
        _tutorialToggle.isOn = _initialTutorial;
        // The cursor toggle is inverted: on means SystemCursor is false.
        _cursorToggle.isOn = !_initialCursor;
    }

    public void OnSoundChange(float value)
    {
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SoundVolume = value;
        // After each edit the profile is re-applied under the active player's own name, as every
        // handler here does.
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName
            );
        SceneSingleton<Belmera.Common.Audio.AudioManager>.Instance.SetSoundVolume(value);
    }
    
    public void OnMusicChange(float value)
    {
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().MusicVolume = value;
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName
            );
        SceneSingleton<Belmera.Common.Audio.AudioManager>.Instance.SetMusicVolume(value);
    }

    public void OnFullscreenChange() {
        // This comparison runs before the write below, so the screen size is rechecked only when
        // the toggle differs from the stored value.
        var isChanged = !(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen == _fullscreenToggle.isOn);
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen = _fullscreenToggle.isOn;
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
       
        if(!isChanged)return;
        ScreensizeManager.Instance.CheckScreenSize();
    }

    public void OnTutorialChange() {
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SavePersistentResourceCount("tutorial", _tutorialToggle.isOn ? 1 : 0);
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
    }
    public void OnCursorChange() {
        // Inverted to match Show.
        SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().SystemCursor = !_cursorToggle.isOn;
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        SceneSingleton<GameCursor.CursorManager>.Instance.UpdateSystemCursor();
    }

    public void Discard()
    {
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        profile.SoundVolume = _initialSound;
        profile.MusicVolume = _initialMusic;
        
        profile.SystemCursor = _initialCursor;

        profile.SavePersistentResourceCount("tutorial", _initialTutorial? 1 : 0);

        SceneSingleton<Belmera.Common.Audio.AudioManager>.Instance.SetSoundVolume(_initialSound);
        SceneSingleton<Belmera.Common.Audio.AudioManager>.Instance.SetMusicVolume(_initialMusic);
        SceneSingleton<GameCursor.CursorManager>.Instance.UpdateSystemCursor();

        // Fullscreen is restored, and the screen size rechecked, only when the current value
        // differs from the snapshot.
        if (_initialFullscreen != SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen) {
            profile.Fullscreen = _initialFullscreen;
            ScreensizeManager.Instance.CheckScreenSize();
        }

        // A single re-application covers all the restored values before the window closes.
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(
            SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName
        );
        
        Close();
    }
}
