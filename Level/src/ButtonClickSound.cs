/*
 * Plays a configured sound when the object is clicked. If the object has a Button, the sound plays
 * through its onClick; otherwise it plays through the pointer-click handler. Either way it plays
 * once per click.
 */
using Belmera.Common.Audio;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonClickSound : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private AudioData _audioData;

    private Button btn;

    private void Start()
    {
        btn = GetComponent<Button>();
        if (btn)
        {
            btn.onClick.AddListener(OnClick);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Returns early when a Button exists, because onClick already plays the sound and both
        // paths would otherwise fire on the same click.
        if (btn)
            return;
        SceneSingleton<AudioManager>.Instance.PlaySound(null, _audioData);
    }

    public void OnClick()
    {
        SceneSingleton<AudioManager>.Instance.PlaySound(null, _audioData);
    }

    private void OnDestroy()
    {
        if (btn)
        {
            btn.onClick.RemoveListener(OnClick);
        }
    }
}
