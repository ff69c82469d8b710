/*
 * Gathers every Award under a prefab loaded from Resources, finds the newly earned ones, raises a
 * signal for each and saves the unlocked set. The static get loads the prefab and collects its
 * awards on first access. UpdateNewAwards moves awards from locked to unlocked, and storageData
 * saves or restores one key per unlocked award name.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class AwardController : MonoBehaviour, IStorable {
	private static AwardController instance;
	
	List<Award> _awards = new List<Award>();
	List<Award> _unlockedAwards = new List<Award>();
	List<Award> _newAwards = new List<Award>();
	
	public static AwardController get {
		get {
			if( instance == null ) {
				// Init runs only when the instance is first loaded, so the award list is filled
				// exactly once.
				instance = Resources.Load("Lanlelor/AwardController", typeof(AwardController)) as AwardController;
				instance.Init();
			}
			
			return instance;
		}
	}
	
	void Init() {
		// The true argument also collects inactive children, so disabled award objects still
		// count.
		foreach( Award award in GetComponentsInChildren(typeof(Award), true) ) {
			awards.Add(award);
		}
	}
		
	public List<Award> awards {
		get { return _awards; }
	}
	
	public List<Award> unlockedAwards {
		get { return _unlockedAwards; }
	}
	
	public List<Award> newAwards {
		get { return _newAwards; }
	}
	
	public void UpdateNewAwards() {
		// Clearing first means newAwards holds only the awards earned in this pass.
		newAwards.Clear();
		
		foreach( Award award in awards ) {
			if( !_unlockedAwards.Contains(award) && award.unlocked ) {
				newAwards.Add(award);
				GameController.get.SendSignal(award.name + "Unlocked");
			}
		}
		
		// Adding only after the loop means an AwardCountAward cannot see awards earned in the same
		// pass. Example: with goal 3, two awards already unlocked and one new this pass, it sees a
		// count of 2 and unlocks on the next call.
		_unlockedAwards.AddRange(newAwards);
	}
	
	public bool IsAwardUnlocked(string awardName) {		
		return (unlockedAwards.Find(delegate(Award award) { return award.name == awardName; }) != null);
	}
	
	[ContextMenu("Create empty awards file")]
	void CreateAwardsFile() {
		using( StreamWriter writer = new StreamWriter("Strings_Awards.txt", false, Encoding.UTF8) ) {
			foreach( Award award in GetComponentsInChildren(typeof(Award)) ) {
				writer.Write(award.name + "_Name:\tTitle\n");
				writer.Write(award.name + "_Text:\tDescription\n\n");
			}
		}
	}
	
	#region IStorable implementation
	
	public string storageID {
		get { return GetType().ToString(); }
	}
	
	public Hashtable storageData {
		get {
			Hashtable data = new Hashtable();
			
			foreach( Award award in unlockedAwards ) {
				data[award.name + "_Unlocked"] = true;
			}
			
			return data;
		}
		// Restoring checks only whether a key exists, not its value. Keys with no matching award
		// are ignored, and newAwards is left as it was.
		set {
			unlockedAwards.Clear();
			
			foreach( Award award in awards ) {
				if( value.ContainsKey(award.name + "_Unlocked") ) {
					unlockedAwards.Add(award);
				}
			}
		}
	}
	
	public Hashtable storageDataDefaults {
		get {
			Hashtable data = new Hashtable();
			
			data["variables"] = new Hashtable();
			
			return data;
		}
	}
	
	#endregion
}
