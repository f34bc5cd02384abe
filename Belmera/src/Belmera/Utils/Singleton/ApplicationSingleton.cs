namespace Belmera.Utils.Singleton
{
    /// <summary>
    /// A scene singleton that survives scene loads; the copy a later scene brings removes itself.
    /// </summary>
    public class ApplicationSingleton<T> : SceneSingleton<T> where T : ApplicationSingleton<T>
    {
        private protected override void OnRegistered()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
