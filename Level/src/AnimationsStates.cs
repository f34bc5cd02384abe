/*
 * A serializable pair, editable in the Unity inspector, that links a state name string to an
 * AnimationClip.
 */
using UnityEngine;

[System.Serializable]
public struct AnimationsStates
{
    [SerializeField] public string state;
    [SerializeField] public AnimationClip animationClip;
}
