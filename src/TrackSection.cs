/*
 * Treats a section as a plane through position, projecting points onto it or to a height above it.
 */
using UnityEngine;

public partial struct TrackSection {
	public Vector3 normal, forward, position;

	public Vector3 GetRight()
	{
		return Vector3.Cross(normal, forward);
	}

	public Vector3 Project(Vector3 p)
	{
		float d = Vector3.Dot(normal, p - position);
		return p - normal * d;
	}

	public Vector3 ProjectPosAtHeight(Vector3 p, float h)
	{
		return Project(p) + normal * h;
	}

}
