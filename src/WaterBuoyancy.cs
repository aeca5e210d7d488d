/*
 * Trigger volume for cars. Entering and leaving sets isInWater on the car found in the collider's
 * parents. On each physics step a car stays inside, a falling car's velocity is damped, and an
 * upward force of waterForce is added whether it is falling or not.
 */
using UnityEngine;
using MP;
public class WaterBuoyancy : MonoBehaviour {

    [SerializeField]
    private float waterForce = 500;

    void OnTriggerEnter(Collider other)
    {
        MPCarController d;
        // The assignment inside the condition relies on Unity's bool test, so colliders without a
        // car parent are ignored.
        if (d = other.GetComponentInParent<MPCarController>())
        {
            d.isInWater = true;

        }
    }
    void OnTriggerExit(Collider other)
    {
        MPCarController d;
        if (d = other.GetComponentInParent<MPCarController>())
        {
            d.isInWater = false;

        }
    }
    void OnTriggerStay(Collider other)
    {
        MPCarController d;
        if (d = other.GetComponentInParent<MPCarController>())
        {
            Rigidbody rb = d.GetComponent<Rigidbody>();
            var vv = rb.velocity;
            if (vv.y < 0)
            {
                // Damping applies only while falling: velocity (4, -10, 2) becomes (2, -0.5, 1).
                vv.y = vv.y * .05f;
                vv.x = vv.x * .5f;
                vv.z = vv.z * .5f;
            }

            rb.velocity = vv;

            
            // This uses the default Force mode, so heavier cars rise more slowly under the same
            // 500.
            rb.AddForce(Vector3.up * waterForce);

        }
    }
}
