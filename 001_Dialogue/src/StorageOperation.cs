/*
 * Defines storage jobs for profiles and savegames, each reporting progress through a status and
 * carrying a text payload in data. Setting success updates the status with a localized message
 * chosen by the subclass. Save jobs serialize in their constructors through the static Storage and
 * capture Storage.data into their own fields. Load and list jobs parse data, or hand it to
 * Storage, in OnSuccess. Because Storage.directory and Storage.data are shared, each step sets
 * both before calling Save or Load.
 */
using System;

using UnityEngine;

public class StorageOperation
{
	// profiles
	public abstract class Operation
	{
		bool _success;
		public string data = "";

		/// <summary>
		/// Starts IDLE with empty text until success is assigned.
		/// </summary>
		ProcessStatus _status = new ProcessStatus(ProcessState.IDLE, "");
		public ProcessStatus status
		{
			get
			{
				return _status;
			}
		}

		public bool success
		{
			set
			{
				_success = value;
				// true maps to SUCCESS and false to ERROR, each with the subclass's message.
				status.SetStatus(_success ? ProcessState.SUCCESS : ProcessState.ERROR, GetStatusText(_success));
			}
			get
			{
				return _success;
			}
		}

		public abstract void OnSuccess();

		/// <summary>
		/// Each subclass returns a localized string keyed by its own name, with 1 for success or 0
		/// for failure.
		/// </summary>
		protected abstract string GetStatusText(bool success);
	}

	public class GetProfileNames : Operation
	{
		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["GetProfileNames1"] : Local.STR["GetProfileNames0"];
		}

