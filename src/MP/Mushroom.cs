/*
 * A missile that can settle onto ground it reaches slowly enough, as long as the landing comes at
 * least a second after launch. Launch plays the effects, arms the missile, pushes it forward and
 * enables settling after that wait. A slow ground contact turns the missile to face along the
 * contact normals, freezes its body and makes its collider a trigger. A car it hits directly, or a
 * car entering that trigger, is slowed for slowTime seconds. The hit then spawns an explosion, and
 * the mushroom is destroyed a second later.
 */
using System.Collections;
using UnityEngine;

namespace MP
{
	public class Mushroom : Missile
	{
		[SerializeField] private bool dbugSameTeamSlow;
		public float slowTime = 5;

		bool shouldGizmo;
		[SerializeField] float stickToGroundMinVelocity = 5;
		bool canMergeWithGround;

		bool useInvisibility;

		void OnDrawGizmos()
		{
			if (!shouldGizmo)
				return;

			Gizmos.color = Color.red;
			Gizmos.DrawLine(transform.position, transform.position + dbugSuggestedForward * 3);
		}

		protected override IEnumerator Launch()
		{
			shouldGizmo = false;
			hiss.Play();
			trail.Play();
			BeArmed();

			Vector3 forceToAdd = transform.forward * launchForce * lFMultiplier;
			rb.AddForce(forceToAdd);

			yield return new WaitForSeconds(1);
			canMergeWithGround = true;
		}

		void OnCollisionEnter(Collision collision)
		{
			if (canMergeWithGround && collision.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
			{
				// Squared values are compared, so with the default of 5, any speed above 5 units
				// per second skips settling.
				if (rb.velocity.sqrMagnitude > stickToGroundMinVelocity * stickToGroundMinVelocity)
					return;

				//make normal of ground the forward direction and vice verse
				Vector3 summedUpNormals = Vector3.zero;
				foreach (ContactPoint cp in collision.contacts)
				{
					summedUpNormals += cp.normal;
				}

				// The cross product is perpendicular to both the summed normals and the right
				// axis, and it becomes the new forward.
				Vector3 up = Vector3.Cross(summedUpNormals, transform.right);

				transform.rotation = Quaternion.LookRotation(up);

				GetComponentInChildren<Collider>().isTrigger = true;

				rb.constraints = RigidbodyConstraints.FreezeAll;

				if (useInvisibility)
				{
					Renderer[] rends = GetComponentsInChildren<Renderer>();

					foreach (Renderer rend in rends)
					{
						rend.gameObject.layer = SpecificTeam.InvisToOtherLayer(team);
					}
				}
			}
			else
			{
				MPCarController carCol = collision.collider.GetComponentInParent<MPCarController>();

				if (carCol)
				{
					applyShroom(carCol);
				}
			}
		}

		void OnTriggerEnter(Collider other)
		{
			MPCarController carCol = other.GetComponentInParent<MPCarController>();
			if (carCol)
			{
				applyShroom(carCol);
			}
			else if (GetComponentInParent<Mushroom>())
			{
				;// ignore shrooms on each other
			}
		}

		void applyShroom(MPCarController car)
		{
			car.GetSlowed(slowTime);
			MakeExplosion();
			// Disabling the collider stops further hits during the one-second wait before
			// destruction.
			GetComponentInChildren<Collider>().enabled = false;
			StartCoroutine(BlowUp());
		}

		IEnumerator BlowUp()
		{
			yield return new WaitForSeconds(1f);

			Destroy(gameObject);


		}
	}
}
