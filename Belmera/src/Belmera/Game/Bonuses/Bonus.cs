using System.Collections;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Bonuses
{
    public enum BonusEventType
    {
        Activated
    }

    public class BonusEvent : BaseEvent<BonusEventType, Bonus>
    {
        public BonusEvent(BonusEventType eventType, Bonus target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }

    /// <summary>
    /// A bonus asset. Activate performs it; one with a Duration is taken back when that time has
    /// passed in the running level. Kinds of bonus add their effect to the two steps.
    /// </summary>
    [CreateAssetMenu(menuName = "Belmera/Bonus", fileName = "Bonus")]
    public class Bonus : ScriptableObject
    {
        [SerializeField] private float _duration;

        public float Duration => _duration;

        public void Activate()
        {
            PerformActivation();
            if (_duration > 0f)
            {
                SceneSingleton<Level.Level>.Instance.StartCoroutine(DeactivateLater());
            }
        }

        private IEnumerator DeactivateLater()
        {
            yield return new WaitForSeconds(_duration);
            PerformDeactivation();
        }

        protected virtual void PerformActivation()
        {
            Dispatch(BonusEventType.Activated);
        }

        protected virtual void PerformDeactivation()
        {
        }

        private void Dispatch(BonusEventType eventType)
        {
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new BonusEvent(eventType, this));
        }
    }
}
