// Stand-in for UnityEngine (not the real engine): GameObject, its components and their lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        private Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            base.SetName(name);
            bool rect = components.Contains(typeof(RectTransform));
            _transform = (Transform)Engine.Attach(this, rect ? typeof(RectTransform) : typeof(Transform));
            Engine.GameObjects.Add(this);

            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        public Transform transform => _transform;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !_destroyed && _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Awake and OnEnable (or OnDisable) run now for every object whose activeInHierarchy changes.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf != value)
            {
                Engine.ChangeActivation(this, () => _activeSelf = value);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Required components first; a script gets Reset (as when the editor adds it), then Awake and OnEnable if the
        /// object is active. A RectTransform takes the Transform's place.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(_transform is RectTransform))
                {
                    _transform = _transform.ReplaceWith((Transform)Engine.Attach(this, componentType));
                }

                return _transform;
            }

            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }

            Component component = Engine.Attach(this, componentType);

            if (component is MonoBehaviour behaviour)
            {
                Engine.Send(behaviour, "Reset");

                if (activeInHierarchy)
                {
                    Engine.Activate(behaviour);
                }
            }

            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Engine.Hierarchy(this).Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();

                if ((includeInactive || t.gameObject.activeInHierarchy) && found != null)
                {
                    return found;
                }
            }

            return default;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.GameObjects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        internal override string GetName() => _gameObject?.name;

        internal override void SetName(string value) => _gameObject.name = value;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) => _gameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool _enabled = true;

        /// <summary>For a MonoBehaviour that has woken, OnEnable/OnDisable run at once.</summary>
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }

                _enabled = value;

                if (this is MonoBehaviour behaviour && behaviour._awoken && _gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Engine.Activate(behaviour);
                    }
                    else
                    {
                        Engine.Deactivate(behaviour, false);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && !_destroyed && _gameObject.activeInHierarchy;
    }

    /// <summary>The engine calls its message methods (private or not) by name, most derived first.</summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _enableCalled;
        [NonSerialized] internal bool _started;

        /// <summary>Runs at once up to the first yield; null (with an error logged) on an inactive object.</summary>
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }

            if (_destroyed || !_gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }

            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Run();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }
}
