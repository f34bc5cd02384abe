/*
 * Forwards 3D collision enter and exit messages that pass the base class's mode, layer and tag
 * filters to a serialized UnityEvent, with true for enter and false for exit.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

namespace ValreVo.UnityHelpers
{
    public class CollisionDelegate : CollisionDelegateBase
    {
        /// <summary>
        /// A concrete serializable subclass lets Unity serialize the generic event and show it in
        /// the inspector.
        /// </summary>
        [Serializable]
        public class CollisionEvent : UnityEvent<Collision, bool> { }

        [SerializeField][Space] private CollisionEvent onCollision = new CollisionEvent();

        public CollisionEvent OnCollision => onCollision;

        private void OnCollisionEnter(Collision collision)
        {
            if (mode == DelegateFireMode.OnEnterAndExit || mode == DelegateFireMode.OnEnter)
            {
                if (ShouldProceed(collision.collider))
                {
                    onCollision?.Invoke(collision, true);
                }
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            if (mode == DelegateFireMode.OnEnterAndExit || mode == DelegateFireMode.OnExit)
            {
                if (ShouldProceed(collision.collider))
                {
                    onCollision?.Invoke(collision, false);
                }
            }
        }
    }
}
