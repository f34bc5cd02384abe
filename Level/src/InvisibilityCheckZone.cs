/*
 * Treats each active child transform as an entry point. CheckZone passes a target that is within
 * radiusZoneEntry of any point, and passes every target when there are no children.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InvisibilityCheckZone : MonoBehaviour
{
    [SerializeField]
    private float radiusZoneEntry;
    [SerializeField] 
    private Color colorDisk;

    private List<Transform> _listPointEntry = new List<Transform>();
    
    private void Start()
    {
        // GetComponentsInChildren includes this object's own transform, listed first.
        _listPointEntry = GetComponentsInChildren<Transform>().ToList();
        if (_listPointEntry.Count < 2)
        {
            // No children: the list is emptied so CheckZone accepts every target.
            _listPointEntry.Clear();
            return;
        }
        _listPointEntry.RemoveAt(0);
    }

    public bool CheckZone(Transform target)
    {
        if (_listPointEntry.Count == 0)
        {
            return true;
        }
        
        for (int i = 0; i < _listPointEntry.Count; i++)
        {
            // Inclusive: with radius 2, a target exactly 2 units away passes.
            if (Vector3.Distance(_listPointEntry[i].position, target.position) <= radiusZoneEntry)
            {
                return true;
            }
        }
        
        return false;
    }
}
