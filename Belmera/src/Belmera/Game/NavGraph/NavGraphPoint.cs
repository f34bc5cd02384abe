using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    /// <summary>
    /// A point of the navigation graph; Center is its offset from the object's position.
    /// </summary>
    public class NavGraphPoint : MonoBehaviour
    {
        [SerializeField] private Vector2 _center;

        public Vector2 Center => _center;

        public Vector3 Position => transform.position + new Vector3(_center.x, _center.y);

        /// <summary>
        /// The edges that end at this point.
        /// </summary>
        public List<NavGraphEdge> AffectedEdges { get; } = new List<NavGraphEdge>();
    }
}
