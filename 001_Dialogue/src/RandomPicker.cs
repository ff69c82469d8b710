/*
 * Picks an item index at random, weighted by each item's probability, using cumulative start
 * offsets and a binary search.
 */
using UnityEngine;

public class RandomPicker
{
	float totalProbability = 0;
	float [] picks = new float [0] {};
	
	public RandomPicker (IRandomPickerItem [] items)
	{
		Update (items);
	}
	
	public float Update(IRandomPickerItem [] items)
	{
		float probInc = 0.0f;
		if (items != null) {
			picks = new float [items.Length];
			for (int i=0;i<items.Length;i++) {
				picks [i] = probInc;
				probInc += items[i].GetProbability (); 
			}
		}
		totalProbability = probInc;
		return probInc;
	}
	
	public int Pick()
	{
		return totalProbability != 0 ? Pick (Random.value * totalProbability, 0, picks.Length - 1) : -1;
	}
	
	/// <summary>
	/// Returns the last index whose start offset is at or below pick. Pick returns -1 when the
	/// total weight is zero.
	/// </summary>
	int Pick (float pick, int min, int max)
	{
		int mid = (min + max)/2;
		if (picks [mid] > pick)
			return Pick (pick, min, mid -1);
		if (mid + 1 <= max && picks[mid+1] <= pick)
			return Pick (pick,mid+1,max);
		return mid;
	}
}
