/*
 * Tracks which Player-tagged rigidbodies are inside this object's trigger. The first to enter is
 * the main occupant, and when it leaves another body still inside takes over, or none. Awake adds
 * a BoxCollider when no collider is found in children.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnPoint : MonoBehaviour {

    Collider coll;
    HashSet<Transform> occupants = new HashSet<Transform>();
    Transform mainOccupant;

    void Awake() {
        coll = GetComponentInChildren<Collider>();
        if (!coll) {
            coll = gameObject.AddComponent<BoxCollider>();
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.attachedRigidbody && other.attachedRigidbody.CompareTag("Player")) {
            if (mainOccupant == null) {
                mainOccupant = other.attachedRigidbody.transform;
            }
            // The set holds each body once, even if several of its colliders enter; the first of
            // them to exit removes it.
            occupants.Add(other.attachedRigidbody.transform);
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.attachedRigidbody && other.attachedRigidbody.CompareTag("Player")) {
            occupants.Remove(other.attachedRigidbody.transform);
            if (mainOccupant && mainOccupant == other.attachedRigidbody.transform) {
                if (occupants.Count > 0) {
                    // Takes whichever element the HashSet enumerates first, which is not
                    // necessarily the next to have arrived.
                    foreach (var t in occupants) {
                        mainOccupant = t;
                        break;
                    }
                }
                else {
                    mainOccupant = null;
                }
            }
        }  
    }

    public Transform GetOccupant() {
        return mainOccupant;
    }
}
