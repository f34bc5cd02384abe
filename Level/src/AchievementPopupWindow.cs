/*
 * Slides a popup in whenever AchievementCounter raises an award, showing that achievement's
 * localized text and icon, holds it for delay seconds, then slides it back out. A new award stops
 * any running slide and starts again from the current position, so rapid awards reuse the one
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPopupWindow : MonoBehaviour
{
	[Header("Ключ локализации")]
	[SerializeField]
	private string msgKey;
    [SerializeField] 
    private Image icon;
    [SerializeField]
    private TextMeshProUGUI msgText;
    [SerializeField]
    private TextMeshProUGUI header;

    [SerializeField]
    private Sprite[] sprites;

    RectTransform rectTransform;
    
    [SerializeField] 
    private float speed;
    
    [SerializeField]
    [Range(0.1f, 3)]
    private float delay = 1f;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        AchievementCounter.AchievementCompleteHandler += OnAchievementCompleted;
        if (!string.IsNullOrEmpty(msgKey))
        {
	        header.SetText(Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Localization.LocalizationManager>.Instance.GetString(msgKey));
        }
    }

    void OnAchievementCompleted(Achievements achievement)
    {
        msgText.SetText(Belmera.Utils.Singleton.SceneSingleton<Belmera.Common.Localization.LocalizationManager>
            .Instance.GetString(achievement.ToString()));
        // Icons are indexed by enum value minus one, so sprites must be ordered with value 1 at
        // index 0. The enum name also serves as the localization key above.
        icon.sprite = sprites[(int) achievement - 1];

        StopAllCoroutines();
        StartCoroutine(Show());
    }

    void OnDestroy()
    {
        AchievementCounter.AchievementCompleteHandler -= OnAchievementCompleted;
    }

    IEnumerator Show()
    {
        // Moves right at speed units per second of scaled time until x reaches -1. The pause that
        // follows uses unscaled time, and Hide moves back left until x reaches -200.
        while (rectTransform.anchoredPosition.x < -1f)
        {
            rectTransform.anchoredPosition+=Vector2.right * speed * Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSecondsRealtime(delay);
        StartCoroutine(Hide());
    }
    
    IEnumerator Hide()
    {
        while (rectTransform.anchoredPosition.x > -200)
        {
            rectTransform.anchoredPosition-=Vector2.right * speed * Time.deltaTime;
            yield return null;
        }
    }
}
