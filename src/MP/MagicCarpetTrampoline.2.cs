/*
 * A carpet point joins a center and a target route point with left and right limits and a steering
 * flag. The car's Move copies the center's position and direction.
 */
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using MP.Util;

namespace MP{
	public partial class MagicCarpetTrampoline : MonoBehaviour {
		List<CarpetPoint> points = new List<CarpetPoint>();

		public partial struct CarpetPoint
		{
			public MPOpenEndedWaypointCircuit.RoutePoint center, target;
			public Vector3 leftLimit, rightLimit;
			public bool isSteeringAllowed;

			public Vector3 right {
				get { return Vector3.Cross(this.center.direction,Vector3.up)	; }
			}
		}
	}
}
