/*
 * Computes the star rating for the finished level and records the result in the active profile.
 * Stars start at 3 and lose one for each of the three time thresholds that the level time exceeds;
 * Free mode always ends with 3. The stored level result is marked complete, gets the chapter and
 * bonus flag, and keeps its best star count. On looting levels, any gold above the stored best is
 * added to persistent gold.
 */
using Level;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameLevel = Belmera.Game.Level.Level;

public class LevelResultCalculator
{
    public static int CalculateStarsCount()
    {
        CountryHeroesLevelConfig levelConfig = (CountryHeroesLevelConfig)SceneSingleton<GameLevel>.Instance.LevelConfig;

        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();

        // Free mode uses float.MaxValue, which fails every time threshold; the stars are then
        // forced back to 3.
        float time = profile.GameMode == GameMode.Free ? float.MaxValue : SceneSingleton<GameLevel>.Instance.CurrentLevelTime;

        int starsCount = 3;
        // Example with thresholds 60, 90 and 120: a time of 100 exceeds the first two and gives 1
        // star, and a time over 120 gives 0.
        if (time > levelConfig.ThreeStarsTime)
        {
            starsCount--;
        }
        if (time > levelConfig.TwoStarsTime)
        {
            starsCount--;
        }
        if (time > levelConfig.OneStarTime)
        {
            starsCount--;
        }

        if (profile.GameMode == GameMode.Free)
        {
            starsCount = 3;
        }

        // Looked up by the active scene's name, so each scene keeps its own result.
        var levelResult = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetLevelResult(SceneManager.GetActiveScene().name);
        levelResult.Chapter = levelConfig.Chapter;
        levelResult.IsBonus = levelConfig.IsBonus;
        levelResult.Complete = true;

        if(starsCount == 5)
        {
            GiveExtraStars();
        }

        // Keeps the best result: a replay with fewer stars leaves the stored count unchanged.
        if (levelResult.StarsCount < starsCount)
        {
            levelResult.StarsCount = starsCount;
        }

        if (levelConfig.LevelType == LevelTypes.looting)
        {
            // Reads the in-level resource named Gold. First throws if the level has no resource
            // with that name.
            int gold = ResourceMarket.GetResourceInGame("Gold");
            if (levelResult.Gold < gold)
            {
                int persistentGold = ResourceMarket.GetPersistentResource("Persistent_Gold");
                // Adds only the improvement over the stored best, clamped to 0 to 1000. For
                // example, a best of 300 and a new 1800 adds 1000, while a best of 300 and a new
                // 500 adds 200.
                ResourceMarket.SavePersistentResource("Persistent_Gold", Mathf.Clamp(gold - levelResult.Gold, 0, 1000) + persistentGold);

                // Recording the new best means later runs add only the amount above it.
                levelResult.Gold = gold;
            }
        }
                
        SceneSingleton<ProfileManager>.Instance.SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        return starsCount;
    }

    private static void GiveMoney(int count)
    {
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        float currentMoney = profile.GetPersistentResourceCount("Stars");
        profile.SavePersistentResourceCount("Stars", currentMoney + count);
        if (Cheats.Enabled)
        {
            Debug.LogError(string.Format("U get {0} money!", count));
        }
    }

    /// <summary>
    /// Adds one to the profile's ExtraStars count; when cheats are enabled, it also logs the award
    /// as an error.
    /// </summary>
    private static void GiveExtraStars()
    {
        var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        float currentStars = profile.GetPersistentResourceCount("ExtraStars");
        profile.SavePersistentResourceCount("ExtraStars", currentStars + 1);
        if (Cheats.Enabled)
        {
            Debug.LogError(string.Format("U get {0} ExtraStars!", 1));
        }
    }
}
