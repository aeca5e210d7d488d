/*
 * Moves the Rigidbody's centre of mass to the centre of a chosen collider's world bounds, or to
 * the bottom of those bounds when useBase is set, keeping the body kinematic from Awake until
 * Start applies the change.
 */
using UnityEngine;

public class SetCenterOfMass : MonoBehaviour {

    [SerializeField]
    Collider centerer;

    [SerializeField]
    bool useBase;

    bool isKine;

    void Awake() {
        Rigidbody rb = GetComponent<Rigidbody>();
        isKine = rb.isKinematic;
        GetComponent<Rigidbody>().isKinematic = true;
    }
    void Start() {
        Rigidbody rb = GetComponent<Rigidbody>();
        Vector3 worldSpotToBeCenter = centerer.bounds.center;
        if (useBase) {
            // With bounds extents (1, 0.5, 2) the point drops by 0.5 to the bottom face.
            worldSpotToBeCenter -= Vector3.Scale( Vector3.up, centerer.bounds.extents);
        }
        // Bounds are in world space, but centerOfMass is local to the body, so the point is
        // converted first.
        rb.centerOfMass = transform.worldToLocalMatrix.MultiplyPoint3x4(worldSpotToBeCenter);
        rb.isKinematic = isKine;
    }
}
