using UnityEngine;

namespace MP.Util
{
	/// <summary>
	/// A route through its waypoints that does not loop back. Past the last waypoint it goes on
	/// straight along its last direction.
	/// </summary>
	public class MPOpenEndedWaypointCircuit : MonoBehaviour
	{
		public Transform[] waypoints;
		public float[] distances;
		public float Length { get; private set; }

		public struct RoutePoint
		{
			public Vector3 position;
			public Vector3 direction;
		}

		void CachePositionsAndDistances()
		{
			distances = new float[waypoints.Length];
			for (int i = 1; i < waypoints.Length; i++)
			{
				distances[i] = distances[i - 1] + (waypoints[i].position - waypoints[i - 1].position).magnitude;
			}
			Length = distances[distances.Length - 1];
		}

		public Vector3 GetRoutePosition(float dist)
		{
			return GetRoutePoint(dist).position;
		}

		public RoutePoint GetRoutePoint(float dist)
		{
			if (distances == null || distances.Length != waypoints.Length)
				CachePositionsAndDistances();
			int i = 1;
			while (i < waypoints.Length - 1 && distances[i] < dist)
				i++;
			var from = waypoints[i - 1].position;
			var dir = (waypoints[i].position - from).normalized;
			return new RoutePoint { position = from + dir * (dist - distances[i - 1]), direction = dir };
		}
	}
}
