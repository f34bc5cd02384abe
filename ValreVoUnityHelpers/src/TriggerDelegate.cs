/*
 * The trigger counterpart of CollisionDelegate: enter and exit messages on a trigger pass the mode
 * and ShouldProceed filters, then raise a UnityEvent with the other collider and true for enter or
 * false for exit.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

namespace ValreVo.UnityHelpers
{
    public class TriggerDelegate : CollisionDelegateBase
    {
        [Serializable]
        public class CollisionEvent : UnityEvent<Collider, bool> { }

        [SerializeField][Space] private CollisionEvent onTriggered;

        public CollisionEvent OnTriggered => onTriggered;

        /// <summary>
        /// Unity sends trigger messages only when at least one of the two colliders is a trigger.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (mode == DelegateFireMode.OnEnterAndExit || mode == DelegateFireMode.OnEnter)
            {
                if (ShouldProceed(other))
                {
                    onTriggered?.Invoke(other, true);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (mode == DelegateFireMode.OnEnterAndExit || mode == DelegateFireMode.OnExit)
            {
                if (ShouldProceed(other))
                {
                    onTriggered?.Invoke(other, false);
                }
            }
        }
    }
}
