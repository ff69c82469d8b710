/*
 * Shuffles colours among a set of renderers at scene start. Each renderer gets one of the group's
 * original shared-material colours, picked at random without repetition.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorRandomizer : MonoBehaviour {
	public Renderer[] renderers = new Renderer[6];
	
	void Start() {
		List<Renderer> remainingRenderers = new List<Renderer>(renderers);
		List<Color> remainingColors = new List<Color>(renderers.Length);
		
		foreach(Renderer r in renderers) {
			remainingColors.Add(r.sharedMaterial.color);
		}
		
		while(remainingRenderers.Count > 0 && remainingColors.Count > 0) {
			int rendererIndex = Random.Range(0, remainingRenderers.Count);
			int colorIndex = Random.Range(0, remainingColors.Count);
			// Assigning through material gives the renderer its own material instance, so the
			// sharedMaterial colours collected above stay as they were.
			remainingRenderers[rendererIndex].material.color = remainingColors[colorIndex];
			remainingRenderers.RemoveAt(rendererIndex);
			remainingColors.RemoveAt(colorIndex);
		}
	}
}
