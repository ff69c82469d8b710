using UnityEngine;
using System;

public partial class MouseController
{
	/// <summary>
	/// Called by the GUIController once a frame with the input event the GUI did not use.
	/// A left mouse button press is stored as the last click and processed in the next Update.
	/// </summary>
	private void ProcessInput()
	{
		if (Event.current.type == EventType.MouseDown && Event.current.button == 0)
		{
			DateTime now = DateTime.Now;
			bool doubleClick = now - lastClick.time <= doubleClickSpeed;

			lastClick = new MouseClick(doubleClick, CameraController.main.ScreenPointToRay(Input.mousePosition), now);

			TriggerProcessClick();
		}
	}
}
