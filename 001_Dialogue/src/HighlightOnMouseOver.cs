using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script sets the color of the attached material to the highlightColor
/// NOTE: Should only be applied to a single object
/// </summary>
public class HighlightOnMouseOver : MonoBehaviour
{
	public Color highlightColor = Color.white;
	public Vector3 modifier = Vector3.one;
	Dictionary< Material, Color > materials = new Dictionary< Material, Color >();
	
	void Start()
	{
		//Get all the materials
		Component[] renderObjects = GetComponentsInChildren(typeof(Renderer), true);
		
		for (int i = 0; i< renderObjects.Length; i++)
		{
			Renderer r = (Renderer)renderObjects[i];
			
			foreach (Material m in r.materials)
			{

				if (m && m.HasProperty("_Color"))
				{
					//Fill the dictionary
					materials.Add(m, m.color);
				}
			}
		}	
	}
	
	void OnMouseEnter()
	{
		if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading)
		{
			//Iterate through all materials in the dictonary
			foreach (Material mat in materials.Keys)
			{
				mat.color = new Color(highlightColor.r * modifier.x, highlightColor.g * modifier.y, highlightColor.b * modifier.z, highlightColor.a);
			}
		}
	}
	
	void OnMouseExit()
	{
		//Iterate through all materials in the dictonary
		foreach (KeyValuePair<Material, Color> pair in materials)
		{
			//Reset the material back to its original state
			pair.Key.color = pair.Value;
		}
	}
}
