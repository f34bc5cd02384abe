using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// In the global namespace: its caller (RenderedUnit) names it without importing a Belmera
// scene namespace.
/// <summary>
/// Loads a scene and raises LoadCompleteHandler once the loaded scene has started.
/// </summary>
public static class SceneLoader
{
    public static event Action LoadCompleteHandler;

    internal static IEnumerator Load(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
        // The scene is swapped at the end of this frame; its behaviours start in the next one,
        // before coroutines resume.
        yield return new WaitForEndOfFrame();
        yield return null;
        LoadCompleteHandler?.Invoke();
    }
}