		public override void OnSuccess()
		{
			// Clears first, so an empty payload leaves no profiles. Otherwise each
			// newline-separated line becomes one profile, so lines a and b give two.
			PlayerProfileController.get.ClearProfiles();

			if(data.Length > 0)
			{
				var datas = data.Split('\n');
				foreach(string name in datas)
				{
					PlayerProfileController.get.AddProfile(new PlayerProfile(name));
				}
			}
		}
	}

	/// <summary>
	/// Checks a name, and success changes nothing locally beyond the status.
	/// </summary>
	public class ProfileIsUnique : Operation
	{
		public string profileName;

		public ProfileIsUnique(string profileName)
		{
			this.profileName = profileName;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["ProfileIsUnique1"] : Local.STR["ProfileIsUnique0"];
		}

		public override void OnSuccess()
		{
			// nada
		}
	}

	public class CreateProfile : Operation
	{
		public PlayerProfile p;

		public CreateProfile(PlayerProfile p)
		{
			this.p = p;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["CreateProfile1"] : Local.STR["CreateProfile0"];
		}

		public override void OnSuccess()
		{
			// nada
		}
	}

	public class ProfileLogin : StorageOperation.Operation
	{
		public PlayerProfile p;

		public ProfileLogin(PlayerProfile p)
		{
			this.p = p;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["ProfileLogin1"] : Local.STR["ProfileLogin0"];
		}

		public override void OnSuccess()
		{
			// Replaces the whole list with the logged-in profile, then selects it by name, which
			// needs it added first.
			PlayerProfileController.get.ClearProfiles();
			PlayerProfileController.get.AddProfile(p);
			PlayerProfileController.get.SetCurrentProfile(p.name);
		}
	}

	public class RetrievePassword : Operation
	{
		public string login;

		public RetrievePassword(string login)
		{
			this.login = login;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["RetrievePassword1"] : Local.STR["RetrievePassword0"];
		}

		public override void OnSuccess()
		{
			// nada
		}
	}

	public class DeleteProfile : Operation
	{
		public PlayerProfile p;

		public DeleteProfile(PlayerProfile p)
		{
			this.p = p;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["DeleteProfile1"] : Local.STR["DeleteProfile0"];
		}

		public override void OnSuccess()
		{
			PlayerProfileController.get.DeleteProfile(p.name);
		}
	}

	// savegame
	public class LoadProfile : Operation
	{
		public PlayerProfile p;

		public LoadProfile(PlayerProfile p)
		{
			this.p = p;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["LoadProfile1"] : Local.STR["LoadProfile0"];
		}

		public override void OnSuccess()
		{
			// Directory and payload are set before Load reads them.
			Storage.directory = p.profileDirectory;
			Storage.data = this.data;
			Storage.Load(p);
		}
	}

	public class SaveProfile : Operation
	{
		public PlayerProfile p;

		public string profileData;

		public SaveProfile(PlayerProfile p)
		{
			this.p = p;
			// Serializes at construction, so profileData holds the profile as it was when the job
			// was created. Clearing Storage.data first keeps earlier output out of it.
			Storage.directory = p.profileDirectory;
			Storage.data = "";
			Storage.Save(p);
			profileData = Storage.data;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["SaveProfile1"] : Local.STR["SaveProfile0"];
		}

		public override void OnSuccess()
		{
			// nada
		}
	}

	public class GetSavegameNames : Operation
	{
		public PlayerProfile p;

		public GetSavegameNames(PlayerProfile p)
		{
			this.p = p;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["GetSavegameNames1"] : Local.STR["GetSavegameNames0"];
		}

		public override void OnSuccess()
		{
			// Rebuilds the save list of the controller's current profile with one SavegameInfo per
			// line, or clears it when the payload is empty.
			if(data != "")
			{
				var datas = data.Split('\n');
				var list = PlayerProfileController.get.currentProfile.GetSavegames();
				
				list.Clear();
				foreach(string name in datas)
				{
					list.Add(new SavegameInfo(name));
				}
			}
			else
				PlayerProfileController.get.currentProfile.GetSavegames().Clear();
		}
	}

	public class GetSavegameInfos : Operation
	{
		public PlayerProfile p;

		public GetSavegameInfos(PlayerProfile p)
		{
			this.p = p;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["GetSavegameInfos1"] : Local.STR["GetSavegameInfos0"];
		}

		public override void OnSuccess()
		{
			// The same payload is loaded into every savegame info while the directory is switched
			// per save. The directory is then reset to the profile directory.
			Storage.data = this.data;
			foreach(var info in p.GetSavegames())
			{
				Storage.directory = p.profileDirectory + "Savegames/" + info.name;
				Storage.Load(info);
			}

			Storage.directory = p.profileDirectory;
		}
	}

	public class SaveGame : Operation
	{
		public PlayerProfile p;
		public SavegameInfo info;

		public string infoData;
		public string gameData;

		public SaveGame(PlayerProfile p, SavegameInfo info)
		{
			Debug.Log(string.Format("Saving {0}...", info.name));
			this.p = p;
			this.info = info;

			// save the info
			Storage.directory = p.profileDirectory + "Savegames/" + info.name;
			Storage.data = "";
			Storage.Save(info);
			infoData = Storage.data;

			// save the game
			Storage.directory = p.profileDirectory + "Savegames/" + info.name;
			Storage.data = "";
			Storage.Save(GameController.get);
			gameData = Storage.data;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["SaveGame1"] : Local.STR["SaveGame0"];
		}

		public override void OnSuccess()
		{
			// Adds the save to the profile's list, which construction alone does not do.
			p.GetSavegames().Add(info);
		}
	}

	public class LoadGame : Operation
	{
		public PlayerProfile p;
		public string savegameName;

		public LoadGame(PlayerProfile p, string savegameName)
		{
			Debug.Log(string.Format("Loading {0}...", savegameName));
			this.p = p;
			this.savegameName = savegameName;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["LoadGame1"] : Local.STR["LoadGame0"];
		}

		public override void OnSuccess()
		{
			// Reads from the named save's directory, using the payload delivered in data.
			Storage.directory = p.profileDirectory + "Savegames/" + savegameName;
			Storage.data = this.data;
			Storage.Load(GameController.get);
		}
	}

	public class DeleteGame : Operation
	{
		public PlayerProfile p;
		public string savegameName;

		public DeleteGame(PlayerProfile p, string savegameName)
		{
			Debug.Log(string.Format("Deleting {0}...", savegameName));
			this.p = p;
			this.savegameName = savegameName;
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["DeleteGame1"] : Local.STR["DeleteGame0"];
		}

		public override void OnSuccess()
		{
			// Only updates the savegame list held by p.
			p.RemoveSavegame(savegameName);
		}
	}

	// general
	public class SimpleSaveGame : Operation
	{
		public SimpleSaveGame()
		{
			Debug.Log(string.Format("Saving game..."));

			// Uses an empty directory and keeps the result only in Storage.data, not in a field.
			Storage.directory = "";
			Storage.data = "";
			Storage.Save(GameController.get);
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["SaveGame1"] : Local.STR["SaveGame0"];
		}

		public override void OnSuccess()
		{
			
		}
	}

	public class SimpleLoadGame : Operation
	{
		public SimpleLoadGame()
		{
			Debug.Log(string.Format("Loading game..."));
		}

		protected override string GetStatusText(bool success)
		{
			return success ? Local.STR["LoadGame1"] : Local.STR["LoadGame0"];
		}

		public override void OnSuccess()
		{
			// Loads GameController from the payload, using the same empty directory as
			// SimpleSaveGame.
			Storage.directory = "";
			Storage.data = this.data;
			Storage.Load(GameController.get);
		}
	}
}
