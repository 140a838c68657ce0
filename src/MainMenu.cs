using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The main menu: the start panel, the new-game panel with the choice of characters, and the start
/// of the chosen character's run. Instance is null outside the menu scene.
/// </summary>
public class MainMenu : MonoBehaviour
{
    [Serializable]
    public class Character
    {
        /// <summary>
        /// The character's art; below 0 the character is not released yet.
        /// </summary>
        public int image_id;
        /// <summary>
        /// Locale key of the description on the character's tier.
        /// </summary>
        public string tier_desc_id;
    }

    public static MainMenu Instance { get; private set; }

    public List<Character> charactersList = new List<Character>();

    [SerializeField]
    private GameObject startPanel;
    [SerializeField]
    private NewGamePanel newGamePanel;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void NewGame()
    {
        startPanel.SetActive(false);
        newGamePanel.gameObject.SetActive(true);
        newGamePanel.NewGame();
    }

    public void ReturnToMenu()
    {
        newGamePanel.gameObject.SetActive(false);
        startPanel.SetActive(true);
    }

    /// <summary>
    /// Plays character id: the saved run continues if it is this character's, otherwise (or with
    /// restart) a new run starts. Then the game scene loads.
    /// </summary>
    public void CharacterGeneration(int id, bool restart)
    {
        if (restart || id != GameData.current.currentCharacterID || !SaveLoadXML.ExistsData())
            SaveLoadXML.DeleteGame();

        // The menu's player only holds the currency panels: the run's stats are the game scene's.
        if (PlayerInfo.Instance != null)
            DestroyImmediate(PlayerInfo.Instance);
        GameData.current.currentCharacterID = id;
        SaveLoadXML.FullSave();
        GameStrings.LoadCharacterStrings();
        SceneManager.LoadScene((int)SceneIndexes.GAMESCREEN);
    }
}
