using UnityEngine;
using System.Collections;

public class ColorAnimator : MonoBehaviour {
	

	public enum SelectionMode {FROM_FIRST, RANDOM, SEQUENCE};
	
	public Transform target;	// target with material
	public Color[] colors = new Color[0];	// array of colors (pair min is required)
	public string shaderColorName = "_Color";	// name of the color used in material shader
	public bool isUnityLight = false; // choose unity light to change color
	public float timeBetweenSequences = 5; // time between each color sequence
	public int numberOfEffects = 3; // number of color change inside sequence
	public float timeBetweenEffects = 3; // time between each effect inside the sequence
	public float lerpTime = 1;	// time for lerping colors 
	public float randomSequenceTimeModifier; // by how many seconds time between sequences can vary
	public int randomEffectsNumberModifier; // by how many times number of effects can vary
	public float randomEffectsTimeModifier; // by how many seconds time between effects can vary
	public float randomLerpModifier; // by how many seconds color lerping time can vary
	public float holdTime = 0.1f;	// time for holding color effects for FROM_FIRST mode
	public float randomHoldTimeModifier = 0.01f; // by now many seconds the hold time can randomly vary
	public SelectionMode mode;	// mode for choosing next color in the array:
					// FROM_FIRST = always return to first color in the array after returning to current color
					// RANDOM = continue with random color in the array
					// SEQUENCE = continue in the sequence of an array returning to first color always after last one
	
	private Material[] cachedMaterials; // cached component for material
	private Transform t_target;	// cached transformation of target

	void Start () {
		// find component renderer for changing it's material color
		if(target)
		{
			t_target = target.transform;
			if(!isUnityLight)
			{
				MeshRenderer mr = t_target.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
				if (mr) {
					//BUG - unity only grabs instanced material when the instanceMaterials array is uninitialized or at start fully null-filled
					mr.materials = mr.materials;
					//cache shared material
					cachedMaterials = mr.sharedMaterials;
				}else{
					Debug.LogError("No MeshRenderer attached",this);
				}
			}
		}else{
			Debug.LogError("No target attached",this);
		}
		StartCoroutine (Run ());
	}
	
	IEnumerator Run () {
		int next = 0;
		int current = 0;
		// change colors every X seconds
		while (true) {
			yield return new WaitForSeconds(GetRandomValue(timeBetweenSequences,randomSequenceTimeModifier));
			// perform different sequence depending on mode
			int ran_effects = (int)Mathf.Clamp (numberOfEffects+Random.Range (-randomEffectsNumberModifier,randomEffectsNumberModifier), 1, Mathf.Infinity);
			for(int i = 1; i <= ran_effects; i++)
			{
				current = next;
				switch(mode)
				{
					// always go to first element in the array after initial one and then reset to it
					case SelectionMode.FROM_FIRST:
						next = Random.Range(1,colors.Length);
						break;
					// select random color from array if other than initial one
					case SelectionMode.RANDOM:
						next = (int)Mathf.Repeat(current+Random.Range(1,colors.Length),colors.Length);
						break;
					// select next color in array and go to first if the end was reached
					case SelectionMode.SEQUENCE:
						next = (int)Mathf.Repeat(current+1,colors.Length);
						break;
				}
				
				float lt = GetRandomValue(lerpTime,randomLerpModifier);
				yield return StartCoroutine(LerpColor(colors[current], colors[next],lt));
			
				switch(mode)
				{
					// wait and return to the first color
					case SelectionMode.FROM_FIRST:
						yield return new WaitForSeconds(GetRandomValue(holdTime,randomHoldTimeModifier));
						yield return StartCoroutine(LerpColor(colors[next], colors[current],lt));
						next = current;
						break;
				}
				// just wait for a time
				if(i < ran_effects)
					yield return new WaitForSeconds(GetRandomValue(timeBetweenEffects,randomEffectsTimeModifier));
			}
		}
	}
	
	// color lerp function
	IEnumerator LerpColor(Color from, Color to, float time)
	{
		if(isUnityLight)
		{
			light.color = from;
		}
		
		float start_time = Time.time;
		while (Time.time - start_time < time) {
			if(isUnityLight)
			{
				light.color = Color.Lerp(from,to,(Time.time - start_time)/time);
			}else{
				Material[] m = cachedMaterials;
				for (int i = 0; i < m.Length; i++) {
					m[i].SetColor(shaderColorName,Color.Lerp(from,to,(Time.time - start_time)/time));
				}
			}
			yield return null;
		}
		if(isUnityLight)
			light.color = to;
		else
			foreach (Material m in cachedMaterials) m.SetColor(shaderColorName,to);
	}
	
	// autocoorect for having too few colors in the array (prepopulation)
	private void OnValidate()
	{
		if(colors.Length < 2){
			colors = new Color[2];
		}
	}
	
	// randomize value
	float GetRandomValue(float value, float randomValue)
	{
		return Mathf.Clamp (value + Random.Range (-randomValue, randomValue), 0, Mathf.Infinity);
	}
}
