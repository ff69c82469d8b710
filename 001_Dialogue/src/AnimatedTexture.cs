using UnityEngine;

/// <summary>
/// Animates the muliple textures in the material in order to give the illusion of movement.
/// Allows texture atlases where the textures are taken from.
/// Write the max possible number of images it can animate in the Tiles field.
/// Framerate for texture animation.
/// The name of the image as defined in the Unity material field (samples: _BumpMap, _SpecMap, _Illum).
/// </summary> 
public class AnimatedTexture : MonoBehaviour {
	//When the animated texture is being played and when it ends: - FORWARD plays from left to top right and repeats, BACKWARD plays from bottom right to top left and repeats, PINGPONG plays from left up to the bottom right and then backwards until it reaches top left corner, and repeats.
	public enum AnimationMode{FORWARD, BACKWARD, PINGPONG};
	
	public AnimationMode animationMode;
	public string textureName;
	public Vector2 tiles;
	public float framesPerSec;
	
	//Cached references
	MeshRenderer meshRenderer;
	
	void Start () {
		meshRenderer = GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		if (meshRenderer)
		{
			meshRenderer.materials = meshRenderer.materials; // Creates an instance of this object's texture, affecting only the copy - the original remains unchanged.
			foreach (Material m in meshRenderer.sharedMaterials)
			{
				if (m.HasProperty(textureName))
				{
					m.GetTexture(textureName).wrapMode = TextureWrapMode.Repeat; //Allows texture offset tiling.
				}
				else
				{
					Debug.LogWarning(m.name + " doesn't have a texture property named " + textureName);
				}
			}
		}
		else
		{
			Debug.LogError("No MeshRenderer attached", this);
			enabled = false;
		}
	}
	
	void Update () {		
		// Calculate index
		float totalTiles = tiles.x * tiles.y;
		//Repeat for all material.
		foreach (Material m in meshRenderer.sharedMaterials)
		{
			float index = 0;
			switch (animationMode)
			{
			case AnimationMode.FORWARD:
				index = Mathf.Floor(framesPerSec * Time.time) % totalTiles;
				break;
			case AnimationMode.BACKWARD:
				index = Mathf.Floor(-framesPerSec * Time.time) % totalTiles;
				break;
			case AnimationMode.PINGPONG:
				float progress = (framesPerSec/totalTiles) * Time.time % 1;
				//0 <= progress < 2
				float r = ((framesPerSec/totalTiles) * Time.time) % 2.0f;
				//0 <= repeated < 1
				float repeated = r - progress * Mathf.Floor(r) * 2;
				index = Mathf.Floor(repeated * totalTiles);
				
				break;
			default: 
				Debug.LogError("Unknown AnimationMode [" + animationMode + "] in AnimatedTexture", this);
				break;
			}

			// split into horizontal and vertical index
			float uIndex = index % tiles.x / tiles.x;
			float vIndex = 1 - Mathf.Floor(index / tiles.x) / tiles.y;
			
			// build offset
			// v coordinate is the bottom of the image in opengl so we need to invert.
			m.SetTextureOffset(textureName, new Vector2(uIndex, vIndex));
		}
	}
}
