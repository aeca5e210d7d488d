// Replacement for Standard Assets' WaypointCircuit and WaypointProgressTracker, written from their callers: a route through the waypoints that loops back to the first.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class WaypointCircuit : MonoBehaviour
    {
        public Transform[] waypoints;
        float[] distances;

        public struct RoutePoint
        {
            public Vector3 position;
            public Vector3 direction;
        }

        /// <summary>The length of the whole loop, the last waypoint back to the first included, measured on first use.</summary>
        public float Length
        {
            get
            {
                if (distances == null)
                {
                    distances = new float[waypoints.Length + 1];
                    for (int i = 1; i <= waypoints.Length; i++)
                        distances[i] = distances[i - 1] + (waypoints[i % waypoints.Length].position - waypoints[i - 1].position).magnitude;
                }
                return distances[waypoints.Length];
            }
        }

        public RoutePoint GetRoutePoint(float dist)
        {
            dist = Mathf.Repeat(dist, Length);
            int i = 1;
            while (i < waypoints.Length && distances[i] < dist) i++;
            var from = waypoints[i - 1].position;
            var dir = (waypoints[i % waypoints.Length].position - from).normalized;
            return new RoutePoint { position = from + dir * (dist - distances[i - 1]), direction = dir };
        }
    }

    /// <summary>Only fetched by the car scripts; tracks nothing.</summary>
    public class WaypointProgressTracker : MonoBehaviour
    {
    }
}
