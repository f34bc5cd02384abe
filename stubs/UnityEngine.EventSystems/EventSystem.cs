// Stand-in for UnityEngine.EventSystems (not the real engine): pointer events for the UI object the host puts under the pointer.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// Ignores the event system, unlike Unity's BaseEventData, which keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>
    /// Each frame reads the host's pointer target (Host.Pointer): exit goes to the objects the pointer left and enter
    /// to the ones it entered (the target and its parents, below the part both share); a mouse button pressed and
    /// released over the same object clicks the nearest object of the target's parent chain that handles clicks.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        /// <summary>
        /// Private here, whereas Unity exposes the current event system as EventSystem.current.
        /// </summary>
        private static EventSystem _current;
        [System.NonSerialized] private GameObject _hovered;
        [System.NonSerialized] private GameObject[] _pressed = new GameObject[3];
        [System.NonSerialized] private GameObject[] _clickTargets = new GameObject[3];

        protected override void OnDisable()
        {
            if (_current == this)
            {
                _current = null;
            }
        }

        /// <summary>
        /// Unity's EventSystem hands this work to an input module and raycasters, and sends nothing
        /// without a module. This stub takes the target from Host.Pointer and sends the events
        /// itself.
        /// </summary>
        private void Update()
        {
            // The first enabled event system to run is the current one; a destroyed or disabled one gives way.
            if (_current == null)
            {
                _current = this;
            }
            if (_current != this)
            {
                return;
            }
            GameObject target = Target();
            Vector3 mouse = Input.mousePosition;
            if (target != _hovered)
            {
                List<GameObject> left = Chain(_hovered), entered = Chain(target);
                var data = new PointerEventData(this) { position = mouse, pointerEnter = target };
                foreach (GameObject go in left)
                {
                    if (!entered.Contains(go))
                    {
                        Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
                    }
                }
                _hovered = target;
                foreach (GameObject go in entered)
                {
                    if (!left.Contains(go))
                    {
                        Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
                    }
                }
            }
            for (int button = 0; button < 3; button++)
            {
                var data = new PointerEventData(this) { button = (PointerEventData.InputButton)button, position = mouse, pointerEnter = target };
                if (Input.GetMouseButtonDown(button))
                {
                    _clickTargets[button] = Handler<IPointerClickHandler>(target);
                    _pressed[button] = Handler<IPointerDownHandler>(target) ?? _clickTargets[button];
                    data.pointerPress = _pressed[button];
                    Send<IPointerDownHandler>(_pressed[button], h => h.OnPointerDown(data));
                }
                if (Input.GetMouseButtonUp(button))
                {
                    GameObject pressed = _pressed[button], clicked = _clickTargets[button];
                    _pressed[button] = _clickTargets[button] = null;
                    data.pointerPress = pressed;
                    Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                    if (clicked != null && Handler<IPointerClickHandler>(target) == clicked)
                    {
                        Send<IPointerClickHandler>(clicked, h => h.OnPointerClick(data));
                    }
                }
            }
        }

        private static GameObject Target()
        {
            GameObject target = Host.Pointer;
            return target != null && target.activeInHierarchy ? target : null;
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            return chain;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            var handlers = new List<T>();
            if (go != null)
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    {
                        handlers.Add(handler);
                    }
                }
            }
            return handlers;
        }

        /// <summary>The nearest object from go up its parents with a handler of T, as the engine bubbles.</summary>
        private static GameObject Handler<T>(GameObject go) where T : class
        {
            foreach (GameObject candidate in Chain(go))
            {
                if (Handlers<T>(candidate).Count > 0)
                {
                    return candidate;
                }
            }
            return null;
        }

        private static void Send<T>(GameObject go, System.Action<T> send) where T : class
        {
            foreach (T handler in Handlers<T>(go))
            {
                send(handler);
            }
        }
    }
}
