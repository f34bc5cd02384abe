using Belmera.Utils.Singleton;

namespace Belmera.Common.SceneManagement
{
    /// <summary>
    /// Loads scenes through the SceneLoader; it lives across scene loads so the load completes.
    /// </summary>
    public class SceneSwitcher : ApplicationSingleton<SceneSwitcher>
    {
        private const string MapScene = "Map";

        /// <summary>
        /// A null name goes back to the map.
        /// </summary>
        public void SwitchScene(string sceneName)
        {
            StartCoroutine(SceneLoader.Load(sceneName ?? MapScene));
        }
    }
}
