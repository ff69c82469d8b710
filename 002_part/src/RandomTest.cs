/*
 * Logs two fairness checks of Random.Range at startup.
 */
using UnityEngine;

public class RandomTest : MonoBehaviour {
	
	// Use this for initialization
	void Start ()
	{
		int match = 0;
		int nomatch = 0;
		
		//2 dice
		for(int i = 0; i < 100000; i++)
		{
			int n1 = Random.Range(0,2);
			int n2 = Random.Range(0,2);
			
			
			// Pairs of two ones are skipped. Of the three outcomes kept, two differ, so a fair
			// source logs about 0.67 - 0.33.
			if(n1 == 0 || n2 == 0)
			{
				if(n1 != n2)
					match++;
				else
					nomatch++;
			}
			
		}
		float total = match + nomatch;
		Debug.Log(match/total + " - " + nomatch/total);
		
		//check if values are being generated uniquely
		int[] numCounts = new int[6];
		
		for(int i = 0; i < 100000; i++)
		{
			int n1 = Random.Range(1,7);
			int n2 = Random.Range(1,7);
			
			if(n1 == 6 || n2 == 6)
			{
				// If both dice show six, n2 is counted, so index 5 gets about 2778 of 100000 while
				// faces 1 to 5 get about 5556 each.
				numCounts[(( n1 == 6 )? n2 - 1 : n1 - 1)]++;
				
			}
			
		}
		Debug.Log(string.Format("1:{0} 2:{1} 3:{2} 4:{3} 5:{4} 6:{5}",
								 numCounts[0],
								 numCounts[1],
								 numCounts[2],
								 numCounts[3],
								 numCounts[4],
								 numCounts[5]));
							    
								 
	}
}
