/*
 * Holds the game's shared configuration and state: the game mode, tutorial flags, the Glatorian
 * roster and leagues, combat tuning numbers, and a Hashtable of named story variables. The static
 * get property loads the asset from Resources once and then calls Init, which builds the id
 * dictionary that GetGlatorianBaseInfo reads. Variables are stored as floats: SetVariable(string)
 * writes 1, ClearVariable writes 0, and IsVariableSet treats any non-zero float as set. The
 * IStorable members save and restore only the variables table. The Calc methods turn a
 * GlatorianStats into damage and health values as a base amount plus per-stat bonuses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfoController : MonoBehaviour, IStorable
{
	public enum GameMode
	{
		ONE_PLAYER_TOWER,
		ONE_PLAYER_LEAGUE,
		TWO_PLAYER_FIGHT
	}
	
	[HideInInspector]
	public bool spikeTutorialShown = false;
	[HideInInspector]
	public bool fightTutorialShown = false;
	
	public GameMode gameMode = GameMode.ONE_PLAYER_TOWER;
	
	private static InfoController instance = null;
	private Hashtable _variables = new Hashtable();
	
	public GlatorianBaseInfo[] glatorians = new GlatorianBaseInfo[0];
	private Dictionary<GlatorianID, GlatorianBaseInfo> glatoriansDictionary = new Dictionary<GlatorianID, GlatorianBaseInfo>();
	public GlatorianLeague[] leagues = new GlatorianLeague[0];
	public GlatorianLeague[] leaguesVulcanus = new GlatorianLeague[0];
	
	public T GetVariable<T>(string var) where T : struct
	{
		// Returns default(T) when the key is missing or holds another type; for example, a flag
		// stored as float 1 but read with GetVariable<int> gives 0, because a boxed float is not
		// an int.
		return (variables.ContainsKey(var) && variables[var] is T)?((T)variables[var]):(new T());
	}
	
	public GlatorianTowers towers = new GlatorianTowers();
	
	public GlatorianInfo player1 = new GlatorianInfo ();
	public GlatorianInfo player2 = new GlatorianInfo ();
	
	public float strengthLightDamageBonus = 0.5f;
	public float strengthHeavyDamageBonus = 1.0f;
	public float mindThornaxDamageBonus = 1.0f;
	
	public float strengthKickDamageBonus = 0.5f;
	
	public float toughnessHealthBonus = 5.0f;
	public float agilityHealthBonus = 2.0f;
	public float agilityThornaxDamageReduction = 0.5f;
	
	public float baseDamageLight = 4.0f;
	public float baseDamageHeavy = 8.0f;
	public float baseDamageThornax = 10.0f;
	public float baseDamageKick = 4.0f;
	public float baseThornaxChargeTime = 15.0f;
	public float baseHealth = 60.0f;
	public float baseRegeneration = 1.0f;
	public float shortThornaxDamageModifier = 0.5f;
	public float lavaDamage = 2.0f;
	
	public float cameraSphereFugdeFactor = 0.75f;
	
	public enum Difficulty { EASY, NORMAL, HARD };
	public Difficulty fightDifficulty = Difficulty.NORMAL;
	
	public bool player2IsAI = true;
	
	public static InfoController get
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load("Standard/EditMode/InfoController", typeof(InfoController)) as InfoController;
				// Init has to run before any id lookup, because glatoriansDictionary is only
				// filled here; it also resets both tutorial flags on first access.
				instance.Init();
			}
			
			return instance;
		}
	}
	
	void Init()
	{
		glatoriansDictionary.Clear();
		
		foreach (GlatorianBaseInfo current in glatorians)
		{
			// Indexer assignment means a duplicate id overwrites the earlier entry instead of
			// throwing.
			glatoriansDictionary[current.id] = current;
		}
		
		spikeTutorialShown = false;
		fightTutorialShown = false;
	}
	
	public void Clear()
	{
		_variables = new Hashtable();
	}
	
	public Hashtable variables
	{
		get
		{
			return _variables;
		}
	}
	
	public void SetVariable(string var)
	{
		variables[var] = 1f;
	}
	
	public void ClearVariable(string var)
	{
		variables[var] = 0f;
	}
	
	public bool IsVariableSet(string var)
	{
		bool isSet = false;
		
		if (variables.ContainsKey(var) && variables[var] is float)
		{
			float val = (float)variables[var];
			// Values that aren't floats, such as strings or bools stored through
			// SetVariable(string, object), count as unset.
			isSet = (val != 0f);
		}
		
		return isSet;
	}
	
	public void SetVariable(string var, object value)
	{
		if (value is int)
		{
			// Ints are converted to float so they stay readable by IsVariableSet and
			// ModifyVariable, which only handle floats.
			value = (float)((int)value);
			Debug.LogWarning(string.Format("Got an int coming in! (var: {0})", var));
		}
		
		_variables[var] = value;
	}
	
	public void ModifyVariable(string var, float value)
	{
		// An existing non-float value is left unchanged, and a missing key starts at the given
		// value, so ModifyVariable("x", 2) on an empty table stores 2.
		if (_variables.Contains(var))
		{
			object val = _variables[var];
			
			if (val is float)
			{
				_variables[var] = ((float)val) + value;
			}
		}
		else
		{
			SetVariable(var, value);
		}
	}
		#region IStorable implementation
		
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
				Hashtable data = new Hashtable();
				
				// This stores the live table rather than a copy, so later variable changes show up
				// in this data.
				data["variables"] = _variables;
				
				return data;
			}
			set
			{
				// The setter replaces the whole variables table with the stored one.
				_variables = (Hashtable)value["variables"];
			}
		}
		
		public Hashtable storageDataDefaults
		{
			get
			{
				Hashtable data = new Hashtable();
				
				data["variables"] = new Hashtable();
				
				return data;
			}
		}
		
		#endregion
		
		public GlatorianBaseInfo GetGlatorianBaseInfo(GlatorianID id)
		{
			if (glatoriansDictionary.ContainsKey(id))
			{
				return glatoriansDictionary[id];
			}
			else
			{
				Debug.LogWarning("GlatorianBaseInfo not found for \"" + id + "\", returning " + GlatorianID.Skrall + " instead");
				// Unknown ids fall back to the Skrall entry; if Skrall is missing as well, this
				// indexer throws KeyNotFoundException.
				return glatoriansDictionary[GlatorianID.Skrall];
			}
		}
		
		public float CalcLightDamage(GlatorianStats stats)
		{
			// With the default tuning, strength 2 and no light damage bonus gives 4 + 0.5 × 2 + 0
			// = 5.
			return this.baseDamageLight + this.strengthLightDamageBonus * stats.strength + stats.damage.lightDamage;
		}
		
		public float CalcHeavyDamage(GlatorianStats stats)
		{
			return this.baseDamageHeavy + this.strengthHeavyDamageBonus * stats.strength + stats.damage.heavyDamage;
		}
		
		public float CalcThornaxDamage(GlatorianStats stats)
		{
			return this.baseDamageThornax + this.mindThornaxDamageBonus * stats.mind + stats.damage.thornaxDamage;
		}
		
		public float CalcKickDamage(GlatorianStats stats)
		{
			return this.baseDamageKick + this.strengthKickDamageBonus * stats.strength + stats.damage.kickDamage;
		}
		
		public float CalcHealth(GlatorianStats stats)
		{
			// With the default tuning, toughness 3 and agility 2 give 60 + 5 × 3 + 2 × 2 = 79.
			return this.baseHealth + this.toughnessHealthBonus * stats.toughness + this.agilityHealthBonus * stats.agility;
		}
		
		public float CalcThornaxDamageReduction(GlatorianStats stats)
		{
			// This scales with agility only; agility 4 gives 0.5 × 4 = 2.
			return this.agilityThornaxDamageReduction * stats.agility;
		}
	}
	
	#region Storage
	
	public class InfoController_Storage
	{
		
	}
#endregion
