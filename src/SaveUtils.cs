/*
 * Writes the entity of an ISaveable as JSON under persistentDataPath/saves and reads it back. Save
 * asks the saveable for its entity, calls OnPreSave, writes the file and then calls OnPostSave.
 * Load always ends in OnLoad, with null when the file is missing or cannot be parsed. GetPath
 * builds the path both of them use, so a save and a load with the same name, directory and index
 * meet the same file.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

// NOTE: Keeps the entity of an ISaveable as JSON in the data folder, one file per name and index (-1: none), e.g.
// "saves/market_0.json", "saves/eans.json"; a directory puts it into a sub folder of "saves".
public static class SaveUtils
{
    public const string DIRECTORY_SAVES = "saves";

    public static void Save<T>(MonoBehaviour context, ISaveable<T> saveable, string name, string directory = null, int index = -1, UnityAction onPostSave = null) where T : class
    {
        // A null entity skips the file and both hooks, but the onPostSave callback still runs.
        T entity = saveable.GetEntity();
        if (entity != null)
        {
            saveable.OnPreSave(entity);
            string path = GetPath(name, directory, index);
            // Creates the saves folder and any sub folder on the first save, and does nothing when
            // they already exist.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Overwrites an earlier save at the same path.
            File.WriteAllText(path, JsonUtility.ToJson(entity));
            saveable.OnPostSave(entity);
            Logger.Log.General.PrintDebug(context.name + " saved " + path);
        }
        if (onPostSave != null)
        {
            onPostSave();
        }
    }

    public static void Load<T>(MonoBehaviour context, ISaveable<T> saveable, string name, string directory = null, int index = -1) where T : class
    {
        string path = GetPath(name, directory, index);
        T entity = null;
        if (File.Exists(path))
        {
            try
            {
                // A parse error is caught below and leaves entity null, the same as a missing
                // file.
                entity = JsonUtility.FromJson<T>(File.ReadAllText(path));
            }
            catch (Exception e)
            {
                Debug.LogWarning(context.name + " could not load " + path + ": " + e.Message);
            }
        }
        // Runs even without a file, so each saveable must handle a null entity, for example by
        // starting fresh.
        saveable.OnLoad(entity);
    }

    // NOTE: Deletes every saved entity.
    public static void ClearAll()
    {
        string path = Path.Combine(Application.persistentDataPath, DIRECTORY_SAVES);
        if (Directory.Exists(path))
        {
            // The recursive delete also removes the sub folders made by a directory argument.
            Directory.Delete(path, true);
        }
    }

    private static string GetPath(string name, string directory, int index)
    {
        string folder = Path.Combine(Application.persistentDataPath, DIRECTORY_SAVES);
        if (!string.IsNullOrEmpty(directory))
        {
            folder = Path.Combine(folder, directory);
        }
        // Example: name "market", directory "x", index 3 gives saves/x/market_3.json, while index
        // -1 gives saves/x/market.json.
        return Path.Combine(folder, (index >= 0 ? name + "_" + index : name) + ".json");
    }
}
