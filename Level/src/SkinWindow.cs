/*
 * Slide-in notice for new skins. When a listed skin resource is added, it sets the icon, slides
 * the panel left until its x position is at most 1, waits, then slides it back out to x 200. The
 * message text is localized once in Start when a key is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Resources;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkinWindow : MonoBehaviour{
    [Range(0.1f, 3f)] [SerializeField] private float delay = 1;
    [Header("Ключ локализации")]
    [SerializeField] private string msgKey;
    [SerializeField] private Image icon;
    [SerializeField] private TextMeshProUGUI msgText;
    private RectTransform rectTransform;
    [SerializeField] private float speed;

    [SerializeField] private List<Resource> skinResources;
    
    void Start(){
        
        SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceValueChanged);
        rectTransform = GetComponent<RectTransform>();
        if (!string.IsNullOrEmpty(msgKey)) {
            msgText.SetText(SceneSingleton<LocalizationManager>.Instance.GetString(msgKey), true);
        }
    }

    void OnResourceValueChanged(ResourceValueEvent resourceValueEvent){
        if (resourceValueEvent.EventSubtype == ResourceValueEventType.ResourceAdded &&
            skinResources.Contains(resourceValueEvent.Target.Resource)) {
            icon.sprite = resourceValueEvent.Target.Resource.Sprite[1];
            StopAllCoroutines();
            StartCoroutine(Show());
        }
    }

    void OnDestroy(){
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceValueChanged);
    }
    
    IEnumerator Show(){
        // Movement uses scaled Time.deltaTime while the pause uses real seconds. For example, a
        // speed of 400 crosses the 200-unit gap in about half a second.
        while (rectTransform.anchoredPosition.x > 1) {
            rectTransform.anchoredPosition -= Vector2.right * speed * Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSecondsRealtime(delay);
        StartCoroutine(Hide());
    }

    IEnumerator Hide(){
        while (rectTransform.anchoredPosition.x < 200) {
            rectTransform.anchoredPosition += Vector2.right * speed * Time.deltaTime;
            yield return null;
        }
    }
}
