/*
 * Orders points and scene objects by straight-line distance from a fixed origin, nearer first when
 * used to sort. Every object overload reduces to its transform's position and then to the Vector3
 * comparison.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ValreVo.BuffaloJump
{
    public class DistanceComparer : IComparer<Vector3>,
                                    IComparer<Transform>,
                                    IComparer<GameObject>,
                                    IComparer<Component>,
                                    IComparer<MonoBehaviour>
    {
        /// <summary>
        /// Fixed at construction, so sorting from another point needs a new comparer.
        /// </summary>
        private Vector3 origin;

        public DistanceComparer(Vector3 origin)
        {
            this.origin = origin;
        }

        /// <summary>
        /// With the origin at zero, (1,0,0) against (0,3,0) gives distances 1 and 3, so the result
        /// is -1; equal distances give 0.
        /// </summary>
        public int Compare(Vector3 x, Vector3 y)
        {
            float xDist = Vector3.Distance(x, origin);
            float yDist = Vector3.Distance(y, origin);

            return GetComparison(xDist, yDist);
        }

        public int Compare(Transform x, Transform y)
        {
            return Compare(x.position, y.position);
        }

        public int Compare(GameObject x, GameObject y)
        {
            return Compare(x.transform, y.transform);
        }

        public int Compare(Component x, Component y)
        {
            return Compare(x.transform, y.transform);
        }

        public int Compare(MonoBehaviour x, MonoBehaviour y)
        {
            return Compare(x.transform, y.transform);
        }

        private int GetComparison(float xDistance, float yDistance)
        {
            if (xDistance > yDistance)
            {
                return 1;
            }
            else if (xDistance < yDistance)
            {
                return -1;
            }

            return 0;
        }
    }
}
