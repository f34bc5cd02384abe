/*
 * Animated achievement window. The parameterless Show runs the base show and then plays the
 * Animator's Show state. Close and the keyed Show both fire the static CloseHandler.
 * AchievementWindowsController listens on that handler to step through its queue of achievements.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class AchievementWindow : Window
{
    public static Action CloseHandler;

    [SerializeField]
    private TextMeshProUGUI title;

    public void Show(string achievementKey)
    {
        CloseHandler?.Invoke();
    }
    public override void Show()
    {
        base.Show();
        gameObject.GetComponent<Animator>()?.Play("Show");
    }
    public override void Close()
    {
        CloseHandler?.Invoke();
        base.Close();
    }
}
