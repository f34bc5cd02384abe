/*
 * Links two graph points as an edge that can be closed. For its whole life it is listed in both
 * points' edge lists: it adds itself on Awake and removes itself on OnDestroy. Length is the
 * straight distance between the points and is recomputed on every read.
 */
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    /// <summary>
    /// A way between two points; a closed one cannot be passed.
    /// </summary>
    public class NavGraphEdge : MonoBehaviour
    {
        [SerializeField] private NavGraphPoint _pointA;
        [SerializeField] private NavGraphPoint _pointB;
        [SerializeField] private bool _closed;

        public NavGraphPoint PointA => _pointA;

        public NavGraphPoint PointB => _pointB;

        public bool Closed
        {
            get => _closed;
            set => _closed = value;
        }

        public float Length => Vector3.Distance(_pointA.Position, _pointB.Position);

        /// <summary>
        /// Any point that is not A gives A, even a point that is not on this edge.
        /// </summary>
        public NavGraphPoint Other(NavGraphPoint point) => point == _pointA ? _pointB : _pointA;

        private void Awake()
        {
            _pointA.AffectedEdges.Add(this);
            _pointB.AffectedEdges.Add(this);
        }

        private void OnDestroy()
        {
            _pointA.AffectedEdges.Remove(this);
            _pointB.AffectedEdges.Remove(this);
        }
    }
}
