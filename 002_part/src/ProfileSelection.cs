/*
 * Runs a start-screen profile picker on Unity's immediate-mode GUI. OnGUI draws only the windows
 * chosen by the mainPlace, sidePlace and menuPlace states and the show flags, and button handlers
 * switch screens by changing those fields. Choosing online or local sets Storage.location; from
 * then on each step is a Storage.Execute call whose callback starts the next step or restores a
 * screen on failure. Every login, whether typed, just created or picked from the local list, ends
 * in a chain that fetches savegame names, then savegame infos, then loads the profile and finally
 * loads the next scene by build index. Text, error text and list selection live in fields across
 * frames because the GUI controls keep no state of their own.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public partial class ProfileSelection : MonoBehaviour
{
    /// <summary>
    /// The integer values are passed as GUILayout.Window ids; the password and delete dialogs reuse
    /// MAIN.
    /// </summary>
    private enum WindowID
    {
        MAIN, SIDE, MENU
    }

    /// <summary>
    /// Values index menuCaptions in OnGUI, so that array must follow this order.
    /// </summary>
    private enum MenuPlace
    {
        NONE, ONLINE, LOCAL, QUIT
    }

    /// <summary>
    /// Values index mainCaptions in OnGUI, so that array must follow this order.
    /// </summary>
    private enum MainPlace
    {
        NONE, ONLINE_LOGIN, ONLINE_CREATE, LOCAL_LOGIN, LOCAL_CREATE
    }

    /// <summary>
    /// Values index sideCaptions in OnGUI, so that array must follow this order.
    /// </summary>
    private enum SidePlace
    {
        NONE, SHOW
    }

    /// <summary>
    /// MASKED shows one '*' per character of the real text, which LabeledTextField keeps
    /// separately.
    /// </summary>
    private enum TextFieldOption
    {
        NORMAL, MASKED
    }

    const int MAIN_WINDOW_WIDTH = 300;
    const int SIDE_WINDOW_WIDTH = 150;
    const int WINDOW_HEIGHT = 188;

    public Texture2D backgroundImage;

    public GUIStyle localProfilesStyle;

    /// <summary>
    /// Shown in red under the form fields; a length change in any labeled field or most screen
    /// switches clear it.
    /// </summary>
    private string errorMessage = "";

    /// <summary>
    /// onlineCreateArea is used only for the four-field ONLINE_CREATE form; every other main window
    /// and dialog uses mainArea.
    /// </summary>
    private Rect mainArea, sideArea, menuArea, onlineCreateArea;
    private MainPlace mainPlace;
    private SidePlace sidePlace;
    private MenuPlace menuPlace;

    private string[] mainCaptions, sideCaptions, menuCaptions;

    private string loginName = "";
    private string loginPassword = "";

    private string profileName = "";
    private string profileEmail = "";
    private string profilePassword = "";
    private string profilePasswordAgain = "";

    /// <summary>
    /// The handlers clear one of these flags before setting the next, so the retrieval dialogs
    /// appear one after another.
    /// </summary>
    private bool showRetrievePassword;
    private bool showRetrievePasswordPrompt;
    private bool showRetrievePasswordDone;
    private string retrieveLogin;

    /// <summary>
    /// Starts empty so DrawLocalLogin's grid has an array before the first fetch of profile names.
    /// </summary>
    private string[] profileNames = new string[0];
    private bool showDeleteProfile;
    private string deleteProfileName;

    private int profileIndex;
    /// <summary>
    /// The index last scrolled to, so UpdateProfileList scrolls only when the selected profile
    /// changes and keeps the user's own scrolling otherwise.
    /// </summary>
    private int oldProfileIndex;
    private Vector2 scrollPosition;
    private float scrollViewHeight;

    /// <summary>
    /// Opens the side window with a click sound, but only while one of the two login screens is the
    /// main window.
    /// </summary>
    private void ShowSidePlace()
    {
        if (mainPlace == MainPlace.ONLINE_LOGIN || mainPlace == MainPlace.LOCAL_LOGIN)
        {
            AudioController.get.Play(SoundEffect.CLICK_BUTTON);
            sidePlace = SidePlace.SHOW;
        }
    }

    /// <summary>
    /// Called by Unity for each GUI event; each window appears only while its state field is not
    /// NONE or its flag is set.
    /// </summary>
    private void OnGUI()
    {
        GUIStyle boxStyle = new GUIStyle(GUI.skin.window);
        boxStyle.onNormal.background = null;

        if (mainPlace != MainPlace.NONE)
        {
            // The online create form has four fields, so it gets its own rectangle.
            if (mainPlace == MainPlace.ONLINE_CREATE)
                GUILayout.Window((int)WindowID.MAIN, onlineCreateArea, DrawMainWindow, mainCaptions[(int)mainPlace], boxStyle);
            else GUILayout.Window((int)WindowID.MAIN, mainArea, DrawMainWindow, mainCaptions[(int)mainPlace], boxStyle);
        }

        if (sidePlace != SidePlace.NONE)
            GUILayout.Window((int)WindowID.SIDE, sideArea, DrawSideWindow, sideCaptions[(int)sidePlace], boxStyle);

        if (menuPlace != MenuPlace.NONE)
            GUILayout.Window((int)WindowID.MENU, menuArea, DrawMenuWindow, menuCaptions[(int)menuPlace], boxStyle);

        // Drawn only when a texture is assigned, scaled to fit the camera's screenRect.
        if (backgroundImage)
            GUI.DrawTexture(CameraController.get.screenRect, backgroundImage, ScaleMode.ScaleToFit);

        // These dialogs share the MAIN window id; every shown path that sets their flags has
        // already set mainPlace to NONE, so the main window is not drawn under the same id.
        if (showRetrievePassword)
            GUILayout.Window((int)WindowID.MAIN, mainArea, DrawRetrievePassword, Local.STR["ErrorMessage"], boxStyle);
        if (showRetrievePasswordPrompt)
            GUILayout.Window((int)WindowID.MAIN, mainArea, DrawRetrievePasswordPrompt, Local.STR["RetrievePassword"], boxStyle);
        if (showRetrievePasswordDone)
            GUILayout.Window((int)WindowID.MAIN, mainArea, DrawRetrievePasswordDone, Local.STR["RetrievePassword"], boxStyle);

        if (showDeleteProfile)
            GUILayout.Window((int)WindowID.MAIN, mainArea, DrawDeleteProfile, Local.STR["ConfirmDelete"], boxStyle);
    }

    /// <summary>
    /// Left-hand menu with Online, Local and Quit buttons; choosing Online or Local sets the
    /// storage location and the screens that follow.
    /// </summary>
    private void DrawMenuWindow(int id)
    {
        var normalStyle = new GUIStyle(GUI.skin.button);
        normalStyle.clipping = TextClipping.Clip;
        // The selected style shows the pressed look for normal and hover, so the current menu
        // choice stays highlighted.
        var selectedStyle = new GUIStyle(normalStyle);
        selectedStyle.normal = normalStyle.active;
        selectedStyle.hover = normalStyle.active;

        const float buttonWidth = 110;

        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical(GUILayout.Width(buttonWidth));
        GUILayout.Space(10);

        // The Online button is hidden only when the NO_ONLINEMODE flag is set and the language is
        // German; either condition alone keeps it shown.
        if (!LicenseInformation.get.GetFlag((int)LicenseInformation.SpecialFeatures.NO_ONLINEMODE) || LocalizationController.currentLanguage != "German")
        {
            {
                if (GUIUtilities.Button(Local.STR["Online"], menuPlace == MenuPlace.ONLINE ? selectedStyle : normalStyle, GUILayout.Width(buttonWidth)))
                {
                    menuPlace = MenuPlace.ONLINE;
                    mainPlace = MainPlace.ONLINE_LOGIN;
                    sidePlace = SidePlace.SHOW;
                    errorMessage = "";
                    // Set before any storage call so the login and savegame operations that follow
                    // go to online storage.
                    Storage.location = StorageLocation.DATABASE;
                }
            }
        }

        // Local profiles are offered on every platform except the Windows and OS X web players.
        if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
        {
            if (GUIUtilities.Button(Local.STR["Local"], menuPlace == MenuPlace.LOCAL ? selectedStyle : normalStyle, GUILayout.Width(buttonWidth)))
            {
                // All windows stay hidden until the profile names come back;
                // OnGetProfileNamesExecuted then picks the create or list screen.
                menuPlace = MenuPlace.NONE;
                mainPlace = MainPlace.NONE;
                sidePlace = SidePlace.NONE;
                errorMessage = "";
                Storage.location = StorageLocation.FILE;
                Storage.Execute(new StorageOperation.GetProfileNames(), OnGetProfileNamesExecuted);
            }
        }

        GUILayout.FlexibleSpace();

        if (GUIUtilities.Button(Local.STR["Quit"], menuPlace == MenuPlace.QUIT ? selectedStyle : normalStyle, GUILayout.Width(buttonWidth)))
        {
            GameController.get.QuitApplication();
        }
        
        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Picks the content of the MAIN window from mainPlace; NONE draws an empty body.
    /// </summary>
    private void DrawMainWindow(int id)
    {
        switch (mainPlace)
        {
            case MainPlace.ONLINE_LOGIN:
                DrawOnlineLogin();
                break;
            case MainPlace.ONLINE_CREATE:
                DrawOnlineCreate();
                break;
            case MainPlace.LOCAL_LOGIN:
                DrawLocalLogin();
                break;
            case MainPlace.LOCAL_CREATE:
                DrawLocalCreate();
                break;
            case MainPlace.NONE:
                break;
            default:
                Debug.LogError("Unknown place: " + mainPlace);
                break;
        }
    }

    /// <summary>
    /// Side window beside a login screen: a label and a button that switches to the matching create
    /// form.
    /// </summary>
    private void DrawSideWindow(int id)
    {
        var normalStyle = new GUIStyle(GUI.skin.button);
        normalStyle.clipping = TextClipping.Clip;

        const float buttonWidth = 110;

        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical(GUILayout.Width(buttonWidth));
        GUILayout.Space(10);
        
        GUILayout.FlexibleSpace();
        
        GUILayout.Label(Local.STR["NoProfileLabel"]);

        GUILayout.FlexibleSpace();
        
        DrawCreateProfileButton(normalStyle);

        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.EndHorizontal();
    }
    
    /// <summary>
    /// Enter or Return also triggers this button, not just a click.
    /// </summary>
    private void DrawCreateProfileButton(GUIStyle buttonStyle)
    {
        if (GUIUtilities.Button(Local.STR["CreateProfileButton"], buttonStyle) || GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return"))
        {
            errorMessage = "";
            // menuPlace is read here before it is cleared two lines below; ONLINE leads to the
            // online form, any other value to the local one.
            mainPlace = menuPlace == MenuPlace.ONLINE ? MainPlace.ONLINE_CREATE : MainPlace.LOCAL_CREATE;
            sidePlace = SidePlace.NONE;
            menuPlace = MenuPlace.NONE;
        }
    }

    /// <summary>
    /// Name and masked password fields with Login and Guest buttons; Login starts the chain that
    /// OnOperationExecuted continues.
    /// </summary>
    private void DrawOnlineLogin()
    {
        var normalStyle = new GUIStyle(GUI.skin.button);
        normalStyle.clipping = TextClipping.Clip;

        const float fieldWidth = 260;

        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical(GUILayout.Width(fieldWidth));
        GUILayout.Space(10);

        LabeledTextField(Local.STR["LoginName"], ref loginName);
        LabeledTextField(Local.STR["LoginPassword"], ref loginPassword, TextFieldOption.MASKED);
        ErrorLabel(errorMessage);

        GUILayout.FlexibleSpace();
		    GUILayout.BeginHorizontal();

        if (GUIUtilities.Button(Local.STR["LoginButton"], normalStyle) || GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return"))
        {
            // Stored trimmed, so surrounding spaces are removed from the fields as well as from
            // the request.
            loginName = loginName.Trim();
            loginPassword = loginPassword.Trim();

            // ErrorCheck returns false on error, so the && chain stops at the first failure: an
            // empty name shows ProfileNameRequired and the password is not checked.
            if (ErrorCheck(Local.STR["ProfileNameRequired"], loginName == "") && ErrorCheck(Local.STR["PasswordPlease"], loginPassword == ""))
            {
                AudioController.get.Play(SoundEffect.PIN_SELECT);
                mainPlace = MainPlace.NONE;
                menuPlace = MenuPlace.NONE;
                sidePlace = SidePlace.NONE;
                // Status windows stay off during the login attempt; OnOperationExecuted turns them
                // back on whether it succeeds or fails.
                Storage.showStatusWindows = false;
                
                ExecuteOperation(new StorageOperation.ProfileLogin(new PlayerProfile(loginName, loginPassword)));
            }
        }
        
        // Guest play skips all storage calls and loads the next scene by build index at once.
        if (GUIUtilities.Button(Local.STR["LoginGuest"], normalStyle))
        {
            PlayerProfileController.get.UseGuestProfile();
            LevelLoader.get.Load(Application.loadedLevel + 1);
        }

        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.EndHorizontal();
    }
    
    /// <summary>
    /// Routes every operation to OnOperationExecuted, which decides the next step from the
    /// operation's type.
    /// </summary>
    private void ExecuteOperation(StorageOperation.Operation o)
    {
        Storage.Execute(o, OnOperationExecuted);
    }
    
    /// <summary>
    /// Drives the online login chain: ProfileLogin, then GetSavegameNames, then GetSavegameInfos,
    /// then LoadProfile, then the next scene; each success starts the next operation through
    /// ExecuteOperation.
    /// </summary>
    private void OnOperationExecuted(StorageOperation.Operation o)
    {
        // Checked before success, so the next scene loads after LoadProfile whatever its result.
        if (o is StorageOperation.LoadProfile)
        {
            LevelLoader.get.Load(Application.loadedLevel + 1);    
            return;
        }
        
        if (o.success)
        {
            // Step 1: Login, handled in the callback
            if (o is StorageOperation.ProfileLogin)
            {
                Storage.showStatusWindows = true;
                ExecuteOperation(new StorageOperation.GetSavegameNames(PlayerProfileController.get.currentProfile));
            }

            // Step 2: Load profile savegames
            else if (o is StorageOperation.GetSavegameNames)
            {
                ExecuteOperation(new StorageOperation.GetSavegameInfos(PlayerProfileController.get.currentProfile));
            }

            // Step 3: Load profile data
            else if (o is StorageOperation.GetSavegameInfos)
            {
                ExecuteOperation(new StorageOperation.LoadProfile(PlayerProfileController.get.currentProfile));
            }
        }
        else
        {
            // Step 0: Some errors, go back to login screen...
            if (o is StorageOperation.ProfileLogin)
            {
				// A failed login turns status windows back on and opens the retrieval offer
				// instead of the login form.
				Storage.showStatusWindows = true;
                showRetrievePassword = true;
            }
            else
            {
                // A failure at any later step of the chain returns to the online login screen with
                // the menu and side windows.
                mainPlace = MainPlace.ONLINE_LOGIN;
                menuPlace = MenuPlace.ONLINE;
                sidePlace = SidePlace.SHOW;
            }
        }
    }

    /// <summary>
    /// Shown after a failed login; Enter goes to the retrieval prompt and Escape returns to the
    /// login form.
    /// </summary>
    private void DrawRetrievePassword(int id)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical(GUILayout.MinWidth(250));
        GUILayout.Space(10);

        GUILayout.Label(Local.STR["ProfileLogin0"]);

        GUILayout.Space(10);

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();

        if (GUIUtilities.Button(Local.STR["RetrievePassword"]) || GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return"))
        {
            showRetrievePassword = false;
            showRetrievePasswordPrompt = true;
            // Prefills the prompt with the name just tried.
            retrieveLogin = loginName;
        }

        if (GUIUtilities.Button(Local.STR["TryAgain"]) || GUIUtilities.HotkeyRaw("escape"))
        {
            showRetrievePassword = false;
            mainPlace = MainPlace.ONLINE_LOGIN;
            menuPlace = MenuPlace.ONLINE;
            sidePlace = SidePlace.SHOW;
        }

        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Asks for the login to send a password reminder for; OK runs RetrievePassword and
    /// OnRetrievePasswordExecuted shows the next dialog.
    /// </summary>
    private void DrawRetrievePasswordPrompt(int id)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical(GUILayout.MinWidth(250));
        GUILayout.Space(10);

        // The name set here lets FocusControl keep keyboard focus in this field on every frame.
        GUI.SetNextControlName("RetrieveLogin");
        LabeledTextField(Local.STR["RetrievePrompt"], ref retrieveLogin);
        GUI.FocusControl("RetrieveLogin");

        GUILayout.Space(10);

        GUILayout.Label(Local.STR["RetrievePromptMessage"]);

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();

        if (GUIUtilities.Button(Local.STR["OK"]) || GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return"))
        {
            showRetrievePasswordPrompt = false;
            // The prompt stays hidden until the callback reopens it or shows the done dialog.
            Storage.Execute(new StorageOperation.RetrievePassword(retrieveLogin), OnRetrievePasswordExecuted);
        }

        if (GUIUtilities.Button(Local.STR["Cancel"]) || GUIUtilities.HotkeyRaw("escape"))
        {
            showRetrievePasswordPrompt = false;
            mainPlace = MainPlace.ONLINE_LOGIN;
            menuPlace = MenuPlace.ONLINE;
            sidePlace = SidePlace.SHOW;
        }

        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Success shows the confirmation; failure reopens the prompt with the login still filled in.
    /// </summary>
    private void OnRetrievePasswordExecuted(StorageOperation.Operation o)
    {
        if (o.success)
        {
            showRetrievePasswordDone = true;
        }
        else
        {
            showRetrievePasswordPrompt = true;
        }
    }

    /// <summary>
    /// Confirms the reminder and returns to the online login screen.
    /// </summary>
    private void DrawRetrievePasswordDone(int id)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical(GUILayout.MinWidth(250));
        GUILayout.Space(10);

        GUILayout.Label(Local.STR["RetrieveDone"]);

        GUILayout.Space(10);

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();

        if (GUIUtilities.Button(Local.STR["OK"]) || GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return"))
        {
            showRetrievePasswordDone = false;
            mainPlace = MainPlace.ONLINE_LOGIN;
            menuPlace = MenuPlace.ONLINE;
            sidePlace = SidePlace.SHOW;
        }

        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Online creation form; the Create button runs local checks, then a chain of storage calls
    /// that ends in the normal login chain.
    /// </summary>
    private void DrawOnlineCreate()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical(GUILayout.MinWidth(250));
        GUILayout.Space(10);

        LabeledTextField(Local.STR["ProfileNameLabel"], ref profileName);
        LabeledTextField(Local.STR["ProfileEmailLabel"], ref profileEmail);
        LabeledTextField(Local.STR["EnterPasswordLabel"], ref profilePassword, TextFieldOption.MASKED);
        LabeledTextField(Local.STR["RetypePasswordLabel"], ref profilePasswordAgain, TextFieldOption.MASKED);
        ErrorLabel(errorMessage);

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();

        if (GUIUtilities.Button(Local.STR["Create"]) || GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return"))
        {
            // Name and e-mail are trimmed; the passwords are compared exactly as typed.
            profileName = profileName.Trim();
            profileEmail = profileEmail.Trim();

            // Checks run in order and stop at the first failure: name set and not the placeholder,
            // not already known, e-mail set and valid, passwords equal, password not empty.
            if (ErrorCheck(Local.STR["ProfileNameRequired"], profileName == "" || profileName == Local.STR["DefaultProfileName"])
                && ErrorCheck(Local.STR["ProfileExists"], PlayerProfileController.get.ProfileExists(profileName))
                && ErrorCheck(Local.STR["ProfileEmailRequired"], profileEmail == "" || profileEmail == Local.STR["DefaultProfileEmail"] || !EmailIsValid(profileEmail))
                && ErrorCheck(Local.STR["PasswordMismatch"], profilePassword != profilePasswordAgain)
                && ErrorCheck(Local.STR["PasswordRequired"], profilePassword == ""))
            {
                AudioController.get.Play(SoundEffect.PIN_SELECT);
                errorMessage = "";
                mainPlace = MainPlace.NONE;
                // Hides the form while storage checks uniqueness; any failure further on shows it
                // again with the fields intact.
                Storage.Execute(new StorageOperation.ProfileIsUnique(profileName), OnProfileIsUniqueExecuted);
            }
        }

        // Returns to the online login screen and keeps what was typed.
        if (GUIUtilities.Button(Local.STR["Cancel"]) || GUIUtilities.HotkeyRaw("escape"))
        {
            errorMessage = "";
            mainPlace = MainPlace.ONLINE_LOGIN;
            sidePlace = SidePlace.SHOW;
            menuPlace = MenuPlace.ONLINE;
        }

        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.EndHorizontal();
    }
    
    private bool EmailIsValid(string email)
    {
        string ePattern = @"^[a-z][a-z|0-9|]*([_][a-z|0-9]+)*([.][a-z|0-9]+([_][a-z|0-9]+)*)?@[a-z][a-z|0-9|]*\.([a-z][a-z|0-9]*(\.[a-z][a-z|0-9]*)?)$";
        return Regex.Match(email, ePattern, RegexOptions.IgnoreCase).Success;
    }

    /// <summary>
    /// Unique name leads to CreateProfile with name, password and e-mail; otherwise the form comes
    /// back.
    /// </summary>
    private void OnProfileIsUniqueExecuted(StorageOperation.Operation o)
    {
        if (o.success)
		{
            Storage.Execute(new StorageOperation.CreateProfile(new PlayerProfile(profileName, profilePassword, profileEmail)), OnCreateProfileExecuted);
		}
		else
		{
			mainPlace = MainPlace.ONLINE_CREATE;
        }
    }

    /// <summary>
    /// After creation, logs in with the same profile object the create operation carried.
    /// </summary>
    private void OnCreateProfileExecuted(StorageOperation.Operation o)
    {
        if (o.success)
            Storage.Execute(new StorageOperation.ProfileLogin((o as StorageOperation.CreateProfile).p), OnProfileLoginExecuted);
        else mainPlace = MainPlace.ONLINE_CREATE;
    }

    /// <summary>
    /// After logging in, saves that profile; failure returns to the create form.
    /// </summary>
    private void OnProfileLoginExecuted(StorageOperation.Operation o)
    {
        if (o.success)
            Storage.Execute(new StorageOperation.SaveProfile((o as StorageOperation.ProfileLogin).p), OnSaveProfileExecuted);
        else mainPlace = MainPlace.ONLINE_CREATE;
    }

    /// <summary>
    /// Final step of online creation; on success it hands off to the normal login chain through
    /// ExecuteOperation.
    /// </summary>
    private void OnSaveProfileExecuted(StorageOperation.Operation o)
    {
        if (o.success)
        {
            // Clean up old login fields for we may need them again
            profileName = Local.STR["DefaultProfileName"];
            profileEmail = Local.STR["DefaultProfileEmail"];
            profilePassword = "";
            profilePasswordAgain = "";

            // Filled from the saved profile so the login form shows these values if that last
            // login fails and OnOperationExecuted returns to it.
            loginName = (o as StorageOperation.SaveProfile).p.name;
            loginPassword = (o as StorageOperation.SaveProfile).p.password;

            mainPlace = MainPlace.NONE;
            ExecuteOperation(new StorageOperation.ProfileLogin((o as StorageOperation.SaveProfile).p));
        }
        else
        {
            mainPlace = MainPlace.ONLINE_CREATE;
        }
    }

    /// <summary>
    /// Does not read o, so the delete dialog's Cancel can call it with null to rebuild the local
    /// screens without a storage call.
    /// </summary>
    private void OnGetProfileNamesExecuted(StorageOperation.Operation o)
    {
        UpdateProfileList();

        // With no profiles, the list is skipped and the create form opens with the placeholder
        // name.
        if (PlayerProfileController.get.Count == 0)
        {
            profileName = Local.STR["DefaultProfileName"];
            mainPlace = MainPlace.LOCAL_CREATE;
            sidePlace = SidePlace.NONE;
        }
        else
        {
            mainPlace = MainPlace.LOCAL_LOGIN;
            sidePlace = SidePlace.SHOW;
        }

        menuPlace = MenuPlace.LOCAL;
    }

    /// <summary>
    /// Refreshes the name list, sizes the scroll view to at most four rows and scrolls so the
    /// current profile is visible.
    /// </summary>
    private void UpdateProfileList()
    {
        profileNames = PlayerProfileController.get.GetProfileNames();

        // Row height plus bottom margin; with fixedHeight 28 and margin 2, each row takes 30, so
        // six names give a 120-high view showing four rows.
        float itemHeight = localProfilesStyle.fixedHeight + localProfilesStyle.margin.bottom;
        scrollViewHeight = Mathf.Min(4, profileNames.Length) * itemHeight;

        if (profileNames.Length > 0)
        {
            profileIndex = Array.IndexOf(profileNames, PlayerProfileController.get.currentProfile.name);
            if (oldProfileIndex != profileIndex)
            {
                scrollPosition = ScrollToItem(profileIndex, profileNames, 4, itemHeight, scrollPosition);
                oldProfileIndex = profileIndex;
            }
        }
    }

    /// <summary>
    /// List of local profiles in one column, with Continue to play and Delete to remove the
    /// selected profile.
    /// </summary>
    private void DrawLocalLogin()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(6);
        GUILayout.BeginVertical();
        GUILayout.Space(10);

        GUILayout.Label(Local.STR["SelectProfile"] + ":");

        GUILayout.BeginHorizontal();
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Height(scrollViewHeight));
        profileIndex = GUILayout.SelectionGrid(profileIndex, profileNames, 1, localProfilesStyle);
        GUILayout.EndScrollView();
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();

        // Makes the selected name current and runs the local chain: savegame names, infos, profile
        // load, then the next scene.
        if (GUIUtilities.Button(Local.STR["Continue"]))
        {
            PlayerProfileController.get.SetCurrentProfile(profileNames[profileIndex]);
            menuPlace = MenuPlace.NONE;
            mainPlace = MainPlace.NONE;
            sidePlace = SidePlace.NONE;
            Storage.Execute(new StorageOperation.GetSavegameNames(PlayerProfileController.get.currentProfile), OnGetSavegameNamesExecuted);
        }
        // Remembers the name so the confirmation dialog can show it and delete that profile.
        if (GUIUtilities.Button(Local.STR["Delete"], GUILayout.MaxWidth(75)))
        {
            menuPlace = MenuPlace.NONE;
            mainPlace = MainPlace.NONE;
            sidePlace = SidePlace.NONE;
            deleteProfileName = profileNames[profileIndex];
            showDeleteProfile = true;
        }

        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.Space(6);
        GUILayout.EndHorizontal();
    }
    
    /// <summary>
    /// Next step of the local chain; a failure shows the profile list again.
    /// </summary>
    private void OnGetSavegameNamesExecuted(StorageOperation.Operation o)
    {
        if (o.success)
        {
            Storage.Execute(new StorageOperation.GetSavegameInfos(PlayerProfileController.get.currentProfile), OnGetSavegameInfosExecuted);
        }
        else
        {
            mainPlace = MainPlace.LOCAL_LOGIN;
        }
    }
    
    /// <summary>
    /// Next step of the local chain; a failure shows the profile list again.
    /// </summary>
    private void OnGetSavegameInfosExecuted(StorageOperation.Operation o)
    {
        if (o.success)
        {
            Storage.Execute(new StorageOperation.LoadProfile(PlayerProfileController.get.currentProfile), OnLoadProfileExecuted);
        }
        else
        {
            mainPlace = MainPlace.LOCAL_LOGIN;
        }
    }
    
    /// <summary>
    /// The next scene loads whatever the load result.
    /// </summary>
    private void OnLoadProfileExecuted(StorageOperation.Operation o)
    {
        LevelLoader.get.Load(Application.loadedLevel + 1);
    }

    /// <summary>
    /// Confirmation dialog; Enter deletes, Escape cancels.
    /// </summary>
    private void DrawDeleteProfile(int id)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical(GUILayout.MinWidth(250));
        GUILayout.Space(10);

        GUILayout.Label(Local.STR["ConfirmDeleteProfile"]);

        GUILayout.Space(10);

        GUILayout.Label(deleteProfileName);

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();

        if (GUIUtilities.Button(Local.STR["Delete"]) || GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return"))
        {
            showDeleteProfile = false;
            // The profile object is looked up by the stored name just before deletion.
            Storage.Execute(new StorageOperation.DeleteProfile(PlayerProfileController.get.GetProfile(deleteProfileName)), OnDeleteProfileExecuted);
        }

        if (GUIUtilities.Button(Local.STR["Cancel"]) || GUIUtilities.HotkeyRaw("escape"))
        {
            showDeleteProfile = false;
            // Rebuilds the list or create screen from names already known, with no storage call.
            OnGetProfileNamesExecuted(null);
        }

        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Fetches names again whatever the delete result, so the screen shows the stored state.
    /// </summary>
    private void OnDeleteProfileExecuted(StorageOperation.Operation o)
    {
        Storage.Execute(new StorageOperation.GetProfileNames(), OnGetProfileNamesExecuted);
    }

    /// <summary>
    /// Local creation form asking only for a name; unlike the online form, the name is not trimmed.
    /// </summary>
    private void DrawLocalCreate()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.BeginVertical();
        GUILayout.Space(10);

        LabeledTextField(Local.STR["ProfileNameLabel"], ref profileName);
        ErrorLabel(errorMessage);

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();

        if (GUIUtilities.Button(Local.STR["CreateProfileButton"]) || GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return"))
        {
            // Rejects an empty name, the placeholder name and a name already known; the first
            // failure sets the shown message.
            if (ErrorCheck(Local.STR["ProfileNameRequired"], profileName == "" || profileName == Local.STR["DefaultProfileName"])
                && ErrorCheck(Local.STR["ProfileExists"], PlayerProfileController.get.ProfileExists(profileName)))
            {
                AudioController.get.Play(SoundEffect.PIN_SELECT);
                errorMessage = "";
                mainPlace = MainPlace.NONE;
                Storage.Execute(new StorageOperation.ProfileIsUnique(profileName), OnLocalProfileIsUniqueExecuted);
            }
        }

        // Cancel appears only when a profile exists, so with none the user must create one here or
        // leave through the menu.
        if (PlayerProfileController.get.Count > 0)
        {
            if (GUIUtilities.Button(Local.STR["Cancel"]) || GUIUtilities.HotkeyRaw("escape"))
            {
                AudioController.get.Play(SoundEffect.PIN_SELECT);
                mainPlace = MainPlace.LOCAL_LOGIN;
                sidePlace = SidePlace.SHOW;
                menuPlace = MenuPlace.LOCAL;
            }
        }

        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.EndHorizontal();
    }
    
    /// <summary>
    /// Unique name leads to saving a new profile with that name only; otherwise the form comes
    /// back.
    /// </summary>
    private void OnLocalProfileIsUniqueExecuted(StorageOperation.Operation o)
    {
        if (o.success)
        {
            Storage.Execute(new StorageOperation.SaveProfile(new PlayerProfile(profileName)), OnLocalSaveProfileExecuted);
        }
        else
        {
            mainPlace = MainPlace.LOCAL_CREATE;
        }
    }
    
    /// <summary>
    /// Resets the field to the placeholder for later use, then goes straight to the next scene
    /// without the savegame chain.
    /// </summary>
    private void OnLocalSaveProfileExecuted(StorageOperation.Operation o)
    {
        if (o.success)
        {
            profileName = Local.STR["DefaultProfileName"];
            // Calls the login operation's OnSuccess directly, without running it through Storage.
            new StorageOperation.ProfileLogin(new PlayerProfile((o as StorageOperation.SaveProfile).p.name)).OnSuccess();
            LevelLoader.get.Load(Application.loadedLevel + 1);
        }
        else
        {
            mainPlace = MainPlace.LOCAL_CREATE;
        }
    }

    /// <summary>
    /// Returns true when error is false; on error it plays a click and sets the message, so it
    /// works as a guard in &amp;&amp; chains.
    /// </summary>
    private bool ErrorCheck(string message, bool error)
    {
        if (error)
        {
            AudioController.get.Play(SoundEffect.CLICK_BUTTON);
            errorMessage = message;
        }

        return !error;
    }

    /// <summary>
    /// Saves and restores GUI.color so only this label is red; the parameter hides the field of the
    /// same name.
    /// </summary>
    private void ErrorLabel(string errorMessage)
    {
        Color c = GUI.color;
        GUI.color = Color.red;
        GUILayout.Label(errorMessage);
        GUI.color = c;
    }

    /// <summary>
    /// Both shorter overloads pass the errorMessage field by reference, so editing any field clears
    /// the shown error.
    /// </summary>
    private void LabeledTextField(string label, ref string text)
    {
        LabeledTextField(label, ref text, ref errorMessage, TextFieldOption.NORMAL);
    }

    private void LabeledTextField(string label, ref string text, TextFieldOption option)
    {
        LabeledTextField(label, ref text, ref errorMessage, option);
    }

    /// <summary>
    /// Draws a label and a text field of at most 260 width and writes changes back to text; only a
    /// change in length is acted on.
    /// </summary>
    private void LabeledTextField(string label, ref string text, ref string errorMessage, TextFieldOption option)
    {
        const float controlWidth = 260;

        GUILayout.Label(label, GUILayout.MaxWidth(controlWidth));

        string o = "";

        // For masked fields the control edits the star string, so the real text must be rebuilt
        // from the length change.
        if (option == TextFieldOption.MASKED)
            for (int i = 0; i < text.Length; i++)
                o += '*';
        else o = text;

        string n = GUILayout.TextField(o, GUILayout.MaxWidth(controlWidth));

        if (text.Length != n.Length)
        {
            errorMessage = "";

            // Shorter input cuts the real text to the new length; longer input appends the new
            // tail. With text "abc", typing d gives "***d" and text becomes "abcd"; deleting one
            // star gives "ab".
            if (option == TextFieldOption.MASKED)
            {
                if (n.Length < o.Length)
                    text = text.Substring(0, n.Length);
                else text = text + n.Substring(text.Length);
            }
            else text = n;
        }
    }
    
    /// <summary>
    /// Moves the scroll position only when there are more items than visible rows and the item lies
    /// outside the visible range.
    /// </summary>
    private Vector2 ScrollToItem(int itemIndex, string[] items, int visibleItemCount, float itemHeight, Vector2 scrollPosition)
    {
        if (items.Length > visibleItemCount)
        {
            // lastViewedItem is the bottom visible row and firstViewedItem the top. With 4 rows of
            // 30 and y 0: RoundToInt(121/30) - 1 = 3, and firstViewedItem is 0.
            int lastViewedItem = Mathf.RoundToInt((scrollPosition.y + 1 + visibleItemCount * itemHeight) / itemHeight) - 1;
            int firstViewedItem = Mathf.Max(0, lastViewedItem - (visibleItemCount - 1));
            
            if (lastViewedItem < itemIndex || firstViewedItem > itemIndex)
            {
                // Scrolls so the item becomes the bottom visible row: for item 5 with four rows of
                // 30, y becomes (5 - 3) * 30 = 60.
                scrollPosition.y = (itemIndex - (visibleItemCount - 1)) * itemHeight;
            }
        }

        return scrollPosition;
    }
}
