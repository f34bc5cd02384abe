/*
 * A serializable step pairing a localization key with a UnityEvent that can be wired up in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public struct MapTutorialStep
{
    public string localizationKey;
    public UnityEvent unityEvent;
}
