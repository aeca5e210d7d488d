/*
 * Yields integer grid points spanned by a vector, with x outermost and z innermost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



namespace VecExtensions {
	public static partial class VecExtensions {

        public static IEnumerable<Vector3> Iter(this Vector3 v)
        {
            var s = Sign(v);
            // Each axis counts from 0 toward its component in integer steps of s, stopping before
            // its magnitude; any zero component yields nothing.
            for (var x=0; Mathf.Abs(x) < Mathf.Abs(v.x); x += (int)s.x) {
                for (var y=0; Mathf.Abs(y) < Mathf.Abs(v.y); y += (int)s.y) {
                    for (var z=0; Mathf.Abs(z) < Mathf.Abs(v.z); z += (int)s.z) {
                        var vv = new Vector3( (int)x, (int)y, (int)z );
                        yield return vv ;
                    }
                }
            }
        }

        public static IEnumerable<Vector3> AbsIter(this Vector3 vv)
        {
            var v = (Vector3)vv;
			v = Abs(v);
			// Each axis runs from the truncated negated component up to below the component, so 2
			// gives -2, -1, 0, 1.
			for (var x = (int)-v.x; x < v.x; ++x) {
				for (var y = (int)-v.y; y < v.y; ++y) {
					for (var z = (int)-v.z; z < v.z; ++z) {
						var vvv = new Vector3((int)x, (int)y, (int)z);
						yield return vvv;
					}
				}
			}
		}
    }
}
