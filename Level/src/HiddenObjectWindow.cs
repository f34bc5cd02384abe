/*
 * Notification panel that slides in when a hidden object is found, then slides back out. It
 * listens on the static HiddenObject handler from Start until OnDestroy. A find sets the icon and
 * a "count/3" line from the saved count for the resource name plus the level's NumForHobs, then
 * restarts the slide.
 */
using System;
using System.Collections;
using Belmera.Utils.Singleton;
using Belmera.Common.Localization;
using Belmera.Game.Resources;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Belmera.Common.Profiles;
using Profile;
using Level;

public class HiddenObjectWindow : MonoBehaviour
{
    [Header("Ключ локализации")]
    [SerializeField]
    private string msgKey;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private TextMeshProUGUI msgText;
    [SerializeField]
    private TextMeshProUGUI countText;
    /// <summary>
    /// Pause at full view, in real seconds, so it still elapses when time scale is zero.
    /// </summary>
    [SerializeField, Range(0.1f, 3f)]
    private float delay = 1f;
    private RectTransform rectTransform;
    /// <summary>
    /// Slide speed in anchored units per second.
    /// </summary>
    [SerializeField]
    private float speed;

    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();

        // Subscribed in Start, so finds raised before this point are not shown.
        HiddenObject.HiddenObjectFoundHandler += OnObjectFound;

        if (!string.IsNullOrEmpty(msgKey))
        {
            msgText.SetText(SceneSingleton<LocalizationManager>.Instance.GetString(msgKey));
        }

    }
    private void OnObjectFound(Resource resource)
    {
        icon.sprite = resource.Sprite[0];
        var count = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourcesCount(resource.name + (SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as CountryHeroesLevelConfig).NumForHobs);
        countText.SetText(count.ToString() + "/3");
        // Also stops a running Hide, because Hide is started from this component; a new find
        // restarts the slide from wherever the panel is.
        StopAllCoroutines();
        StartCoroutine(Show());
    }
    private void OnDestroy()
    {
        HiddenObject.HiddenObjectFoundHandler -= OnObjectFound;
    }
    private IEnumerator Show()
    {
        // Moves right until x reaches -1 or more; this uses scaled time, so the slide halts while
        // time scale is zero.
        while (rectTransform.anchoredPosition.x < -1f)
        {
            rectTransform.anchoredPosition += Vector2.right * speed * Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSecondsRealtime(delay);
        StartCoroutine(Hide());
    }
    private IEnumerator Hide()
    {
        // Slides back left until x is at or below -200, the hidden position.
        while (rectTransform.anchoredPosition.x > -200)
        {
            rectTransform.anchoredPosition -= Vector2.right * speed * Time.deltaTime;
            yield return null;
        }
    }
}
