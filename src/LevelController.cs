/*
 * Lazily created singleton that holds the current level number and writes every assignment to
 * PlayerPrefs, so progress outlives the session.
 */
using UnityEngine;

public class LevelController
{
    
    public static LevelController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelController();
            }

            return instance;
        }
    }

    public void NextLevel()
    {
        CurrentLevel += 1;
    }

    public int CurrentLevel
    {
        get { return currentLevel; }
        set
        {
            currentLevel = value;
            // Each assignment saves at once, so NextLevel also persists: a stored 3 becomes 4 on
            // disk.
            PlayerPrefs.SetInt(lastLevelKey, currentLevel);
        }
    }

    static LevelController instance;
    const string lastLevelKey = "last_level_key";
    private int currentLevel = 1;

    private LevelController()
    {
        // A first run with nothing saved starts at level 1.
        currentLevel = PlayerPrefs.GetInt(lastLevelKey, 1);
    }
}
