using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using Profile;
using UnityEngine;

/// <summary>
/// Keeps the screen's full-screen mode as the profile says: at start and whenever asked. At start it
/// also applies the saved sound and music volumes (the options window applies later changes).
/// </summary>
public class ScreensizeManager : ApplicationSingleton<ScreensizeManager>
{
    protected override void Init()
    {
        CheckScreenSize();
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        SceneSingleton<AudioManager>.Instance.SetSoundVolume(profile.SoundVolume);
        SceneSingleton<AudioManager>.Instance.SetMusicVolume(profile.MusicVolume);
    }

    public void CheckScreenSize()
    {
        Screen.fullScreen = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen;
    }
}
