/*
 * Awards achievements by listening to task completions, level completion, hidden-object finds and
 * a good-deeds signal, then records each award on the active player profile. Every award goes
 * through the enum overload of CompleteAchievement. That overload skips achievements the profile
 * already has and raises AchievementCompleteHandler for popups, and the string overload then
 * stores and queues the key. The queue collects everything earned while this object lives and is
 * handed, with the star count, to the achievement window when the level completes. Start must run
 * before any award, because it creates the queue and reads the profile that the completed-check
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Level;
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using UnityEngine;

public class AchievementCounter : MonoBehaviour
{
    /// <summary>
    /// Static, so popup windows can hear awards without a reference to this component; it is raised
    /// only for achievements the profile does not already have.
    /// </summary>
    public static event Action<Achievements> AchievementCompleteHandler;

    /// <summary>
    /// Each task field is compared by reference with the Task of completed queue entries in
    /// OnTaskEvent.
    /// </summary>
    [SerializeField]
    private Task repairHiddenBridgeTask;

    [SerializeField]
    private Task unspellNannyTask;

    [SerializeField]
    private Task repairShipTask;

    [SerializeField]
    private Task takeBottleTask;

    [SerializeField]
    private Task collectMagicWaterTask;

    [SerializeField]
    private Task winGizbornTask;

    [SerializeField]
    private Task banishSheriffTask;

    /// <summary>
    /// Holds the keys awarded during this scene, in award order. It is never cleared here, so the
    /// window receives every award made since Start.
    /// </summary>
    private Queue<string> completedAchievements;

    private CountryHeroesPlayerProfile profile;

    private CountryHeroesLevelConfig levelConfig;

    private int leverUsedLvl13;

    private int leverUsedLvl10;

    private void Start()
    {
        profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        levelConfig = SceneSingleton<Belmera.Game.Level.Level>.Instance?.LevelConfig as CountryHeroesLevelConfig;
        completedAchievements = new Queue<string>();

        // These listeners and the static handlers below are removed in OnDestroy, so a destroyed
        // counter stops receiving events.
        SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskEvent);
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelEvent>(OnLevelEvent);

        GoodDeeds.GoodDeeds.FullGoodHandler += OnGoodDeeds;
        HiddenObject.HiddenObjectFoundHandler += OnObjectFound;
        CountryHeroesLevel.LevelCompletedHandler += OnLevelCompleted;
    }

    private void OnGoodDeeds()
    {
        CompleteAchievement(Achievements.UI_achieve_noblecauses);
    }

    private void OnLevelEvent(LevelEvent levelEvent)
    {
        switch (levelConfig.LevelNum)
        {
            default:
                break;
        }
    }

    private void OnLevelCompleted(int starsCount)
    {
        // Re-read so the Free-mode check and the counts below use the profile that is active at
        // completion time.
        profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();

        // Free mode always counts as three stars for the results window.
        if (profile.GameMode == GameMode.Free) starsCount = 3;

        GameMode mode = profile.GameMode;

        string levelNum = levelConfig.LevelNum;

        string prefix = levelConfig.LevelPrefixKey;

        bool isBonus = levelConfig.IsBonus;

        // Story awards depend on both the prefix key and the number string, so bonus number 12
        // earns a different achievement than a level 12 would.
        if (prefix == "level")
        {
            if (levelNum == "1") CompleteAchievement(Achievements.UI_achieve_lvl1);
            if (levelNum == "8") CompleteAchievement(Achievements.UI_achieve_lvl8);
            if (levelNum == "38") CompleteAchievement(Achievements.UI_achieve_lvl38_generally);
        }

        if (prefix == "bonus" && levelNum == "12") CompleteAchievement(Achievements.UI_achieve_lvl50_generally);

        // Full-completion awards test the result counts for exact equality, so they fire on the
        // completion that brings a count to its target. The completed-check in CompleteAchievement
        // stops repeats on later completions.
        if (profile.GetNoBonusLevelResults(3).Count() == 38)
            CompleteAchievement(Achievements.UI_achieve_lvl38_full);

        if (profile.GetBonusLevelResults(3).Count() == 12) CompleteAchievement(Achievements.UI_achieve_lvl50_full);

        if (profile.GetHeistLevelResults(0).Count() == 10)
            CompleteAchievement(Achievements.UI_achieve_heist10_generally);

        if (profile.GetHeistLevelResults(3).Count() == 10)
            CompleteAchievement(Achievements.UI_achieve_heist10_full);

        LevelConfig config = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;

        float currentTime = SceneSingleton<Belmera.Game.Level.Level>.Instance.CurrentLevelTime;

        // Re-selects the active profile by its own player name before the window opens.
        SceneSingleton<ProfileManager>.Instance
            .SetActiveProfile<CountryHeroesPlayerProfile>(SceneSingleton<ProfileManager>.Instance
                .GetActiveProfile<CountryHeroesPlayerProfile>().PlayerName);
        // Any level awards made above are already in the queue, so they appear in this same
        // window.
        FindObjectOfType<AchievementWindowsController>().ShowAchievements(completedAchievements, starsCount);
    }

    private void OnObjectFound(Resource res)
    {
        // Reads the persistent HOB total rather than using res. The award fires only when the
        // total is exactly 150, for example on the find that moves it from 149 to 150.
        int hobsCount = ResourceMarket.GetPersistentResources("HOB");
        Debug.Log($"Hobs count: {hobsCount}");
        if (hobsCount == 150)
        {
            CompleteAchievement(Achievements.UI_achieve_hobs);
        }
    }

    void OnTaskEvent(TaskInQueueEvent taskEvent)
    {
        // Only completions count; every other task-queue subtype is ignored.
        if (taskEvent.EventSubtype != TaskManagerEventType.TaskCompleted)
            return;
        if (taskEvent.Target.Task == repairHiddenBridgeTask) CompleteAchievement(Achievements.UI_achieve_epic1);

        // The counter is kept on the profile rather than on this component. The award fires when
        // it reaches exactly 3, that is, on the third completion of this task in level 16.
        if (taskEvent.Target.Task == unspellNannyTask && ((CountryHeroesLevelConfig) SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig)
            .LevelNum == "16")
        {
            profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();

            profile.PushLeverCount++;
            if (profile.PushLeverCount == 3)
                CompleteAchievement(Achievements.UI_achieve_epic2);
        }

        if (taskEvent.Target.Task == repairShipTask) CompleteAchievement(Achievements.UI_achieve_epic3);

        if (taskEvent.Target.Task == takeBottleTask) CompleteAchievement(Achievements.UI_achieve_epic4);

        if (taskEvent.Target.Task == collectMagicWaterTask) CompleteAchievement(Achievements.UI_achieve_epic5);

        // Same pattern as the lever counter: it counts only in level 37, and the award fires when
        // the profile count reaches exactly 10.
        if (taskEvent.Target.Task == winGizbornTask && ((CountryHeroesLevelConfig) SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig)
            .LevelNum == "37")
        {
            profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();

            profile.AttackGizbornCount++;
            if (profile.AttackGizbornCount == 10)
                CompleteAchievement(Achievements.UI_achieve_epic6);
        }

        if (taskEvent.Target.Task == banishSheriffTask) CompleteAchievement(Achievements.UI_achieve_epic7);
    }

    /// <summary>
    /// Uses the cached profile for the completed-check. The handler is raised before the key is
    /// stored, so listeners run while the profile does not yet hold it.
    /// </summary>
    void CompleteAchievement(Achievements achieve)
    {
        string achieveName = achieve.ToString();


        if (profile.IsAchievementComplete(achieveName))
            return;

        AchievementCompleteHandler?.Invoke(achieve);
        CompleteAchievement(achieveName);
    }
    
    /// <summary>
    /// Fetches the active profile again, queues the key for the results window and marks it
    /// complete on the profile. It has no completed-check of its own, so a direct call can queue a
    /// key that is already complete.
    /// </summary>
    void CompleteAchievement(string key)
    {
        profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>();
        completedAchievements.Enqueue(key);
        profile.CompleteAchievement(key);
        Debug.Log($"Achievement {key} completed!");
    }

    /// <summary>
    /// The null-conditional calls let this run when the EventManager instance is null, such as
    /// during scene teardown.
    /// </summary>
    void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskEvent);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);
        HiddenObject.HiddenObjectFoundHandler -= OnObjectFound;
        CountryHeroesLevel.LevelCompletedHandler -= OnLevelCompleted;
        GoodDeeds.GoodDeeds.FullGoodHandler -= OnGoodDeeds;
    }
}
