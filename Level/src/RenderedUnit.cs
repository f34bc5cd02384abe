/*
 * Shows a 3D prefab inside a 2D sprite. On setup it claims a free camera from the scene's
 * RendererCameraPool, instantiates the prefab under it, and feeds that camera's render texture to
 * the sprite's material. If the level object has no Animator of its own, the model's animator is
 * wired into the rotator, state group, level object and runner so they drive it. Setup runs once,
 * either on scene load or earlier through ForceInit.
 */
using System;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using UnityEngine;

public class RenderedUnit : MonoBehaviour, IAnimatorProvider
{
    public static event Action<Animator> RenderUnitCompleteHandler;

    [SerializeField]
    private SpriteRenderer sprite;

    [SerializeField]
    private GameObject prefab;

    [SerializeField]
    private LevelObject levelObject;

    [SerializeField]
    private bool rotate;
    
    [SerializeField]
    private float rotationY;
    
    private bool isInited;
    
    private Animator animator3D;

    public Animator Animator3D
    {
        get => animator3D;
        set => animator3D = value;
    }

    private RendererCamera camera;

    private void Awake()
    {
        // Setup waits for scene load; ForceInit allows earlier setup, and isInited keeps it from
        // running twice.
        SceneLoader.LoadCompleteHandler += SceneLoaded;
    }

    public void ForceInit()
    {
        if (isInited) return;
        SceneLoaded();
    }

    private void SceneLoaded()
    {
        if (isInited) return;
        Debug.LogError("Scene loaded!");

        sprite.color = Color.white;

        // Reading sprite.material gives this renderer its own material instance, so setting the
        // texture affects only this sprite.
        Material material = sprite.material;

        camera = FindObjectOfType<RendererCameraPool>().GetNextFreeCamera();
        
        camera.gameObject.SetActive(true);

        RenderTexture renderTeture = camera.GetTexture();

        material.SetTexture("RenTexture2D", renderTeture);

        // SetObject marks the camera as taken, so the pool will not hand it to another unit.
        GameObject unit3D = camera.SetObject(prefab);

        animator3D = unit3D.GetComponentInChildren<Animator>();

        if (levelObject.GetComponent<Animator>() == null)
            SetComponents(unit3D);

        if (rotate)
            unit3D.transform.rotation = Quaternion.Euler( 0, rotationY, 0);

        // The static event fires before isInited is set and passes the new model's animator.
        RenderUnitCompleteHandler?.Invoke(Animator3D);
        isInited = true;
    }

    private void SetComponents(GameObject unit3D)
    {
        unit3D.GetComponentInChildren<Rotator>().SetRunner(gameObject.GetComponent<RunnerComponent>());
        unit3D.GetComponentInChildren<Rotator>().SetLevelObject(levelObject);
        unit3D.GetComponentInChildren<Stated3DObjectsGroup>()?.SetLevelObject(levelObject);
        levelObject.SetAnimator(animator3D);

        RunnerComponent runner = GetComponent<RunnerComponent>();
        if (runner != null)
        {
            runner.SetAnimator(animator3D);
        }
    }

    void OnDestroy()
    {
        SceneLoader.LoadCompleteHandler -= SceneLoaded;
    }

    /// <summary>
    /// Reads the Animator on the prefab asset, not on the instance created in SceneLoaded;
    /// Animator3D holds the instance's animator.
    /// </summary>
    public Animator GetAnimator()
    {
        return prefab.GetComponentInChildren<Animator>();
    }
}
