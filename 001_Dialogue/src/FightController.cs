/*
 * Runs a one-on-one arena fight between two Glatorians. StartCombat spawns or reuses both
 * fighters, gives each a FightInput, resets them and runs a countdown before play is enabled.
 * While playing, Update turns idle or moving fighters to face each other, steers the camera and
 * checks for a winner every frame; DetermineWinner then tears the fight down and signals the
 * result. Input code calls the public action methods, which check the fighter's state and room to
 * move before acting; the *Hit methods and LaunchThornax resolve damage. Each stat update from
 * either fighter is added to a shared history that drives combo announcements and announcer audio.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Enum = System.Enum;


public class FightController : MiniGame
{
    /// <summary>
    /// Child transform looked up on the shooter's puppet; LaunchThornax spawns the thornax at its
    /// position and rotation and logs instead if it is missing.
    /// </summary>
    public const string thornaxLocatorName = "SpikeBallMount_Loc";
    
    /// <summary>
    /// Selects the branch inside Hit. THORNAX_CLOSE sets a damage modifier and then jumps into the
    /// THORNAX branch.
    /// </summary>
    public enum AttackType {
        LIGHT,
        HEAVY,
        THORNAX,
        THORNAX_CLOSE,
        KICK
    }
    
    public Vector2 pivot = new Vector2(0, 0);
    
    
    /// <summary>
    /// Cached singleton. Only the get accessor assigns it, so Awake can discard a second controller
    /// only after the first has been looked up.
    /// </summary>
    private static FightController instance;
    
    /// <summary>
    /// Scene loaded by ExitCombat in every mode except two-player fights, which always go to the
    /// two-player showroom.
    /// </summary>
    public Scene sceneToLoad = Scene.ShowRoom;
    
    /// <summary>
    /// Overwritten from InfoController on every StartCombat, so inspector values only matter until
    /// the first fight starts.
    /// </summary>
    public TemplateID player1ID;
    public TemplateID player2ID;
    
    /// <summary>
    /// May be preassigned in the scene; DoStartCombat spawns a fighter only for a slot that is
    /// still null, and otherwise reuses the existing one.
    /// </summary>
    public Glatorian player1;
    public Glatorian player2;
    
    /// <summary>
    /// Assigned by DetermineWinner; both are null for as long as both fighters are alive.
    /// </summary>
    [HideInInspector]
    public Glatorian winner;
    [HideInInspector]
    public Glatorian loser;
    
    /// <summary>
    /// Light and heavy hits land only while the fighters are closer than this. It is also one leg
    /// of the dodge range computed in Hit.
    /// </summary>
    public float maxAttackDistance = 2.5f;
    public float maxKickAttackDistance = 1.0f;
    /// <summary>
    /// Added to the current distance between the fighters to get the forward clearance a kick
    /// needs. For example, 2.0 + 1.5 gives a 3.5 unit raycast.
    /// </summary>
    public float kickJumpDistance = 1.5f;
    /// <summary>
    /// Forward movement stops once the fighters are this close or closer, which keeps them from
    /// walking into each other.
    /// </summary>
    public float minDistanceBetweenGlatorians = 1.5f;
    /// <summary>
    /// Raycast length for backward steps and sidesteps. Dodges check twice this distance and
    /// backrolls three times it.
    /// </summary>
    public float minDistanceToWall = 2.5f;

    public FightThornax thornaxPrefab;
    /// <summary>
    /// A thornax launched from closer than this is flagged firedFromShortRange, unless the shooter
    /// is backrolling.
    /// </summary>
    public float minDistanceToLaunchThornax = 5.0f;
    /// <summary>
    /// Added with infinite duration when combat starts; it stays until
    /// CameraController.ClearEffects runs at the end of the fight.
    /// </summary>
    public ShakeCamera constantShake = new ShakeCamera(Vector3.one, 1.0f);
    
    /// <summary>
    /// The Vector3 literals convert implicitly to Vector2, which drops z. ResetGlatorian takes a
    /// Vector3, so the value converts back with z = 0. The fighters start 8 units apart on x.
    /// </summary>
    private Vector2 _startPosition1 = new Vector3(4, 0, 0);
    private Vector2 _startPosition2 = new Vector3(-4, 0, 0);
    
    /// <summary>
    /// Created once, in DoStartCombat. IsControlledByAI reads their enabled flags, and Update
    /// rewrites inputPlayer2.enabled every frame.
    /// </summary>
    private FightInput inputPlayer1;
    private FightInput inputPlayer2;

    /// <summary>
    /// Handle for the HUD block. ExitCombat and DetermineWinner use it to close the HUD.
    /// </summary>
    private GUIController.GUIBlock glatorianHUDBlock;
    public Font countdownFont;
    /// <summary>
    /// Time left in the countdown. DoCountdown decrements it and DrawCountDown reads it to pick the
    /// text and scale.
    /// </summary>
    TimeSpan countdown = TimeSpan.Zero;
    
    /// <summary>
    /// Every stat event from both fighters in arrival order, oldest first. StartAnnouncer creates
    /// it and StopAnnouncer clears it.
    /// </summary>
    private List<StatRecord> history;
    private FightAnnouncement player1Announcement;
    private FightAnnouncement player2Announcement;
    
    /// <summary>
    /// time is the effect duration passed to AddEffect; speed and magnitude go to the ShakeCamera
    /// constructor.
    /// </summary>
    [Serializable]
    public class ShakeParameters {
        public float time;
        public float speed;
        public Vector3 magnitude = Vector3.zero;
    }
    
    /// <summary>
    /// Used for heavy hits and landed kicks; lightShake is used for landed light hits.
    /// </summary>
    public ShakeParameters violentShake = new ShakeParameters();
    public ShakeParameters lightShake = new ShakeParameters();
    
    public Texture2D mainBackground;
    
    public Texture2D lifeCounter;
    /// <summary>
    /// Given in the background texture's full pixel size; DrawGlatorianHUD halves it, as it halves
    /// every texture it draws.
    /// </summary>
    public Vector2 lifeCounterPosision = Vector2.zero;
    
    public Texture2D thornax;
    public Texture2D thornaxBackground;
    /// <summary>
    /// thornaxPosition is relative to the thornax group; thornaxBackgroundPosition places that
    /// group inside the HUD.
    /// </summary>
    public Vector2 thornaxPosition = Vector2.zero;
    public Vector2 thornaxBackgroundPosition = Vector2.zero;
    
    public Texture2D barBackground;
    
    public Texture2D greenBar;
    public Texture2D blueBar;
    
    /// <summary>
    /// Full-size bar rects; the drawn width is scaled by the fighter's greenBarScale or
    /// blueBarScale.
    /// </summary>
    public Rect greenBarRect;
    public Rect blueBarRect;
    
    /// <summary>
    /// Indexed by glatorian.healthColorIndex, so the array needs an entry for every index that
    /// property can return.
    /// </summary>
    public Color[] healthColors = new Color[6];
    
    
    /// <summary>
    /// On first access, finds the controller in the loaded scene, caches it and calls Init. If none
    /// exists, it logs an error and returns null, and every later access repeats the search.
    /// </summary>
    public static FightController get
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType(typeof(FightController)) as FightController;
                if (instance != null) {
                    instance.Init();
                } else {
                    Debug.LogError(string.Format("No fight controller found in scene {0}", Application.loadedLevelName));
                }
            }
            return instance;
        }
    }
    
    
    /// <summary>
    /// A second controller, created while a cached one exists, destroys its GameObject and disables
    /// itself so its Update and OnGUI stop running.
    /// </summary>
    void Awake ()
    {
        // make sure we're not a copy of a living instance
        if (instance != null && instance != this) {
            Destroy(gameObject);
            enabled = false;
        }
    }
    
    void Init()
    {
    }
    
    public override string continueButtonTexture
    {
        get
        {
            return "Challenge";
        }
    }
    
    /// <summary>
    /// The attribute also lets the fight be started from the component's context menu in the
    /// editor.
    /// </summary>
    [ContextMenu("Start Combat")]
    public void StartCombat()
    {
        StartCoroutine(DoStartCombat());
    }
    
    /// <summary>
    /// Coroutine run by StartCombat. It sets up both fighters and the HUD, waits for the countdown,
    /// and only then starts the announcer and sets _playing, so Update's facing and winner checks
    /// stay idle during the countdown.
    /// </summary>
    IEnumerator DoStartCombat()
    {
        // The IDs cast from the InfoController player entries decide which template SpawnGlatorian
        // builds.
        player1ID = (TemplateID)InfoController.get.player1.id;
        if (player1 == null) {
            player1 = SpawnGlatorian(player1ID);
        } else {
            player1.visible = true;
        }
        player1.info = InfoController.get.player1;
        
        if (inputPlayer1 == null) {
            GameObject inputObject1 = new GameObject(" Input - Player1");
            inputPlayer1 = inputObject1.AddComponent(typeof(FightInput)) as FightInput;
            inputPlayer1.glatorian = player1;
            // Player 1 uses the MULTIPLAYER1 scheme only in a two-player fight against a human;
            // otherwise it uses PLAYER1. Player 2 is always MULTIPLAYER2, and Update disables that
            // input while player 2 is AI.
            if (InfoController.get.gameMode == InfoController.GameMode.TWO_PLAYER_FIGHT && !InfoController.get.player2IsAI) {
                inputPlayer1.player = PlayerNr.MULTIPLAYER1;
            } else {
                inputPlayer1.player = PlayerNr.PLAYER1;
            }
        }
        
        player2ID = (TemplateID)InfoController.get.player2.id;
        if (player2 == null) {
            player2 = SpawnGlatorian(player2ID);
        } else {
            player2.visible = true;
        }
        player2.info = InfoController.get.player2;
        
        if (inputPlayer2 == null) {
            GameObject inputObject2 = new GameObject(" Input - Player2");
            inputPlayer2 = inputObject2.AddComponent(typeof(FightInput)) as FightInput;
            inputPlayer2.glatorian = player2;
            inputPlayer2.player = PlayerNr.MULTIPLAYER2;
        }
        
        // Sets the AI fighter's animation speed from difficulty; for example, HARD gives FAST.
        if (InfoController.get.player2IsAI) {
            player2.animationSpeed = GetAnimationSpeedFromDifficulty(InfoController.get.fightDifficulty);
        }
        
        // you can just attack
        if (InfoController.get.gameMode == InfoController.GameMode.TWO_PLAYER_FIGHT) {
            player2.info.canKick = true;
            player1.info.canKick = true;
            
            player2.info.canBackroll = true;
            player1.info.canBackroll = true;
        }
        
        // Both fighters must exist before this call, because ResetGlatorian turns each toward the
        // other one.
        ResetGlatorian(player1, _startPosition1);
        ResetGlatorian(player2, _startPosition2);
        
        yield return 0;
        
        player1.ShowThornaxReadyEffect(true);
        player2.ShowThornaxReadyEffect(true);
        
        // The camera recomputes its framing sphere through GetInterestSphere, so it follows both
        // fighters as they move.
        CameraController.get.SetPrimaryBehaviour(new ShowSphere(new ShowSphere.GetEncapsulatingSphere(GetInterestSphere)));
        CameraController.get.AddEffect(constantShake, float.PositiveInfinity);
        
        glatorianHUDBlock = GUIController.get.ShowBlock(new GUIController.DrawCustomBlock(DrawGlatorianHUD));
        
        // Blocks this coroutine for the full three seconds; DoCountdown sends the fight-intro
        // signal when it finishes.
        yield return StartCoroutine(DoCountdown(TimeSpan.FromSeconds(3)));
        
        StartAnnouncer();
        this._playing = true;
    }
    
    /// <summary>
    /// Places the fighter, faces it toward the other slot's fighter (player 2 for player 1, player
    /// 1 for anyone else), then restores health and clears the round stats.
    /// </summary>
    void ResetGlatorian(Glatorian glatorian, Vector3 position)
    {
        glatorian.position = position;
        glatorian.LookAt((glatorian != player1 ? player1 : player2).gameObject);
        glatorian.visible = true;
        glatorian.Idle();
        
        glatorian.ResetHealth();
        glatorian.fightStats.ResetRoundStats();
    }
    
    /// <summary>
    /// Any fighter other than player1 gets player 2's stats.
    /// </summary>
    public GlatorianStats GetStats(Glatorian glatorian)
    {
        return glatorian == player1 ? InfoController.get.player1.stats : InfoController.get.player2.stats;
    }
    
    /// <summary>
    /// Subtracts each frame's deltaTime until the remaining time reaches zero or below. The second
    /// cue plays once, when the whole-seconds part drops below 1. For example, from 3 s it plays at
    /// about 2.0 s elapsed, when 0.98 s remain.
    /// </summary>
    IEnumerator DoCountdown(TimeSpan countdownTime)
    {
        GUIController.GUIBlock block = GUIController.get.ShowBlock(DrawCountDown);
        countdown = countdownTime;
        
        AudioController.get.PlaySound(LocalizationController.get.GetAudioClipByName("ReadyFight_A"));
        bool fightAudioPlayed = false;
        
        do {
            countdown -= TimeSpan.FromSeconds(Time.deltaTime);
            
            if (!fightAudioPlayed && countdown.Seconds < 1) {
                AudioController.get.PlaySound(LocalizationController.get.GetAudioClipByName("ReadyFight_B"));
                fightAudioPlayed = true;
            }
            
            yield return 0;
        } while(countdown > TimeSpan.Zero);
        
        // The block is closed before the signal, so the countdown label is gone when the flow
        // moves to the intro state.
        GUIController.get.CloseBlock(block);
        
        GameController.get.SendSignal("s_" + FightFlow.fightIntroState);
        
        yield break;
    }
    
    /// <summary>
    /// Draws the countdown label centered on the screen, with its scale driven by the fraction of
    /// the current second.
    /// </summary>
    void DrawCountDown(GUIController.GUIBlock block)
    {
        Rect area = CameraController.get.screenRect;
        GUIStyle countdownStyle = GUIUtilities.SetTextColor(new GUIStyle(GUI.skin.label), new Color(0.6f, 0.6f, 0.6f, 1.0f));
        countdownStyle.font = countdownFont;
        
        GUILayout.BeginArea(area);
        GUIUtilities.BeginCenter();
        
        // Each second the label grows from near 0 to 4. With 2.750 s left, Milliseconds is 750, so
        // the scale is (1 - 0.75) * 4 = 1.
        float scale = (1 - countdown.Milliseconds / 1000f) * 4;
        
        // the viewport is one dimensional, so we should favor the player that has the more narrow viewport
        scale *= GUIUtilities.GetClampedToWebPlayerRatio();
        
        GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(area.width / 2, area.height / 2));
        
        // With 2.75 s left, Seconds is 2, so the key looked up is FightCountdown_2.
        GUILayout.Label(GetCountdownText(countdown.Seconds), countdownStyle);
        
        GUIUtilities.EndCenter();
        GUILayout.EndArea();
    }
    
    /// <summary>
    /// Returns an empty label when no localized string exists for that second.
    /// </summary>
    string GetCountdownText(int seconds)
    {
        return Local.STR.ContainsKey("FightCountdown_" + seconds) ? Local.STR["FightCountdown_" + seconds] : "";
    }
    
    /// <summary>
    /// StopAnnouncer uses the announcement components and history created by StartAnnouncer, so
    /// this must run only after combat has started.
    /// </summary>
    public void ExitCombat()
    {
        StopAnnouncer();
        GUIController.get.CloseBlock(glatorianHUDBlock);
        
        if (InfoController.get.gameMode == InfoController.GameMode.TWO_PLAYER_FIGHT) {
            LevelLoader.get.Load(Scene.VulcShowroomTwoPlayers);
        } else {
            LevelLoader.get.Load(sceneToLoad);
        }
       
    }
    
    /// <summary>
    /// Halts any walking first. A two-player fight exits without picking a winner. Otherwise player
    /// 1's health is set to zero, so DetermineWinner records a loss for player 1 whenever player 2
    /// is still alive.
    /// </summary>
    public override void ForceEndGame()
    {
        
        StopMove(player1);
        StopMove(player2);
        
        if (InfoController.get.gameMode == InfoController.GameMode.TWO_PLAYER_FIGHT) {
            CameraController.get.ClearEffects();
            this._playing = false;
            ExitCombat();
        } else {
            player1.health = 0.0f;
            DetermineWinner();
        }
    }
    
    /// <summary>
    /// Runs every frame from Update while playing, and from ForceEndGame and the editor buttons. It
    /// returns early while both fighters live. Otherwise it ends the fight once and clears
    /// _playing, which stops the Update calls.
    /// </summary>
    void DetermineWinner()
    {
        // no winner yet
        if (player1.alive && player2.alive) {
            winner = null;
            loser = null;
            return;
        }
        
        // If both fighters are dead at once, neither this branch nor the next assigns winner, and
        // the result below follows the winner != player1 path.
        if (player1.alive && !player2.alive) {
            winner = player1;
            loser = player2;
            
            // Only the player-1 win reports fight stats to the profile; the loss path only reports
            // the mode.
            PlayerProfileController.get.currentProfile.avatar.WinFight(InfoController.get.gameMode, player1.fightStats, player1, (GlatorianID)player2.templateID);
            
            AudioController.get.PlaySound("Crowd going crazy");
            
        }
        
        if (player2.alive && !player1.alive) {
            winner = player2;
            loser = player1;
            
            PlayerProfileController.get.currentProfile.avatar.LoseFight(InfoController.get.gameMode);
            AudioController.get.PlaySound("Crowd going uuuuh");
            
            // save game only when player lost (or at the end of the game, so no need to save now)
            Storage.Execute(new StorageOperation.SimpleSaveGame(), null);
        }

        // Teardown: hide the fighters, close the HUD, detach the announcer and drop all camera
        // effects, including the constant shake.
        player1.visible = false;
        player2.visible = false;
        
        GUIController.get.CloseBlock(glatorianHUDBlock);
        StopAnnouncer();
        
        CameraController.get.ClearEffects();
        
        // signal results
        string result;
        TemplateID glatorian;
        // determine result
        if (InfoController.get.player2IsAI) {
            result = winner == player1 ? FightFlow.fightWonState : FightFlow.fightLostState;
            glatorian = player1ID;
            
            AudioController.get.PlaySound(LocalizationController.get.GetAudioClipByName(winner == player1 ? "Wins_" + glatorian.ToString() : "You_Lose"));
        } else {
            result = FightFlow.fightWonState;
            glatorian = winner == player1 ? player1ID : player2ID;
            
            AudioController.get.PlaySound(LocalizationController.get.GetAudioClipByName("Wins_" + glatorian.ToString()));
        }
        GameController.get.SendSignal("s_" + result + "_" + glatorian);
        
        this._playing = false;
    }
    
    /// <summary>
    /// Starts from a zero-size box at player 1's position and, when both puppets exist, grows it
    /// over both colliders. The radius is the box's half-diagonal, since the two center terms
    /// cancel, times a fudge factor. For example, extents (3, 1, 0.5) give about 3.20 before
    /// scaling. The center is raised 0.75 units.
    /// </summary>
    Sphere GetInterestSphere()
    {
        Bounds interestBounds = new Bounds(player1.position, Vector3.zero);
        if (player1.puppet && player2.puppet) {
            interestBounds = ExpandBounds(interestBounds, player1.puppetCollider.bounds);
            interestBounds = ExpandBounds(interestBounds, player2.puppetCollider.bounds);
        }
        float radius = (interestBounds.center - interestBounds.center + interestBounds.extents).magnitude * InfoController.get.cameraSphereFugdeFactor;
        return new Sphere(interestBounds.center + new Vector3(0, 0.75f, 0), radius);
    }
    
    /// <summary>
    /// Encapsulates all eight corners of other. Bounds is a struct, so the parameter is a copy and
    /// the grown box must be taken from the return value.
    /// </summary>
    Bounds ExpandBounds(Bounds bounds, Bounds other)
    {
        bounds.Encapsulate(other.center + new Vector3(other.extents.x, other.extents.y, other.extents.z));
        bounds.Encapsulate(other.center + new Vector3(other.extents.x, other.extents.y, -other.extents.z));
        bounds.Encapsulate(other.center + new Vector3(other.extents.x, -other.extents.y, other.extents.z));
        bounds.Encapsulate(other.center + new Vector3(other.extents.x, -other.extents.y, -other.extents.z));
        bounds.Encapsulate(other.center + new Vector3(-other.extents.x, other.extents.y, other.extents.z));
        bounds.Encapsulate(other.center + new Vector3(-other.extents.x, other.extents.y, -other.extents.z));
        bounds.Encapsulate(other.center + new Vector3(-other.extents.x, -other.extents.y, other.extents.z));
        bounds.Encapsulate(other.center + new Vector3(-other.extents.x, -other.extents.y, -other.extents.z));
        
        return bounds;
    }
    
    /// <summary>
    /// Creates a bare GameObject named after the template and adds a Glatorian. The scene comes
    /// from parsing the loaded level name; Enum.Parse throws for names that are not Scene members,
    /// and then FightArena is used.
    /// </summary>
    Glatorian SpawnGlatorian(TemplateID templateID)
    {
        GameObject obj = new GameObject(templateID.ToString());
        Glatorian g = obj.AddComponent(typeof(Glatorian)) as Glatorian;
        try {
            g.scene = (Scene)System.Enum.Parse(typeof(Scene), Application.loadedLevelName);
        } catch {
            Debug.Log(string.Format("Counldn't convert the scene {0} to Scene", Application.loadedLevelName));
            g.scene = Scene.FightArena;
        }
        g.templateID = templateID;
        g.visible = true;
        return g;
    }
    
    /// <summary>
    /// Maps difficulty to animation speed. Any unlisted value logs, with the singleton's GameObject
    /// as context, and falls back to MEDIUM.
    /// </summary>
    Glatorian.AnimationSpeed GetAnimationSpeedFromDifficulty(InfoController.Difficulty d)
    {
        switch (d) {
        case InfoController.Difficulty.EASY:
            return Glatorian.AnimationSpeed.SLOW;
        case InfoController.Difficulty.NORMAL:
            return Glatorian.AnimationSpeed.MEDIUM;
        case InfoController.Difficulty.HARD:
            return Glatorian.AnimationSpeed.FAST;
        default:
            Debug.Log("Unsupported " + d.GetType().ToString() + ": " + d, @get.gameObject);
            return Glatorian.AnimationSpeed.MEDIUM;
        }
    }
    
    /// <summary>
    /// Per-frame driver. Only IDLE and MOVE fighters re-aim, so attacks, dodges and other states
    /// keep the facing they started with.
    /// </summary>
    void Update ()
    {
        if (this.playing) {
            // turn the player to look at the other Glatorian
            if (player1.state == Glatorian.State.IDLE || player1.state == Glatorian.State.MOVE) {
                player1.LookAt(player2.position);
            }
            
            if (player2.state == Glatorian.State.IDLE || player2.state == Glatorian.State.MOVE) {
                player2.LookAt(player1.position);
            }
            
            DetermineWinner();
        }
        
        // Sets Camera orientation accordingly
        if (player1 && player2) {
            // The angle is in degrees and converted to radians. The camera azimuth is π minus the
            // angle between the player2-to-player1 vector and world left.
            float angle = Utilities.AngleBetween(player1.position - player2.position, Vector3.left);
            // azimuth varies between pi and if player1 is to the left of player2 and 2 pi vice versa
            CameraController.get.azimuth = Mathf.PI - angle * Mathf.Deg2Rad;
        } 
        
        // disable ai inputs (needed because the AI can change difficulty at any time)
        if (inputPlayer2 != null) {
            // This flag is also what IsControlledByAI reads, so it decides whether player 2's room
            // checks include the AI wall layer.
            inputPlayer2.enabled = !InfoController.get.player2IsAI;
        }
    }
    
    /// <summary>
    /// Editor-only cheat buttons for league fights: Win kills player 2 and Lose kills player 1,
    /// then the result is resolved at once.
    /// </summary>
    void OnGUI()
    {
        if(Application.isEditor && this.playing)
        {
            if(InfoController.get.gameMode == InfoController.GameMode.ONE_PLAYER_LEAGUE)
            {
                Rect winButtonRect = new Rect(0, CameraController.get.screenHeight - 20f, 50, 20f);
                if(GUI.Button(winButtonRect, "Win"))
                {
                    player2.health = 0.0f;
                    DetermineWinner();
                }
                
                Rect loseButtonRect = new Rect(50, CameraController.get.screenHeight - 20f, 50, 20f);
                if(GUI.Button(loseButtonRect, "Lose"))
                {
                    player1.health = 0.0f;
                    DetermineWinner();
                }
            }
            
        }
    }
    
    /// <summary>
    /// Full 3D distance between the two fighters' positions, vertical offset included.
    /// </summary>
    public float distanceBetweenGlatorians
    {
        get
        {
            return (player1.position - player2.position).magnitude;
        }
    }
    
    /// <summary>
    /// Anything other than player1 is judged by player 2's input. Both inputs must exist, so this
    /// is only valid after DoStartCombat.
    /// </summary>
    public bool IsControlledByAI(Glatorian glatorian)
    {
        if (glatorian == player1) {
            return !inputPlayer1.enabled;
        }
        return !inputPlayer2.enabled;
    }
    
    /// <summary>
    /// Subscribes to both fighters' stat events and adds two announcement components to this
    /// GameObject. Player 1's strip sits just below the HUD background at its full width, aligned
    /// upper-left. Player 2's strip has the same size, right-aligned against the 95% screen rect's
    /// width. A fresh history list is started.
    /// </summary>
    public void StartAnnouncer () {
        player1.fightStats.OnStatsUpdated += UpdateFightStatsHistory;
        
        Rect player1AnnouncmentRect = new Rect(0, mainBackground.height, mainBackground.width, 50);
        player1Announcement = gameObject.AddComponent(typeof(FightAnnouncement)) as FightAnnouncement;
        player1Announcement.guiRect = player1AnnouncmentRect;
        player1Announcement.guiAlignment = TextAnchor.UpperLeft;
        
        player2.fightStats.OnStatsUpdated += UpdateFightStatsHistory;
        
        Rect player2AnnouncmentRect = new Rect(Utilities.Scale(CameraController.get.screenRect, 0.95f, true).width - player1AnnouncmentRect.width,  player1AnnouncmentRect.y, player1AnnouncmentRect.width, player1AnnouncmentRect.height);
        player2Announcement = gameObject.AddComponent(typeof(FightAnnouncement)) as FightAnnouncement;
        player2Announcement.guiRect = player2AnnouncmentRect;
        player2Announcement.guiAlignment = TextAnchor.UpperRight;
        
        history = new List<StatRecord>();
    }
    
    /// <summary>
    /// Mirrors StartAnnouncer: unsubscribes, hides and destroys both announcement components, and
    /// empties the history.
    /// </summary>
    public void StopAnnouncer () {
        player1.fightStats.OnStatsUpdated -= UpdateFightStatsHistory;
        player2.fightStats.OnStatsUpdated -= UpdateFightStatsHistory;
        
        player1Announcement.Hide();
        player2Announcement.Hide();
        
        Destroy(player1Announcement);
        Destroy(player2Announcement);
        
        history.Clear();
    }
    
    /// <summary>
    /// Walks the history from newest to oldest. Every hit by either fighter counts toward
    /// totalHitsLanded. A hit by me joins the combo only if no opponent hit is newer and it is
    /// within 2.25 s of the previous combo hit, the first one being measured from now. For example,
    /// me hitting at 10, 11.5 and 13 with now = 13 gives 3. An opponent hit at 12 would cut the
    /// combo to 1.
    /// </summary>
    void UpdateFightAnnouncements (Glatorian me) {
        
        float previousTimeStamp = Time.time;
        List<StatRecord> hits = new List<StatRecord>();
        List<StatRecord> opponentHits = new List<StatRecord>();
        int totalHitsLanded = 0;
        
        for (int i = history.Count - 1; i >= 0; i--) {
            StatRecord record = history[i];
            
            // magic heal can also be used, but it's different if you are healing than if this glatorian is healing
            // dodge can also be used, but dodging can't be used consequently
            if (record.IsAHit()) {
                if (record.glatorian == me) {
                    if (opponentHits.Count == 0 && previousTimeStamp - record.time < 2.25f) {
                        hits.Add(record);
                        previousTimeStamp = record.time;
                    }
                } else {
                    opponentHits.Add(record);
                }
                
                ++totalHitsLanded;
            }
        }
        
        FightAnnouncement.Type announcementType = FightAnnouncement.Type.NONE;
        // The newest record is the one the caller has just added for me, so a non-hit stat never
        // announces. When it is a hit, hits already contains it, so the count is at least 1.
        bool lastHitWasHit = history[history.Count-1].IsAHit();
        if (lastHitWasHit) {
            // FIRST_HIT fires only when this is the first hit by either fighter in the history.
            if (totalHitsLanded == 1 && lastHitWasHit && history[history.Count-1].glatorian == me) {
                announcementType = FightAnnouncement.Type.FIRST_HIT;
            } else if (hits.Count >= 10) {
                announcementType = FightAnnouncement.Type.HIT_COMBO_MAX;
            } else {
                try {
                    // A count with no matching HIT_COMBO_n member throws ArgumentException; that
                    // is caught and leaves the type at NONE, so nothing is shown or played.
                    announcementType = (FightAnnouncement.Type) Enum.Parse(typeof(FightAnnouncement.Type), string.Format("HIT_COMBO_{0}", hits.Count));
                } catch (System.ArgumentException) {
                    // silent fail
                }
            }
            
            if (announcementType != FightAnnouncement.Type.NONE) {
                // show just the announcement, delaying announcer stats
                if (me == player1) {
                    player1Announcement.Show(announcementType);
                } else {
                    player2Announcement.Show(announcementType);
                }
            }
            
            string randomInterestingAudio = "";
            switch (announcementType) {
            case FightAnnouncement.Type.HIT_COMBO_3:
                // Announcer_Excellent_1 or Announcer_Excellent_2, in both players
                randomInterestingAudio = "Excellent_" + UnityEngine.Random.Range(1, 3);
                break;
            case FightAnnouncement.Type.HIT_COMBO_5:
                // Announcer_Magnificent, in both players
                randomInterestingAudio = "Magnificent";
                break;
            case FightAnnouncement.Type.HIT_COMBO_6:
            case FightAnnouncement.Type.HIT_COMBO_8:
            case FightAnnouncement.Type.HIT_COMBO_MAX:
                // Announcer_dominating
                randomInterestingAudio = "Dominating";
                break;
            case FightAnnouncement.Type.FIRST_HIT:
                // Announcer_FistStrike_1 or Announcer_FistStrike_2, in both players
                randomInterestingAudio = "FirstStrike_" + UnityEngine.Random.Range(1, 3);
                break;
            }
            
            if (randomInterestingAudio != "") {
                // Plays on a per-player announcer channel, Announcer_Player1 or Announcer_Player2,
                // chosen by who scored.
                string player = "Announcer_Player" + (me == player1 ? "1" : "2");
                
                AudioController.get.PlaySound(player, LocalizationController.get.GetAudioClipByName(randomInterestingAudio));
            }
        }
    }
    
    /// <summary>
    /// Finds the fighter by comparing stats references, records the stat with the current time, and
    /// then re-evaluates announcements. Stats owned by neither fighter are only logged.
    /// </summary>
    void UpdateFightStatsHistory(FightStats stats, FightStats.StatType statType)
    {
        Glatorian glatorian = null;
        
        if (player1.fightStats == stats) {
            glatorian = player1;
        } else if (player2.fightStats == stats) {
            glatorian = player2;
        }
        
        if (glatorian != null) {
            history.Add(new StatRecord(statType, Time.time, glatorian));
            UpdateFightAnnouncements(glatorian);
        } else {
            Debug.Log("Hmm... an unknown Glatorian got his stats updated",  gameObject);
        }
    }
    
    /// <summary>
    /// One stat event: which counter, when it happened and which fighter it belongs to.
    /// </summary>
    class StatRecord {
        public FightStats.StatType stat;
        public float time;
        public Glatorian glatorian;
        public FightAnnouncement.Type usedInAnnouncement;
        
        public StatRecord (FightStats.StatType stat, float time, Glatorian glatorian) {
            this.stat = stat;
            this.time = time;
            this.glatorian = glatorian;
        }
        
        static FightStats.StatType[] hitTypes = new FightStats.StatType[] {FightStats.StatType.LIGHT_HITS, FightStats.StatType.HEAVY_HITS, FightStats.StatType.THORNAX_HITS, FightStats.StatType.KICK_HITS};
        
        /// <summary>
        /// Only the four hit types count toward combos and first-hit detection; attempts, parries,
        /// dodges and the rest are ignored.
        /// </summary>
        public bool IsAHit () {
            return Array.IndexOf(hitTypes, stat) != -1;
        }
    }
    
    /// <summary>
    /// Starts the thornax animation only from IDLE or MOVE and only at full charge. The projectile
    /// itself is created later, in LaunchThornax.
    /// </summary>
    public void ThornaxAttack(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            if (current.isThornaxFullyCharged) {
                current.ThornaxAttack();
            }
        }
    }
    
    // called by ThornaxAttack animation
    public void LaunchThornax(Glatorian shooter)
    {
        Transform baseLocator = Utilities.FindTransformByName(shooter.puppet, thornaxLocatorName);
        
        Glatorian attacked = (shooter == player1) ? player2 : player1;
        // The charge is checked again at launch and reset before the prefab and locator checks, so
        // it is spent even when either check logs. An undercharged launch only plays a
        // notification sound.
        if (shooter.thornaxCharge >= 1.0f) {
            shooter.thornaxCharge = 0;
            
            if (thornaxPrefab) {
                if (baseLocator) {
                    FightThornax thornax = Instantiate(thornaxPrefab, baseLocator.position, baseLocator.rotation) as FightThornax;
                    
                    // orient for proper alignment
                    Vector3 direction = attacked.position - thornax.transform.position;
                    // Flattening the direction keeps the projectile level, aimed at where the
                    // target stood at launch.
                    direction.y = 0;
                    thornax.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
                    
                    // signal shooter
                    thornax.shooter = shooter;
                    
                    // increase speed if backrolling
                    if (shooter.state == Glatorian.State.BACKROLL) {
                        thornax.speed = thornax.fastSpeed;
                    } else if ((attacked.position - shooter.position).magnitude < minDistanceToLaunchThornax) {
                        thornax.firedFromShortRange = true;
                    }
                    
                    // physics ignore collision
                    Physics.IgnoreCollision(thornax.collider, shooter.puppetCollider);
                    
                    shooter.fightStats.thornaxAttacks++;
                    
                    EffectController.get.PlayEffect("Fireball", thornax.transform);
                    AudioController.get.PlaySound("Thornax Shoot");
                } else {
                    Debug.Log(string.Format("No thornax locator named {0} found on glatorian ({1})", thornaxLocatorName, shooter.templateID.ToString()));
                }
            } else {
                Debug.Log(string.Format("No thornax prefab found in the FightController, please drag one onto the reference"));
            }
        } else {
            AudioController.get.PlaySound("notification");
        }
    }
    
    /// <summary>
    /// Counts the attempt when the animation starts; damage is resolved separately when HeavyHit
    /// calls Hit.
    /// </summary>
    public void HeavyAttack(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            current.HeavyAttack();
            current.fightStats.heavyAttacks++;
        }
    }
    
    public void HeavyHit(Glatorian attacker)
    {
        Hit(attacker, AttackType.HEAVY);
    }
    
    public void LightAttack(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            current.LightAttack();
            current.fightStats.lightAttacks++;
        }
    }
    
    public void LightHit(Glatorian attacker)
    {
        Hit(attacker, AttackType.LIGHT);
    }
    
    /// <summary>
    /// Needs forward clearance of the current distance plus the jump. The raycast only tests wall
    /// layers, so the opponent never blocks the kick.
    /// </summary>
    public void KickAttack(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            if (RoomToMove(current, Vector3.forward, distanceBetweenGlatorians + kickJumpDistance)) {
                current.KickAttack();
                current.fightStats.kickAttacks++;
                
            }
        }
    }
    
    public void KickHit(Glatorian attacker)
    {
        Hit(attacker, AttackType.KICK);
    }
    
    /// <summary>
    /// Resolves one strike against the other fighter. Melee types first check dodging, then range,
    /// then parrying. The dodge range is the hypotenuse of the defender's dodge distance and the
    /// attack range; for example, dodge 2 and range 2.5 give sqrt(4 + 6.25) ≈ 3.20. A dodging
    /// defender takes no melee damage at any distance; the dodge is only counted inside that range.
    /// </summary>
    public void Hit(Glatorian attacker, AttackType attackType)
    {
        Glatorian attacked = (attacker == player1) ? player2 : player1;
        
        GlatorianStats attackerStats = (attacker == player1) ? InfoController.get.player1.stats : InfoController.get.player2.stats;
        GlatorianStats attackedStats = (attacked == player1) ? InfoController.get.player1.stats : InfoController.get.player2.stats;
        
        float thornaxDamageModifier = 1.0f;
        
        float dodgeDistanceMax = Mathf.Sqrt(attacked.dodgeMoveDistance * attacked.dodgeMoveDistance + maxAttackDistance * maxAttackDistance);
        
        switch (attackType) { 
        case AttackType.LIGHT:
            
            if (attacked.isDodging) {
                if (distanceBetweenGlatorians < dodgeDistanceMax) {
                    attacked.fightStats.dodges++;
                }
            } else if (distanceBetweenGlatorians < maxAttackDistance) {
                if (attacked.isParrying) {
                    // A parried light hit damages the attacker by the defender's block damage
                    // instead, and the attacker plays the impact.
                    attacker.health -= attackedStats.damage.blockDamage;
                    attacked.fightStats.parries++;
                    attacked.PlayAnimation("ParryImpact", false);
                    attacker.LightImpact();
                } else {
                    float lightDamage = InfoController.get.CalcLightDamage(attackerStats);
                    attacked.health -= lightDamage;
                    attacked.LightImpact();
                    
                    attacker.fightStats.lightHits++;
                    // mostHitDamage keeps the largest single hit as a fraction of the target's max
                    // health; for example, 15 damage against 100 max health gives 0.15.
                    attacker.fightStats.mostHitDamage = Mathf.Max((lightDamage / attacked.maxHealth), attacker.fightStats.mostHitDamage);
                    
                    CameraController.get.AddEffect(new ShakeCamera(lightShake.magnitude, lightShake.speed), lightShake.time);
                    
                    Transform effectsLocator = Utilities.FindTransformByName(attacker.puppet, "Effect_LightImpact_Loc");
                    if (effectsLocator) {
                        EffectController.get.PlayEffect("LightImpact", effectsLocator);
                    }
                }
            }
            break;
        case AttackType.HEAVY:
            
            if (attacked.isDodging) {
                if (distanceBetweenGlatorians < dodgeDistanceMax) {
                    attacked.fightStats.dodges++;
                }
            } else if (distanceBetweenGlatorians < maxAttackDistance) {
                if (attacked.isParrying) {
                    // no reduced damage for heavy blows
                    attacked.fightStats.parries++;
                }     
                
                // A parry here still counts, but the heavy blow does full damage.
                float heavyDamage = InfoController.get.CalcHeavyDamage(attackerStats);
                attacked.health -= heavyDamage;
                attacked.HeavyImpact();
                
                attacker.fightStats.heavyHits++;
                attacker.fightStats.mostHitDamage = Mathf.Max((heavyDamage / attacked.maxHealth), attacker.fightStats.mostHitDamage);
                
                CameraController.get.AddEffect(new ShakeCamera(violentShake.magnitude, violentShake.speed), violentShake.time);
                
                Transform effectsLocator = Utilities.FindTransformByName(attacker.puppet, "Effect_HeavyImpact_Loc");
                if (effectsLocator) {
                    EffectController.get.PlayEffect("HeavyImpact", effectsLocator);
                }
            }
            break;
        case AttackType.THORNAX_CLOSE:
            thornaxDamageModifier = InfoController.get.shortThornaxDamageModifier;
            // fall into thornax
            goto case AttackType.THORNAX;
        case AttackType.THORNAX:
        
            // Thornax hits skip the dodge and range checks; they can only be parried for the stat
            // count.
            if (attacked.isParrying) {
                attacked.fightStats.parries++;
            }
            
            float thornaxDamage = InfoController.get.CalcThornaxDamage(attackerStats);
            // apply agility damage reduction
            thornaxDamage -= InfoController.get.agilityThornaxDamageReduction * attackedStats.agility;
            
            attacked.health -= thornaxDamage * thornaxDamageModifier;
            attacked.ThornaxImpact();
            
            attacker.fightStats.thornaxHits++;
            attacker.fightStats.mostHitDamage = Mathf.Max((thornaxDamage / attacked.maxHealth), attacker.fightStats.mostHitDamage);
            break;
        case AttackType.KICK:
        
            if (attacked.isDodging) {
                if (distanceBetweenGlatorians < dodgeDistanceMax) {
                    attacked.fightStats.dodges++;
                }
            } else if (distanceBetweenGlatorians < maxKickAttackDistance) {
                if (attacked.isParrying) {
                    attacker.health -= attackedStats.damage.blockDamage;
                    attacked.fightStats.parries++;
                    attacked.PlayAnimation("ParryImpact", false);
                    attacker.BlockedKickImpact();
                } else {
                    
                    float kickDamage = InfoController.get.CalcKickDamage(attackerStats);
                    attacked.health -= kickDamage;
                    attacked.KickImpact();
                    
                    attacker.fightStats.kickHits++;
                    attacker.fightStats.mostHitDamage = Mathf.Max((kickDamage / attacked.maxHealth), attacker.fightStats.mostHitDamage);
                    
                    CameraController.get.AddEffect(new ShakeCamera(violentShake.magnitude, violentShake.speed), violentShake.time);
                    
                    // Unlike light and heavy hits, the kick effect is placed on the defender's
                    // puppet.
                    Transform effectsLocator = Utilities.FindTransformByName(attacked.puppet, "Effect_JumpKickImpact_Loc");
                    if (effectsLocator) {
                        EffectController.get.PlayEffect("LightImpact", effectsLocator);
                    }
                }
            }
            break; // kick case
        default:
            Debug.LogWarning(string.Format("AttackType {0} not implemented", attackType.ToString()));
            break;
        } // switch AttackType
    }
    
    /// <summary>
    /// Parry and heal start only from IDLE or MOVE, and each stop method acts only in its matching
    /// states, so stray stop calls are ignored.
    /// </summary>
    public void StartParry(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            current.StartParry();
        }
    }
    
    public void StopParry(Glatorian current)
    {
        if (current.state == Glatorian.State.PARRY_IN || current.state == Glatorian.State.PARRY_IDLE) {
            current.StopParry();
        }
    }
    
    public void StartHeal(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            current.StartHealing();
        }
    }
    
    public void StopHeal(Glatorian current)
    {
        if (current.state == Glatorian.State.HEALING) {
            current.StopHealing();
        }
    }
    
    public void Taunt(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            current.Taunt();
            current.fightStats.taunts++;
        }
    }
    
    /// <summary>
    /// Draws one fighter's panel at half texture size inside area. The life counter is rotated by
    /// lifeCounterAngle around a pivot in screen space. With GUI.matrix x scale 1, the pivot is the
    /// counter's center times the web-player ratio; with -1 it is the screen rect's width minus
    /// that, the mirrored spot. The matrix is restored before the bars, so they are never rotated.
    /// </summary>
    void DrawGlatorianHUD(Glatorian glatorian, Rect area)
    {
        
        Rect screenCenterRect = Utilities.Scale(CameraController.get.screenRect, 0.95f, true);
        
        GUI.BeginGroup(  area );
        Rect mainBackgroundRect = new Rect(0, 0, mainBackground.width / 2, mainBackground.height / 2);
        GUI.DrawTexture(GUIUtilities.ClampToWebPlayerRatio(mainBackgroundRect), mainBackground, ScaleMode.ScaleToFit, true);
        
        // Life counter (if appropriate)
        // rotate!
        Matrix4x4 oldMatrix = GUI.matrix;
        Vector2 pivotPoint = new Vector2(
            screenCenterRect.width * 0.5f * (1 - GUI.matrix[0, 0])
            + (lifeCounterPosision.x / 2 + lifeCounter.width / 4)  * (GUIUtilities.GetClampedToWebPlayerRatio() * GUI.matrix[0, 0]),
            screenCenterRect.height * 0.5f * (1 - GUI.matrix[1, 1])
            + (lifeCounterPosision.y / 2 + lifeCounter.height / 4) * (GUIUtilities.GetClampedToWebPlayerRatio() * GUI.matrix[1, 1])
            );
        Vector3 lifeCounterPivot = pivotPoint;
            
        Vector3 flippedXYPivotPoint = new Vector2(Screen.width + lifeCounterPivot.x * (Mathf.Sign(GUI.matrix[0, 0])), Screen.height + lifeCounterPivot.y * Mathf.Sign(GUI.matrix[1, 1]));
        
        GUIUtility.ScaleAroundPivot(new Vector2(GUI.matrix[0, 0], GUI.matrix[1, 1]), flippedXYPivotPoint);
        
        GUIUtility.RotateAroundPivot(glatorian.lifeCounterAngle, lifeCounterPivot);
        
        Rect lifeCounterRect = new Rect(lifeCounterPosision.x / 2, lifeCounterPosision.y / 2, lifeCounter.width / 2, lifeCounter.height / 2);
        GUI.DrawTexture(GUIUtilities.ClampToWebPlayerRatio(lifeCounterRect),  lifeCounter, ScaleMode.ScaleToFit, true);
        
        GUI.matrix = oldMatrix;
        
        Rect barBackgroundRect = Utilities.ModifyRect(greenBarRect, -1, 0, 2, 2);
        GUI.DrawTexture(GUIUtilities.ClampToWebPlayerRatio(barBackgroundRect),  barBackground, ScaleMode.StretchToFill, true);
        
        // make sure the scale is not negative
        float greenBarScale = glatorian.greenBarScale < 0 ? 0 : glatorian.greenBarScale;
        Rect greenBarScaledRect = Utilities.Scale(greenBarRect, greenBarScale, 1, false);
        Color oldColor = GUI.color;
        // The bar is tinted for this health step and GUI.color is restored right after, so the
        // tint does not leak into later draws.
        GUI.color = healthColors[glatorian.healthColorIndex];
        GUI.DrawTexture(GUIUtilities.ClampToWebPlayerRatio(greenBarScaledRect),  greenBar, ScaleMode.StretchToFill, true);
        GUI.color = oldColor;
        
        Rect blueBarContainerRect = Utilities.ModifyRect(blueBarRect, -1, 0, 2, 2);
        GUI.DrawTexture(GUIUtilities.ClampToWebPlayerRatio(blueBarContainerRect),  barBackground, ScaleMode.StretchToFill, true);
        
        Rect blueBarScaledRect = Utilities.Scale(blueBarRect, glatorian.blueBarScale, 1, false);
        GUI.DrawTexture(GUIUtilities.ClampToWebPlayerRatio(blueBarScaledRect),  blueBar, ScaleMode.StretchToFill, true);
        
        GUI.EndGroup();
    }
    
    /// <summary>
    /// The background is always drawn; the thornax icon appears only when the charge has reached 1.
    /// </summary>
    void DrawThornaxCharges(Glatorian glatorian, Rect area)
    {
        GUI.BeginGroup(  area );
        Rect thornaxBackgroundRect = new Rect(0, 0, thornaxBackground.width / 2, thornaxBackground.height / 2);
        GUI.DrawTexture(GUIUtilities.ClampToWebPlayerRatio(thornaxBackgroundRect),  thornaxBackground, ScaleMode.ScaleToFit, true);
            
        
        // the Thornax
        if (glatorian.thornaxCharge >= 1.0f) { // hasThornaxCharged
            Rect thornaxRect = new Rect(thornaxPosition.x, thornaxPosition.y, thornax.width / 2, thornax.height / 2);
            GUI.DrawTexture(GUIUtilities.ClampToWebPlayerRatio(thornaxRect), thornax, ScaleMode.ScaleToFit, true);
        }
        GUI.EndGroup();
    }
    
    /// <summary>
    /// Draws both panels inside the centered 95% screen rect. Player 1 is drawn at scale 1. Player
    /// 2 reuses the same layout with x scaled by -1 around the rect center, which mirrors it to the
    /// right side. The matrix is reset to identity after each panel.
    /// </summary>
    public void DrawGlatorianHUD(GUIController.GUIBlock block)
    {
        Rect screenCenterRect = Utilities.Scale(CameraController.get.screenRect, 0.95f, true);
        // Draw for player 1
        GUI.BeginGroup( screenCenterRect );
        GUIUtility.ScaleAroundPivot(new Vector2(1, 1), new Vector2(screenCenterRect.width / 2, screenCenterRect.height / 2));
        
        Rect p1BackgroundRect = new Rect(0, 0, mainBackground.width / 2, mainBackground.height / 2);
        DrawGlatorianHUD(player1, GUIUtilities.ClampToWebPlayerRatio(p1BackgroundRect));
        
        // Thornax background
        Rect p1ThornaxRect = new Rect(thornaxBackgroundPosition.x, thornaxBackgroundPosition.y, thornaxBackground.width / 2, thornaxBackground.height / 2);
        DrawThornaxCharges(player1, GUIUtilities.ClampToWebPlayerRatio(p1ThornaxRect));
        GUI.matrix = Matrix4x4.identity;
        
        // player 2
        GUIUtility.ScaleAroundPivot(new Vector2(-1, 1), new Vector2(screenCenterRect.width / 2, screenCenterRect.height / 2));
        
        Rect p2BackgroundRect = new Rect(0, 0, mainBackground.width / 2, mainBackground.height / 2);
        DrawGlatorianHUD(player2, GUIUtilities.ClampToWebPlayerRatio(p2BackgroundRect));
        
        // Thornax background (won't change since the background is symmetrical)
        Rect p2ThornaxRect = new Rect(thornaxBackgroundPosition.x, thornaxBackgroundPosition.y, thornaxBackground.width / 2, thornaxBackground.height / 2);
        DrawThornaxCharges(player2, GUIUtilities.ClampToWebPlayerRatio(p2ThornaxRect));
        GUI.matrix = Matrix4x4.identity;
        
        GUI.EndGroup();
    }
    
    /// <summary>
    /// A backroll needs full thornax charge and clearance behind of three times the wall distance;
    /// for example, 2.5 gives a 7.5 unit check.
    /// </summary>
    public void Backroll(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            if (current.isThornaxFullyCharged && RoomToMove(current, Vector3.back, 3 * minDistanceToWall)) {
                current.BackrollWithThornax();
                current.fightStats.backrolls++;
            }
        }
    }
    
    /// <summary>
    /// The dodge direction is picked from facing and room is checked in that direction at twice the
    /// wall distance. If it is blocked, nothing happens.
    /// </summary>
    public void DodgeIn(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            if (current.IsFacingRight()) {
                if (RoomToMove(current, Vector3.left, 2 * minDistanceToWall)) {
                    current.DodgeLeft();
                }
            } else {
                if (RoomToMove(current, Vector3.right, 2 * minDistanceToWall)) {
                    current.DodgeRight();
                }
            }
        }
    }
    
    public void DodgeOut(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            if (current.IsFacingRight()) {
                if (RoomToMove(current, Vector3.right, 2 * minDistanceToWall)) {
                    current.DodgeRight();
                }
            } else {
                if (RoomToMove(current, Vector3.left, 2 * minDistanceToWall)) {
                    current.DodgeLeft();
                }
            }
        }
    }
    
    /// <summary>
    /// Chooses DodgeIn or DodgeOut with equal chance.
    /// </summary>
    public void Dodge(Glatorian current)
    {
        if (UnityEngine.Random.value > 0.5f) {
            DodgeIn(current);
        } else {
            DodgeOut(current);
        }
    }
    
    /// <summary>
    /// Screen-relative move. When facing right, moving right is forward and stops at the minimum
    /// separation; when facing left, it is a backward step that needs wall clearance. If blocked, a
    /// walking fighter is set idle.
    /// </summary>
    public void MoveRight(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            if (current.IsFacingRight()) {
                if (distanceBetweenGlatorians > minDistanceBetweenGlatorians) {
                    current.MoveForward();
                } else {
                    StopMove(current);
                }
            } else {
                if (RoomToMove(current, Vector3.back, minDistanceToWall)) {
                    current.MoveBackwards();
                } else {
                    StopMove(current);
                }
            }
        }
    }
    
    public void MoveLeft(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            if (current.IsFacingRight()) {
                if (RoomToMove(current, Vector3.back, minDistanceToWall)) {
                    current.MoveBackwards();
                } else {
                    StopMove(current);
                }
            } else {
                if (distanceBetweenGlatorians > minDistanceBetweenGlatorians) {
                    current.MoveForward();
                } else {
                    StopMove(current);
                }
            }
        }
    }
    
    /// <summary>
    /// Sidesteps along the local left or right axis if the wall check passes. Unlike MoveRight and
    /// MoveLeft, a blocked sidestep leaves the fighter's state untouched.
    /// </summary>
    public void MoveIn(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            if (current.IsFacingRight()) {
                if (RoomToMove(current, Vector3.left, minDistanceToWall)) {
                    current.MoveLeft();
                }
            } else {
                if (RoomToMove(current, Vector3.right, minDistanceToWall)) {
                    current.MoveRight();
                }
            }
        }
    }
    
    public void MoveOut(Glatorian current)
    {
        if (current.state == Glatorian.State.IDLE || current.state == Glatorian.State.MOVE) {
            if (current.IsFacingRight()) {
                if (RoomToMove(current, Vector3.right, minDistanceToWall)) {
                    current.MoveRight();
                }
            } else {
                if (RoomToMove(current, Vector3.left, minDistanceToWall)) {
                    current.MoveLeft();
                }
            }
        }
    }
    
    /// <summary>
    /// Converts a facing-relative request into the screen-relative MoveRight or MoveLeft, which
    /// apply the separation and wall rules.
    /// </summary>
    public void MoveForward(Glatorian current)
    {
        if (current.IsFacingRight()) {
            MoveRight(current);
        } else {
            MoveLeft(current);
        }
    }
    
    public void MoveBackward(Glatorian current)
    {
        if (current.IsFacingRight()) {
            MoveLeft(current);
        } else {
            MoveRight(current);
        }
    }
    
    /// <summary>
    /// Only a MOVE state is cancelled, so attacks or dodges in progress are never interrupted.
    /// </summary>
    public void StopMove(Glatorian current)
    {
        if (current.state == Glatorian.State.MOVE) {
            current.Idle();
        }
    }
    
    // Used by AI
    public bool CanMoveBackward(Glatorian current)
    {
        return RoomToMove(current, Vector3.back, minDistanceToWall);
    }
    
    /// <summary>
    /// Casts from one unit above the fighter's position along the direction in the fighter's local
    /// space. Walls on the arena wall layer always block; AI-controlled fighters are also blocked
    /// by the AI wall layer. Returns true when nothing is hit within distance. The debug ray is
    /// white when clear and blue when blocked.
    /// </summary>
    bool RoomToMove(Glatorian current, Vector3 direction, float distance)
    {
        // disallow glatorians to pass each other
        int layerMask = 1 << Globals.ArenaWallLayer;
        if (IsControlledByAI(current)) {
            layerMask |= 1 << Globals.ArenaWallAILayer;
        }
        
        bool ret = !Physics.Raycast(current.position + Vector3.up, current.TransformDirection(direction), distance, layerMask);
        Debug.DrawRay(current.position + Vector3.up, current.TransformDirection(direction) * distance, ret ? Color.white : Color.blue);
        
        return ret;
    }
}
