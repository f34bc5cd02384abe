using UnityEngine;

namespace Belmera.Utils.Singleton
{
    /// <summary>
    /// One instance per scene: Awake registers it (a second one removes itself) and calls Init;
    /// Instance finds it in the scene when none is registered and is null when the scene has none.
    /// </summary>
    public class SceneSingleton<T> : MonoBehaviour where T : SceneSingleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so it is looked up again.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }

        protected void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(this);
                return;
            }
            _instance = (T)this;
            OnRegistered();
            Init();
        }

        private protected virtual void OnRegistered()
        {
        }

        protected virtual void Init()
        {
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
