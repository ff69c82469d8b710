/*
 * Declares shared enums for scenes, layers, fades, cursors, settings, movement, GUI, sounds and
 * templates, plus three delegate types and three interfaces, with no executable logic. Most enums
 * pin explicit numbers, so stored or cast values depend on those numbers, not on member order.
 * TemplateID, GlatorianID and RigID share numbers for like-named members.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

#region base enums
public enum Scene
{
    None=0,
    ConversationTest = -3, //< The "Conversation" scene used for testing
    ShowRoom=1,
    Entrance = 2,
    FightArena = 3,
    SpikeArena=4,
    FightTutorial = 5,
    SpikeTutorial = 6,
    VulcShowroom = 7,
    Vulcanus = 8,
    VulcDwelling = 9,
    VulcShowroomTwoPlayers = 10,
    FightArenaNight = 11,
    Caves = 12,
    /// <summary>
    /// Scene values are sparse (one negative, 1 to 12, then 100 and 110), so they cannot index an
    /// array directly.
    /// </summary>
    SplashScreen = 100,
    MainMenu = 110
}

public enum Layer
{
    DEFAULT = 0,
    BODY = 1,
    HEAD = 2,
    EYES = 3,
    EYELIDS = 4,
    FACE = 5,
    MOUTH = 6
}

/// <summary>
/// FADE_OUT means to make black, FADE_IN means reveal
/// </summary>
public enum FadeType
{
    FADE_OUT = 0,
    FADE_IN = 1
}

public enum MouseCursor
{
    NONE = 0,
    DEFAULT = 1,
    WALK = 2,
    TALK = 3,
    CHANGE_SCENE = 4,
    UNAVAILABLE = 5
}

public enum SettingsValue
{
    /// <summary>
    /// when you want setting to be loaded from the LAST selected setting for something that has been saved before
    /// </summary>
    UNCHANGED = 0,
    /// <summary>
    /// UNCHANGED is 0, so a default-initialized SettingsValue means UNCHANGED, not FALSE.
    /// </summary>
    TRUE = 1,
    FALSE = 2
}

/// <summary>
/// Values here are implicit, SHOW 0 through DISABLE 3, so reordering members renumbers them.
/// </summary>
public enum ObjectManipulationType
{
    SHOW,
    HIDE,
    ENABLE,
    DISABLE
}

public enum AspectMode
{
    FREE = 0,
    NORMAL = 1,
    WIDE = 2,
    THREE_TWO = 3,
}

public enum BlendMode
{
    Copy,
    Multiply,
    MultiplyDouble,
    Add,
    AddSmoooth,
    Blend
}

public enum RotationType
{
    SET_ROTATION = 0,
    LOOK_AT_POINT = 1,
    LOOK_AT_OBJECT = 2
}

public enum VisibilityType
{
    SHOW=0, 
    HIDE=1, 
    SHOW_PROP=2, 
    HIDE_PROP=3
}

public enum MovementType
{
    NORMAL = 0,
    FAST = 1,
    CUSTOM = 2,
    COMBAT_NORMAL = 3,
    COMBAT_BACKWARDS = 4,
    COMBAT_SIDESTEP = 5,
    COMBAT_DODGE = 6,
    COMBAT_BACKROLL = 7,
    COMBAT_KICK = 8
}

public enum CameraMoveActionType
{
    CUT_TO = 0,
    MORPH_TO = 1
}

public enum GUIDepth
{
    FRONT = 0,
    MIDDLE = 5,
    BACK = 10
}

public enum GUIElementType
{
    BUTTON = 0,
    REPEAT_BUTTON = 1,
    LABEL = 2
}

/// <summary>
/// Marked as flags, so new members need distinct powers of two to combine with bitwise OR.
/// </summary>
[System.Flags]
public enum InputMode
{
    NONE = 0,
    CAN_MOVE = 1
}

public enum NumberBases
{
    /// <summary>
    /// Each value equals its radix, so casting a member to int yields the base; for example,
    /// Hexadecimal gives 16.
    /// </summary>
    Binary = 2,
    Octal = 8,
    Decimal = 10,
    Hexadecimal = 16
}

public enum NumberingSchemes
{
    AToZ = 0,
    ZeroToZ = 1
}

/// <summary>
/// No member is 0, so a default-initialized PlayerNr names no player.
/// </summary>
public enum PlayerNr
{
    PLAYER1 = 1,
    MULTIPLAYER1 = 2,
    MULTIPLAYER2 = 3
}

public enum PointLocation
{
    Left = 0,
    Right = 1,
    On = 2
}

public enum ProcessState
{
    IDLE = 0,
    BUSY = 1,
    SUCCESS = 2,
    ERROR = 3
}

public enum ProgressBarAlignment
{
    LEFT = 0,
    RIGHT = 1
}

public enum SoundEffect
{
    CLICK_BUTTON = 0,
    CLICK_HARD = 1,
    CLICK_PAPER = 2,
    CLICK_PAPER_HARD = 3,
    TAB_FLIP = 4,
    BOOK_FLIP = 5,
    JOURNAL_CLOSE = 6,
    PAGE_FLIP = 7,
    PIN_SELECT = 8,
    ARGUMENT_RECEIVED = 9,
    ARGUMENT_CORRECT = 10,
    ARGUMENT_WRONG = 11,
    HEARTBEAT = 12,
    NOTIFICATION = 13
}
#endregion

#region templates

public enum TemplateID
{
    UserDefinedAvatar = -1,
    None = 0,
    Skrall = 1,
    Malum = 2,
    Gresh = 3,
    Tarix = 4,
    Strakk = 5,
    Vorox = 6,

    Stronius = 10,
    Ackar = 11,
    Vastus = 12,
    Kiina = 13,
    Gelu = 14,
    MataNui = 15,

    Atakus = 100,
    Raanu = 101,
    Tarduk = 102,
    Berix = 103,
    Metus = 104,
    Zesk = 105,

    /// <summary>
    /// TunnelDoor is 1000 here but 106 in RigID, so casting between the two maps it differently.
    /// </summary>
    TunnelDoor = 1000
}

/// <summary>
/// Each value equals the TemplateID member of the same name; for example, Ackar is 11 in both.
/// </summary>
public enum GlatorianID
{
    Skrall = 1,
    Malum = 2,
    Gresh = 3,
    Tarix = 4,
    Strakk = 5,
    Vorox = 6,

    Stronius = 10,
    Ackar = 11,
    Vastus = 12,
    Kiina = 13,
    Gelu = 14,
    MataNui = 15
}

public enum RigID
{
    NONE = 0,
    SKALL = 1,
    MALUM = 2,
    GRESH = 3,
    TARIX = 4,
    STRAKK = 5,
    VOROX = 6,

    STRONIUS = 10,
    ACKAR = 11,
    VASTUS = 12,
    KIINA = 13,
    GELU = 14,
    MATA_NUI = 15,

    ATAKUS = 100,
    RAANU = 101,
    TARDUK = 102,
    BERIX = 103,
    METUS = 104,
    ZESK = 105,
    TunnelDoor = 106
}
#endregion

public delegate void CallBack();

public delegate void ProcessInput();

public delegate void SignalHandler(string message);

/// <summary>
/// Utilities.GetRandomObject weights picks by this value: with probabilities 1 and 3 the total is
/// 4, and a random pick below 1 returns the first, giving 25% and 75%.
/// </summary>
public interface IProbabilityObject
{
    float GetProbability();
}

/// <summary>
/// Same signature as IProbabilityObject but a separate type, so GetRandomObject does not accept it.
/// </summary>
public interface IRandomPickerItem
{
    float GetProbability();
}

public interface IStorable
{
    string storageID { get; }

    Hashtable storageData { get; set; }   
    Hashtable storageDataDefaults { get; }
}
