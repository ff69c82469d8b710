/*
 * Base class for every achievement. Each subclass decides unlocked from the player's records. The
 * game object's name keys the localized title and description, marks the color-picture awards and
 * breaks ties when sorting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class Award : MonoBehaviour {
	private string[] colorPictures = { "BlastFromThePast", "Pacifist", "CombatMedic", "Indestructible", "RoundTable", "Gladiator", "Nemesis", "DestinedWarrior", "WelcomeRookie", "OneHitWonder" };
	
	/// <summary>
	/// Compares the object's name against the fixed list without regard to case, so "pacifist" and
	/// "Pacifist" both match.
	/// </summary>
	public bool colorPicture {
		get {
			foreach( string award in colorPictures ) {
				if( gameObject.name.ToLower() == award.ToLower() ) {
					return true;
				}
			}
			
			return false;
		}
	}
	
	public Texture2D picture;
	public int sortOrder;
	
	public abstract bool unlocked { get; }
	
	public string localizedName {
		get {
			return Local.STR[string.Format("{0}_Name", gameObject.name)];
		}
	}
	
	public string localizedText {
		get {
			return Local.STR[string.Format("{0}_Text", gameObject.name)];
		}
	}
		
	/// <summary>
	/// Orders higher sortOrder first, so 5 comes before 2. Equal orders fall back to a
	/// case-insensitive name comparison, and a null entry sorts after a non-null one.
	/// </summary>
	public class Comparer : IComparer<Award> {
		public int Compare(Award x, Award y) {
			if( x == null && y != null ) return 1;
			if( x != null && y == null ) return -1;
			
			int result;
			
			if( x.sortOrder < y.sortOrder ) return 1;
			if( x.sortOrder > y.sortOrder ) return -1;
			
			result = (new CaseInsensitiveComparer()).Compare(x.name, y.name);
			if( result != 0 ) return result;
			
			return 0;
		}
	}
}
