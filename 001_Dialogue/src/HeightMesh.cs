using UnityEngine;

/// <summary>
/// The heights of the ground of a scene, as a mesh of HeightNodes.
/// </summary>
public class HeightMesh : MeshGraph<HeightNode>
{
	public Scene scene;
}
