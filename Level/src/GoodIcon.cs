/*
 * Destroys its own game object one second after Start.
 */
using UnityEngine;

public class GoodIcon : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject, 1f);
    }
}
