/*
 * A serializable per-hero bonus configuration edited in the inspector. It holds the hero prefab it
 * belongs to, the resource whose persistent count BonusesContainer reads as the upgrade level,
 * cooldowns, button sprites for each visual state, animation frames, localization keys and bonus
 * lists. Most fields are private and exposed through read-only lowercase properties;
 * upgradeResource, frames and bonusLists are public fields.
 */
using Belmera.Common.Localization;
using Belmera.Game.Resources;
using System.Collections.Generic;
using UnityEngine;

namespace Level.Bonuses
{
    [System.Serializable]
    public class HeroBonus
    {
        [SerializeField] private GameObject _heroPrefab = null;
        [SerializeField] public Resource upgradeResource;
        [SerializeField] private float[] _cooldowns = null;
        [SerializeField] private Sprite _normalSprite = null;
        [SerializeField] private Sprite _activeSprite = null;
        [SerializeField] private Sprite _disabledSprite = null;
        [SerializeField] private Sprite _hoverSprite = null;
        [SerializeField] private Sprite _pressedSprite = null;
        [SerializeField] public List<Sprite> frames;
        /// <summary>
        /// LocalizationKey marks these strings as keys to look up through localization, not as text
        /// shown directly.
        /// </summary>
        [SerializeField] [LocalizationKey] private string _titleKey = null;
        [SerializeField] [LocalizationKey] private string _descriptionKey = null;
        public UnityEngine.GameObject heroPrefab => _heroPrefab;
        public float[] cooldowns => _cooldowns;
        public UnityEngine.Sprite normalSprite => _normalSprite;
        public UnityEngine.Sprite activeSprite => _activeSprite;
        public UnityEngine.Sprite hoverSprite => _hoverSprite;
        public UnityEngine.Sprite pressedSprite => _pressedSprite;
        public UnityEngine.Sprite disabledSprite => _disabledSprite;
        public string titleKey => _titleKey;
        public string descriptionKey => _descriptionKey;
        public BonusList[] bonusLists;
    }
}
