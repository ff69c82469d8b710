/*
 * Merges several meshes, each with its own sub-mesh index and transform, into one new mesh.
 * Combine first counts vertices and indices to size the output arrays. It then fills positions,
 * normals, tangents and both uv sets in separate passes, each restarting a shared offset. Finally
 * it copies triangle indices, shifted by that offset. Strips are kept only when every non-null
 * mesh yields a non-empty strip; otherwise plain triangle lists are built. Null meshes are skipped
 * in every pass.
 */
using UnityEngine;

public partial class MeshCombineUtility 
{
	public struct MeshInstance 
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)  
	{

		// Find the input vertex size required
		var vertexCount = 0;
		var triangleCountArray = 0;
		var triangleCountStrip = 0;

		foreach (MeshInstance combine in combines) 
		{
			if (combine.mesh) 
			{
				vertexCount += combine.mesh.vertexCount;

				if (generateStrips) 
				{
					var strip = combine.mesh.GetTriangleStrip(combine.subMeshIndex);
					if (strip.Length != 0) 
					{
						// Joining strips needs degenerate bridge indices. After an odd count,
						// three are added; after an even count, two. Either way the next strip
						// starts at an even position, which keeps its winding. For example, a
						// first strip of 5 indices reserves 5+3=8 slots before the second strip
						// begins.
						if (triangleCountStrip != 0) 
						{
							if (triangleCountStrip % 2 == 1)
								triangleCountStrip += 3;
							else
								triangleCountStrip += 2;
						}
						triangleCountStrip += strip.Length;
					}
					else 
					{
						// A single empty strip switches the whole result to triangle lists, and
						// the strip counts gathered so far are no longer used.
						generateStrips = false;
					}
				}
			}
		}

		if (!generateStrips) 
		{
			foreach (MeshInstance combine in combines) 
			{
				if (combine.mesh) 
				{
					triangleCountArray += combine.mesh.GetTriangles(combine.subMeshIndex).Length;
				}
			}
		}

		// Create all needed arrays
		Vector3[] vertices = new Vector3[vertexCount];
		Vector3[] normals = new Vector3[vertexCount];
		Vector4[] tangents = new Vector4[vertexCount];
		Vector2[] uv = new Vector2[vertexCount];
		Vector2[] uv1 = new Vector2[vertexCount];

		int[] triangles = new int[triangleCountArray];
		int[] stripData = new int[triangleCountStrip];

		// Fill vertice array
		int offset = 0;
		foreach (MeshInstance combine in combines) {
			if (combine.mesh)
				Copy(combine.mesh.vertexCount, combine.mesh.vertices, vertices, ref offset, combine.transform);
		}

		// Fill normals array
		offset = 0;
		foreach (MeshInstance combine in combines) {
			if (combine.mesh) {
				// Normals use the inverse transpose of the transform so they stay perpendicular to
				// surfaces under non-uniform scale.
				var inverse = combine.transform.inverse;
				var tposeInverse = inverse.transpose;
				CopyNormal(combine.mesh.vertexCount, combine.mesh.normals, normals, ref offset, tposeInverse);
				
			}
		}
		
		// Fill tangents array
		offset = 0;
		foreach (MeshInstance combine in combines) {
			if (combine.mesh) {
				var inverse = combine.transform.inverse;
				var tposeInverse = inverse.transpose;
				CopyTangents(combine.mesh.vertexCount, combine.mesh.tangents, tangents, ref offset, tposeInverse);
				
			}
		}

		// Fill uv arrays
		offset = 0;
		foreach (MeshInstance combine in combines) 
		{
			if (combine.mesh) 
			{
				Copy(combine.mesh.vertexCount, combine.mesh.uv, uv, ref offset);
			}
		}

		offset = 0;
		foreach (MeshInstance combine in combines) 
		{
			if (combine.mesh) 
			{
				Copy(combine.mesh.vertexCount, combine.mesh.uv1, uv1, ref offset);
			}
		}

		// Build meshes
		int tcountArray = 0;
		int tcountStrip = 0;

		offset = 0;
		foreach (MeshInstance combine in combines) 
		{
			if (combine.mesh) 
			{
				if (generateStrips) 
				{
					var strip = combine.mesh.GetTriangleStrip(combine.subMeshIndex);
					// This bridges from the previous strip by repeating its last index, then
					// adding this strip's first index. That index is added twice when the count so
					// far is odd, matching the sizes reserved in the counting pass.
					if (tcountStrip != 0) 
					{
						if (tcountStrip % 2 == 1) 
						{
							// Repeat previous vertex (id==0)
							stripData[tcountStrip + 0] = stripData[tcountStrip - 1];

							// Add one additional vertex (id==1)
							stripData[tcountStrip + 1] = strip[0] + offset;
							
							// Repeat next vertex (id==1)
							stripData[tcountStrip + 2] = strip[0] + offset;
							
							tcountStrip += 3;
						}
						else 
						{
							// Repeat previous vertex (id==0)
							stripData[tcountStrip + 0] = stripData[tcountStrip - 1];
							
							// Add one additional vertex (id==1)
							stripData[tcountStrip + 1] = strip[0] + offset;
							
							tcountStrip += 2;
						}
					}
					
					for (int i = 0; i < strip.Length; i++)
						stripData[i + tcountStrip] = strip[i] + offset;
					
					tcountStrip += strip.Length;
				}
				else 
				{
					var tris = combine.mesh.GetTriangles(combine.subMeshIndex);
					// Indices are shifted by offset, which counts the vertices of earlier meshes,
					// because all vertices now share one array.
					for (int i = 0; i < tris.Length; i++)
						triangles[i + tcountArray] = (tris[i] + offset);

					tcountArray += tris.Length;
				}

				// Offset advances only for non-null meshes, in the same order as the vertex
				// passes, so the indices line up with the copied vertices.
				offset += combine.mesh.vertexCount;
			}   
		}

		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh.uv1 = uv1;
		mesh.tangents = tangents;

		if (generateStrips)
			mesh.SetTriangleStrip(stripData, 0);
		else
			mesh.triangles = triangles;

		return mesh;
	}

	/// <summary>
	/// Positions get the full transform, including translation. Offset advances by vertexcount even
	/// if src is shorter.
	/// </summary>
	static void Copy(int vertexcount, Vector3[] src, Vector3[] dst, ref int offset, Matrix4x4 transform) 
	{
		for (int i = 0; i < src.Length; i++)
			dst[i + offset] = transform.MultiplyPoint(src[i]);
		offset += vertexcount;
	}

	static void CopyNormal(int vertexcount, Vector3[] src, Vector3[] dst, ref int offset, Matrix4x4 transform) 
	{
		// Normals are renormalised because the inverse transpose can change vector length.
		for (int i = 0; i < src.Length; i++)
			dst[i + offset] = transform.MultiplyVector(src[i]).normalized;
		offset += vertexcount;
	}

	/// <summary>
	/// Texture coordinates are copied without any transformation.
	/// </summary>
	static void Copy(int vertexcount, Vector2[] src, Vector2[] dst, ref int offset) 
	{
		for (int i = 0; i < src.Length; i++)
			dst[i + offset] = src[i];
		offset += vertexcount;
	}
}
