using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using Profile;
using UnityEngine;

/// <summary>
/// Keeps the screen's full-screen mode as the profile says: at start and whenever asked.
/// </summary>
public class ScreensizeManager : ApplicationSingleton<ScreensizeManager>
{
    protected override void Init()
    {
        CheckScreenSize();
    }

    public void CheckScreenSize()
    {
        Screen.fullScreen = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().Fullscreen;
    }
}
