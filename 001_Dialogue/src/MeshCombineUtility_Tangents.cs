using UnityEngine;

public partial class MeshCombineUtility 
{
	static void CopyTangents(int vertexcount, Vector4[] src, Vector4[] dst, ref int offset, Matrix4x4 transform) 
	{
		for (int i = 0; i < src.Length; i++)
		{
			Vector4 tangent = src[i];
			Vector3 direction = transform.MultiplyVector(new Vector3(tangent.x, tangent.y, tangent.z)).normalized;
			// w holds the handedness of the binormal, it is kept as it is
			dst[i + offset] = new Vector4(direction.x, direction.y, direction.z, tangent.w);
		}
		offset += vertexcount;
	}
}
