using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's quests: a quest is prepared, then created, which puts it in the list and on the
/// new-quest indicator.
/// </summary>
public class QuestManager : MonoBehaviour
{
    public static QuestManager Instance { get; private set; }

    public List<Quest> quests = new List<Quest>();

    private Quest prepared;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Prepares the quest of signing in to the social network.
    /// </summary>
    public void GenerateFBQuest()
    {
        prepared = new Quest { name = "FB_QUEST", char_name = "character" + GameData.current.currentCharacterID };
    }

    public void CreateQuest()
    {
        if (prepared == null)
            return;
        quests.Add(prepared);
        IndicatorShowNewQuest indicator = FindObjectOfType<IndicatorShowNewQuest>();
        if (indicator != null)
            indicator.AddQuest(prepared);
        prepared = null;
    }
}
