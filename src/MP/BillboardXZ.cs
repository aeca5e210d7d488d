/*
 * Turns toward the main camera each frame while staying upright.
 */
using UnityEngine;
namespace MP {
	public partial class BillboardXZ : MonoBehaviour {
		Vector3 targ;

		private void Update() {
			targ = Camera.main.transform.position;
			targ.y = this.transform.position.y;
			this.transform.LookAt(targ);
		}
	}
}
