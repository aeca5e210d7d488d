/*
 * Two state structs that each hold a Vector3 position or a Quaternion rotation, plus a velocity
 * and omega. Each Step call passes the current value, the target, the velocity by ref and omega to
 * DTween.Step, then keeps the returned value. The velocity persists between calls, and implicit
 * conversions let either struct stand in for its current value.
 */
using UnityEngine;

namespace Klak.Math
{
    partial struct DTweenVector3
    {
        public Vector3 position;
        public Vector3 velocity;
        public float omega;

        public DTweenVector3(Vector3 position, float omega)
        {
            this.position = position;
            // A new instance starts with zero velocity.
            this.velocity = Vector3.zero;
            this.omega = omega;
        }

        /// <summary>
        /// Because this is a struct, Step changes only the variable it is called on, so calling it
        /// on a copy, such as a property's return value, loses the update.
        /// </summary>
        public void Step(Vector3 target)
        {
            position = DTween.Step(position, target, ref velocity, omega);
        }

        public static implicit operator Vector3(DTweenVector3 m)
          => m.position;
    }

    partial struct DTweenQuaternion
    {
        public Quaternion rotation;
        public Vector4 velocity;
        public float omega;

        public DTweenQuaternion(Quaternion rotation, float omega)
        {
            this.rotation = rotation;
            this.velocity = Vector4.zero;
            this.omega = omega;
        }

        public void Step(Quaternion target)
        {
            rotation = DTween.Step(rotation, target, ref velocity, omega);
        }

        public static implicit operator Quaternion(DTweenQuaternion m)
          => m.rotation;
    }
}
