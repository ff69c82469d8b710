/*
 * Serves a single shared set of GUIStyle fields through the static get property, which loads the
 * Styles component from a Resources path on first use and caches it in instance.
 */
using UnityEngine;

// Holds the GUIStyles shared by the GUI code, set up in its prefab
public class Styles : MonoBehaviour
{
	private static Styles instance;
	
	public GUIStyle blackBackground = new GUIStyle();
	public GUIStyle defaultBox = new GUIStyle();
	public GUIStyle defaultButton = new GUIStyle();
	public GUIStyle defaultLabel = new GUIStyle();
	public GUIStyle defaultTextField = new GUIStyle();
	public GUIStyle framedBox = new GUIStyle();
	public GUIStyle iconButton = new GUIStyle();
	public GUIStyle languageButton = new GUIStyle();
	public GUIStyle minus = new GUIStyle();
	public GUIStyle nameTag = new GUIStyle();
	public GUIStyle noHorizontalScroll = new GUIStyle();
	public GUIStyle noVerticalScroll = new GUIStyle();
	public GUIStyle none = new GUIStyle();
	public GUIStyle plus = new GUIStyle();
	public GUIStyle popupWindow = new GUIStyle();
	public GUIStyle progressBar = new GUIStyle();
	public GUIStyle seperatorLine = new GUIStyle();
	public GUIStyle tooltip = new GUIStyle();
	
	public static Styles get
	{
		get
		{
			if (instance == null)
			{
				// The prefab's own component is loaded and not instantiated, so nothing is added
				// to the scene; if the load fails, instance stays null and the next read tries
				// again.
				instance = Resources.Load("Standard/EditMode/Styles", typeof(Styles)) as Styles;
			}
			return instance;
		}
	}
}
