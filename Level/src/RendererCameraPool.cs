/*
 * Hands out the first camera in list order whose IsFree is true, or null when all are taken. It
 * does not mark the camera as taken itself.
 */
using System.Collections.Generic;
using Belmera.Game.Level;
using UnityEngine;

public class RendererCameraPool : MonoBehaviour
{
    [SerializeField]
    private List<RendererCamera> cameras;

    public RendererCamera GetNextFreeCamera()
    {
        foreach (RendererCamera cam in cameras)
        {
            if (cam.IsFree)
            {
                return cam;
            }
        }
        
        return null;
    }
}
