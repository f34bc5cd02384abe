/*
 * Loads the scene named "Meta" when LoadMeta is called, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MetaLoader : MonoBehaviour
{
    public void LoadMeta() => SceneManager.LoadScene("Meta");
}
