// Stand-in for Unity's physics: colliders with world bounds, Physics.Raycast against them, a Rigidbody that integrates what is applied to it (no gravity, no contacts), plain wheels, joints and constant forces.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true, m_IsTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center, m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(m_Center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(m_Center + Vector3.Scale(m_Size / 2f, new Vector3(i & 1, i >> 1 & 1, i >> 2 & 1) * 2f - Vector3.one)));
                return b;
            }
        }
    }

    public class Collision
    {
        public Collision(Collider collider, params ContactPoint[] contacts) { this.collider = collider; this.contacts = contacts; }
        public Collider collider { get; private set; }
        public ContactPoint[] contacts { get; private set; }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = ~(1 << 2))
        {
            hitInfo = new RaycastHit { distance = Mathf.Infinity };
            var dir = direction.normalized;
            foreach (var col in Object.FindObjectsOfType<Collider>())
            {
                if (!col.enabled || (layerMask & 1 << col.gameObject.layer) == 0) continue;
                // Only the world axis-aligned bounds are tested, so a rotated BoxCollider is hit
                // on its enclosing box, while Unity tests the oriented shape.
                var b = col.bounds;
                // The base Collider bounds have zero size, so any collider without its own bounds,
                // such as WheelCollider, can never be hit here.
                if (b.size == Vector3.zero || b.Contains(origin)) continue;
                // Slab test: the ray enters the box at the largest of the per-axis entry distances.
                float enter = 0f, exit = Mathf.Infinity;
                int axis = -1;
                float[] os = { origin.x, origin.y, origin.z }, ds = { dir.x, dir.y, dir.z };
                float[] los = { b.min.x, b.min.y, b.min.z }, his = { b.max.x, b.max.y, b.max.z };
                for (int a = 0; a < 3; a++)
                {
                    float o = os[a], d = ds[a], lo = los[a], hi = his[a];
                    if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) { enter = Mathf.Infinity; break; } continue; }
                    float t0 = (lo - o) / d, t1 = (hi - o) / d;
                    if (t0 > t1) { var s = t0; t0 = t1; t1 = s; }
                    if (t0 > enter) { enter = t0; axis = a; }
                    exit = Mathf.Min(exit, t1);
                }
                if (axis < 0 || enter > exit || enter > maxDistance || enter >= hitInfo.distance) continue;
                var normal = new Vector3(axis == 0 ? 1 : 0, axis == 1 ? 1 : 0, axis == 2 ? 1 : 0) * -Mathf.Sign(ds[axis]);
                hitInfo = new RaycastHit { point = origin + dir * enter, normal = normal, distance = enter, collider = col };
            }
            return hitInfo.collider != null;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f, m_Drag, m_AngularDrag = 0.05f;
        [SerializeField] bool m_IsKinematic, m_UseGravity = true;
        [SerializeField] RigidbodyConstraints m_Constraints;
        Vector3? m_MovePosition;
        Quaternion? m_MoveRotation;

        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public Vector3 position { get { return transform.position; } }
        public Quaternion rotation { get { return transform.rotation; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        /// <summary>
        /// The velocity changes at once here, while Unity queues the force and applies it in the
        /// next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }
        /// <summary>
        /// Torque is scaled by mass and by nothing else, where Unity divides by the inertia tensor,
        /// so angular response differs from Unity's.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }
        public void MovePosition(Vector3 position) { m_MovePosition = position; }
        public void MoveRotation(Quaternion rot) { m_MoveRotation = rot; }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            if (m_IsKinematic) return Vector3.zero;
            switch (mode)
            {
                case ForceMode.Force: return f * (Time.fixedDeltaTime / m_Mass);
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / m_Mass;
                default: return f;
            }
        }

        /// <summary>One physics step: drag, then velocities move the body; a MovePosition/MoveRotation asked for places it.</summary>
        internal void Step(float dt)
        {
            // useGravity is never read, so no gravity acts, and of the constraints only FreezeAll
            // has an effect, while Unity applies gravity and freezes each axis separately.
            if (m_IsKinematic || m_Constraints == RigidbodyConstraints.FreezeAll) velocity = angularVelocity = Vector3.zero;
            velocity *= Mathf.Clamp01(1f - m_Drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - m_AngularDrag * dt);
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            if (m_MovePosition.HasValue) transform.position = m_MovePosition.Value;
            if (m_MoveRotation.HasValue) transform.rotation = m_MoveRotation.Value;
            m_MovePosition = null;
            m_MoveRotation = null;
        }
    }

    public struct WheelFrictionCurve
    {
        public float stiffness { get; set; }
    }

    public struct WheelHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    /// <summary>Keeps its settings; no wheel physics, so it never reports ground.</summary>
    public class WheelCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f, m_ForceAppPointDistance;
        [SerializeField] WheelFrictionCurve m_ForwardFriction = new WheelFrictionCurve { stiffness = 1f }, m_SidewaysFriction = new WheelFrictionCurve { stiffness = 1f };

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float forceAppPointDistance { get { return m_ForceAppPointDistance; } set { m_ForceAppPointDistance = value; } }
        public WheelFrictionCurve forwardFriction { get { return m_ForwardFriction; } set { m_ForwardFriction = value; } }
        public WheelFrictionCurve sidewaysFriction { get { return m_SidewaysFriction; } set { m_SidewaysFriction = value; } }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public bool isGrounded { get { return false; } }
        public bool GetGroundHit(out WheelHit hit) { hit = new WheelHit(); return false; }
        public void ConfigureVehicleSubsteps(float speedThreshold, int stepsBelowThreshold, int stepsAboveThreshold) { }
    }

    public class Joint : Component
    {
        /// <summary>
        /// Both break limits start at 0 here instead of Unity's Infinity, and no joint holds bodies
        /// together in this stub.
        /// </summary>
        public float breakForce { get; set; }
        public float breakTorque { get; set; }
        public Rigidbody connectedBody { get; set; }
        public bool enableCollision { get; set; }
    }
    public class FixedJoint : Joint { }

    public class ConstantForce : Behaviour
    {
        public Vector3 force { get; set; }
        public Vector3 relativeForce { get; set; }
    }
}
