/*
 * In Awake, calls SetActive(true) on its own game object.
 */
using UnityEngine;

public class CollectorObject : MonoBehaviour
{
    void Awake()
    {
        this.gameObject.SetActive(true);
    }
}
