/*
 * On every collision, pushes the fish with a force scaled by jumpForce evaluated at a random point
 * in [0, 1]. The direction depends on whether the collider it hit is on the WaterBounce layer.
 */
using UnityEngine;
using MP;
public class JumpingFish : MonoBehaviour {
	[Header("Finds 'FishLookTarget' if none")]
	[SerializeField] private Transform faceTowards;
	private Rigidbody rb;
	[SerializeField] private MP.Lerper jumpForce;

	void Awake () {
		rb = this.GetComponent<Rigidbody>();
		if (!faceTowards) {
			faceTowards = GameObject.Find("FishLookTarget").transform;
		}
	}

	void OnCollisionEnter (Collision collision) {
		if (collision.collider.gameObject.layer != LayerMask.NameToLayer("WaterBounce")) {
			// Off the water, the push points away from faceTowards, plus an equal upward part.
			rb.AddForce(
				((rb.transform.position - faceTowards.position).normalized
				+ Vector3.up)
				* jumpForce.Eval(Random.Range(0f, 1f))
			);
		} else {
			// On the water, the push is straight up, tilted by up to 15 degrees either way about
			// the horizontal axis across the line to faceTowards.
			var dir =
				Quaternion.AngleAxis(
					Random.Range(-15f, 15f),
					Vector3.Cross(
						faceTowards.position - rb.transform.position,
						Vector3.up
					)
				)
				* Vector3.up; // choose around rotation of Vector3.up
			rb.AddForce(dir * jumpForce.Eval(Random.Range(0f, 1f)));
		}
	}
}
