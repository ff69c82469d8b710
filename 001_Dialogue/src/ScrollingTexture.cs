using UnityEngine;
using System.Collections;

public class ScrollingTexture : MonoBehaviour 
{	
	public Transform target;
	public string textureName;
	
	public Vector2 scrollSpeed;
	public Vector2 sinusRange;
	public Vector2 waveTime;
	
	public Vector2 tilingSinusRange;
	public Vector2 tilingWaveTime;
	
	private MaterialData[] materialData;
	
	private MeshRenderer meshRenderer;

	public class MaterialData
	{
		public Material material;
		public Vector2 initialOffset;
		public Vector2 initialTiling;
		
		public MaterialData(Material material, Vector2 initialOffset, Vector2 initialTiling)
		{
			this.material = material;
			this.initialOffset = initialOffset;
			this.initialTiling = initialTiling;
		}
	}
	
	void Start()
	{	
		meshRenderer = (target ? target : transform).GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		
		if(meshRenderer)
		{
			// HACK: This is here to fix the water texture offsets on hoth and honshu.
			// Ideally, we would determine through some other parameter exactly which materials
			// require this offset hack, but it's not clear what factor that might be, and since
			// we can't change any static meshes in our game files, it's not particularly important.
			meshRenderer.materials = meshRenderer.materials;
			
			ArrayList dataList = new ArrayList();
			foreach(Material material in meshRenderer.sharedMaterials)
			{
				if(material.HasProperty(textureName))
				{
					material.GetTexture(textureName).wrapMode = TextureWrapMode.Repeat;
					dataList.Add(new MaterialData
					(
						material,
						material.GetTextureOffset(textureName),
						material.GetTextureScale(textureName)
					));
				}
			}
			
			if(dataList.Count > 0)
			{
				materialData = new MaterialData[dataList.Count];
				for(int i = 0; i < dataList.Count; i++)
				{
					materialData[i] = dataList[i] as MaterialData;
				}
			}
			else
			{
				Debug.LogWarning("No materials with property " + textureName + " found", this);
			}
		}
		else
		{
			Debug.Log("No MeshRenderer attached to " + GetType(), this);
		}
		
		//
		// Turn off this script if it's trying to do something wrong.
		//
		if(materialData == null)
			this.enabled = false;
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		foreach(MaterialData data in materialData)
		{	
			float scaleX = data.initialTiling.x + ComputePlacement(0.0f, tilingSinusRange.x, tilingWaveTime.x, 1.0f);
			float scaleY = data.initialTiling.y + ComputePlacement(0.0f, tilingSinusRange.y, tilingWaveTime.y, 1.0f);
			
			float deltaX = data.initialOffset.x + ComputePlacement(scrollSpeed.x, sinusRange.x, waveTime.x, scaleX);
			float deltaY = data.initialOffset.y + ComputePlacement(scrollSpeed.y, sinusRange.y, waveTime.y, scaleY);
			
			data.material.SetTextureOffset(textureName, new Vector2(deltaX, deltaY));
			data.material.SetTextureScale(textureName, new Vector2(scaleX, scaleY));
		}
	}
	
	private float ComputePlacement(float scrollSpeed, float sinusRange, float waveTime, float scale)
	{
		float scroll 	= scrollSpeed * Time.time;
		float sinus 	= (waveTime != 0.0f) ? sinusRange * Mathf.Sin(2.0f * Mathf.PI * Time.time / waveTime) : 0.0f;
		return (scroll + sinus) * scale;
	}
}
