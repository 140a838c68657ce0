using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// What the game keeps across runs: currencies, the chosen character, settings, completed
/// characters and a key/value store of its own. Saved as gamedata.xml in the data folder.
/// </summary>
[Serializable]
public class GameData
{
    public int currentCharacterID;
    public string lang = "en";
    public float cash = 25f;
    public float cash_soft;
    public bool mute;
    public bool isTutorialCompleted;
    public DateTime nextDailyBonusTime;
    public List<int> completedCharacters = new List<int>();
    public SaveStore data = new SaveStore();

    private static GameData instance;
    private static string loadedFrom;

    public static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "gamedata.xml"); }
    }

    /// <summary>
    /// Read from the data folder the first time it is asked for, or a new record when none is saved.
    /// </summary>
    public static GameData current
    {
        get
        {
            string path = FilePath;
            if (instance == null || loadedFrom != path)
            {
                loadedFrom = path;
                instance = File.Exists(path) ? SaveLoadXML.Read<GameData>(path) : new GameData();
            }
            return instance;
        }
    }

    /// <summary>
    /// Drops the record in memory, so the next use reads the file again.
    /// </summary>
    public static void Reload()
    {
        instance = null;
    }

    public void Save()
    {
        SaveLoadXML.Write(this, FilePath);
    }

    public bool HasCharacterCompleted(int id)
    {
        return completedCharacters.Contains(id);
    }

    /// <summary>
    /// True while a completed character's completion has not been shown in the menu yet
    /// (CharacterTierController records the showing).
    /// </summary>
    public bool HasCharacterCompletedAndNotOpened()
    {
        return completedCharacters.Exists(id => !data.HasKey("SHOW_COMPLETED_CHARACTER_" + id));
    }
}
