using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The saves. The global store holds the current character's run (save.xml); GetGameData() is the
/// store kept across runs, inside GameData (gamedata.xml).
/// </summary>
public static class SaveLoadXML
{
    private const string SaveFile = "save.xml";
    private const string QuickSaveSuffix = ".f5";

    private static SaveStore store;
    private static string loadedFrom;

    public static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, SaveFile); }
    }

    private static SaveStore Store
    {
        get
        {
            string path = SavePath;
            if (store == null || loadedFrom != path)
            {
                loadedFrom = path;
                store = File.Exists(path) ? Read<SaveStore>(path) : new SaveStore();
            }
            return store;
        }
    }

    public static T Read<T>(string path)
    {
        using (FileStream stream = File.OpenRead(path))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }

    public static void Write<T>(T data, string path)
    {
        using (FileStream stream = File.Create(path))
        {
            new XmlSerializer(typeof(T)).Serialize(stream, data);
        }
    }

    public static bool HasKey(string key)
    {
        return Store.HasKey(key);
    }

    public static T GetValue<T>(string key, T def = default(T))
    {
        return Store.GetValue(key, def);
    }

    public static void SetValue<T>(string key, T value)
    {
        Store.SetValue(key, value);
    }

    public static void RemoveKey(string key)
    {
        Store.RemoveKey(key);
    }

    /// <summary>
    /// A product counts as bought once the purchase has recorded it under its id.
    /// </summary>
    public static bool HasStateProduct(string product)
    {
        return GetGameData().GetValue(product, false);
    }

    public static SaveStore GetGameData()
    {
        return GameData.current.data;
    }

    /// <summary>
    /// True when the current character's run has been saved.
    /// </summary>
    public static bool ExistsData()
    {
        return File.Exists(SavePath);
    }

    /// <summary>
    /// Writes the run, with the player's stats, and the game data. Each caller, whatever it passes,
    /// expects both on disk (a tutorial's flag with false), so the argument changes nothing.
    /// </summary>
    public static void FullSave(bool flag = true)
    {
        if (PlayerInfo.Instance != null)
            PlayerInfo.Instance.SaveGame();
        Write(Store, SavePath);
        SaveGameDataXML(null);
    }

    public static void SaveGameDataXML(GameData data = null)
    {
        (data ?? GameData.current).Save();
    }

    /// <summary>
    /// Starts a new run: the run's keys and its file are gone.
    /// </summary>
    public static void DeleteGame()
    {
        store = new SaveStore();
        loadedFrom = SavePath;
        if (File.Exists(SavePath))
            File.Delete(SavePath);
    }

    /// <summary>
    /// Quick save (debug panel): copies both saves aside.
    /// </summary>
    public static void SaveGameF5()
    {
        FullSave(true);
        File.Copy(SavePath, SavePath + QuickSaveSuffix, true);
        File.Copy(GameData.FilePath, GameData.FilePath + QuickSaveSuffix, true);
    }

    /// <summary>
    /// Quick load (debug panel): puts the quick save back and reads it.
    /// </summary>
    public static void LoadGameF6()
    {
        if (!File.Exists(SavePath + QuickSaveSuffix))
        {
            Debug.LogWarning("No quick save to load");
            return;
        }
        File.Copy(SavePath + QuickSaveSuffix, SavePath, true);
        File.Copy(GameData.FilePath + QuickSaveSuffix, GameData.FilePath, true);
        Reload();
    }

    /// <summary>
    /// Reads both saves again from disk, after they were replaced there.
    /// </summary>
    public static void Reload()
    {
        store = null;
        GameData.Reload();
    }
}
