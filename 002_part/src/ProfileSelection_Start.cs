/*
 * Start of the profile picker: the window captions in the order of their place enums, the window
 * rectangles centred on the screen (menu left of the main window, side window right of it) and the
 * first menu place, which shows the menu before online or local is chosen.
 */
using UnityEngine;

public partial class ProfileSelection
{
    private void Start()
    {
        menuCaptions = new string[] { "", Local.STR["Online"], Local.STR["Local"], Local.STR["SelectProfile"] };
        mainCaptions = new string[] { "", Local.STR["LoginButton"], Local.STR["CreateProfileButton"], Local.STR["SelectProfile"], Local.STR["CreateProfileButton"] };
        sideCaptions = new string[] { "", Local.STR["CreateProfileButton"] };

        mainArea = GUIUtilities.CenterScreenRect(new Rect(0, 0, MAIN_WINDOW_WIDTH, WINDOW_HEIGHT), Screen.width, Screen.height);
        onlineCreateArea = GUIUtilities.CenterScreenRect(new Rect(0, 0, MAIN_WINDOW_WIDTH, WINDOW_HEIGHT * 3 / 2), Screen.width, Screen.height);
        menuArea = new Rect(mainArea.x - SIDE_WINDOW_WIDTH, mainArea.y, SIDE_WINDOW_WIDTH, WINDOW_HEIGHT);
        sideArea = new Rect(mainArea.xMax, mainArea.y, SIDE_WINDOW_WIDTH, WINDOW_HEIGHT);

        menuPlace = MenuPlace.QUIT;
    }
}
