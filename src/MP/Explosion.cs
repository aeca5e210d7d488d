/*
 * A trigger lasts lifeTime seconds. When a collider enters, it takes the collider's parent
 * Rigidbody and, for a car of another team, pushes it away and applies the DamageInfo given
 * through TakeDamageInfo.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MP
{
	/// <summary>
	/// A trigger volume that pushes and damages each car of another team once.
	/// </summary>
	public class Explosion : MonoBehaviour
	{
		public Team team;
		[SerializeField] protected float explosionForce = 1000;
		[SerializeField] private float lifeTime = 1;
		protected DamageInfo dinfo;
		protected HashSet<MPCarController> alreadyLookup = new HashSet<MPCarController>();

		void Start()
		{
			Destroy(gameObject, lifeTime);
		}

		public void TakeDamageInfo(DamageInfo info)
		{
			dinfo = info;
		}

		protected virtual void OnTriggerEnter(Collider other)
		{
			Rigidbody rb = other.GetComponentInParent<Rigidbody>();
			if (!rb)
			{
				return;
			}
			MPCarController carController = rb.GetComponent<MPCarController>();
			if (carController && carController.team != team && !alreadyLookup.Contains(carController))
			{
				// alreadyLookup stops a car that has several colliders under one body from being
				// pushed and damaged once per collider.
				alreadyLookup.Add(carController);
				rb.AddForce((rb.position - transform.position).normalized * explosionForce);
				carController.GetComponent<Health>().TakeDamage(dinfo);
			}
		}
	}
}
