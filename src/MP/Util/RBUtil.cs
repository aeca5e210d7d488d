using FENLEVIA.Util;
using UnityEngine;
using VecExtensions;

namespace MP.Util
{
	public static class RBUtil
	{
		public static void Align(Transform t, Transform to)
		{
			t.position = to.position;
			t.rotation = to.rotation;
		}

		public static void Align(Transform t, PosRo to)
		{
			to.SetTransform(t);
		}

		/// <summary>
		/// Puts the body at the pose, at rest.
		/// </summary>
		public static void Align(Rigidbody rb, Transform to)
		{
			Align(rb.transform, to);
			rb.velocity = rb.angularVelocity = Vector3.zero;
		}

		public static void DestroyAllChildren(Transform parent)
		{
			foreach (var child in parent.GetComponentsInChildren<Transform>(true))
			{
				if (child.parent == parent)
					Object.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Without a distance and mask the ray is cast without limit onto the Ground layer.
		/// </summary>
		public static bool GroundCast(Ray ray, out RaycastHit hit)
		{
			return GroundCast(ray, out hit, Mathf.Infinity, LayerMask.GetMask("Ground"));
		}

		public static bool GroundCast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			return Physics.Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
		}

		/// <summary>
		/// Casts up first: ground over the origin means the origin is under it, so the downward
		/// cast starts 100 units above that ground and lands on its top.
		/// </summary>
		public static bool GroundCastUpThenDown(Ray ray, out RaycastHit hit)
		{
			if (GroundCast(new Ray(ray.origin, -ray.direction), out hit))
			{
				ray.origin = hit.point - ray.direction * 100f;
			}
			return GroundCast(ray, out hit);
		}

		/// <summary>
		/// v without its part along the normal: its projection onto the plane.
		/// </summary>
		public static Vector3 ProjectOnNormal(Vector3 normal, Vector3 v)
		{
			return v.Project(normal.normalized);
		}

		public static void SetCollidersEnabled(Transform root, bool enabled)
		{
			foreach (var col in root.GetComponentsInChildren<Collider>(true))
				col.enabled = enabled;
		}

		public static void ShowHideRenderers(GameObject root, bool show)
		{
			foreach (var rend in root.GetComponentsInChildren<Renderer>(true))
				rend.enabled = show;
		}
	}
}
