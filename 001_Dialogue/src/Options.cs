/*
 * Keeps the display, quality, cursor and key binding settings in two static OptionsSet snapshots:
 * current holds what is in effect, and shadow is a saved copy that hasChanges compares against.
 * Setting resolution, fullScreen or qualityLevel writes into current and then calls Apply. Apply
 * sends screen changes through the camera controller, clamps and sets the quality level, and
 * replaces current with a copy. Defaults for the cursor and the bindings come from the Options
 * asset that get loads from Resources. On save, the IStorable members write current's values and
 * the key bindings; on load, they fill shadow and apply it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class contains and maintains user options.
/// </summary>
[System.Serializable]
public class Options : MonoBehaviour, IStorable
{
    ///////////////////
    // Variables
    ///////////////////
    private static Options instance;	//Singleton instance

    public readonly string version = "3.0.0rc5";

    public class OptionsSet
    {
        public Resolution resolution;
        public bool fullScreen;
        public int qualityLevel;
        public bool softwareCursor;
        public KeyBindingSet keyBindings;

        /// <summary>
        /// Reads the live screen and quality state. Because it reads Options.get here, the Options
        /// asset must load before any set can be built.
        /// </summary>
        public OptionsSet()
        {
            resolution = Screen.currentResolution;
            fullScreen = Screen.fullScreen;
            qualityLevel = (int) QualitySettings.currentLevel;
            softwareCursor = Options.get.defaultSoftwareCursor;
            keyBindings = new KeyBindingSet(Options.get.defaultKeyBindings);
        }

        /// <summary>
        /// Goes through the constructor, so it also reads the live screen and the Options asset,
        /// then overwrites every field. The copy gets its own KeyBindingSet object, built from this
        /// set's binding list.
        /// </summary>
        public OptionsSet Copy()
        {
            OptionsSet copy = new OptionsSet();
            copy.resolution = this.resolution;
            copy.fullScreen = this.fullScreen;
            copy.qualityLevel = this.qualityLevel;
            copy.softwareCursor = this.softwareCursor;
            copy.keyBindings = new KeyBindingSet(this.keyBindings.listOfBindings);
            return copy;
        }

        public override bool Equals(object other)
        {
            if(other.GetType() == typeof(OptionsSet))
            {
                OptionsSet otherSet = other as OptionsSet;
                // Resolution is compared through Utilities.IsEqual and key bindings through their
                // own Equals; the other three fields are compared directly.
                return (Utilities.IsEqual(this.resolution, otherSet.resolution)
                     && this.keyBindings.Equals(otherSet.keyBindings)
                     && this.fullScreen == otherSet.fullScreen
                     && this.qualityLevel == otherSet.qualityLevel
                     && this.softwareCursor == otherSet.softwareCursor);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Mathf.RoundToInt(
                Mathf.Pow((keyBindings.GetHashCode() ^ resolution.GetHashCode()),
                          qualityLevel+2))
                << (fullScreen ? 1 : 0)
                << (softwareCursor ? 2 : 0);
        }
    }
    private static OptionsSet _shadow,	//Object containing shadow of current options
                              _current;	//Object containing current options - updated instantly when new options are applied

    ///////////////////
    // Properties
    ///////////////////
    public static Options get
    {
        get
        {
            if(instance == null)
            {
                instance = Resources.Load("Standard/EditMode/Options", typeof(Options)) as Options;
            }
            return instance;
        }
    }

    public bool defaultSoftwareCursor = true;
    public KeyBindingSet.KeyBinding[] defaultKeyBindings = new KeyBindingSet.KeyBinding[0];

    // Shadow options, a saved shadow of the current options
    public static OptionsSet shadow
    {
        get
        {
            if(_shadow == null)
            {
                // Created on first read as a copy of current, which builds current if it does not
                // exist yet.
                _shadow = Options.current.Copy();
            }
            return _shadow;
        }
    }

    // Current options. This is updated instantly when new options are applied
    public static OptionsSet current
    {
        get
        {
            if(_current == null)
            {
                _current = new OptionsSet();
            }
            return _current;
        }
    }

    public static Resolution resolution
    {
        get
        {
            return current.resolution;
        }
        set
        {
            current.resolution = value;
            // Apply replaces _current with a copy, so after this setter current is a new object. A
            // reference to the old current held elsewhere will not see later changes.
            Apply(current);
        }
    }

    public static bool fullScreen
    {
        get
        {
            return current.fullScreen;
        }
        set
        {
            current.fullScreen = value;
            Apply(current);
        }
    }

    public static int qualityLevel
    {
        get
        {
            return current.qualityLevel;
        }
        set
        {
            current.qualityLevel = value;
            Apply(current);
        }
    }

    public static bool softwareCursor
    {
        get
        {
            return current.softwareCursor;
        }
        set
        {
            // Unlike the other setters, this one does not call Apply; only the value in current
            // changes.
            current.softwareCursor = value;
        }
    }

    public static bool hasChanges
    {
        get
        {
            // True when current differs from shadow under OptionsSet.Equals, for example after
            // resolution is set and before ResetShadow is called.
            return !current.Equals(shadow);
        }
    }



    ///////////////////
    // Public functions
    ///////////////////
    public static void ResetKeyBindings()
    {
        // Builds a new binding set from the asset's defaults. No Apply is needed because the
        // GetKey methods read bindings straight from current.
        current.keyBindings = new KeyBindingSet(get.defaultKeyBindings);
    }

    public static bool GetKeyDown(string name)
    {
        return current.keyBindings.GetKeyDown(name);
    }

    public static bool GetKeyUp(string name)
    {
        return current.keyBindings.GetKeyUp(name);
    }

    public static bool GetKey(string name)
    {
        return current.keyBindings.GetKey(name);
    }

    public static void Apply(OptionsSet options)
    {
        // The camera controller is called only when the resolution or fullscreen setting differs
        // from the screen's present state.
        if(!Utilities.IsEqual(Screen.currentResolution, options.resolution) ||
           Screen.fullScreen != options.fullScreen)
        {
            CameraController.get.SetResolution(options.resolution, options.fullScreen);
        }

        // Out-of-range levels are clamped; for example, 99 is set as Fantastic. The copy stored in
        // current keeps 99, because Copy takes options.qualityLevel as given.
        QualitySettings.currentLevel = (QualityLevel) Mathf.Clamp(options.qualityLevel, (int) QualityLevel.Fastest, (int) QualityLevel.Fantastic);

        // Because this is a copy, later edits to the set passed in, such as shadow, do not reach
        // current.
        _current = options.Copy();
    }

    public static void ResetShadow()
    {
        // Makes the present current the baseline that hasChanges compares against.
        _shadow = Options.current.Copy();
    }

    #region IStorable Members
    public string storageID
    {
        get
        {
            return this.GetType().ToString();
        }
    }

    public Hashtable storageData
    {
        get
        {
            //Store current options in storage
            Hashtable storageData = new Hashtable();
            storageData["qualityLevel"] = qualityLevel;
            storageData["fullScreen"] = Options.fullScreen;
            storageData["resolution.width"] = resolution.width;
            storageData["resolution.height"] = resolution.height;
            storageData["resolution.refreshRate"] = resolution.refreshRate;
            storageData["softwareCursor"] = softwareCursor;
            // Key bindings are stored as their own IStorable entry, not in this table.
            Storage.Save(current.keyBindings);
            return storageData;
        }
        set
        {
            //Apply options from storage
            shadow.qualityLevel = (int) value["qualityLevel"];
            shadow.fullScreen = (bool) value["fullScreen"];
            Resolution r = new Resolution();
            r.width = (int) value["resolution.width"];
            r.height = (int) value["resolution.height"];
            r.refreshRate = (int) value["resolution.refreshRate"];
            shadow.resolution = r;
            shadow.softwareCursor = (bool) value["softwareCursor"];
            // Bindings load into shadow's own set, and Apply then copies all of shadow into
            // current. After a load, shadow and current therefore hold the same values.
            Storage.Load(shadow.keyBindings);

            Apply(shadow);
        }
    }

    public Hashtable storageDataDefaults
    {
        get
        {
            Hashtable storageData = new Hashtable();
            storageData["qualityLevel"] = QualitySettings.currentLevel;
            storageData["fullScreen"] = Screen.fullScreen;
            storageData["resolution.width"] = Screen.currentResolution.width;
            storageData["resolution.height"] = Screen.currentResolution.height;
            storageData["resolution.refreshRate"] = Screen.currentResolution.refreshRate;
            storageData["softwareCursor"] = true;
            return storageData;
        }
    }
    #endregion
}
