using UnityEngine;

/// <summary>
/// A simple ClickableObject which can be used for objects that trigger something if clicked.
/// The name of the signal to be sent is read from the inspector.
/// </summary>
public class SendSignalOnClick : MonoBehaviour
{
	public string signal = "";

	private void OnMouseDown()
	{
		GameController.get.SendSignal( signal );
	}
}
