/*
 * Sets the main camera's orthographic size once at Start from the screen aspect. Above 1.5, such
 * as 1920x1080 at 1.78, it uses the 16:9 size; below 1.5 it uses the 4:3 size; exactly 1.5 leaves
 * the size unchanged.
 */
using UnityEngine;

public class ResizeCamera : MonoBehaviour
{
    [Header("4:3")]
    [SerializeField] private float sizeForAspect43;

    [Header("16:9")]
    [SerializeField] private float sizeForAspect169;

    void Start()
    {
        float curAspect = (float) Screen.width / (float) Screen.height;

        if (curAspect > 1.5f)
        {
            Camera.main.orthographicSize = sizeForAspect169;
        }
        else if (curAspect < 1.5f)
        {
            Camera.main.orthographicSize = sizeForAspect43;
        }
    }
}
