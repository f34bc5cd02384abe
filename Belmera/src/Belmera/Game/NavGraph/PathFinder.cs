using System.Collections.Generic;
using System.Linq;

namespace Belmera.Game.NavGraph
{
    /// <summary>
    /// Shortest routes over the open edges of the navigation graph.
    /// </summary>
    public static class PathFinder
    {
        /// <summary>
        /// The points every one of the edges ends at: where one standing on them starts.
        /// </summary>
        public static List<NavGraphPoint> CommonPoints(IEnumerable<NavGraphEdge> edges)
        {
            IEnumerable<NavGraphPoint> points = null;
            foreach (var edge in edges)
            {
                var ends = new[] { edge.PointA, edge.PointB };
                points = points == null ? ends : points.Intersect(ends);
            }
            return points?.ToList() ?? new List<NavGraphPoint>();
        }

        /// <summary>
        /// The shortest path from any of the start points to the nearest goal (start first, goal
        /// last) and its length; null when no goal can be reached. Closed edges and taken waypoints
        /// are skipped.
        /// </summary>
        public static List<NavGraphPoint> FindPath(IEnumerable<NavGraphPoint> from, ICollection<NavGraphPoint> goals, out float distance)
        {
            var distances = new Dictionary<NavGraphPoint, float>();
            var previous = new Dictionary<NavGraphPoint, NavGraphPoint>();
            var open = new List<NavGraphPoint>();
            foreach (var point in from.Where(p => p != null && !distances.ContainsKey(p)))
            {
                distances[point] = 0;
                open.Add(point);
            }
            while (open.Count > 0)
            {
                var point = open.OrderBy(p => distances[p]).First();
                open.Remove(point);
                if (goals.Contains(point))
                {
                    distance = distances[point];
                    var path = new List<NavGraphPoint> { point };
                    while (previous.TryGetValue(path[0], out var before))
                    {
                        path.Insert(0, before);
                    }
                    return path;
                }
                foreach (var edge in point.AffectedEdges.Where(e => !e.Closed))
                {
                    var next = edge.Other(point);
                    var length = distances[point] + edge.Length;
                    if (next is Waypoint { Taken: true } || distances.TryGetValue(next, out var known) && known <= length)
                    {
                        continue;
                    }
                    distances[next] = length;
                    previous[next] = point;
                    if (!open.Contains(next))
                    {
                        open.Add(next);
                    }
                }
            }
            distance = 0;
            return null;
        }
    }
}
