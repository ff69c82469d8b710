/*
 * Base for camera image effects. Start switches the component off when the system lacks image
 * effect support or the assigned shader is unsupported. Subclasses draw through a material that is
 * built from the shader on first use and destroyed when the component is disabled.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour {
	public Shader shader;
	private Material m_Material;
	
	protected void Start () {
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}
		
		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!shader.isSupported)
			enabled = false;
	}
	
	protected Material material {
		get {
			// The material is created only once and kept hidden and unsaved, so OnDisable must
			// destroy it or it would outlive the component.
			if (m_Material == null) {
				m_Material = new Material(shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}
	
	protected void OnDisable() {
		if( m_Material ) {
			DestroyImmediate(m_Material);
		}
	}
}
