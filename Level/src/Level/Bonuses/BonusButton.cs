/*
 * Drives one hero bonus button through three phases: cooldown, ready and active. Init reads the
 * upgrade level from the active profile, which picks the cooldown, bonus list, frame and sprites,
 * and it starts the button in cooldown. While the level runs, Update advances the elapsed time and
 * shows it as the image fill; a full cooldown makes the button ready and dispatches BonusReady.
 * Activate fires every bonus in the list and starts the active phase, which the first bonus's
 * Duration times. When that phase ends, BonusDeactivated is dispatched and cooldown restarts.
 * DecreaseCooldown and other buttons' ReduceBonusCooldownBonus events shorten the cooldown.
 */
using System;
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Level.Bonuses
{
    public class BonusButton : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
    {
        [SerializeField]
        private Image _backgroundImage;

        [SerializeField]
        private AudioData _activateSound;

        [SerializeField]
        private AudioData _readySound;

        [SerializeField]
        private AudioData _deactivateSound;

        [SerializeField]
        private GameObject _particles;

        [SerializeField]
        private TextMeshProUGUI _levelText;

        [SerializeField]
        private Image frame;

        private Image _image;

        private Button _button;

        private string _tooltip;

        /// <summary>
        /// True during the active phase, when Update measures elapsed time against the bonus
        /// Duration instead of the cooldown.
        /// </summary>
        private bool _bonusActive;

        /// <summary>
        /// Seconds elapsed in the current phase; reset to 0 at each phase change.
        /// </summary>
        private float _currentCooldown;

        /// <summary>
        /// True only in the ready phase. Update stops timing while it is set, and Activate proceeds
        /// only then.
        /// </summary>
        private bool _interactable;

        private HeroBonus _heroBonus;

        private float _cooldown;

        private Bonus _bonus;

        private BonusList _bonuses;

        private Sprite _normalSprite;

        private Sprite _activeSprite;

        private Sprite _disabledSprite;

        private Sprite _pressedSprite;

        private Sprite _hoverSprite;

        private string _titleKey;

        private string _descriptionKey;

        private int _bonusLevel;

        /// <summary>
        /// Static, so every button shares it: Init adds this button's SpawnParticles and OnDisable
        /// removes it.
        /// </summary>
        private static event Action<BonusButton> MaryBonusActivated;

        public void Init(HeroBonus heroBonus)
        {
            SceneSingleton<Belmera.Common.Events.EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            _button = GetComponentInChildren<Button>();
            _image = _button.image;
            // The truncated count is the upgrade level and indexes cooldowns, bonusLists and
            // frames, so each needs more entries than the level. A count of 0 uses the first
            // entries.
            _bonusLevel = (int)SceneSingleton<ProfileManager>.Instance.GetActiveProfile<CountryHeroesPlayerProfile>().GetPersistentResourceCount(heroBonus.upgradeResource.name);
            _heroBonus = heroBonus;
            _cooldown = heroBonus.cooldowns[_bonusLevel];
            // The first bonus of the list times the active phase and is carried in the ready and
            // deactivated events.
            _bonus = heroBonus.bonusLists[_bonusLevel].bonuses[0];
            _bonuses = heroBonus.bonusLists[_bonusLevel];
            _normalSprite = heroBonus.normalSprite;
            _activeSprite = heroBonus.activeSprite;
            _disabledSprite = heroBonus.disabledSprite;
            _hoverSprite = heroBonus.hoverSprite;
            _pressedSprite = heroBonus.pressedSprite;
            _titleKey = heroBonus.titleKey;
            _descriptionKey = heroBonus.descriptionKey;
            frame.sprite = heroBonus.frames[_bonusLevel];
            SpriteState spriteState = default(SpriteState);
            spriteState.highlightedSprite = _hoverSprite;
            spriteState.pressedSprite = _pressedSprite;
            // A non-interactable button shows the normal sprite rather than a separate disabled
            // one.
            spriteState.disabledSprite = _normalSprite;
            _button.spriteState = spriteState;
            // Rich text: the localized title in bold, a line break, then the localized
            // description.
            _tooltip = "<b>" + SceneSingleton<LocalizationManager>.Instance.GetString(_titleKey) + "</b>\n" + SceneSingleton<LocalizationManager>.Instance.GetString(_descriptionKey);
            SetStateForCooldown();
            MaryBonusActivated = (Action<BonusButton>)Delegate.Combine(MaryBonusActivated, new Action<BonusButton>(SpawnParticles));
        }

        private void OnDisable()
        {
            SceneSingleton<Belmera.Common.Events.EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
            // Delegates compare by target and method, so this fresh delegate removes the one Init
            // added.
            MaryBonusActivated = (Action<BonusButton>)Delegate.Remove(MaryBonusActivated, new Action<BonusButton>(SpawnParticles));
        }

        private void SpawnParticles(BonusButton activatedButton)
        {
            // The button that was activated gets no particles; every other subscribed button
            // spawns them.
            if (!(UnityEngine.Object.Equals(activatedButton, this)))
            {
                // Treats the button's transform position as a screen point and fixes depth at 10
                // before spawning the particles as its child.
                Vector3 position = Camera.main.ScreenToWorldPoint(transform.position);
                position.z = 10f;
                UnityEngine.Object.Instantiate(_particles, position, Quaternion.identity, transform);
            }
        }

        public void Activate()
        {
            if (!_interactable)
            {
                return;
            }
            // The active phase counts from zero, whatever a cooldown reduction added while ready.
            _currentCooldown = 0f;
            var bonuses = _bonuses.bonuses;
            foreach (Bonus bonus in bonuses)
            {
                // The event for each bonus is dispatched before that bonus activates.
                SceneSingleton<Belmera.Common.Events.EventManager>.Instance.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.BonusActivated, bonus));
                _bonusActive = true;
                bonus.Activate();
                SetStateForActive();
            }
            // The sound plays once, however many bonuses the list holds.
            SceneSingleton<AudioManager>.Instance.PlaySound(null, _activateSound);
        }

        private void SetStateForCooldown()
        {
            _backgroundImage.sprite = _disabledSprite;
            _image.fillAmount = 0f;
            _image.sprite = _normalSprite;
            _interactable = false;
        }

        private void SetStateForActive()
        {
            _backgroundImage.sprite = _activeSprite;
            _image.sprite = _disabledSprite;
            _image.fillAmount = 0f;
            _interactable = false;
        }

        private void Update()
        {
            if (SceneSingleton<Belmera.Game.Level.Level>.Instance == null || _interactable || SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused || !SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
            {
                return;
            }
            // Time.deltaTime is already scaled by game speed. This timer stops while the level is
            // paused or not started.
            _currentCooldown += Time.deltaTime;
            if (_bonusActive)
            {
                // Example: a Duration of 10 with 4 seconds elapsed gives a fill of 0.4, and the
                // phase ends at 10 seconds.
                _image.fillAmount = _currentCooldown / _bonus.Duration;
                if (_image.fillAmount >= 1f)
                {
                    _bonusActive = false;
                    _currentCooldown = 0f;
                    SetStateForCooldown();
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, _deactivateSound);
                    SceneSingleton<Belmera.Common.Events.EventManager>.Instance.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.BonusDeactivated, _bonus));
                }
                return;
            }
            // Example: a cooldown of 30 with 15 seconds elapsed fills half the image.
            _image.fillAmount = _currentCooldown / _cooldown;
            if (_image.fillAmount >= 1f)
            {
                _interactable = true;
                _currentCooldown = 0f;
                SceneSingleton<Belmera.Common.Events.EventManager>.Instance.DispatchEvent(new BonusButtonEvent(BonusButtonEventType.BonusReady, _bonus));
                SceneSingleton<AudioManager>.Instance.PlaySound(null, _readySound);
            }
        }

        public void DecreaseCooldown(float delta)
        {
            if (!_bonusActive)
            {
                // Clamped at the full cooldown. Example: a cooldown of 30, 25 seconds elapsed and
                // a delta of 10 give 30, and the next Update makes the button ready. The call is
                // ignored during the active phase.
                _currentCooldown = Math.Min(_cooldown, _currentCooldown + delta);
            }
        }

        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (bonusEvent.Target is ReduceBonusCooldownBonus && bonusEvent.Target != _bonus && !_bonusActive)
            {
                // When another bonus that reduces cooldowns fires, this button's cooldown
                // completes at once, and the next running Update makes it ready.
                _currentCooldown = _cooldown;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!string.IsNullOrEmpty(_tooltip))
            {
                SceneSingleton<Tooltip>.Instance.Show(null, _tooltip, transform, -1f, false, 0f);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!string.IsNullOrEmpty(_tooltip))
            {
                SceneSingleton<Tooltip>.Instance.Hide();
            }
        }
    }
}
