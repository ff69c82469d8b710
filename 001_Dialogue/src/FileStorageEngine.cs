using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class FileStorageEngine : StorageEngine
{
    protected override IEnumerator ExecuteOperation(StorageOperation.Operation o)
    {
        bool error = false;
        try
        {
            if (o is StorageOperation.GetProfileNames) GetProfileNames(o as StorageOperation.GetProfileNames);
            else if (o is StorageOperation.ProfileIsUnique) ProfileIsUnique(o as StorageOperation.ProfileIsUnique);
            else if (o is StorageOperation.LoadProfile) LoadProfile(o as StorageOperation.LoadProfile);
            else if (o is StorageOperation.SaveProfile) SaveProfile(o as StorageOperation.SaveProfile);
            else if (o is StorageOperation.DeleteProfile) DeleteProfile(o as StorageOperation.DeleteProfile);
            else if (o is StorageOperation.GetSavegameNames) GetSavegameNames(o as StorageOperation.GetSavegameNames);
            else if (o is StorageOperation.GetSavegameInfos) GetSavegameInfos(o as StorageOperation.GetSavegameInfos);
            else if (o is StorageOperation.SaveGame) SaveGame(o as StorageOperation.SaveGame);
            else if (o is StorageOperation.LoadGame) LoadGame(o as StorageOperation.LoadGame);
            else if (o is StorageOperation.DeleteGame) DeleteGame(o as StorageOperation.DeleteGame);
            else if (o is StorageOperation.SimpleSaveGame) SimpleSaveGame(o as StorageOperation.SimpleSaveGame);
            else if (o is StorageOperation.SimpleLoadGame) SimpleLoadGame(o as StorageOperation.SimpleLoadGame);
            else error = true;
        }
        catch (Exception e)
        {
            status.SetStatus(ProcessState.ERROR, "Exception while executing operation "+o.GetType().ToString()+":\n"+e.ToString());
            o.success = false;
        }

        if (!error) status = o.status;
        else { Debug.LogError("Unsupported operation: "+o.GetType().ToString()); status.SetStatus(ProcessState.ERROR, "Unsupported operation: "+o.GetType().ToString()); }

        yield return 0;
    }

    #region Directory and File I/O

    const string ROOT_DIRECTORY = "Storage/";

    // Writes a file
    bool WriteFile(string directory, string filename, string data)
    {
        // Finalize local paths
        directory = GetSystemDirectory(directory);
        filename = AddFileExtension(filename);

        // Create the directory if it doesn't already exist
        try
        {
            Directory.CreateDirectory(directory);

            // Create the file
            using (StreamWriter sw = new StreamWriter(directory + filename))
            {
                sw.Write(data);
                sw.Flush();
                sw.Close();
            }

            return true;
        }

        catch
        {
            return false;
        }
    }

    // Reads a file
    bool ReadFile(string directory, string filename, out string data)
    {
        // Finalize local paths
        directory = GetSystemDirectory(directory);
        filename = AddFileExtension(filename);

        // Default data output
        data = "";

        // Read from the file
        try
        {
            if (File.Exists(directory + filename))
            {
                using (StreamReader sr = new StreamReader(directory + filename))
                {
                    data = sr.ReadToEnd();
                    sr.Close();
                }
                return true;
            }
            else return false;
        }

        catch
        {
            return false;
        }
    }

    // Reads all subdirectory names within a given directory
    bool GetSubDirectories(string directory, out string subDirs)
    {
        // Finalize local path
        directory = GetSystemDirectory(directory);

        subDirs = "";
        try
        {
            if (Directory.Exists(directory))
            {
                string[] dirs = Directory.GetDirectories(directory);

                for (int i = 0; i < dirs.Length; ++i)
                {
                    if (i > 0) subDirs += "\n";
                    int lastSeparator = dirs[i].LastIndexOf(Path.DirectorySeparatorChar);
                    if (lastSeparator > -1) dirs[i] = dirs[i].Substring(lastSeparator + 1);
                    subDirs += dirs[i];
                }
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

    # endregion

    #region Misc

    // Get an operating system compatible directory path
    string GetSystemDirectory(string directory)
    {
        if (directory.Length > 0 && directory[directory.Length - 1] != '/') directory += "/";
        return directory.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
    }

    // Adds a file extension if it doesn't already have one
    string AddFileExtension(string filename)
    {
        if (Path.GetExtension(filename) == "") filename += ".xml";
        return filename;
    }

    // Recursively deletes a directory and its contents
    bool DeleteDirectory(string dir)
    {
        bool success = true;

        try
        {
            // Deal with all contents ...
            // Delete files in the directory
            string[] files = Directory.GetFiles(dir);
            foreach (string file in files)
            {
                File.Delete(file);
            }

            // Recursively delete directories within
            string[] directories = Directory.GetDirectories(dir);
            foreach (string directory in directories)
            {
                success = success && DeleteDirectory(directory);
            }

            // ... then delete itself
            Directory.Delete(dir);
        }
        catch
        {
            success = false;
        }

        return success;
    }

    # endregion

    #region Storage Operations

    // Returns a string delimited by newlines (\n), containing the names of the profile directories
    void GetProfileNames(StorageOperation.GetProfileNames o)
    {
        o.success = GetSubDirectories(GetSystemDirectory("Storage/Profiles"), out o.data);
    }

    // Check if a profile is unique, i.e. if the profile name hasn't already been taken
    void ProfileIsUnique(StorageOperation.ProfileIsUnique o)
    {
        o.success = !PlayerProfileController.get.ProfileExists(o.profileName) && !Directory.Exists(GetSystemDirectory(ROOT_DIRECTORY + new PlayerProfile(o.profileName).profileDirectory));
    }

    // Load player profile data into o.data
    public void LoadProfile(StorageOperation.LoadProfile o)
    {
        // Read from the file
        bool success = ReadFile(ROOT_DIRECTORY + o.p.profileDirectory, "Profile.data", out o.data);

        if (success) o.data = Zip.Decompress(o.data);
        else
        {
            // No previous profile data exists, save the default data
            o.p.storageData = o.p.storageDataDefaults;
            Storage.data = "";
            Storage.Save(o.p);
            o.data = Storage.data;
        }

        // Notify success
        o.success = true;
    }

    // Save player profile data stored in o.data (storage should already be saved)
    public void SaveProfile(StorageOperation.SaveProfile o)
    {
        // Write to file
        o.success = WriteFile(ROOT_DIRECTORY + o.p.profileDirectory, "Profile.data", Zip.Compress(o.profileData));
    }

    // Deletes a profile
    public void DeleteProfile(StorageOperation.DeleteProfile o)
    {
        // Destroy any associated data
        o.success = DeleteDirectory(ROOT_DIRECTORY + o.p.profileDirectory);
    }

    // Returns a string delimited by newlines (\n), containing the names of available savegames
    public void GetSavegameNames(StorageOperation.GetSavegameNames o)
    {
        o.success = GetSubDirectories(GetSystemDirectory(ROOT_DIRECTORY + o.p.profileDirectory + "Savegames/"), out o.data);
    }

    // Returns information of available savegames
    public void GetSavegameInfos(StorageOperation.GetSavegameInfos o)
    {
        // Get a list of all savegames for a certain profile
        string s = GetSystemDirectory(ROOT_DIRECTORY + o.p.profileDirectory + "Savegames/");
        if (Directory.Exists(s))
        {
            string[] ss = Directory.GetDirectories(s);

            // Accumulate all savegame infos as one bog string for returning
            o.data = "";
            string gi;
            foreach (string savegame in ss)
            {
                // Read info data for a certain savegame from file
                if (ReadFile(savegame + Path.DirectorySeparatorChar, "Info.data", out gi))
                {
                    o.data += Zip.Decompress(gi);
                }
            }
        }

        o.success = true;
    }

    // Saves a game to disk
    void SaveGame(StorageOperation.SaveGame o)
    {
        // Write to file
        o.success = WriteFile(ROOT_DIRECTORY + o.p.profileDirectory + "Savegames/" + o.info.name, "Info.data", Zip.Compress(o.infoData))
         && WriteFile(ROOT_DIRECTORY + o.p.profileDirectory + "Savegames/" + o.info.name, "Game.data", Zip.Compress(o.gameData));
    }

    // Loads a game from disk
    void LoadGame(StorageOperation.LoadGame o)
    {
        o.success = (ReadFile(ROOT_DIRECTORY + o.p.profileDirectory + "Savegames/" + o.savegameName, "Game.data", out o.data));
        if (o.success) o.data = Zip.Decompress(o.data);
    }

    // Deletes a game
    void DeleteGame(StorageOperation.DeleteGame o)
    {
        // Destroy any associated data
        string d = GetSystemDirectory(ROOT_DIRECTORY + o.p.profileDirectory + "Savegames/" + o.savegameName);
        if (Directory.Exists(d))
        {
            // Delete directory recursively
            try
            {
                Directory.Delete(d, true);
                o.success = !Directory.Exists(d);
            }
            catch
            {
                o.success = false;
            }
        }
        else
        {
            o.success = true;
        }
    }

    // Saves a 'simple' game to disk
    void SimpleSaveGame(StorageOperation.SimpleSaveGame o)
    {
        // Write to file
        o.success = WriteFile("Storage/Autosave", "Game.data", Zip.Compress(Storage.data));
    }

    // Loads a 'simple' game from disk
    void SimpleLoadGame(StorageOperation.SimpleLoadGame o)
    {
        o.success = (ReadFile("Storage/Autosave", "Game.data", out o.data));
        if (o.success) o.data = Zip.Decompress(o.data);
    }

    # endregion
}
