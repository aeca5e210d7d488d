/*
 * Builds a ribbon mesh between two polylines and replaces whatever the mesh held. Points are added
 * in pairs, A then B. Line A points get u = 1 and line B points get u = 0. Each point's v is its
 * distance along its own line divided by that line's full length. Each vertex from the third on
 * closes one triangle with the two before it, and normals are recomputed before upload.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MP.Util
{
	public class MPGenMesh
	{
		public static void FromLines(Vector3[] lineA, Vector3[] lineB, ref Mesh mesh)
		{
			mesh.Clear();

			List<Vector3> vertices = new List<Vector3>(lineA.Length * 2);
			List<int> triangles = new List<int>(lineA.Length * 2 / 4 * 6);
			List<Vector2> uvs = new List<Vector2>(lineA.Length * 2);

			float lengthA = 0;
			float lengthB = 0;
			float[] distancesA = new float[lineA.Length];
			float[] distancesB = new float[lineB.Length];

			// Only lineA's length bounds the loop, so lineB must have at least as many points.
			for (int i = 1; i < lineA.Length; i++)
			{
				lengthA += (lineA[i - 1] - lineA[i]).magnitude;
				lengthB += (lineB[i - 1] - lineB[i]).magnitude;
				distancesA[i] = lengthA;
				distancesB[i] = lengthB;
			}

			vertices.Add(lineA[0]);
			vertices.Add(lineB[0]);
			uvs.Add(new Vector2(1, 0));
			uvs.Add(new Vector2(0, 0));

			for (int i = 1; i < lineA.Length; i++)
			{
				vertices.Add(lineA[i]);
				vertices.Add(lineB[i]);
				uvs.Add(new Vector2(1, distancesA[i] / lengthA));
				uvs.Add(new Vector2(0, distancesB[i] / lengthB));
			}

			//the winding alternates so every triangle of the strip faces the same way
			for (int v = 2; v < vertices.Count; v++)
			{
				// With 10 points per line there are 20 vertices and 18 triangles.
				if (v % 2 == 0)
				{
					triangles.Add(v - 2);
					triangles.Add(v - 1);
					triangles.Add(v);
				}
				else
				{
					triangles.Add(v - 2);
					triangles.Add(v);
					triangles.Add(v - 1);
				}
			}

			mesh.vertices = vertices.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.RecalculateNormals();
			mesh.UploadMeshData(false);
		}
	}
}
