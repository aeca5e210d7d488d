/*
 * Captures a Transform's world position, rotation and forward direction as a value, and writes
 * them back to a Transform.
 */
using UnityEngine;

namespace FENLEVIA.Util
{
	public partial struct PosRo
	{
		public Vector3 pos;
		public Vector3 forward;
		public Quaternion ro;

		public static PosRo From(Transform t)
		{
			return new PosRo{ pos = t.position, forward=t.forward, ro = t.rotation };
		}

		/// Sets the transform
		public void SetTransform(Transform t)
		{
			// Only pos and ro are written back; the transform's forward follows from ro.
			t.position = pos;
			t.rotation = ro;
		}

        public override string ToString()
        {
            return string.Format("Pos: {0} : Ro: {1} : Fwd: {2}", pos.ToString(), ro.ToString(), forward.ToString());
        }

    }
}
