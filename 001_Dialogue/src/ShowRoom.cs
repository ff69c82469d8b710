/*
 * Runs the showroom scene. At Start it subscribes to GameController signals and, depending on
 * InfoController's game mode, places one or two glatorian models on the podium; in tower mode it
 * also shows the last level reward and sets the tower-of-souls fill. Signal turns named click
 * messages into GUI blocks opened through GUIController.ShowBlock, but only while GUIController is
 * not waiting for the user and LevelLoader is not loading. Each Draw method is an immediate-mode
 * callback that redraws its whole window every GUI pass while its block is open, and it closes
 * itself through CloseBlock. Fight menus write player1 and player2 into InfoController before
 * calling LevelLoader.Load, and the static options screen edits Options.shadow until it is
 * applied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShowRoom : MonoBehaviour
{
    /// <summary>
    /// Serializable so the inspector can fill it; center is where every model is created, and
    /// twoPlayerSpacing is the x offset applied in opposite directions when two models share the
    /// podium.
    /// </summary>
    [Serializable]
    public class PodiumPosition {
        public Vector3 center;
        public float twoPlayerSpacing;
    }

    public PodiumPosition podiumPosition;
    /// <summary>
    /// Renderers whose materials receive a _Cutoff value from ShowTowerOfSoulsLevel; a null entry
    /// is logged on every update instead of being skipped silently.
    /// </summary>
    public MeshRenderer[] towerOfSouls;

    /// <summary>
    /// The single player's model, or player 1's model in two-player mode; the arrow signals and the
    /// character-sheet flows change its id and template.
    /// </summary>
    private Glatorian selectedGlatorian;
    /// <summary>
    /// Created only in TWO_PLAYER_FIGHT mode, so the player-2 arrow signals and
    /// UpdateTwoPlayerPositions depend on that mode having run Start.
    /// </summary>
    private Glatorian selectedGlatorian2;

    public Rect selectOpponentWindow;
    /// <summary>
    /// Index into the current Arena Magna league's glatorians array; it starts at 0 and is only
    /// changed by clicking an opponent button.
    /// </summary>
    private int selectedOpponent;

    private Vector2 scrollPosition;

    public Texture2D characterSheetBackground;
    public Texture2D characterSheetLogo;
    public Font headlineFont;
    public Font nameFont;
    public Rect mainTitleRect;
    public Rect statsTitleRect;
    public Rect statsNameRect;
    public Rect statsRect;
    public Rect statsModifierRect;
    public Rect infoTitleRect;
    public Rect statsInfoRect;
    public Rect info1TitleRect;
    public Rect info1Rect;
    public Rect info2TitleRect;
    public Rect info2Rect;
    public Rect exitRect;

    /// <summary>
    /// Dark red used for headline text on the character sheet and in the options screen.
    /// </summary>
    static readonly Color darkRed = new Color(.2627f, 0, 0);
    /// <summary>
    /// Points added to each stat while the character sheet is open; minus buttons are enabled only
    /// while these are above zero, so the player can take back only this visit's points, and Back
    /// resets all four to zero.
    /// </summary>
    private int addedStrength;
    private int addedToughness;
    private int addedAgility;
    private int addedMind;

    public Font fightLeagueFont;
    public Color selectedColor;
    public Color hoverColor;
    public Color availableColor;
    public Color lockedColor;

    /// <summary>
    /// Options-screen state is static because ShowOptions is static and can be opened from other
    /// scenes; optionsBlock is non-null exactly while the options block is open, which stops a
    /// second copy from opening.
    /// </summary>
    private static Page page;
    private static GUIController.DrawCustomBlock caller;
    private static GUIController.GUIBlock optionsBlock;
    private static GUIStyle headlineLabel;
    private static GUIStyle pageStyle;
    /// <summary>
    /// Resolution buckets filled by InitResolutions and kept for the life of the process, so later
    /// openings reuse the first classification.
    /// </summary>
    private static List<Resolution> normalResolutions = new List<Resolution>();
    private static List<Resolution> wideResolutions = new List<Resolution>();
    private static List<Resolution> otherResolutions = new List<Resolution>();
    private static Vector2 resolutionScroll;
    private static Vector2 keyScroll;

    public GUIStyle rewardMovieStyle;
    /// <summary>
    /// Set by TowerOpponent each time it draws, so the tower fight start can close that block as
    /// well.
    /// </summary>
    private GUIController.GUIBlock towerOpponentCrapGui;
    private MovieTexture rewardMovie;
    /// <summary>
    /// Volumes saved when the scene is muted for a reward movie and written back on unmute; the
    /// table exists only between those two calls.
    /// </summary>
    private Dictionary<AudioSource, float> audioSourceVolumeTable;

    public Texture2D keyboardTexture;
    public Rect tutorialExitRect;
    public Rect spikeRect;
    public Rect fightRect;
    public Texture2D keysLightAttack;
    public Texture2D keysHeavyAttack;
    public Texture2D keysThornax;
    public Texture2D keysKick;
    public Texture2D keysLocked;
    public Texture2D keysBlock;
    public Texture2D keysDodge;
    public Texture2D keysHeal;
    public Texture2D keysTaunt;
    public Texture2D keysFlipFire;
    public Font warnock32;
    public Font warnock20;
    /// <summary>
    /// tutorialBlock and unlockBlock are non-null while their blocks are open, which stops
    /// duplicate blocks; each is cleared only by its own close buttons.
    /// </summary>
    private GUIController.GUIBlock tutorialBlock;
    private GUIController.GUIBlock twoPlayerCrapGui;
    private GUIController.GUIBlock unlockBlock;
    /// <summary>
    /// Text typed into the unlock field; it persists across GUI passes and is cleared whenever the
    /// unlock window closes.
    /// </summary>
    private string code = "";

    private void Start()
    {
        // Unsubscribed again in OnDisable, so each enabled showroom handles each signal once.
        GameController.get.signalEvent += Signal;
        switch (InfoController.get.gameMode) {
            case InfoController.GameMode.ONE_PLAYER_LEAGUE:
                OnePlayerInit();
                break;
            case InfoController.GameMode.ONE_PLAYER_TOWER:
                OnePlayerInit();
                // The reward popup is shown before the tower fill is set; both read the avatar's
                // current tower state after the last fight.
                ShowLevelRewardPopup(PlayerProfileController.get.currentProfile.avatar.lastLevelReward);
                ShowTowerOfSoulsLevel(PlayerProfileController.get.currentProfile.avatar);
                break;
            case InfoController.GameMode.TWO_PLAYER_FIGHT:
                // Both players get their own model from the infos already stored in
                // InfoController, then are pulled apart from the shared center.
                CreatePlayerModel(ref selectedGlatorian, InfoController.get.player1);
                CreatePlayerModel(ref selectedGlatorian2, InfoController.get.player2);
                UpdateTwoPlayerPositions();
                break;
            default:
                // Other modes create no model, so signals that use selectedGlatorian expect one of
                // the modes above.
                Debug.Log("Unsupported game mode: "+InfoController.get.gameMode);
                break;
        }
    }

    private void OnDisable()
    {
        // Checked first so that tearing down the scene does not call GameController.get once the
        // controller no longer exists.
        if (GameController.exist) {
            GameController.get.signalEvent -= Signal;
        }
    }

    private void OnGUI()
    {
        // Editor-only debug buttons: a forced save and a tower advance that replays the same
        // reward and tower-fill steps as entering the scene in tower mode.
        if (Application.isEditor) {
            GUI.skin = GUIController.get.defaultSkin;
            Rect r = new Rect(0, CameraController.get.screenRect.height - 25, 200, 25);
            if (GUIUtilities.Button(r, "Force auto-save game", Styles.get.defaultButton)) {
                Storage.Execute(new StorageOperation.SimpleSaveGame());
            }
            if (GUILayout.Button("Cheat (advance in tower)", Styles.get.defaultButton)) {
                PlayerProfile profile = PlayerProfileController.get.currentProfile;
                profile.avatar.AdvanceInTower();
                ShowLevelRewardPopup(profile.avatar.lastLevelReward);
                ShowTowerOfSoulsLevel(profile.avatar);
            }
        }
    }

    private void Update()
    {
        // Recomputed every frame in the editor only, so inspector edits to podiumPosition are
        // visible live; in builds the positions are set once in Start.
        if (Application.isEditor && InfoController.get.gameMode == InfoController.GameMode.TWO_PLAYER_FIGHT) {
            UpdateTwoPlayerPositions();
        }
    }

    private void OnePlayerInit()
    {
        // The model comes from the profile's active avatar; new awards are checked before the
        // deferred save starts.
        CreatePlayerModel(ref selectedGlatorian, PlayerProfileController.get.currentProfile.avatar);
        CheckForNewAwards();
        // Started by name, so renaming SaveGame breaks this call without a compiler error.
        StartCoroutine("SaveGame");
    }

    private void CreatePlayerModel(ref Glatorian g, GlatorianInfo info)
    {
        // A fresh GameObject is made each call and assigned through ref, so the caller's field
        // ends up holding the new model.
        g = new GameObject("SelectedGlatorian").AddComponent(typeof(ShowRoomGlatorian)) as Glatorian;
        g.info.id = info.id;
        // The template is chosen by casting the glatorian id's numeric value to TemplateID, so
        // both enums must line up value for value.
        g.templateID = (TemplateID) g.info.id;
        g.visible = true;
        g.position = podiumPosition.center;
        g.Idle();
    }

    private void UpdateTwoPlayerPositions()
    {
        // Vector3.left is (-1,0,0), so player 1 ends up at center + spacing on x and player 2 at
        // center - spacing; with center (0,0,0) and spacing 2, player 1 stands at x=2 and player 2
        // at x=-2.
        selectedGlatorian.position = podiumPosition.center - podiumPosition.twoPlayerSpacing*Vector3.left;
        selectedGlatorian2.position = podiumPosition.center + podiumPosition.twoPlayerSpacing*Vector3.left;
    }

    /// <summary>
    /// Waits one frame, then every frame while LevelLoader is fading, so the save runs only after
    /// the scene fade has finished.
    /// </summary>
    IEnumerator SaveGame()
    {
        yield return 0;
        while (LevelLoader.get.isFading) {
            yield return 0;
        }
        Storage.Execute(new StorageOperation.SimpleSaveGame());
    }

    private void Signal(string message)
    {
        // Every case does nothing while GUIController is waiting for the user or a level is
        // loading, so a click during a popup or a scene change is dropped, not queued.
        switch (message) {
            case "GlatorianSelected":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    // Sent by SaveAndUpdate after an unlock code; it re-syncs the model with the
                    // profile's avatar in case that changed.
                    selectedGlatorian.info.id = PlayerProfileController.get.currentProfile.avatar.id;
                    selectedGlatorian.templateID = (TemplateID) PlayerProfileController.get.currentProfile.avatar.id;
                }
                break;
            case "AvatarClicked":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    GUIController.get.ShowBlock(DrawCharacterSheet);
                    AudioController.get.PlaySound("Impact sound - sword on shield");
                }
                break;
            case "ExitClicked":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    GUIController.get.ShowBlock(ArenaMagnaFight);
                    AudioController.get.PlaySound("Impact sound - sword on shield");
                }
                break;
            case "ExitClickedVulcanus":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    GUIController.get.ShowBlock(DrawExitMenu);
                    AudioController.get.PlaySound("Impact sound - sword on shield");
                }
                break;
            case "ExitClickedVulcanusTwoPlayers":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    GUIController.get.ShowBlock(DrawTwoPlayerFightExit);
                    AudioController.get.PlaySound("Impact sound - sword on shield");
                }
                break;
            case "AwardBannerClicked":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    GUIController.get.ShowBlock(DrawAwards);
                    AudioController.get.PlaySound("Book flip");
                }
                break;
            case "BigShieldClicked":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    ShowOptions();
                    AudioController.get.PlaySound("Small Clang when clicking on shields 2");
                }
                break;
            case "TutorialShieldClicked":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    ShowFightTutorial();
                    AudioController.get.PlaySound("Small Clang when clicking on shields 2");
                }
                break;
            case "ShieldColumnClicked":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    ShowUnlockGlatorian();
                    AudioController.get.PlaySound("Impact sound - sword on shield");
                }
                break;
            case "QuitShieldClicked":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    GUIController.get.Clear();
                    AudioController.get.PlaySound("Impact sound - sword on shield");
                    LevelLoader.get.Load(Scene.MainMenu);
                }
                break;
            case "RightArrowClicked":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    ShowNextGlatorian(selectedGlatorian);
                    // The one-player arrows also make the shown glatorian the profile's active
                    // avatar and refresh the tower fill for that avatar's own tower.
                    PlayerProfileController.get.currentProfile.SetAvatar(selectedGlatorian.info.id);
                    ShowTowerOfSoulsLevel(PlayerProfileController.get.currentProfile.avatar);
                }
                break;
            case "LeftArrowClicked":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    ShowPreviousGlatorian(selectedGlatorian);
                    PlayerProfileController.get.currentProfile.SetAvatar(selectedGlatorian.info.id);
                    ShowTowerOfSoulsLevel(PlayerProfileController.get.currentProfile.avatar);
                }
                break;
            case "RightArrowClickedPlayer1":
                // The per-player arrow signals only change the models; their infos are read when a
                // two-player fight starts.
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    ShowNextGlatorian(selectedGlatorian);
                }
                break;
            case "LeftArrowClickedPlayer1":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    ShowPreviousGlatorian(selectedGlatorian);
                }
                break;
            case "RightArrowClickedPlayer2":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    ShowNextGlatorian(selectedGlatorian2);
                }
                break;
            case "LeftArrowClickedPlayer2":
                if (!GUIController.get.waitingForUser && !LevelLoader.get.isLoading) {
                    ShowPreviousGlatorian(selectedGlatorian2);
                }
                break;
        }
    }

    /// <summary>
    /// Cycles forward through GlatorianID values in enum order and wraps; with [A,B,C], C goes to
    /// A. If the current id is not in the enum, IndexOf gives -1 and the result is the first value.
    /// </summary>
    private void ShowNextGlatorian(Glatorian g)
    {
        GlatorianID[] glatorians = (GlatorianID[]) Enum.GetValues(typeof(GlatorianID));
        int i = Array.IndexOf(glatorians, g.info.id);
        if (i < glatorians.Length - 1) {
            g.info.id = glatorians[i+1];
        } else {
            g.info.id = glatorians[0];
        }
        ShowGlatorian(g);
    }

    /// <summary>
    /// Cycles backward with wrap; A goes to C in [A,B,C], and an id not in the enum (index -1) also
    /// goes to the last value.
    /// </summary>
    private void ShowPreviousGlatorian(Glatorian g)
    {
        GlatorianID[] glatorians = (GlatorianID[]) Enum.GetValues(typeof(GlatorianID));
        int i = Array.IndexOf(glatorians, g.info.id);
        if (i > 0) {
            g.info.id = glatorians[i-1];
        } else {
            g.info.id = glatorians[glatorians.Length - 1];
        }
        ShowGlatorian(g);
    }

    private void ShowGlatorian(Glatorian g)
    {
        // Setting templateID swaps the model; the select effect is then played on the puppet in
        // the template's movement colour.
        g.templateID = (TemplateID) g.info.id;
        EffectController.get.PlayEffect("CharacterSelectFX", g.puppet.transform, g.template.movement.color);
    }

    /// <summary>
    /// Draws the bottom row of a menu and returns true only in the frame its game button is
    /// clicked. An empty texture name leaves the game button out, Back closes the caller block
    /// itself, and only in the ShowRoom scene an extra button returns to VulcShowroom.
    /// </summary>
    private bool StartGameButton(string gameButtonTexture, string tooltip, GUIController.GUIBlock caller)
    {
        bool result = false;
        GUIStyle iconButton = new GUIStyle(Styles.get.iconButton);
        DrawBottomLineBegin();
        if (gameButtonTexture != "") {
            if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName(gameButtonTexture), tooltip), iconButton)) {
                result = true;
            }
            GUILayout.Space(20);
        }
        if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Exit"), Local.STR["Back"]), iconButton)) {
            GUIController.get.CloseBlock(caller);
        }
        if (Application.loadedLevelName == "ShowRoom") {
            GUILayout.Space(20);
            if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Exit"), Local.STR["ReturnVulcanus"]), iconButton)) {
                GUIController.get.CloseBlock(caller);
                LevelLoader.get.Load("VulcShowroom");
            }
        }
        DrawBottomLineEnd();
        return result;
    }

    /// <summary>
    /// Opens a horizontal group that DrawBottomLineEnd closes, so the two must always be called as
    /// a pair; the buttons drawn between them sit between two separator lines.
    /// </summary>
    private void DrawBottomLineBegin()
    {
        GUILayout.BeginHorizontal();
            GUILayout.Space(15);
            GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUILayout.Box("", Styles.get.seperatorLine, GUILayout.Height(4), GUILayout.ExpandWidth(true));
                GUILayout.FlexibleSpace();
            GUILayout.EndVertical();
        GUILayout.Space(20);
    }

    private void DrawBottomLineEnd()
    {
        GUILayout.Space(20);
            GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUILayout.Box("", Styles.get.seperatorLine, GUILayout.Height(4), GUILayout.ExpandWidth(true));
                GUILayout.FlexibleSpace();
            GUILayout.EndVertical();
            GUILayout.Space(15);
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Centered upper-case headline, two separator lines with a fixed 300 px gap under it, then the
    /// centered sub-headline.
    /// </summary>
    private void DrawHeadline(string headline, string subHeadline)
    {
        GUIStyle headlineStyle = new GUIStyle(GUI.skin.label);
        headlineStyle.alignment = TextAnchor.MiddleCenter;
        GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label(headline.ToUpper(), headlineStyle);
            GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
            // Headline line begin
            GUILayout.Space(15);
                GUILayout.BeginVertical();
                    GUILayout.Box("", Styles.get.seperatorLine, GUILayout.Height(4), GUILayout.ExpandWidth(true));
                GUILayout.EndVertical();
            GUILayout.Space(300);
                GUILayout.BeginVertical();
                    GUILayout.Box("", Styles.get.seperatorLine, GUILayout.Height(4), GUILayout.ExpandWidth(true));
                GUILayout.EndVertical();
            GUILayout.Space(15);
            // Headline line end
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label(subHeadline, headlineStyle);
            GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// The opponent list comes from InfoController.leagues at the index of the avatar's best fight
    /// league, and the selected index starts a fight against that entry.
    /// </summary>
    private void ArenaMagnaFight(GUIController.GUIBlock me)
    {
        // The skin font is swapped for the whole window and put back at the end, so other blocks
        // keep their font.
        Font save = GUI.skin.font;
        GUI.skin.font = fightLeagueFont;
        GUIStyle buttonStyle = new GUIStyle(Styles.get.framedBox);

        buttonStyle.imagePosition = ImagePosition.ImageAbove;
        buttonStyle.alignment = TextAnchor.MiddleCenter;
        buttonStyle.font = fightLeagueFont;

        // All opponent buttons get the same square size, taken from the widest name in league 0.
        float imageSize = GetOpponentNameWidth(buttonStyle);

        GlatorianAvatarInfo avatar = PlayerProfileController.get.currentProfile.avatar;
        Rect screen = GUIUtilities.CenterScreenRect(selectOpponentWindow, CameraController.get.screenRect);
        GlatorianInfo[] glatorians = InfoController.get.leagues[(int)avatar.bestFightOpponent.league].glatorians;
        GUILayout.BeginArea(screen, GUI.skin.window);
            DrawHeadline(Local.STR["ArenaMagna"], Local.STR["ChooseOpponent"]);
            GUILayout.Space(50);
            GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.Space(5);
                if (glatorians.Length > 0) {
                    for (int i = 0; i < glatorians.Length; i++) {
                        GUIContent label = new GUIContent("\n"+glatorians[i].id.ToString().ToUpper(), AssetController.get.GetTexture2DByName(glatorians[i].id.ToString()+"Shield"));
                        Rect buttonRect = GUILayoutUtility.GetRect(label, buttonStyle, GUILayout.Width(imageSize), GUILayout.Height(imageSize));
                        // Color button text based on state
                        Vector2 point = new Vector2(Input.mousePosition.x - screen.x, Screen.height - Input.mousePosition.y - screen.y);
                        // Hover colour wins over the selected colour, which wins over the plain
                        // available colour.
                        if (Utilities.RectContainsPoint(buttonRect, point)) {
                            GUI.contentColor = hoverColor;
                        } else if (i == selectedOpponent) {
                            GUI.contentColor = selectedColor;
                        } else {
                            GUI.contentColor = availableColor;
                        }
                        // The style's own text colour is set too, since the button label uses it.
                        buttonStyle.normal.textColor = GUI.contentColor;
                        if (GUIUtilities.Button(buttonRect, label, buttonStyle)) {
                            selectedOpponent = i;
                        }
                        // Reset at once so later controls are not tinted with this button's
                        // colour.
                        GUI.contentColor = Color.white;
                        // Add spacing
                        if (i < glatorians.Length - 1) {
                            GUILayout.FlexibleSpace();
                        }
                    }
                } else {
                    Debug.LogWarning("No old (Arena Magna) league glatorians entered in the InfoController!");
                }
                GUILayout.Space(5);
                GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.Space(50);
            if (StartGameButton("Challenge", Local.STR["FightCountdown_0"], me)) {
                GUIController.get.CloseBlock(me);
                InfoController.get.player1 = avatar;
                // The chosen opponent info becomes player 2; the avatar, not a copy, is player 1.
                InfoController.get.player2 = glatorians[selectedOpponent];
                LevelLoader.get.Load(Scene.FightArena);
            }
        GUILayout.EndArea();
        GUI.skin.font = save;
    }

    /// <summary>
    /// Width of the widest upper-cased name in league 0, skipping the player's own glatorian, plus
    /// 30 px padding; if every entry is skipped the result is 30.
    /// </summary>
    private float GetOpponentNameWidth(GUIStyle style) {
        float minWidth = 0;
        foreach (GlatorianInfo g in InfoController.get.leagues[0].glatorians) {
            if (g.id == PlayerProfileController.get.currentProfile.avatar.id) {
                continue;
            }
            float width = style.CalcSize(new GUIContent(g.id.ToString().ToUpper())).x;
            if (width > minWidth) {
                minWidth = width;
            }
        }
        return minWidth + 30;
    }

    [ContextMenu("Check for new awards")]
    private void CheckForNewAwards()
    {
        // Entry point for the inspector context menu and OnePlayerInit; without a caller block
        // nothing is closed.
        CheckForNewAwards(null);
    }

    private void CheckForNewAwards(GUIController.GUIBlock caller)
    {
        AwardController.get.UpdateNewAwards();
        if (AwardController.get.newAwards.Count > 0) {
            // Close the caller block immediately
            if (caller != null) {
                GUIController.get.CloseBlock(caller, 0);
            }
            // The localisation key is AwardUnlocked for one award and AwardsUnlocked for more, and
            // {0} is replaced with the count; 3 new awards read the AwardsUnlocked text with 3
            // filled in.
            string message = Local.STR[String.Format("Award{0}Unlocked", (AwardController.get.newAwards.Count <= 1 ? "" : "s"))].Replace("{0}", AwardController.get.newAwards.Count.ToString());
            // ShowAwardEffect runs when the notification's OK is pressed.
            GUIController.get.ShowNotification(message, Local.STR["Congratulations"], Notification.OKButton(Local.STR["OK"], ShowAwardEffect));
        }
    }

    /// <summary>
    /// Loads the credits the first time the Legend award is found unlocked; the variable is set
    /// before loading, so later checks skip it.
    /// </summary>
    private void ShowAwardEffect()
    {
        if (!InfoController.get.IsVariableSet("CreditsShown")) {
            if (AwardController.get.IsAwardUnlocked("Legend")) {
                InfoController.get.SetVariable("CreditsShown");
                LevelLoader.get.Load("Credits");
            }
        }
    }

    private void DrawAwards(GUIController.GUIBlock me)
    {
        Rect screen = CameraController.get.screenRect;
        // A fixed 750x500 window centered on the camera's screen rect.
        Rect selectAwardWindow = new Rect(screen.width/2-375, screen.height/2-250, 750, 500);
        GUILayout.BeginArea(selectAwardWindow, GUI.skin.window);
            // The sub-headline shows unlocked over total, for example 12/40.
            DrawHeadline(Local.STR["LanlelorAwards"], Local.STR["YourCollection"]+" ("+AwardController.get.unlockedAwards.Count+"/"+AwardController.get.awards.Count+")");
            GUILayout.Space(20);
            GUILayout.BeginHorizontal();
                GUILayout.Space(20); // Left
                GUIUtilities.ApplyMouseScroll(ref scrollPosition);
                scrollPosition = GUILayout.BeginScrollView(scrollPosition);
                    GUILayout.BeginHorizontal();
                        GUILayout.BeginVertical();
                            // The awards are split into three columns of ceil(n/3) items; with
                            // n=10 the ranges are 0..3, 4..6 and 7..9, and with n=0 each range is
                            // empty so no rows are drawn.
                            DrawAwardRange(0, (AwardController.get.awards.Count+2)/3-1);
                        GUILayout.EndVertical();
                        GUILayout.BeginVertical();
                            DrawAwardRange((AwardController.get.awards.Count+2)/3, (AwardController.get.awards.Count*2+2)/3-1);
                        GUILayout.EndVertical();
                        GUILayout.BeginVertical();
                            DrawAwardRange((AwardController.get.awards.Count*2+2)/3, AwardController.get.awards.Count-1);
                        GUILayout.EndVertical();
                    GUILayout.EndHorizontal();
                GUILayout.EndScrollView();
                GUILayout.Space(20); // Right
            GUILayout.EndHorizontal();
            GUILayout.Space(20);
            DrawBottomLineBegin();
                if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Exit"), Local.STR["Back"]), Styles.get.iconButton)) {
                    GUIController.get.CloseBlock(me);
                }
            DrawBottomLineEnd();
        GUILayout.EndArea();
    }

    /// <summary>
    /// The full list is copied and sorted on every call, so all three columns index the same sorted
    /// order while AwardController's own list keeps its order.
    /// </summary>
    private void DrawAwardRange(int first, int last)
    {
        List<Award> awards = AwardController.get.awards.GetRange(0, AwardController.get.awards.Count);
        awards.Sort(new Award.Comparer());
        for (int i = first; i <= last; i++)  {
            Award a = awards[i];
            GUILayout.BeginHorizontal();
                // Color subtraction also subtracts alpha, so alpha is put back; with
                // availableColor (0.8,0.6,0.2,1) the highlight is (0.2,0.4,0.8,1).
                Color highlight = Color.white - availableColor;
                highlight.a = availableColor.a;
                // Unlocked colour-picture awards are tinted with the complement, other unlocked
                // awards with availableColor and locked ones with lockedColor.
                GUI.contentColor = (a.unlocked ? (a.colorPicture ? highlight : availableColor) : lockedColor);
                GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
                if (a.colorPicture && a.unlocked) {
                    labelStyle.normal.textColor = availableColor;
                } else {
                    labelStyle.normal.textColor = Color.white;
                }
                GUILayout.Box(new GUIContent(" "+a.localizedName, a.picture, a.localizedText), labelStyle);
            GUILayout.EndHorizontal();
        }
        GUI.contentColor = Color.white;
    }

    /// <summary>
    /// An 800x600 sheet centered on screen with its content group offset by 25,50; all the
    /// inspector rects are relative to that content group.
    /// </summary>
    private void DrawCharacterSheet(GUIController.GUIBlock block)
    {
        GUIStyle headlineStyle = new GUIStyle(GUI.skin.label);
        headlineStyle.alignment = TextAnchor.MiddleCenter;
        headlineStyle.normal.textColor = darkRed;
        headlineStyle.font = headlineFont;
        GUIStyle nameStyle = new GUIStyle(GUI.skin.label);
        nameStyle.font = nameFont;
        Rect screen = CameraController.get.screenRect;
        Rect sheetRect = new Rect(screen.width/2-400, screen.height/2-300, 800, 600);
        Rect sheetContentRect = new Rect(25, 50, 775, 550);
        GUI.BeginGroup(sheetRect);
            Rect area = new Rect(0, 0, sheetRect.width, sheetRect.height);
            GUI.DrawTexture(area, characterSheetBackground, ScaleMode.ScaleAndCrop, true);
            GUI.BeginGroup(sheetContentRect);
                // Headlines
                GUI.DrawTexture(mainTitleRect, characterSheetLogo, ScaleMode.ScaleAndCrop, true);

                // Glatorian name
                GUILayout.BeginArea(statsNameRect);
                    GUILayout.FlexibleSpace();
                    GUILayout.BeginHorizontal();
                        GUILayout.Label(Local.STR["Glatorian"]+":", nameStyle);
                        GUILayout.Space(20);
                        Color save = nameStyle.normal.textColor;
                        nameStyle.normal.textColor = darkRed;
                        GUILayout.Label(Local.STR[PlayerProfileController.get.currentProfile.avatar.id.ToString()], nameStyle);
                        nameStyle.normal.textColor = save;
                    GUILayout.EndHorizontal();
                    GUILayout.FlexibleSpace();
                GUILayout.EndArea();

                // Stats
                bool statModifierActive = PlayerProfileController.get.currentProfile.avatar.unusedStatPoints > 0 || addedStrength > 0 || addedToughness > 0 || addedAgility > 0 || addedMind > 0;
                string stat_modifier_points = String.Format(" [{0}]", PlayerProfileController.get.currentProfile.avatar.unusedStatPoints);
                GUI.Label(statsTitleRect, Local.STR["Abilities"]+(statModifierActive ? stat_modifier_points : ""), headlineStyle);
                DrawStats(statsRect);
                DrawStatModifiers(statsModifierRect);

                // Effects
                GUI.Label(infoTitleRect, Local.STR["Effects"], headlineStyle);
                DrawEffects(statsInfoRect);

                // 1st Additional information
                GUI.Label(info1TitleRect, Local.STR["YourFightStats"], headlineStyle);
                DrawFightStats(info1Rect);

                // 2nd Additional information
                GUI.Label(info2TitleRect, Local.STR["AllTime"], headlineStyle);
                DrawAllTimeStats(info2Rect);

                // Back makes this visit's additions permanent: the session counters are zeroed so
                // they cannot be taken back later, and the game is saved.
                if (GUIUtilities.Button(exitRect, new GUIContent(AssetController.get.GetTexture2DByName("Exit"), Local.STR["Back"]), Styles.get.iconButton)) {
                    GUIController.get.CloseBlock(block);
                    addedStrength = 0;
                    addedToughness = 0;
                    addedAgility = 0;
                    addedMind = 0;
                    Storage.Execute(new StorageOperation.SimpleSaveGame());
                }
            GUI.EndGroup();
        GUI.EndGroup();
    }

    /// <summary>
    /// Label-styled buttons are used so each stat name carries a tooltip; their click result is
    /// ignored.
    /// </summary>
    private void DrawStats(Rect area) {
        GlatorianAvatarInfo avatar = PlayerProfileController.get.currentProfile.avatar;
        GUILayout.BeginArea(area);
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                string strength_tooltip = String.Format(Local.STR["StrengthTooltip_P2"]);
                GUIUtilities.Button(new GUIContent(Local.STR["Strength"], strength_tooltip), GUI.skin.label);
                GUILayout.FlexibleSpace();
                GUILayout.Label(avatar.stats.strength.ToString(""));
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                string toughness_tooltip = String.Format(Local.STR["ToughnessTooltip_P2"]);
                GUIUtilities.Button(new GUIContent(Local.STR["Toughness"], toughness_tooltip), GUI.skin.label);
                GUILayout.FlexibleSpace();
                GUILayout.Label(avatar.stats.toughness.ToString());
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                string agility_tooltip = String.Format(Local.STR["AgilityTooltip_P2"]);
                GUIUtilities.Button(new GUIContent(Local.STR["Agility"], agility_tooltip), GUI.skin.label);
                GUILayout.FlexibleSpace();
                GUILayout.Label(avatar.stats.agility.ToString());
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                string mind_tooltip = String.Format(Local.STR["MindTooltip_P2"]);
                GUIUtilities.Button(new GUIContent(Local.STR["Mind"], mind_tooltip), GUI.skin.label);
                GUILayout.FlexibleSpace();
                GUILayout.Label(avatar.stats.mind.ToString());
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Points move between unusedStatPoints and addedStats, so their sum stays fixed; each stat may
    /// receive added points only while its added count is below ceil(sum / 2). With a sum of 5 the
    /// cap is 3, with a sum of 4 it is 2.
    /// </summary>
    private void DrawStatModifiers(Rect area) {
        GlatorianAvatarInfo avatar = PlayerProfileController.get.currentProfile.avatar;
        int totalPointsSpent = avatar.unusedStatPoints
                             + avatar.addedStats.strength
                             + avatar.addedStats.agility
                             + avatar.addedStats.toughness
                             + avatar.addedStats.mind;
        GUILayout.BeginArea(area);
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                // Plus needs at least one unused point and the stat under the cap; GUI.enabled is
                // reset after each button so only that button is greyed.
                GUI.enabled = avatar.unusedStatPoints > 0 && avatar.addedStats.strength < Mathf.Ceil(totalPointsSpent / 2f);
                if (GUIUtilities.Button(new GUIContent(""), Styles.get.plus)) {
                    avatar.addedStats.strength++;
                    addedStrength++;
                    avatar.unusedStatPoints--;
                }
                GUI.enabled = true;
                GUILayout.FlexibleSpace();
                // Minus checks the session counter, not avatar.addedStats, so points added in an
                // earlier visit cannot be removed here.
                GUI.enabled = addedStrength > 0;
                if (GUIUtilities.Button("", Styles.get.minus)) {
                    avatar.addedStats.strength--;
                    addedStrength--;
                    avatar.unusedStatPoints++;
                }
                GUI.enabled = true;
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                GUI.enabled = avatar.unusedStatPoints > 0 && avatar.addedStats.toughness < Mathf.Ceil(totalPointsSpent / 2f);
                if (GUIUtilities.Button("", Styles.get.plus)) {
                    avatar.addedStats.toughness++;
                    addedToughness++;
                    avatar.unusedStatPoints--;
                }
                GUI.enabled = true;
                GUILayout.FlexibleSpace();
                GUI.enabled = addedToughness > 0;
                if (GUIUtilities.Button("", Styles.get.minus)) {
                    avatar.addedStats.toughness--;
                    addedToughness--;
                    avatar.unusedStatPoints++;
                }
                GUI.enabled = true;
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                GUI.enabled = avatar.unusedStatPoints > 0 && avatar.addedStats.agility < Mathf.Ceil(totalPointsSpent / 2f);
                if (GUIUtilities.Button("", Styles.get.plus)) {
                    avatar.addedStats.agility++;
                    addedAgility++;
                    avatar.unusedStatPoints--;
                }
                GUI.enabled = true;
                GUILayout.FlexibleSpace();
                GUI.enabled = addedAgility > 0;
                if (GUIUtilities.Button("", Styles.get.minus)) {
                    avatar.addedStats.agility--;
                    addedAgility--;
                    avatar.unusedStatPoints++;
                }
                GUI.enabled = true;
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                GUI.enabled = avatar.unusedStatPoints > 0 && avatar.addedStats.mind < Mathf.Ceil(totalPointsSpent / 2f);
                if (GUIUtilities.Button("", Styles.get.plus)) {
                    avatar.addedStats.mind++;
                    addedMind++;
                    avatar.unusedStatPoints--;
                }
                GUI.enabled = true;
                GUILayout.FlexibleSpace();
                GUI.enabled = addedMind > 0;
                if (GUIUtilities.Button("", Styles.get.minus)) {
                    avatar.addedStats.mind--;
                    addedMind--;
                    avatar.unusedStatPoints++;
                }
                GUI.enabled = true;
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Every value is recomputed from the avatar's current stats on each GUI pass, so plus and
    /// minus clicks show their effect at once.
    /// </summary>
    private void DrawEffects(Rect area) {
        GlatorianAvatarInfo avatar = PlayerProfileController.get.currentProfile.avatar;
        GUIStyle valueStyle = new GUIStyle(GUI.skin.label);
        valueStyle.wordWrap = false;
        GUILayout.BeginArea(area);
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                string strength_tooltip = string.Format(Local.STR["StrengthEffectDescTooltip_P2"], InfoController.get.strengthLightDamageBonus, InfoController.get.strengthHeavyDamageBonus);
                GUIUtilities.Button(new GUIContent(Local.STR["StrengthEffectDesc_P2"]+":", strength_tooltip), GUI.skin.label);
                GUILayout.FlexibleSpace();
                float light = InfoController.get.CalcLightDamage(avatar.stats);
                float heavy = InfoController.get.CalcHeavyDamage(avatar.stats);
                // ##0.0 keeps one decimal and at least one integer digit, so 12.345 shows as 12.3
                // and 0.04 as 0.0.
                GUILayout.Label(light.ToString("##0.0") + " / " + heavy.ToString("##0.0"), valueStyle);
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                string toughness_tooltip = string.Format(Local.STR["ToughnessEffectDescTooltip_P2"], InfoController.get.toughnessHealthBonus, InfoController.get.agilityHealthBonus);
                GUIUtilities.Button(new GUIContent(Local.STR["ToughnessEffectDesc_P2"]+":", toughness_tooltip), GUI.skin.label);
                GUILayout.FlexibleSpace();
                float health = InfoController.get.CalcHealth(avatar.stats);
                // Health is rounded to a whole number by the ##0 format.
                GUILayout.Label(health.ToString("##0"), valueStyle);
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                string agility_tooltip = string.Format(Local.STR["AgilityEffectDescTooltip_P2"], InfoController.get.agilityThornaxDamageReduction);
                GUIUtilities.Button(new GUIContent(Local.STR["AgilityEffectDesc_P2"]+":", agility_tooltip), GUI.skin.label);
                GUILayout.FlexibleSpace();
                float agility = InfoController.get.CalcThornaxDamageReduction(avatar.stats);
                GUILayout.Label(agility.ToString("##0.0"), valueStyle);
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
                string mind_tooltip = string.Format(Local.STR["MindEffectDescTooltip_P2"], InfoController.get.mindThornaxDamageBonus);
                GUIUtilities.Button(new GUIContent(Local.STR["MindEffectDesc_P2"]+":", mind_tooltip), GUI.skin.label);
                GUILayout.FlexibleSpace();
                GUILayout.Label(InfoController.get.CalcThornaxDamage(avatar.stats).ToString("##0.0"), valueStyle);
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Counts for the active avatar only; DrawAllTimeStats sums the same fields over every avatar
    /// in the profile.
    /// </summary>
    private void DrawFightStats(Rect area) {
        GlatorianAvatarInfo avatar = PlayerProfileController.get.currentProfile.avatar;
        GUILayout.BeginArea(area);
            GUILayout.BeginHorizontal();
            GUILayout.Label(Local.STR["FightNr"]+":");
                GUILayout.FlexibleSpace();
                GUILayout.Label(avatar.fightsTotal.ToString());
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.Label(Local.STR["FightWon"]+":");
                GUILayout.FlexibleSpace();
                GUILayout.Label(avatar.fightsWon.ToString());
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.Label(Local.STR["FightLost"]+":");
                GUILayout.FlexibleSpace();
                GUILayout.Label(avatar.fightsLost.ToString());
            GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Totals are summed over all avatars of the current profile on each draw.
    /// </summary>
    private void DrawAllTimeStats(Rect area) {
        int fightsTotal = 0;
        int fightsWon = 0;
        int fightsLost = 0;
        foreach (GlatorianAvatarInfo avatar in PlayerProfileController.get.currentProfile.avatars) {
            fightsTotal += avatar.fightsTotal;
            fightsWon += avatar.fightsWon;
            fightsLost += avatar.fightsLost;
        }
        GUILayout.BeginArea(area);
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.Label(Local.STR["FightNr"]+":");
                GUILayout.FlexibleSpace();
                GUILayout.Label(fightsTotal.ToString());
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.Label(Local.STR["FightWon"]+":");
                GUILayout.FlexibleSpace();
                GUILayout.Label(fightsWon.ToString());
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.Label(Local.STR["FightLost"]+":");
                GUILayout.FlexibleSpace();
                GUILayout.Label(fightsLost.ToString());
            GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Same layout as the fight stats, summing spike counts over all avatars of the profile.
    /// </summary>
    private void DrawSpikeStats(Rect area) {
        int spikesTotal = 0;
        int spikesWon = 0;
        int spikesLost = 0;
        foreach (GlatorianAvatarInfo avatar in PlayerProfileController.get.currentProfile.avatars) {
            spikesTotal += avatar.spikesTotal;
            spikesWon += avatar.spikesWon;
            spikesLost += avatar.spikesLost;
        }
        GUILayout.BeginArea(area);
            GUILayout.BeginHorizontal();
            GUILayout.Label(Local.STR["SpikeNr"] + ":");
                GUILayout.FlexibleSpace();
                GUILayout.Label(spikesTotal.ToString());
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.Label(Local.STR["SpikeWon"]+":");
                GUILayout.FlexibleSpace();
                GUILayout.Label(spikesWon.ToString());
            GUILayout.EndHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.Label(Local.STR["SpikeLost"]+":");
                GUILayout.FlexibleSpace();
                GUILayout.Label(spikesLost.ToString());
            GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    private void FightOpponent(GUIController.GUIBlock block)
    {
        Font save = GUI.skin.font;
        GUI.skin.font = fightLeagueFont;

        GlatorianAvatarInfo player = PlayerProfileController.get.currentProfile.avatar;
        // The window is the screen rect adjusted by 10,10,-20,-20 through Utilities.ModifyRect.
        Rect screen = Utilities.ModifyRect(CameraController.get.screenRect, 10, 10, -20, -20);
        GUILayout.BeginArea(screen, GUI.skin.window);
            DrawHeadline(Local.STR["GlatorianLeagues"], Local.STR["ChooseOpponent"]);
            GUILayout.Space(10);
            GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                // One column per league ID, each drawn from leaguesVulcanus at the enum's numeric
                // value.
                foreach (GlatorianLeague.ID id in Enum.GetValues(typeof(GlatorianLeague.ID))) {
                    GUILayout.Space(15);
                    DrawLeague(InfoController.get.leaguesVulcanus[(int)id], player, screen);
                    GUILayout.Space(15);
                }
                GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.Space(10);
            if (StartGameButton("Challenge", Local.STR["FightCountdown_0"], block)) {
                GUIController.get.CloseBlock(block);

                InfoController.get.player1 = player;
                // The opponent is resolved from the avatar's fightOpponent, which DrawLeague sets
                // when a shield is clicked.
                InfoController.get.player2 = player.GetOpponent(InfoController.get.leaguesVulcanus, player.fightOpponent);
                // The first fight goes through the tutorial scene and later fights go straight to
                // Caves; the flag is set right after the load is requested.
                LevelLoader.get.Load(!InfoController.get.fightTutorialShown ? Scene.FightTutorial : Scene.Caves);
                InfoController.get.fightTutorialShown = true;
            }
            if (Application.isEditor) {
                Rect r = new Rect(0, screen.height - 25, 200, 25);
                if (GUIUtilities.Button(r, "Cheat (win fight)", Styles.get.defaultButton)) {
                    // Editor-only: records a win against the chosen opponent, then checks awards
                    // and closes this block if any are new.
                    player.WinFight(InfoController.GameMode.ONE_PLAYER_LEAGUE, null, selectedGlatorian, player.GetOpponent(InfoController.get.leaguesVulcanus, player.fightOpponent).id);
                    CheckForNewAwards(block);
                }
            }
        GUILayout.EndArea();
        GUI.skin.font = save;
    }

    private void DrawLeague(GlatorianLeague league, GlatorianAvatarInfo avatar, Rect screen)
    {
        // A league is unlocked once the avatar's best fight league is at or above it.
        bool unlocked = (int) avatar.bestFightOpponent.league >= (int) league.leagueID;
        GUIStyle sectionTitle = new GUIStyle(GUI.skin.label);
        sectionTitle.alignment = TextAnchor.MiddleCenter;
        GUIStyle glatorianButton = new GUIStyle(GUI.skin.button);
        glatorianButton.normal = GUIStyle.none.normal;
        glatorianButton.active = glatorianButton.normal;
        glatorianButton.hover = glatorianButton.normal;
        glatorianButton.alignment = TextAnchor.MiddleCenter;
        GUIStyle area = new GUIStyle(Styles.get.framedBox);
        if (unlocked) {
            // Only unlocked league boxes keep their normal look under the mouse.
            area.hover = area.normal;
        }
        GUI.enabled = unlocked;
        GUILayout.BeginVertical(area, GUILayout.Width(GetLeagueWidth(sectionTitle)));
            GUILayout.Label(GetLeagueName(league.leagueID), sectionTitle, GUILayout.ExpandWidth(true));
            GUILayout.Box("", Styles.get.seperatorLine, GUILayout.Height(1), GUILayout.ExpandWidth(true));
            GUILayout.Space(5);
            // opponentNr counts down once per listed opponent, skipping the player's own
            // glatorian.
            int opponentNr = league.glatorians.Length;
            // Walking backward gives positions counted from the end of the array. With 4 entries
            // and the avatar at index 1, index 3 gets position 0, index 2 position 1 and index 0
            // position 2.
            for (int i = league.glatorians.Length - 1; i >= 0; i--) {
                GlatorianInfo g = league.glatorians[i];
                if (g.id != avatar.id) {
                    opponentNr--;
                    GlatorianLeague.Position position = (GlatorianLeague.Position)(league.glatorians.Length - 1 - opponentNr);
                    // In a league below the best one every opponent can be fought; in the best
                    // league only positions at or above the best position's number can, so with
                    // best position 2 only positions 2 and up are enabled.
                    bool fightableOpponent = (int) avatar.bestFightOpponent.league > (int) league.leagueID || ((int) avatar.bestFightOpponent.position <= (int)position);
                    GUI.enabled = unlocked && fightableOpponent;
                    string fallbackTooltip = g.id.ToString();
                    GUIContent label = new GUIContent(AssetController.get.GetTexture2DByName(g.id.ToString()+"Shield"), fallbackTooltip);
                    GUILayout.BeginHorizontal();
                        GUILayout.FlexibleSpace();
                        Rect buttonRect = GUILayoutUtility.GetRect(label, glatorianButton, GUILayout.ExpandWidth(false));
                        GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    // Enabled shields use hover, then the current fightOpponent, then available
                    // colour; disabled shields always use lockedColor.
                    if (GUI.enabled) {
                        Vector2 point = new Vector2(Input.mousePosition.x - screen.x, Screen.height - Input.mousePosition.y - screen.y);
                        if (Utilities.RectContainsPoint(buttonRect, point)) {
                            GUI.contentColor = hoverColor;
                        } else if (avatar.fightOpponent.league == league.leagueID && avatar.fightOpponent.position == position) {
                            GUI.contentColor = selectedColor;
                        } else {
                            GUI.contentColor = availableColor;
                        }
                    } else {
                        GUI.contentColor = lockedColor;
                    }
                    if (GUIUtilities.Button(buttonRect, label, glatorianButton)) {
                        // Clicking writes the choice straight into the avatar, which FightOpponent
                        // reads when Challenge is pressed.
                        avatar.fightOpponent.league = league.leagueID;
                        avatar.fightOpponent.position = position;
                    }
                    GUI.contentColor = Color.white;
                }
            }
            GUILayout.Space(5);
        GUILayout.EndVertical();
        // Restored because each shield changed GUI.enabled.
        GUI.enabled = true;
    }

    /// <summary>
    /// All league columns share the width of the widest league name plus 30 px.
    /// </summary>
    private float GetLeagueWidth(GUIStyle style) {
        float minWidth = 0;
        foreach (GlatorianLeague.ID id in Enum.GetValues(typeof(GlatorianLeague.ID))) {
            float width = style.CalcSize(new GUIContent(GetLeagueName(id))).x;
            if (width > minWidth) {
                minWidth = width;
            }
        }
        return minWidth + 30;
    }

    private string GetLeagueName(GlatorianLeague.ID id)
    {
        // The key uses the enum's numeric value plus one, so the ID with value 2 reads the League3
        // string, upper-cased.
        return Local.STR[String.Format("League{0}", (int)id+1)].ToUpper();
    }

    enum Page {
        GRAPHICS,
        AUDIO,
        CONTROLS1,
        CONTROLS2
    }

    /// <summary>
    /// Only the two one-player modes have an exit menu here; the two-player mode uses
    /// DrawTwoPlayerFightExit through its own signal.
    /// </summary>
    private void DrawExitMenu(GUIController.GUIBlock me)
    {
        switch (InfoController.get.gameMode) {
            case InfoController.GameMode.ONE_PLAYER_LEAGUE:
                DrawExitMenuOnePlayerLeague(me);
                break;
            case InfoController.GameMode.ONE_PLAYER_TOWER:
                DrawExitMenuOnePlayerTower(me);
                break;
            default:
                Debug.Log("Unsupported game mode "+InfoController.get.gameMode);
                break;
        }
    }

    private void DrawExitMenuOnePlayerLeague(GUIController.GUIBlock block)
    {
        Rect screen = CameraController.get.screenRect;
        GUILayout.BeginArea(screen);
        GUIUtilities.BeginCenter();
        GUILayout.BeginHorizontal(GUI.skin.window);
            // Challenge swaps this menu for the league opponent picker.
            if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Challenge"), Local.STR["FightGame"]), Styles.get.iconButton)) {
                GUIController.get.CloseBlock(block);
                GUIController.get.ShowBlock(FightOpponent);
            }
            GUILayout.Space(15);
            if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Tents"), Local.STR["TalkGame"]), Styles.get.iconButton)) {
                GUIController.get.CloseBlock(block, 0);
                LevelLoader.get.Load("VulcDwelling");
            }
            GUILayout.Space(15);
            if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Exit"), Local.STR["Back"]), Styles.get.iconButton)) {
                GUIController.get.CloseBlock(block);
            }
        GUILayout.EndHorizontal();
        GUIUtilities.EndCenter();
        if (Application.isEditor) {
            // Editor-only shortcut to the Arena Magna showroom.
            if (GUILayout.Button("Load showroom for Arena Magna")) {
                GUIController.get.CloseBlock(block, 0);
                LevelLoader.get.Load("ShowRoom");
            }
        }
        GUILayout.EndArea();
    }

    private void DrawExitMenuOnePlayerTower(GUIController.GUIBlock me)
    {
        Rect screen = CameraController.get.screenRect;
        GUILayout.BeginArea(screen);
        GUIUtilities.BeginCenter();
        GUILayout.BeginHorizontal(GUI.skin.window);
            if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Challenge"), Local.STR["FightGame"]), Styles.get.iconButton)) {
                GUIController.get.CloseBlock(me, 0);
                // Any open tower opponent block is closed too before the fight scene loads.
                if (towerOpponentCrapGui != null) {
                    GUIController.get.CloseBlock(towerOpponentCrapGui, 0);
                }
                PlayerProfile profile = PlayerProfileController.get.currentProfile;
                // The opponent is the tower level at the avatar's current level index.
                GlatorianTowerOpponent opponent = InfoController.get.towers.GetTower(profile.avatar.id).levels[profile.avatar.towerLevel];
                InfoController.get.player1 = profile.avatar;
                // Kick and back roll are looked up for towerLevel - 1, the last level before the
                // current one; at towerLevel 0 the query uses -1.
                InfoController.get.player1.canKick = InfoController.get.towers.IsMoveAvailable(profile.avatar.towerLevel - 1, GlatorianTowerLevelReward.Move.KICK);
                InfoController.get.player1.canBackroll = InfoController.get.towers.IsMoveAvailable(profile.avatar.towerLevel - 1, GlatorianTowerLevelReward.Move.BACKROLL);
                InfoController.get.player2 = opponent;
                if (!InfoController.get.fightTutorialShown) {
                    // Before the first tower fight the tutorial runs and is told which scene to
                    // continue to, so it leads into this opponent's arena.
                    ShowTutorial.exitToScene = opponent.scene;
                    LevelLoader.get.Load(Scene.FightTutorial);
                    InfoController.get.fightTutorialShown = true;
                } else {
                    LevelLoader.get.Load(opponent.scene);
                }
            }
            GUILayout.Space(15);
            if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Exit"), Local.STR["Back"]), Styles.get.iconButton)) {
                GUIController.get.CloseBlock(me);
            }
        GUILayout.EndHorizontal();
        GUIUtilities.EndCenter();
        GUILayout.EndArea();
    }

    public static void ShowOptions()
    {
        ShowOptions(null);
    }

    /// <summary>
    /// Does nothing while the options block is already open. Otherwise it remembers the block to
    /// reopen on Cancel or Close, starts on the one-player controls page, resets Options.shadow and
    /// fills the resolution lists once.
    /// </summary>
    public static void ShowOptions(GUIController.DrawCustomBlock callerBlock)
    {
        if (optionsBlock == null) {
            caller = callerBlock;
            page = Page.CONTROLS1;
            Options.ResetShadow();
            InitResolutions();
            optionsBlock = GUIController.get.ShowBlock(DrawOptions);
        }
    }

    static private void DrawOptions(GUIController.GUIBlock block)
    {
        // Styles are rebuilt from the current skin on every pass, so the page methods always read
        // the current skin's label and box.
        headlineLabel = new GUIStyle(GUI.skin.label);
        headlineLabel.alignment = TextAnchor.MiddleCenter;
        headlineLabel.normal.textColor = darkRed;
        pageStyle = new GUIStyle(GUI.skin.box);
        pageStyle.padding.Add(new Rect(10, 10, 10, 10));

        GUILayout.BeginArea(Utilities.Scale(CameraController.get.screenRect, 0.95f, true));
            GUIUtilities.BeginCenter();
                GUILayout.BeginVertical(GUI.skin.window);
                    GUILayout.BeginHorizontal();
                        // The empty 670 px and 275 px spaces set a minimum width and height for
                        // the window.
                        GUILayout.Space(670);
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                        GUILayout.BeginVertical();
                            GUILayout.Space(275);
                        GUILayout.EndVertical();
                        GUILayout.BeginHorizontal();
                            GUILayout.BeginVertical();
                                DrawPageSelect();
                            GUILayout.EndVertical();
                            GUILayout.BeginVertical();
                                DrawPage();
                            GUILayout.EndVertical();
                        GUILayout.EndHorizontal();
                    GUILayout.EndHorizontal();
                    GUILayout.Space(5);
                    GUILayout.BeginHorizontal();
                        GUILayout.Space(12);
                        DrawVersion();
                        DrawCredits();
                        GUILayout.Space(10);
                        DrawClose();
                        GUILayout.Space(12);
                    GUILayout.EndHorizontal();
                GUILayout.EndVertical();
            GUIUtilities.EndCenter();
        GUILayout.EndArea();
    }

    private static void DrawPageSelect()
    {
        DrawPageSelectButton(Local.STR["OnePlayerControls"], Page.CONTROLS1);
        DrawPageSelectButton(Local.STR["TwoPlayerControls"], Page.CONTROLS2);
        DrawPageSelectButton(Local.STR["Graphics"], Page.GRAPHICS);
        DrawPageSelectButton(Local.STR["Audio"], Page.AUDIO);
    }

    /// <summary>
    /// The selected page's button uses the active background in every state, so it stays
    /// highlighted.
    /// </summary>
    private static void DrawPageSelectButton(string buttonName, Page targetPage)
    {
        GUIStyle activeButton = new GUIStyle(GUI.skin.button);
        activeButton.normal.background = activeButton.active.background;
        activeButton.hover.background = activeButton.active.background;
        if (GUIUtilities.Button(buttonName, (page != targetPage ? GUI.skin.button : activeButton), GUILayout.Width(140))) {
            page = targetPage;
        }
    }

    private static void DrawPage()
    {
        switch (page) {
            case Page.GRAPHICS:
                DrawGraphics();
                break;
            case Page.AUDIO:
                DrawAudio();
                break;
            case Page.CONTROLS1:
                DrawControls1();
                break;
            case Page.CONTROLS2:
                DrawControls2();
                break;
        }
    }

    private static void InitResolutions()
    {
        // Runs only while all three lists are empty, so if no resolution qualifies the scan
        // repeats on the next opening.
        if (normalResolutions.Count + wideResolutions.Count + otherResolutions.Count == 0) {
            Resolution[] all = Screen.resolutions;
            foreach (Resolution r in all) {
                // Resolutions under 800x600 are left out.
                if (r.width >= 800 && r.height >= 600) {
                    float ratio = r.width / (r.height * 1f);
                    // Sorted by aspect ratio: 1024x768 (1.333) counts as normal, 1920x1080 (1.778)
                    // and 1280x800 (1.6) as widescreen, and 1280x1024 (1.25) as other.
                    if (ratio > 1.3f && ratio < 1.4f) {
                        normalResolutions.Add(r);
                    } else if (ratio > 1.55f && ratio < 1.8f) {
                        wideResolutions.Add(r);
                    } else {
                        otherResolutions.Add(r);
                    }
                }
            }
        }
    }

    private static void DrawGraphics()
    {
        GUILayout.BeginHorizontal(pageStyle, GUILayout.Width(500), GUILayout.ExpandHeight(false));
            GUILayout.BeginVertical();
                GUILayout.Label(Local.STR["QualityLevel"] + ":", headlineLabel);
                    // The slider is rounded so the quality level stays a whole number between the
                    // Fastest and Fantastic values.
                    Options.shadow.qualityLevel = Mathf.RoundToInt(GUILayout.HorizontalSlider(Options.shadow.qualityLevel, (int)QualityLevel.Fastest, (int)QualityLevel.Fantastic));
                GUILayout.BeginHorizontal();
                    GUILayout.Label(Local.STR["Fastest"], GUILayout.ExpandWidth(true));
                    GUILayout.Label(Local.STR["Best"]);
                GUILayout.EndHorizontal();
                GUILayout.Space(20);
                GUILayout.Label(Local.STR["Resolutions"]+":", headlineLabel);
                resolutionScroll = GUILayout.BeginScrollView(resolutionScroll, GUILayout.Height(159));
                    GUILayout.BeginHorizontal();
                    GUILayout.BeginVertical();
                        DrawResolutions(normalResolutions, Local.STR["Normal"]);
                    GUILayout.EndVertical();
                    GUILayout.BeginVertical();
                        DrawResolutions(wideResolutions, Local.STR["Widescreen"]);
                    GUILayout.EndVertical();
                    GUILayout.BeginVertical();
                        DrawResolutions(otherResolutions, Local.STR["Others"]);
                    GUILayout.EndVertical();
                    GUILayout.EndHorizontal();
                GUILayout.EndScrollView();
            GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Outside the editor an empty bucket draws nothing, not even its heading, and the resolution
    /// in Options.shadow is drawn with the active label look.
    /// </summary>
    private static void DrawResolutions(List<Resolution> list, string label) {
        GUIStyle fixedStyle = new GUIStyle(GUI.skin.label);
        GUIStyle normalStyle = new GUIStyle(fixedStyle);
        normalStyle.normal = fixedStyle.active;
        if (list.Count > 0 || Application.isEditor) {
            GUILayout.Label(label+":", fixedStyle, GUILayout.ExpandWidth(true));
            if (!Application.isEditor) {
                foreach (Resolution sr in list) {
                    if (GUILayout.Button(Utilities.FormatResolution(sr), (!Utilities.IsEqual(Options.shadow.resolution, sr) ? fixedStyle : normalStyle))) {
                        Options.shadow.resolution = sr;
                    }
                }
            } else {
                // Create some dummy resolutions
                for (int i = 0; i < 15; i++) {
                    GUILayout.Button("1234x1234 (dummy)", fixedStyle, GUILayout.ExpandWidth(true));
                }
            }
        }
    }

    private static void DrawAudio()
    {
        GUILayout.BeginHorizontal(pageStyle, GUILayout.Width(500));
            GUILayout.BeginVertical();
                GUILayout.Label(Local.STR["MasterVolume"] + ":", headlineLabel);
                    // Master volume is written straight to AudioController, not to Options.shadow,
                    // so Cancel does not undo it here.
                    AudioController.get.masterVolume = GUILayout.HorizontalSlider(AudioController.get.masterVolume, 0, 1);
                GUILayout.BeginHorizontal();
                    GUILayout.Label(Local.STR["Min"], GUILayout.ExpandWidth(true));
                    GUILayout.Label(Local.STR["Max"]);
                GUILayout.EndHorizontal();
                GUILayout.Label("", GUILayout.ExpandHeight(true));
            GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }

    private static void DrawControls1()
    {
        GUIStyle style = new GUIStyle(GUI.skin.label);
        style.alignment = TextAnchor.MiddleCenter;
        GUILayout.BeginHorizontal(pageStyle, GUILayout.Width(500));
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical();
                GUILayout.BeginHorizontal();
                    GUILayout.Label(Local.STR["Player1"].ToUpper(), style, GUILayout.Width(240));
                GUILayout.EndHorizontal();
                DrawKeyBindings(PlayerNr.PLAYER1);
            GUILayout.EndVertical();
            GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    private static void DrawControls2()
    {
        GUIStyle style = new GUIStyle(GUI.skin.label);
        style.alignment = TextAnchor.MiddleCenter;

        GUILayout.BeginHorizontal(pageStyle, GUILayout.Width(500));
            GUILayout.BeginVertical();
                GUILayout.BeginHorizontal();
                    GUILayout.Label(Local.STR["Player1"].ToUpper(), style, GUILayout.ExpandWidth(true));
                GUILayout.EndHorizontal();
                DrawKeyBindings(PlayerNr.MULTIPLAYER1);
            GUILayout.EndVertical();
            GUILayout.Space(20);
            GUILayout.BeginVertical();
                GUILayout.BeginHorizontal();
                    GUILayout.Label(Local.STR["Player2"].ToUpper(), style, GUILayout.ExpandWidth(true));
                GUILayout.EndHorizontal();
                DrawKeyBindings(PlayerNr.MULTIPLAYER2);
            GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }

    private static void DrawKeyBindings(PlayerNr playerNr)
    {
        // Both key columns on the two-player page share the static keyScroll, so they scroll
        // together.
        GUIUtilities.ApplyMouseScroll(ref keyScroll);
        keyScroll = GUILayout.BeginScrollView(keyScroll);
            GUILayout.BeginHorizontal();
                GUILayout.Label(Local.STR["Action"], headlineLabel, GUILayout.ExpandWidth(true));
                GUILayout.Label(Local.STR["Key"], headlineLabel, GUILayout.Width(120));
            GUILayout.EndHorizontal();

            bool first = true;
            for (int i = 0; i < Options.shadow.keyBindings.listOfBindings.Length; i++) {
                KeyBindingSet.KeyBinding b = Options.shadow.keyBindings.listOfBindings[i];
                // Only bindings whose name starts with the PlayerNr enum name are listed, with 5
                // px between rows and none before the first.
                if (b.name.StartsWith(playerNr.ToString())) {
                    GUILayout.Space(first ? 0 : 5);
                    DrawKeyBinding(b);
                    first = false;
                }
            }
        GUILayout.EndScrollView();
    }

    private static void DrawKeyBinding(KeyBindingSet.KeyBinding binding) {
        GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
        buttonStyle.alignment = TextAnchor.MiddleCenter;
        GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.alignment = TextAnchor.MiddleLeft;
        GUILayout.BeginHorizontal();
            // A binding with no localisation entry leaves an empty row.
            if (Local.STR.ContainsKey(binding.name)) {
                GUILayout.Label(Local.STR[binding.name], labelStyle, GUILayout.ExpandWidth(true));
                if (GUIUtilities.Button(binding.binding, buttonStyle, GUILayout.Width(120))) {
                    // The key window edits Options.shadow's binding set, so the change waits for
                    // Apply or Close like the other options.
                    GUIController.get.ShowWindow(new KeyInputWindow(Local.STR["BindingTitle"], Options.shadow.keyBindings, binding.name));
                }
            }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Closes options, applies any pending changes, clears every GUI block and loads the credits
    /// scene.
    /// </summary>
    private static void DrawCredits()
    {
        if (GUIUtilities.Button(Local.STR["Credits"])) {
            HideOptions();
            if (Options.hasChanges) {
                Options.Apply(Options.shadow);
            }
            GUIController.get.Clear();
            LevelLoader.get.Load("Credits");
        }
    }

    /// <summary>
    /// Shows the version string held by Options.
    /// </summary>
    private static void DrawVersion()
    {
        GUILayout.Label(Local.STR["Version"] + ":");
        GUILayout.Space(5);
        GUILayout.Label(Options.get.version, GUILayout.ExpandWidth(true));
    }

    private static void DrawClose()
    {
        // Cancel closes without applying; HideOptions still saves, and the caller block is
        // reopened if one was given.
        if (GUIUtilities.Button(Local.STR["Cancel"])) {
            HideOptions();
            if (caller != null) {
                GUIController.get.ShowBlock(caller, 0);
            }
        }
        GUILayout.Space(10);
        // Apply commits the pending edits and keeps the window open.
        if (GUIUtilities.Button("Apply")) {
            Options.Apply(Options.shadow);
        }
        GUILayout.Space(10);
        // Close applies only when there are pending changes, then closes and reopens the caller
        // like Cancel.
        if (GUIUtilities.Button(Local.STR["Close"])) {
            if (Options.hasChanges) {
                Options.Apply(Options.shadow);
            }
            HideOptions();
            if (caller != null) {
                GUIController.get.ShowBlock(caller, 0);
            }
        }
    }

    /// <summary>
    /// Safe to call twice since it checks optionsBlock first; each real close also triggers a save.
    /// </summary>
    private static void HideOptions()
    {
        if (optionsBlock != null) {
            GUIController.get.CloseBlock(optionsBlock, 0);
            optionsBlock = null;
            Storage.Execute(new StorageOperation.SimpleSaveGame());
        }
    }

    private void TowerOpponent(GUIController.GUIBlock me)
    {
        // Recorded on every draw, so DrawExitMenuOnePlayerTower can close this block when a tower
        // fight starts.
        towerOpponentCrapGui = me;
        PlayerProfile profile = PlayerProfileController.get.currentProfile;
        GUILayout.Label("Avatar", GUI.skin.box);
        DrawAvatarSelection();
        GUILayout.Label("Tower opponent", GUI.skin.box);
        DrawTower(profile.avatar);
    }

    private void DrawAvatarSelection()
    {
        GUILayout.BeginHorizontal();
        foreach (GlatorianID glatorian in Enum.GetValues(typeof(GlatorianID))) {
            // The active avatar's button is tinted red; the tint is reset after each button.
            GUI.color = (glatorian != PlayerProfileController.get.currentProfile.avatar.id ? Color.white : Color.red);
            if (GUILayout.Button(glatorian.ToString())) {
                PlayerProfileController.get.currentProfile.SetAvatar(glatorian);
                // The model follows the profile's new avatar straight away.
                selectedGlatorian.templateID = (TemplateID) PlayerProfileController.get.currentProfile.avatar.id;
            }
            GUI.color = Color.white;
        }
        GUILayout.EndHorizontal();
    }

    private void DrawTower(GlatorianAvatarInfo glatorian)
    {
        GUILayout.BeginHorizontal();
        GlatorianTower tower = InfoController.get.towers.GetTower(glatorian.id);
        // With towerLevel 2, levels 0 and 1 are white, level 2 is red, and levels 3 and up are
        // grey and disabled.
        for (int i = 0; i < tower.levels.Length; i++) {
            if (i > glatorian.towerLevel) {
                GUI.color = Color.grey;
                GUI.enabled = false;
            } else if (i < glatorian.towerLevel) {
                GUI.color = Color.white;
            } else {
                GUI.color = Color.red;
            }
            GUILayout.Label(i + ": " + tower.levels[i].id, GUI.skin.button);
            GUI.color = Color.white;
            GUI.enabled = true;
        }
        GUILayout.EndHorizontal();
    }

    private void ShowLevelRewardPopup(GlatorianTowerLevelReward r)
    {
        // A null reward shows nothing; a reward with a movie plays it first and shows the popup
        // when it ends.
        if (r != null) {
            if (r.movie != GlatorianTowerLevelReward.Movie.NONE) {
                // Find movie
                string movieName = "";
                // The movie name comes from the first weapon-upgrade entry for the active avatar;
                // if none matches, the name stays empty.
                foreach (GlatorianTowerWeaponUpgrades upgrade in InfoController.get.towers.weaponUpgrades) {
                    if (upgrade.glatorian == PlayerProfileController.get.currentProfile.avatar.id) {
                        movieName = upgrade.movieName;
                        break;
                    }
                }
                // Load movie
                if (AssetController.get.HasMovieTexture(movieName)) {
                    rewardMovie = AssetController.get.GetMovieTextureByName(movieName);
                } else {
                    rewardMovie = null;
                }
                // If no movie texture exists under that name, neither the movie nor the popup is
                // shown.
                if (rewardMovie != null) {
                    // Start playback
                    MuteSoundInScene(true);
                    if (gameObject.audio == null) {
                        gameObject.AddComponent(typeof(AudioSource));
                    }
                    audio.clip = rewardMovie.audioClip;
                    audio.Play();
                    // The camera turns to face opposite its current forward; PlayRewardMovie does
                    // the same turn when the movie ends, so the two turns bring it back.
                    CameraController.get.rotation = Quaternion.LookRotation(-CameraController.main.transform.forward);
                    rewardMovieStyle.fixedWidth = CameraController.get.screenWidth;
                    rewardMovieStyle.fixedHeight = CameraController.get.screenHeight;
                    GUIController.get.ShowBlock(PlayRewardMovie, 0);
                    rewardMovie.loop = false;
                    // Stop before Play makes the movie start from its beginning.
                    rewardMovie.Stop();
                    rewardMovie.Play();
                }
            } else {
                DoShowLevelRewardPopup(r);
            }
        }
    }

    /// <summary>
    /// Draws the movie full size each pass; once playback stops the reference is cleared, and the
    /// next pass closes the block, removes the audio source, turns the camera back, unmutes and
    /// shows the reward popup.
    /// </summary>
    private void PlayRewardMovie(GUIController.GUIBlock me)
    {
        if (rewardMovie != null) {
            GUIUtilities.BeginCenter();
                GUILayout.Box(rewardMovie, rewardMovieStyle);
            if (!rewardMovie.isPlaying) {
                rewardMovie = null;
            }
            GUIUtilities.EndCenter();
        } else {
            GUIController.get.CloseBlock(me, 0);
            Destroy(audio);
            CameraController.get.rotation = Quaternion.LookRotation(-CameraController.main.transform.forward);
            MuteSoundInScene(false);
            DoShowLevelRewardPopup(PlayerProfileController.get.currentProfile.avatar.lastLevelReward);
        }
    }

    private void MuteSoundInScene(bool mute)
    {
        StartCoroutine(DoMuteSoundInScene(mute));
    }

    /// <summary>
    /// Both branches wait one frame first. Muting stores and zeroes the volume of every audio
    /// source not playing the movie's clip, and only when that clip is non-null; unmuting restores
    /// the sources still present and drops the table.
    /// </summary>
    private IEnumerator DoMuteSoundInScene(bool mute)
    {
        if (mute) {
            yield return 0;
            audioSourceVolumeTable = new Dictionary<AudioSource, float>();
            UnityEngine.Object[] things = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource));
            for (int i = 0, len = things.Length; i < len; i++) {
                AudioSource source = (AudioSource) things[i];
                if (rewardMovie.audioClip != null && source.clip != rewardMovie.audioClip) {
                    audioSourceVolumeTable.Add(source, source.volume);
                    source.volume = 0;
                }
            }
        } else {
            yield return 0;
            UnityEngine.Object[] things2 = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource));
            for (int i = 0, len = things2.Length; i < len; i++) {
                AudioSource source = (AudioSource) things2[i];
                if (audioSourceVolumeTable.ContainsKey(source)) {
                    source.volume = audioSourceVolumeTable[source];
                }
            }
            audioSourceVolumeTable.Clear();
            audioSourceVolumeTable = null;
        }
    }

    /// <summary>
    /// Each reward part is added to the message, separated by a blank line; only a move adds a
    /// picture, and the notification appears only if there is text or a picture. A weapon and stat
    /// reward gives the weapon line, a blank line, then the stats line.
    /// </summary>
    private void DoShowLevelRewardPopup(GlatorianTowerLevelReward r)
    {
        if (r != null) {
            string message = "";
            Texture2D picture = null;
            if (r.weapon != GlatorianTowerLevelReward.Weapon.NONE) {
                if (message != "") {
                    message += "\n\n";
                }
                // The weapon text key joins the weapon's numeric value and the avatar id, for
                // example WeaponUpgrade2_ followed by the id name.
                message += String.Format("{0}: {1}", Local.STR["WeaponUpgraded"], Local.STR[String.Format("WeaponUpgrade{0}_{1}", (int) r.weapon, PlayerProfileController.get.currentProfile.avatar.id.ToString())]);
            }
            if (r.agori != GlatorianTowerLevelReward.Agori.NONE) {
                if (message != "") {
                    message += "\n\n";
                }
                message += String.Format("{0}", Local.STR["AgoriUnlocked"]);
            }
            if (r.statPoints > 0) {
                if (message != "") {
                    message += "\n\n";
                }
                message += String.Format("{0}", Local.STR["StatsRewarded"]);
            }
            if (r.move != GlatorianTowerLevelReward.Move.NONE) {
                if (message != "") {
                    message += "\n\n";
                }
                // The move name key uses the move's numeric value, for example Move1Name.
                message += string.Format("{0}: {1}", Local.STR["MoveUnlocked"], Local.STR[String.Format("Move{0}Name", (int) r.move)]);
                switch (r.move) {
                    case GlatorianTowerLevelReward.Move.KICK:
                        picture = AssetController.get.GetTexture2DByName("Keystroke_Kick");
                        break;
                    case GlatorianTowerLevelReward.Move.BACKROLL:
                        picture = AssetController.get.GetTexture2DByName("Keystroke_Back_Filp_Fire");
                        break;
                    default:
                        Debug.LogWarning("Unable to show picture for move "+r.move, gameObject);
                        break;
                }
            }
            if (message != "" || picture != null) {
                GUIController.get.ShowNotification(message, Local.STR["Congratulations"], picture, Notification.OKButton(Local.STR["OK"]));
            }
        }
    }

    /**
     * For the Tower of Souls, we have to set the progress manually. Because
     * it's just a texture, we use the alpha cutoff to fake our way.
     * Value = 100% -> 0%; 1.0f -> 0.0f
     */
    private void ShowTowerOfSoulsLevel(GlatorianAvatarInfo avatar)
    {
        // Get the cut-off value in decimal notation (see above)
        int levelsCompleted = avatar.towerLevel + (avatar.towerGameCompleted ? 1 : 0);
        // A completed tower counts one extra level; with towerLevel 3 of 10 levels and not
        // completed the cutoff is 0.7, and with towerLevel 9 and completed it is 0.
        float cutOff = 1 - (float)levelsCompleted/(float)InfoController.get.towers.GetTower(avatar.id).levels.Length;
        foreach (MeshRenderer r in towerOfSouls) {
            if (r != null) {
                string cutoutProperty = "_Cutoff";
                // Every material of the renderer that has the property gets the value; others are
                // left as they are.
                foreach (Material m in r.materials) {
                    if (m.HasProperty(cutoutProperty)) {
                        m.SetFloat(cutoutProperty, cutOff);
                    }
                }
            } else {
                Debug.Log("Tower of souls reference is null. Please drag something into the slot (I will complain until you do so)", gameObject);
            }
        }
    }

    private void ShowFightTutorial()
    {
        // Opens only one tutorial block at a time; DrawTutorial clears the field when its Back
        // button is pressed.
        if (tutorialBlock == null) {
            tutorialBlock = GUIController.get.ShowBlock(DrawTutorial);
        }
    }

    private void DrawTutorial(GUIController.GUIBlock block)
    {
        Rect screen = CameraController.get.screenRect;
        // The keyboard picture is drawn at its native size, centered on screen; the two half-width
        // areas below are relative to it.
        Rect backgroundRect = new Rect(screen.width/2 - keyboardTexture.width / 2, screen.height / 2 - keyboardTexture.height / 2, keyboardTexture.width, keyboardTexture.height);
        GUI.DrawTexture(backgroundRect, keyboardTexture, ScaleMode.ScaleAndCrop, true);

        Rect leftArea = new Rect(0, 0, backgroundRect.width / 2, backgroundRect.height);
        Rect rightArea = new Rect(backgroundRect.width / 2, 0, backgroundRect.width / 2, backgroundRect.height);

        GUIStyle headlineTextStyle = new GUIStyle();
        GUIStyle textStyle = new GUIStyle();

        headlineTextStyle.font = warnock32;
        textStyle.font = warnock20;

        GUILayout.BeginArea(backgroundRect);
        GUILayout.BeginArea(leftArea);

        GUILayout.Space(30);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(Local.STR["OffensiveTitle"], headlineTextStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(40);
        GUILayout.BeginHorizontal();
        GUILayout.Space(100);
        GUILayout.Label(keysLightAttack);
        GUILayout.Space(20);
        GUILayout.Label(Local.STR["LightAttack"], textStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(60);
        GUILayout.BeginHorizontal();
        GUILayout.Space(100);
        GUILayout.Label(keysHeavyAttack);
        GUILayout.Space(20);
        GUILayout.Label(Local.STR["HeavyAttack"], textStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(60);
        GUILayout.BeginHorizontal();
        GUILayout.Space(100);
        GUILayout.Label(keysThornax);
        GUILayout.Space(20);
        GUILayout.Label(Local.STR["ShootThornax"], textStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(60);
        GUILayout.BeginHorizontal();
        GUILayout.Space(100);

        // Kick and back roll are shown as locked unless player 1's flags allow them, and those
        // flags are set when a tower fight starts.
        if (InfoController.get.player1.canKick) {
            GUILayout.Label(keysKick);
            GUILayout.Space(20);
            GUILayout.Label(Local.STR["Kick"], textStyle);
        } else {
            GUILayout.Label(keysLocked);
            GUILayout.Space(20);
            GUILayout.Label(Local.STR["LockedMove"], textStyle);
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(60);
        GUILayout.Label("", textStyle);

        GUILayout.EndArea();
        GUILayout.BeginArea(rightArea);
        // RIGHT SIDE

        GUILayout.Space(30);
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(Local.STR["DefensiveTitle"], headlineTextStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(40);
        GUILayout.BeginHorizontal();
        GUILayout.Space(100);
        GUILayout.Label(keysBlock);
        GUILayout.Space(20);
        GUILayout.Label(Local.STR["Block"], textStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(60);
        GUILayout.BeginHorizontal();
        GUILayout.Space(100);
        GUILayout.Label(keysDodge);
        GUILayout.Space(20);
        GUILayout.Label(Local.STR["Dodge"], textStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(60);
        GUILayout.BeginHorizontal();
        GUILayout.Space(100);
        GUILayout.Label(keysHeal);
        GUILayout.Space(20);
        GUILayout.Label(Local.STR["Heal"], textStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(60);
        GUILayout.BeginHorizontal();
        GUILayout.Space(100);
        GUILayout.Label(keysTaunt);
        GUILayout.Space(20);
        GUILayout.Label(Local.STR["Taunt"], textStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(60);
        GUILayout.BeginHorizontal();
        GUILayout.Space(100);
        if (InfoController.get.player1.canBackroll) {
            GUILayout.Label(keysFlipFire);
            GUILayout.Space(20);
            GUILayout.Label(Local.STR["BackFlipFire"], textStyle);
        } else {
            GUILayout.Label(keysLocked);
            GUILayout.Space(20);
            GUILayout.Label(Local.STR["LockedMove"], textStyle);
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.EndArea();
        GUILayout.EndArea();

        // Exit
        Texture2D icon = AssetController.get.GetTexture2DByName("Exit");
        // With a 1024x768 screen, a 64x64 icon and a 600 px tall background, the button sits at x
        // 280, y 560 and is 84x84.
        Rect exitRect = new Rect((screen.width - icon.width) / 2 - 200, screen.height / 2 + backgroundRect.height / 2 - icon.height - 60, icon.width + 20, icon.height + 20);

        if (GUIUtilities.Button(exitRect, new GUIContent(AssetController.get.GetTexture2DByName("Exit"), Local.STR["Back"]), Styles.get.iconButton)) {
            GUIController.get.CloseBlock(block);
            tutorialBlock = null;
        }
    }

    private void TwoPlayerFight(GUIController.GUIBlock me)
    {
        // Recorded each draw so StartTwoPlayerFight can close this block as well.
        twoPlayerCrapGui = me;
        Rect screen = CameraController.get.screenRect;
        GUILayout.BeginArea(screen);
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            DrawMainMenuButton(me);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.Label("Player 1", GUI.skin.box);
            DrawAvatarSelection(selectedGlatorian);
            GUILayout.FlexibleSpace();
            GUILayout.Label(InfoController.get.player2IsAI ? "AI" : "Player 2", GUI.skin.box);
            DrawAvatarSelection(selectedGlatorian2);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // Format items put wins first, then the text, then losses; 3 wins and 2 losses read 3,
            // the GamesWon text, then 2.
            GUILayout.Label(String.Format("{1} {0} {2}", Local.STR["GamesWon"], PlayerProfileController.get.currentProfile.twoPlayerGamesWon, PlayerProfileController.get.currentProfile.twoPlayerGamesLost), GUI.skin.box);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Unlike ShowNextGlatorian and ShowPreviousGlatorian these buttons do not wrap; at either end
    /// of the enum a click changes nothing.
    /// </summary>
    private void DrawAvatarSelection(Glatorian g)
    {
        GUILayout.BeginHorizontal();
            if (GUILayout.Button("<")) {
                GlatorianID[] glatorians = (GlatorianID[]) Enum.GetValues(typeof(GlatorianID));
                int i = Array.IndexOf(glatorians, g.info.id);
                if (i > 0) {
                    g.info.id = glatorians[i-1];
                    g.templateID = (TemplateID) g.info.id;
                }
            }
            GUILayout.Label(Local.STR[g.templateID.ToString()], GUI.skin.box, GUILayout.Width(150));
            if (GUILayout.Button(">")) {
                GlatorianID[] glatorians = (GlatorianID[]) Enum.GetValues(typeof(GlatorianID));
                int i = Array.IndexOf(glatorians, g.info.id);
                if (i < glatorians.Length - 1) {
                    g.info.id = glatorians[i+1];
                    g.templateID = (TemplateID) g.info.id;
                }
            }
        GUILayout.EndHorizontal();
    }

    private void DrawMainMenuButton(GUIController.GUIBlock caller)
    {
        if (GUILayout.Button(Local.STR["BackToMainMenu"])) {
            GUIController.get.CloseBlock(caller, 0);
            LevelLoader.get.Load(Scene.MainMenu);
        }
    }

    private void DrawTwoPlayerFightExit(GUIController.GUIBlock me)
    {
        Rect screen = CameraController.get.screenRect;
        GUILayout.BeginArea(screen);
            GUIUtilities.BeginCenter();
            GUILayout.BeginHorizontal(GUI.skin.window);
            // One button per arena, each starting the fight in that arena; Back only closes this
            // menu.
            DrawStartFightButton(Local.STR["FightInVulcanus"], GlatorianTowerOpponent.Arena.Vulcanus, "VulcanusArena", me);
            GUILayout.Space(15);
            DrawStartFightButton(Local.STR["FightInCaves"], GlatorianTowerOpponent.Arena.Caves, "Caves", me);
            GUILayout.Space(15);
            DrawStartFightButton(Local.STR["FightInArenaMagna"], GlatorianTowerOpponent.Arena.FightArena, "Arena", me);
            GUILayout.Space(15);
            DrawStartFightButton(Local.STR["FightInArenaMagnaNight"], GlatorianTowerOpponent.Arena.FightArenaNight, "ArenaNight", me);
            GUILayout.Space(15);
            if (GUIUtilities.Button(new GUIContent(AssetController.get.GetTexture2DByName("Exit"), Local.STR["Back"]), Styles.get.iconButton)) {
                GUIController.get.CloseBlock(me);
            }
            GUILayout.EndHorizontal();
            GUIUtilities.EndCenter();
        GUILayout.EndArea();
    }

    private void DrawStartFightButton(string tooltip, GlatorianTowerOpponent.Arena arena, string icon, GUIController.GUIBlock caller)
    {
        GUIContent content = new GUIContent(AssetController.get.GetTexture2DByName(icon), tooltip);
        if (GUIUtilities.Button(content, Styles.get.iconButton)) {
            StartTwoPlayerFight(arena, caller);
        }
    }

    /// <summary>
    /// Closes this menu and any open two-player block, passes both models' infos as the fighters,
    /// then loads the arena's scene.
    /// </summary>
    private void StartTwoPlayerFight(GlatorianTowerOpponent.Arena arena, GUIController.GUIBlock caller)
    {
        GUIController.get.CloseBlock(caller);
        if (twoPlayerCrapGui != null) {
            GUIController.get.CloseBlock(twoPlayerCrapGui);
        }
        InfoController.get.player1 = selectedGlatorian.info;
        InfoController.get.player2 = selectedGlatorian2.info;
        LevelLoader.get.Load(GlatorianTowerOpponent.GetArenaScene(arena));
    }

    private void ShowUnlockGlatorian()
    {
        // Opens only one unlock window at a time; both of its buttons clear the field and the
        // text.
        if (unlockBlock == null) {
            unlockBlock = GUIController.get.ShowBlock(DrawUnlock);
        }
    }

    private void DrawUnlock(GUIController.GUIBlock block)
    {
        Rect screen = CameraController.get.screenRect;
        GUILayout.BeginArea(screen);
        GUIUtilities.BeginCenter();
            GUILayout.BeginVertical(GUI.skin.window, GUILayout.Width(400));
                GUILayout.Label(Local.STR["ActivateText"]);
                GUI.SetNextControlName("TextField");
                // Focus is forced onto the text field on every pass, so typing always goes there.
                GUI.FocusControl("TextField");
                code = GUILayout.TextField(code, GUILayout.Width(360));
                GUILayout.Space(5);
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                // Enter or return works the same as the Activate button.
                if (GUIUtilities.Button(Local.STR["Activate"]) || GUIUtilities.HotkeyRaw("enter") || GUIUtilities.HotkeyRaw("return")) {
                    // Activate glatorians
                    string codes = code.ToUpper();
                    if (codes == "570NIS") {
                        // Formatting the enum writes its name into the key, giving a variable such
                        // as LeagueLEAGUE_FIVE completed; each known code sets one such variable,
                        // then saves and refreshes.
                        InfoController.get.SetVariable(String.Format("League{0} completed", GlatorianLeague.ID.LEAGUE_FIVE));
                        SaveAndUpdate();
                    } else if (codes == "73G3LU") {
                        InfoController.get.SetVariable(String.Format("League{0} completed", GlatorianLeague.ID.LEAGUE_FOUR));
                        SaveAndUpdate();
                    } else if (codes == "4CK4RG") {
                        InfoController.get.SetVariable(String.Format("League{0} completed", GlatorianLeague.ID.LEAGUE_THREE));
                        SaveAndUpdate();
                    } else if (codes == "V457U5") {
                        InfoController.get.SetVariable(String.Format("League{0} completed", GlatorianLeague.ID.LEAGUE_TWO));
                        SaveAndUpdate();
                    } else if (codes == "BLUK11") {
                        InfoController.get.SetVariable(String.Format("League{0} completed", GlatorianLeague.ID.LEAGUE_ONE));
                        SaveAndUpdate();
                    } else if (codes == "5R30N4") {
                        // This code only acts in the editor, where it sets all five league
                        // variables.
                        if (Application.isEditor) {
                            InfoController.get.SetVariable(String.Format("League{0} completed", GlatorianLeague.ID.LEAGUE_ONE));
                            InfoController.get.SetVariable(String.Format("League{0} completed", GlatorianLeague.ID.LEAGUE_TWO));
                            InfoController.get.SetVariable(String.Format("League{0} completed", GlatorianLeague.ID.LEAGUE_THREE));
                            InfoController.get.SetVariable(String.Format("League{0} completed", GlatorianLeague.ID.LEAGUE_FOUR));
                            InfoController.get.SetVariable(String.Format("League{0} completed", GlatorianLeague.ID.LEAGUE_FIVE));
                            SaveAndUpdate();
                        }
                    }
                    // Close window
                    GUIController.get.CloseBlock(block);
                    unlockBlock = null;
                    code = "";
                }
                GUILayout.Space(5);
                if (GUIUtilities.Button(Local.STR["Close"])) {
                    // Just close window
                    GUIController.get.CloseBlock(block);
                    unlockBlock = null;
                    code = "";
                }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        GUIUtilities.EndCenter();
        GUILayout.EndArea();
    }

    private void SaveAndUpdate()
    {
        // Saves first, then raises GlatorianSelected, which Signal handles by re-syncing the model
        // with the profile's active avatar.
        Storage.Execute(new StorageOperation.SimpleSaveGame());
        GameController.get.SendSignal("GlatorianSelected");
    }
}
