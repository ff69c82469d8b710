using UnityEngine;
using System.Collections;
[AddComponentMenu("Optimization Tools/Combine Children")]
public class CombineChildren : MonoBehaviour {

	/// This script combines children meshes, so it can be drawn with less draw calls.
	/// Different materials of the children will be handled as separate meshes.
	/// <seealso cref="MeshCombineUtility.Combine(MeshCombineUtility.MeshInstance[],bool)"/>

	
	/// Optimize triangle strips for Nvidia or PowerVR. Recommended for mobile platforms.
	/// May give odd errors with special shaders.
	/// Has no effect when mesh exceeds 65K vertices.
	public bool generateTriangleStrips = true;

	void  Start ()
	{
		Component[] filters  = GetComponentsInChildren (typeof(MeshFilter));
	    Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		
		for (int i=0;i<filters.Length;i++)
		{
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
			
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++)
				{
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null)
					{
						objects.Add(instance);
					}
					else
					{
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}
				}
			
				curRenderer.enabled = false;
			}
		}
		
		foreach (DictionaryEntry de in materialToMesh) {
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			// If flattened then auto-add component.
			if (materialToMesh.Count == 1)
			{
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));
				if (!GetComponent("MeshRenderer"))
					gameObject.AddComponent("MeshRenderer");		
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			
			// Otherwise flatten child objects
			else
			{
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}
