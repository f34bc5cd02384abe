/*
 * Loads the scene named "Map" when LoadMapScene is called, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MetaMenuUI : MonoBehaviour
{
    public void LoadMapScene()
    {
        SceneManager.LoadScene("Map");
    }
}
