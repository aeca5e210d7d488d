/*
 * A component whose only member fills two parallel ten-point lines, 10 units apart sideways, that
 * zigzag 0.8 up and down together.
 */
using UnityEngine;

namespace MP.Util
{
	public class MPProceduralMesh : MonoBehaviour
	{
		private static void TestLines(out Vector3[] lineA, out Vector3[] lineB)
		{
			int count = 10;
			lineA = new Vector3[count];
			lineB = new Vector3[count];

			Vector3 forward = Vector3.forward;
			Vector3 right = Vector3.right;
			float halfWidth = 5;
			float length = 15;
			float zigZag = 0.8f;

			for (int i = 0; i < count; i++)
			{
				// Progress reaches only 9/10, so the last points sit at 13.5 along forward, not
				// 15.
				float progress = (float)i / count;
				Vector3 upOffset = Vector3.up * (i % 2 == 0 ? zigZag : -zigZag);

				lineA[i] = forward * progress * length + right * halfWidth + upOffset;
				lineB[i] = forward * progress * length + right * -halfWidth + upOffset;
			}
		}
	}
}
