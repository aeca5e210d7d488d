// Stand-in for UnityEngine.Matrix4x4: real math (column vectors, m<row><column>), written from the game's callers.
using N = System.Numerics.Matrix4x4;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;


        public static Matrix4x4 TRS(Vector3 pos, Quaternion rot, Vector3 scale)
        {
            Vector3 r = rot * new Vector3(scale.x, 0f, 0f), u = rot * new Vector3(0f, scale.y, 0f), f = rot * new Vector3(0f, 0f, scale.z);
            return new Matrix4x4
            {
                m00 = r.x, m01 = u.x, m02 = f.x, m03 = pos.x,
                m10 = r.y, m11 = u.y, m12 = f.y, m13 = pos.y,
                m20 = r.z, m21 = u.z, m22 = f.z, m23 = pos.z,
                m33 = 1f
            };
        }

        // Same index layout both ways; inverse and product do not depend on the row/column-vector convention.
        N ToN() => new N(m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
        static Matrix4x4 FromN(N n) => new Matrix4x4
        {
            m00 = n.M11, m01 = n.M12, m02 = n.M13, m03 = n.M14, m10 = n.M21, m11 = n.M22, m12 = n.M23, m13 = n.M24,
            m20 = n.M31, m21 = n.M32, m22 = n.M33, m23 = n.M34, m30 = n.M41, m31 = n.M42, m32 = n.M43, m33 = n.M44
        };

        public Matrix4x4 inverse => N.Invert(ToN(), out N inv) ? FromN(inv) : default;

        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
            m00 * p.x + m01 * p.y + m02 * p.z + m03,
            m10 * p.x + m11 * p.y + m12 * p.z + m13,
            m20 * p.x + m21 * p.y + m22 * p.z + m23);

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => FromN(a.ToN() * b.ToN());

        public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new Vector4(
            m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
            m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
            m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
            m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
    }
}
