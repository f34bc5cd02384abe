using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
    public enum ObjectProducerEventType
    {
        ProductionProgressChanged,
        /// <summary>A product is out; the next one starts from nothing.</summary>
        ProductInProgress
    }

    public class ObjectProducerEvent : BaseEvent<ObjectProducerEventType, ObjectProducerComponent>
    {
        public ObjectProducerEvent(ObjectProducerEventType eventType, ObjectProducerComponent target)
        {
            EventSubtype = eventType;
            Target = target;
        }
    }

    /// <summary>
    /// While its level object is in one of the producing states, makes a copy of the product at its
    /// position every production time.
    /// </summary>
    public class ObjectProducerComponent : MonoBehaviour
    {
        [SerializeField] private GameObject _product;
        [SerializeField] private float _productionTime = 1f;
        [SerializeField, StatesListSelector] private LevelObjectStatesList _producingStates = new LevelObjectStatesList();

        public bool Active => _producingStates.Contains(LevelObject.CurrentStateName);

        /// <summary>
        /// From 0 to 1 over the production time.
        /// </summary>
        public float Progress { get; private set; }

        public LevelObject LevelObject => GetComponent<LevelObject>();

        private void Update()
        {
            if (!Active)
            {
                return;
            }
            Progress = Mathf.Min(1f, Progress + Time.deltaTime / _productionTime);
            if (Progress < 1f)
            {
                Dispatch(ObjectProducerEventType.ProductionProgressChanged);
                return;
            }
            Progress = 0f;
            Instantiate(_product, transform.position, Quaternion.identity);
            Dispatch(ObjectProducerEventType.ProductInProgress);
        }

        private void Dispatch(ObjectProducerEventType eventType)
        {
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new ObjectProducerEvent(eventType, this));
        }
    }
}
