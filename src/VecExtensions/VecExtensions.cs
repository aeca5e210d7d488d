using UnityEngine;

namespace VecExtensions
{
    public static partial class VecExtensions
    {

        /**
         * Return this vector with the Y component set to zero
         */
        public static Vector3 ZeroOutY(this Vector3 v)
        {
            return new Vector3(v.x, 0, v.z);
        }

        public static Vector3 OnlyY(this Vector3 v)
        {
            // Vector3.Scale by up keeps only y, so (3,5,7) gives (0,5,0).
            return Vector3.Scale(v, Vector3.up);
        }

        /**
         * Return this vector projected onto this plane defined by the normal given
         */
        public static Vector3 Project(this Vector3 v, Vector3 normal)
        {
            Vector3 projOnN = Vector3.Dot(v, normal) * normal;
            // The normal must be unit length. Otherwise the projection over- or under-subtracts by
            // its squared length.
            return v - projOnN;
        }
        public static bool AllLessThan(this Vector3 v, Vector3 j)
        {
            return (v.x < j.x) && (v.y < j.y) && (v.z < j.z);
        }
        public static bool AllLessThan(this Vector3Int v, Vector3Int j)
        {
            return v.x < j.x && v.y < j.y && v.z < j.z;
        }

        public static Vector3 Abs(this Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }

        /// <summary>
        /// This is the product of the components, so it is negative when an odd number of them are
        /// negative. Use Abs first for a size.
        /// </summary>
        public static float Area(this Vector3 v)
        {
            return v.x * v.y * v.z;
        }
        public static int Area(this Vector3Int v)
        {
            return v.x * v.y * v.z;
        }

        public static Vector3Int RoundToInt(this Vector3 v)
        {
            return new Vector3Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
        }
        public static Vector3Int FloorToInt(this Vector3 v)
        {
            return new Vector3Int(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y), Mathf.FloorToInt(v.z));
        }



        /// <summary>
        /// Wraps t into [0, l) but measures negatives back from l, so t = -1, l = 4 gives 3 and
        /// t = -4 gives 0. Returns -1 when l is zero or negative.
        /// </summary>
        public static float RepeatWrapNeg(float t, float l)
        {
            if (l <= 0) { return -1; }

            if (t < 0)
            {
                float z = Mathf.Repeat(-1f * t, l);
                return z == 0 ? 0 : l - z;
            }
            return Mathf.Repeat(t, l);
        }

        public static Vector3 RepeatWrapNeg(this Vector3 c, Vector3 box)
        {
            return new Vector3
                (
                    RepeatWrapNeg(c.x,box.x),
                    RepeatWrapNeg(c.y,box.y),
                    RepeatWrapNeg(c.z,box.z)
                );
        }

        /// <summary>
        /// Mathf.Repeat of a negative already wraps into [0, l), so -1 in a box of 4 gives 3. A
        /// zero box size gives NaN or 0 depending on the input.
        /// </summary>
        public static Vector3 Repeat(this Vector3 c, Vector3 box)
        {
            return new Vector3
                (
                    Mathf.Repeat(c.x, box.x),
                    Mathf.Repeat(c.y, box.y),
                    Mathf.Repeat(c.z, box.z)
                );
        }

        public static Vector3 Random01()
        {
            return new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        }

        public static Vector3 Floor(this Vector3 c)
        {
            return new Vector3
                (
                    Mathf.Floor(c.x),
                    Mathf.Floor(c.y),
                    Mathf.Floor(c.z)
                );
        }

        public static Vector3 VFrom(float f)
        {
            return new Vector3(f, f, f);
        }
        public static Vector3Int VIFrom(float f)
        {
            // The casts truncate towards zero, so 2.9 gives 2 and -2.9 gives -2.
            return new Vector3Int((int)f, (int)f, (int)f);
        }
        public static Vector3Int VIFrom(int i)
        {
            return new Vector3Int(i, i, i);
        }

        public static Vector3Int Mod(this Vector3Int v, Vector3Int m)
        {
            // C# % keeps the sign of the dividend, so (-3) % 4 is -3, not 1. A zero in m throws
            // DivideByZeroException.
            return new Vector3Int(v.x % m.x, v.y % m.y, v.z % m.z);
        }
        public static Vector3 Sign(this Vector3 v)
        {
            return new Vector3(Mathf.Sign(v.x), Mathf.Sign(v.y), Mathf.Sign(v.z));
        }
        public static Vector3Int Sign(this Vector3Int v)
        {
            // The y axis uses System.Math.Sign so a zero stays 0, while Mathf.Sign returns 1 for
            // zero. On x and z a zero therefore becomes 1.
            return new Vector3Int((int)Mathf.Sign(v.x), System.Math.Sign(v.y), (int)Mathf.Sign(v.z));
        }


        /// <returns> 
        /// All Vector3Ints from (0,0,0) inclusive to v exclusive,
        /// stepping towards v on each axis, z fastest, then y, then x.
        /// An axis on which v is 0 yields nothing.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<Vector3Int> iterateBox(this Vector3Int v)
        {
            // The step on each axis is the sign of that axis, so negative extents count down
            // towards v. A step of 0 would never reach a nonzero bound, but an axis of 0 already
            // ends its loop before the first step.
            var vv = VecExtensions.Sign(v);
            for (int x = 0; x != v.x; x += vv.x)
            {
                for (int y = 0; y != v.y; y += vv.y)
                {
                    for (int z = 0; z != v.z; z += vv.z)
                    {
                        yield return new Vector3Int(x, y, z);
                    }
                }
            }
        }

        /// <see cref="iterateBox"/>
        /// <returns> Same as iterateBox but as Vector3, instead of Vector3Int </returns>
        public static System.Collections.Generic.IEnumerable<Vector3> iterateBoxV(this Vector3Int v)
        {
            foreach (var iv in v.iterateBox())
            {
                {
                    yield return iv;
                }
            }
        }
        /// <returns> 
        /// All integer points as Vector3 in the space surrounding
        ///    (0,0,0) by v,
        /// from -|v| inclusive to |v| exclusive on each axis.
        /// </returns>
        public static System.Collections.Generic.IEnumerable<Vector3> iterateCenteredBoxV(this Vector3Int vv)
        {
            Vector3 half = vv;
            half = half.Abs();
            

            // The bounds cast -|v| to int but compare against the float |v|, so for v = (2,1,0) x
            // runs -2..1, y runs -1..0, and z yields nothing.
            for (int x = (int)-half.x ; x < half.x; x ++)
            {
                for (int y = (int)-half.y; y < half.y; y ++)
                {
                    for (int z = (int)-half.z; z < half.z; z ++)
                    {
                        yield return new Vector3(x, y, z);
                    }
                }
            }
        }
    }
    

}
