/*
 * Pushes a Rigidbody car from held keys on every physics step: forward force along its facing laid
 * flat on the ground below, sideways and braking accelerations in the horizontal plane, and a
 * gradual turn toward its velocity. Start caches the Rigidbody that FixedUpdate uses.
 */
using UnityEngine;

public class RaceCarMove : MonoBehaviour {

    // Accelerations
    public float fAccel = 15.0f;
    public float lrAccel = 3f;

    // Breaking
    public float turnSpeed = 0.5f;
    public float breakStrength = 0.1f;

    // Key bindings
    public KeyCode kForward = KeyCode.W;
    public KeyCode kLeft = KeyCode.A;
    public KeyCode kRight = KeyCode.D;
    public KeyCode kBreak = KeyCode.C;

    private Rigidbody rb;
    private RaycastHit rayHit;

    private void Start() {
        rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Casts up to 5 units along the car's own down axis. On a miss it returns false with a zero
    /// normal.
    /// </summary>
    private bool GroundNormal(out Vector3 normal) {
        Ray ray = new Ray(transform.position, transform.up * -1);
        if (Physics.Raycast(ray.origin, ray.direction, out rayHit, 5.0f)) {
            normal = rayHit.normal;
            return true;
        } else {
            normal = Vector3.zero;
            return false;
        }
    }

    private Vector3 ProjectedForwardDirFromGroundNormal() {
        Vector3 forward = transform.forward;
        Vector3 groundNormal;
        if (GroundNormal(out groundNormal)) {
            // Removing the part along the normal keeps forward on the surface plane. For example,
            // forward (0,0.6,0.8) on flat ground gives (0,0,0.8). The result is not renormalized,
            // so a steeper pitch gives less thrust.
            Vector3 proj = Vector3.Dot(forward, groundNormal) * groundNormal;
            return forward - proj;
        }
        else {
            return forward;
        }
    }

    private void FixedUpdate() {

        // Accelerate Forward
        if (Input.GetKey(kForward)) {
            Vector3 forwardDir = ProjectedForwardDirFromGroundNormal();
            Vector3 accel = forwardDir * fAccel;
            // This uses the default force mode, so mass scales the push, unlike the side and brake
            // accelerations.
            rb.AddForce(accel);
        }

        // Accelerate Right
        if (Input.GetKey(kRight)) {
            Vector3 accel = transform.right;
            // Zeroing y before normalizing keeps the full lrAccel even when the car is rolled.
            accel.y = 0.0f;
            accel = accel.normalized;
            accel *= lrAccel;
            rb.AddForce(accel, ForceMode.Acceleration);
        }

        // Accelerate Left
        if (Input.GetKey(kLeft)) {
            Vector3 accel = transform.right;
            accel.y = 0.0f;
            accel = accel.normalized;
            accel *= -1 * lrAccel;
            rb.AddForce(accel, ForceMode.Acceleration);
        }

        // Accelerate Break
        if (Input.GetKey(kBreak)) {
            // The brake opposes velocity in proportion to it. For example, (10,0,0) × 0.1 gives −1
            // on x.
            Vector3 accel = (rb.velocity * breakStrength) * -1;
            accel.y = 0.0f;
            rb.AddForce(accel, ForceMode.Acceleration);
        }

        // Turn Z dir to face the movement dir
        if (Mathf.Abs(rb.velocity.x) + Mathf.Abs(rb.velocity.z) > 1) {
            Quaternion start = transform.rotation;
            Quaternion end = Quaternion.LookRotation(rb.velocity, Vector3.up);
            // Each step turns turnSpeed × deltaTime of the remaining angle, for example 0.5 × 0.02
            // = 1%.
            rb.MoveRotation(Quaternion.Slerp(start, end, turnSpeed * Time.deltaTime));
        }
    }

}
