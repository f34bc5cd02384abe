using System;
using Belmera.Common.Localization;
using UnityEngine;

namespace Level.Dialogs
{
    /// <summary>
    /// One line of a story dialog: the speaking hero, the portrait slot it speaks from, the key of
    /// its text and the portrait shown while it speaks.
    /// </summary>
    [Serializable]
    public class DialogMap
    {
        [SerializeField] private Hero _hero;
        [SerializeField] private HeroPos _heroPos;
        [SerializeField, LocalizationKey] private string _text;
        [SerializeField] private Sprite _emotionImage;

        public Hero Hero => _hero;
        public HeroPos HeroPos => _heroPos;
        public string Text => _text;
        public Sprite EmotionImage => _emotionImage;
    }
}
