/*
 * Steps through a queue of achievement keys with one shared AchievementWindow. NextWindow is
 * subscribed to the window's static CloseHandler, so each time the handler fires, the next key is
 * dequeued and shown. Once the queue is empty, it shows the win menu if one exists, unsubscribes
 * and closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementWindowsController : MonoBehaviour
{
    [SerializeField]
    private AchievementWindow window;

    private Queue<string> achievements;
    private int starsCount;
    public void ShowAchievements(Queue<string> achievements, int starsCount)
    {
        this.achievements = achievements;
        this.starsCount = starsCount;
        // Subscribed before the first NextWindow call so that handler firings can advance the
        // queue. OnDestroy removes it if the sequence never reaches the empty case.
        AchievementWindow.CloseHandler += NextWindow;

        foreach (var a in achievements)
        {
            Debug.LogError(a);
        }

        NextWindow();
    }

    public void NextWindow()
    {
        if (achievements.Count > 0)
        {
            window.Show(achievements.Dequeue());
        }
        else
        {
            FindObjectOfType<Level.WinMenu>()?.Show();
            // Unsubscribed before window.Close because Close fires CloseHandler, which would
            // otherwise call NextWindow again on the empty queue.
            AchievementWindow.CloseHandler -= NextWindow;
            window.Close();
        }
    }

    private void OnDestroy()
    {
        AchievementWindow.CloseHandler -= NextWindow;
    }
}
