// Replacement for the Klak library's DTween: the critically damped step behind src's DTweenVector3 and DTweenQuaternion, written from their callers.
using Klak.VectorMathExtension;
using UnityEngine;

namespace Klak.Math
{
    // The library's part of the tween structs, which src declares without an access modifier.
    public partial struct DTweenVector3 { }
    public partial struct DTweenQuaternion { }

    public static class DTween
    {
        /// <summary>One frame of a critically damped spring toward target; omega is its speed.</summary>
        public static Vector3 Step(Vector3 current, Vector3 target, ref Vector3 velocity, float omega)
        {
            var dt = Time.deltaTime;
            var n = 1f + omega * dt;
            velocity = (velocity - (current - target) * (omega * omega * dt)) / (n * n);
            return current + velocity * dt;
        }

        /// <summary>The same step on the quaternion's four components, taking the short way round, then normalised.</summary>
        public static Quaternion Step(Quaternion current, Quaternion target, ref Vector4 velocity, float omega)
        {
            var c = current.ToVector4();
            var t = target.ToVector4();
            if (Vector4.Dot(c, t) < 0f) t = t * -1f;
            var dt = Time.deltaTime;
            var n = 1f + omega * dt;
            velocity = (velocity - (c - t) * (omega * omega * dt)) / (n * n);
            return (c + velocity * dt).ToNormalizedQuaternion();
        }
    }
}
