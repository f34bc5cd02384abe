/*
 * Clickable hidden collectible saved once per level. Start builds a persistent key from the
 * resource name, the level's NumForHobs and the num enum name joined with no separator, and
 * removes the object if that key is already saved. A click on a running level saves the key,
 * spawns particles, raises the static found handler and destroys the object.
 */
using System;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using Profile;
using Level;

public class HiddenObject : MonoBehaviour
{
    public static Action<Resource> HiddenObjectFoundHandler;

    [SerializeField] private Resource objectResource;
    [SerializeField] private GameObject particles;
    [SerializeField] private HobNum num;
    private string levelNum;

    private string resourceName => objectResource.name;
    private string fullName;
    private int count;

    private void OnMouseDown()
    {
        
        var level = SceneSingleton<Belmera.Game.Level.Level>.Instance;
        
        // Clicks before start, while paused or after stop are ignored.
        if (!level.Started || level.Paused || level.Stopped)
        {
            return;
        }
        ResourceMarket.SavePersistentResource(fullName, 1);
        Instantiate(particles, transform.position, Quaternion.identity);
        HiddenObjectFoundHandler?.Invoke(objectResource);
        Destroy(gameObject);
    }
    private void Start()
    {
        levelNum = (SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as CountryHeroesLevelConfig).NumForHobs;
        fullName = resourceName + levelNum + num.ToString();
        
        // Already collected in an earlier session, so it does not reappear.
        if (ResourceMarket.HavePersistentResource(fullName, 1))
        {
            Destroy(gameObject);
        }
    }

}
