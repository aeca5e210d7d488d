using UnityEngine.Networking;
using UnityEngine;

namespace MP{
	public partial class MagicCarpetTrampoline : MonoBehaviour {
		public partial struct CarpetPoint
		{
			public Vector3 right {
				// For a direction pointing along +z, this gives -x. The result is zero when the
				// direction is vertical.
				get { return Vector3.Cross(this.center.direction,Vector3.up)	; }
			}
		}
	}
}
