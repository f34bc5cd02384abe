/*
 * Wraps one pooled offscreen camera. It exposes the render texture its camera targets and hosts a
 * single instantiated model, after which it reports itself as not free.
 */
using UnityEngine;

public class RendererCamera : MonoBehaviour
{
    public bool IsFree
    {
        get => isFree;
        // Only SetObject changes this, and only to false; nothing in this class frees the camera
        // again.
        private set => isFree = value;
    }

    bool isFree = true;
    
    new private Camera camera;
    
    private RenderTexture renderTexture;

    void Awake()
    {
        camera = GetComponentInChildren<Camera>();
        renderTexture = camera.targetTexture;
    }

    public RenderTexture GetTexture()
    {
        if (renderTexture == null)
        {
            Debug.LogError("RenderTexture is null");
        }
        return renderTexture;
    }

    public GameObject SetObject(GameObject prefab)
    {
        GameObject instance = Instantiate(prefab, transform.position, Quaternion.identity);
        instance.transform.SetParent(transform);
        IsFree = false;
        return instance;
    }
}
