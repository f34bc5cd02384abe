/*
 * Chooses which callbacks the delegates forward; Never matches neither check, so nothing fires.
 */
using UnityEngine;

namespace ValreVo.UnityHelpers
{
    [System.Serializable]
    public enum DelegateFireMode
    {
        OnEnterAndExit,
        OnEnter,
        OnExit,
        Never
    }
}
