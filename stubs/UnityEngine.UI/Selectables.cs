// Stand-in for UnityEngine.UI (not the real engine): buttons, toggles (with groups) and sliders that keep and announce their values.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private Graphic _targetGraphic;
        [SerializeField] private SpriteState _spriteState;

        public bool interactable
        {
            get => _interactable;
            // Only stores the flag, unlike Unity, which also updates the selection state and
            // transition when the flag changes.
            set => _interactable = value;
        }

        public Image image
        {
            get => _targetGraphic as Image;
            set => _targetGraphic = value;
        }

        public SpriteState spriteState
        {
            get => _spriteState;
            set => _spriteState = value;
        }

        /// <summary>
        /// Reads the flag alone; Unity also returns false when a parent CanvasGroup blocks
        /// interaction.
        /// </summary>
        public virtual bool IsInteractable() => _interactable;

        protected override void Awake()
        {
            // The editor gives a new selectable the graphic on its own object; a scene built in code gets the same.
            if (_targetGraphic == null)
            {
                _targetGraphic = GetComponent<Graphic>();
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [SerializeField] private UnityEvent _onClick = new UnityEvent();

        public UnityEvent onClick
        {
            get => _onClick;
            set => _onClick = value;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                _onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] private bool _isOn;
        [SerializeField] private ToggleGroup _group;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get => _group;
            set => SetGroup(value);
        }

        /// <summary>
        /// A change announces the new value. Turning one on in an active group turns the group's others off first;
        /// the last one on in a group that does not allow switching off stays on.
        /// </summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                bool grouped = _group != null && _group.isActiveAndEnabled && IsActive();
                if (!value && grouped && !_group.allowSwitchOff && !_group.AnyOtherOn(this))
                {
                    return;
                }
                _isOn = value;
                if (value && grouped)
                {
                    _group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        protected override void OnEnable() => SetGroup(_group);

        protected override void OnDisable()
        {
            if (_group != null)
            {
                _group.Unregister(this);
            }
        }

        private void SetGroup(ToggleGroup group)
        {
            if (_group != null)
            {
                _group.Unregister(this);
            }
            _group = group;
            if (group != null && IsActive())
            {
                group.Register(this);
                if (_isOn)
                {
                    group.NotifyToggleOn(this);
                }
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool _allowSwitchOff;
        [System.NonSerialized] private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get => _allowSwitchOff;
            set => _allowSwitchOff = value;
        }

        internal bool AnyOtherOn(Toggle toggle) => _toggles.Exists(t => t != toggle && t.isOn);

        internal void Register(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        internal void Unregister(Toggle toggle) => _toggles.Remove(toggle);

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in _toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        /// <summary>At start one toggle is on unless switching off is allowed: the first one on, or else the first.</summary>
        protected override void Start()
        {
            Toggle on = _toggles.Find(t => t.isOn);
            if (on != null)
            {
                NotifyToggleOn(on);
            }
            else if (!_allowSwitchOff && _toggles.Count > 0)
            {
                _toggles[0].isOn = true;
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1f;
        [SerializeField] private float _value;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>Clamped to min..max; a change announces the new value.</summary>
        public float value
        {
            get => _value;
            set
            {
                float clamped = Mathf.Clamp(value, _minValue, _maxValue);
                if (clamped != _value)
                {
                    _value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }
}
