/*
 * Shows or hides a set of target objects by whether a state name is in its states list; the
 * Stated3DObjectsGroup on the same GameObject drives it.
 */
using System.Collections.Generic;
using ValreVo.UnityHelpers;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(Stated3DObjectsGroup))]
public class Stated3DObject : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _targetObjects;

    [FormerlySerializedAs("states")] [SerializeField, HideInInspector]
    internal string[] states;
    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void CheckState(string stateName)
    {
        // All targets share one flag: with states A and B, passing B activates every target and
        // passing C deactivates them all.
        var activeState = states.Contains(stateName);
        foreach (var targetObject in _targetObjects)
        {
            targetObject.SetActive(activeState);
        }
    }

    [FormerlySerializedAs("mask")] [SerializeField, HideInInspector]
    internal int mask = 1;
}
