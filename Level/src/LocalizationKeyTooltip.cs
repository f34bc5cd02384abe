/*
 * Stores a localization key set in the inspector and exposes it read-only.
 */
using UnityEngine;


public class LocalizationKeyTooltip : MonoBehaviour
{
    [SerializeField] string key;
    
    public string Key => key;
}
