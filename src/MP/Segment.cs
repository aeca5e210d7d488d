/*
 * Two-point segment. Lerp blends matching endpoints, so i = 0.5 gives both midpoints.
 */
using UnityEngine;
namespace MP{
	public partial struct Segment {
		public Vector3 A, B;

		public static Segment Lerp(Segment c, Segment d, float i) {
			return new Segment () {
				A = Vector3.Lerp (c.A, d.A, i),
				B = Vector3.Lerp (c.B, d.B, i)
			};
		}
	}
}
