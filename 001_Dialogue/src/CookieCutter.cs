using UnityEngine;

// Kept across level loads, GameController.ClearScene leaves its game object alone
public class CookieCutter : MonoBehaviour
{
	private static CookieCutter instance;
	
	public static CookieCutter get
	{
		get
		{
			if (instance == null)
			{
				instance = Instantiate(Resources.Load("Standard/Instantiated/CookieCutter", typeof(CookieCutter))) as CookieCutter;
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}
}
