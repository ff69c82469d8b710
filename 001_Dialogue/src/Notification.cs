using UnityEngine;

// Window with a message, an optional title and picture, and a row of buttons; each button closes the window and calls its callback
public class Notification : GUIController.BaseWindow
{
	public class Option
	{
		public string text;
		public CallBack callBack;
		
		public Option(string text, CallBack callBack)
		{
			this.text = text;
			this.callBack = callBack;
		}
	}
	
	private string message;
	private Texture2D picture;
	private Option[] options;
	
	public Notification(string message, string title, Texture2D picture, Option[] options) : base(title)
	{
		this.message = message;
		this.picture = picture;
		this.options = options;
	}
	
	public static Option OKButton(string text)
	{
		return OKButton(text, null);
	}
	
	public static Option OKButton(string text, CallBack callBack)
	{
		return new Option(text, callBack);
	}
	
	public static Option CancelButton(string text)
	{
		return new Option(text, null);
	}
	
	protected override void DoWindow(int windowID)
	{
		float windowWidth = CameraController.get.screenWidth * .3f;
		GUILayout.BeginVertical(GUILayout.Width(windowWidth));
		
		GUILayout.Space(Styles.get.popupWindow.border.top);
		
		if (picture != null)
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(picture);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		
		if (message != "")
		{
			GUILayout.Label(message);
		}
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		// options without text (or null) are not shown
		foreach (Option option in options)
		{
			if (option != null && option.text != "" && GUIUtilities.Button(option.text))
			{
				// close first, so a callback can open the next notification on top of the priority stack
				GUIController.get.CloseBlock(this);
				if (option.callBack != null)
				{
					option.callBack();
				}
			}
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
	}
}
