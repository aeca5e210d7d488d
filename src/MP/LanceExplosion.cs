/*
 * Explosion that, when a collider enters its trigger, finds the rigidbody above it. For an enemy
 * car not yet hit, it starts a short upward push that decays and applies damage once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace MP
{
    public class LanceExplosion : Explosion
    {
        protected override void OnTriggerEnter(Collider other)
        {
            // GetComponentInParent finds the car body even when the collider belongs to a child
            // object.
            Rigidbody rb = other.GetComponentInParent<Rigidbody>();
            if (!rb)
            {
                return;
            }
            MPCarController carController = rb.GetComponent<MPCarController>();
            // alreadyLookup keeps a car with several colliders from being pushed and damaged more
            // than once by this explosion.
            if (carController && carController.team != team && !alreadyLookup.Contains(carController))
            {
                StartCoroutine(ExplodeCarUp(rb));
                alreadyLookup.Add(carController); //Two Damages...
                other.GetComponentInParent<Health>().TakeDamage(dinfo); 
            }
        }
        private IEnumerator ExplodeCarUp(Rigidbody rb)
        {
            float force = 0.4f;
            // The direction is 80% of the way toward up; an outward direction of (1,0,0) gives
            // (0.2,0.8,0).
            Vector3 direction = Vector3.Lerp((rb.transform.position - GetComponent<Collider>().bounds.center).normalized, Vector3.up, 0.8f);
            for (int i = 0; i < 5; ++i)
            {
                // The multiplier goes 0.4, 0.2, 0.1, 0.05, 0.025 across five physics steps, 0.775
                // times explosionForce in total.
                rb.AddForce(direction * explosionForce * force);
                force = force / 2.0f;
                yield return new WaitForFixedUpdate();
            }
            yield break;
        }
    }
}
