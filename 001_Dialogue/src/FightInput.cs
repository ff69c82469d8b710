/*
 * Turns this player's bound keys into fight commands on the shared FightController. Each
 * LateUpdate first refreshes one DelayedKeyPress per binding name. Then, only while a fight is
 * playing and not paused, it maps taps to light attack, parry and movement, and maps Offensive or
 * Defensive held together with a direction to special actions. Key names are the player value plus
 * a suffix such as "_Offensive". The bindings must include those names, or the dictionary indexers
 * throw KeyNotFoundException.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FightInput : MonoBehaviour
{
	/// <summary>
	/// Reports a key as down on the frame it is released, or on every frame once it has been held
	/// longer than 700 ms.
	/// </summary>
	public class DelayedKeyPress
	{
		public DateTime downTime = DateTime.Now;
		public DateTime upTime = DateTime.Now;
		public int upFrame = -1;
		public int downFrame = -2;
		private static TimeSpan delayTime = new TimeSpan(0, 0, 0, 0, 700);
		protected bool used;
		
		public bool isKeyDown
		{
			get {
				if (used) return false;
				// downFrame above upFrame means the key is still held. The initial -2 and -1 make
				// a new entry read as released.
				if (downFrame > upFrame) return (DateTime.Now-downTime > delayTime); //delay key
				// Release frame: it counts unless Use was called since the last press.
				if (upFrame == Time.frameCount) return true; //pure keydown
				return false;
			}
		}

		public void Update(string keyName)
		{
			if (Options.GetKeyDown(keyName)) {
				// A new press clears used, so Use only suppresses the key until it is pressed
				// again.
				used = false;
				downTime = DateTime.Now;
				downFrame = Time.frameCount;
			}
			if (Options.GetKeyUp(keyName)) {
				upTime = DateTime.Now;
				upFrame = Time.frameCount;
			}
		}

		public void Use()
		{
			used = true;
		}
	}

	public Glatorian glatorian = null;
	public PlayerNr player = PlayerNr.PLAYER1;
	
	protected Dictionary<string, DelayedKeyPress> delayedKeys = new Dictionary<string, DelayedKeyPress>();
	
	protected void UpdateDelayedInput()
	{
		// Entries are created on first sight of a binding name and updated before any lookup below
		// reads them.
		foreach (KeyBindingSet.KeyBinding binding in Options.current.keyBindings.listOfBindings) {
			if (!delayedKeys.ContainsKey(binding.name)) {
				delayedKeys.Add(binding.name, new DelayedKeyPress());
			}
			delayedKeys[binding.name].Update(binding.name);
		}
	}
	
	void LateUpdate()
	{
		UpdateDelayedInput();
		
		if (FightController.get && FightController.get.playing && !FightController.get.paused)
		{
			// Attacks
			if (delayedKeys[player+"_Offensive"].isKeyDown) { delayedKeys[player+"_Offensive"].Use();
				FightController.get.LightAttack(glatorian);
			} else if (Options.GetKey(player+"_Offensive")) {
				if (Options.GetKey(player+"_Up"))
					FightController.get.HeavyAttack(glatorian);
				if (Options.GetKey(player+"_Down"))
					FightController.get.KickAttack(glatorian);
				// Direction is relative to facing: the backward direction does nothing, and the
				// forward one triggers ThornaxAttack here or Backroll below.
				if (Options.GetKey(player+(glatorian.IsFacingRight()?"_Left":"_Right")))
					{ }
				if (Options.GetKey(player+(glatorian.IsFacingRight()?"_Right":"_Left")))
					FightController.get.ThornaxAttack(glatorian);
			}

			// Dodging and Defending
			if (delayedKeys[player+"_Defensive"].isKeyDown) {
				// Defensive is never Used, so StartParry repeats every frame while the key is held
				// past the delay.
				FightController.get.StartParry(glatorian);		
			} else if (Options.GetKey(player+"_Defensive")) {
				if (Options.GetKey(player+"_Up"))
					FightController.get.DodgeIn(glatorian);
				if (Options.GetKey(player+"_Down"))
					FightController.get.DodgeOut(glatorian);
				if (Options.GetKey(player+(glatorian.IsFacingRight()?"_Left":"_Right")))
					{ }
				if (Options.GetKey(player+(glatorian.IsFacingRight()?"_Right":"_Left")))
					FightController.get.Backroll(glatorian);
			}
			if (Options.GetKeyUp(player+"_Defensive")) {
				FightController.get.StopParry(glatorian);				
			}
			// Other (Left, Right, Up, Down)
				if (delayedKeys[player+"_Left"].isKeyDown && delayedKeys[player+"_Right"].isKeyDown) {
					FightController.get.Taunt(glatorian);
				}
			if (delayedKeys[player+"_Up"].isKeyDown && delayedKeys[player+"_Down"].isKeyDown) {
				FightController.get.StartHeal(glatorian);
			}
			if (delayedKeys[player+"_Left"].isKeyDown) {
				FightController.get.MoveLeft(glatorian);
			}
			if (delayedKeys[player+"_Right"].isKeyDown) {
				FightController.get.MoveRight(glatorian);
			}
			if (delayedKeys[player+"_Up"].isKeyDown) {
				FightController.get.MoveIn(glatorian);
			}
			if (delayedKeys[player+"_Down"].isKeyDown) {
				FightController.get.MoveOut(glatorian);
			}
			if (Options.GetKeyUp(player+"_Up") || Options.GetKeyUp(player+"_Down")) {
				FightController.get.StopHeal(glatorian);
			}
			if (Options.GetKeyUp(player+"_Right") || Options.GetKeyUp(player+"_Left") || Options.GetKeyUp(player+"_Up") || Options.GetKeyUp(player+"_Down")) {
				// StopMove runs only when a direction was released and no direction is still held.
				if (!Options.GetKey(player+"_Right") && !Options.GetKey(player+"_Left") && !Options.GetKey(player+"_Up") && !Options.GetKey(player+"_Down")) {
					FightController.get.StopMove(glatorian);
				}
			}
		}
	}
}
