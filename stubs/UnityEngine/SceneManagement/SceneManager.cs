// Stand-in for UnityEngine.SceneManagement (not the real engine): scenes are built by builders the host registered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) => this.name = name;

        public string name { get; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static string _active = "";
        private static string _pending;

        public static Scene GetActiveScene() => new Scene(_active);

        /// <summary>At the end of the frame (at once outside a frame): the current scene's objects end, then the named scene is built.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
                return;
            }

            _pending = sceneName;

            if (!Engine.InFrame)
            {
                LoadPending();
            }
        }

        internal static void LoadPending()
        {
            string sceneName = _pending;
            _pending = null;

            if (sceneName == null)
            {
                return;
            }

            foreach (GameObject go in Engine.GameObjects.Where(g => !g._dontDestroyOnLoad && g.transform.parent == null).ToList())
            {
                Engine.DestroyNow(go);
            }

            _active = sceneName;
            Builders[sceneName]();
        }

        internal static void Reset()
        {
            Builders.Clear();
            _active = "";
            _pending = null;
        }
    }
}
