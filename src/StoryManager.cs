using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The story lines. A story, once activated, offers its action until that action is performed;
/// the action's outcome may activate the next story. The active ones are kept in the run's save.
/// </summary>
public class StoryManager : MonoBehaviour
{
    private const string SaveKey = "ACTIVE_STORIES";

    public static StoryManager Instance { get; private set; }

    /// <summary>
    /// The object under which the story actions are.
    /// </summary>
    public GameObject storyActions;
    [SerializeField]
    private List<Story> stories = new List<Story>();

    /// <summary>
    /// How many active stories are on offer now.
    /// </summary>
    public int activeStoreCounter;

    private List<string> active = new List<string>();

    private void Awake()
    {
        Instance = this;
        active = new List<string>(SaveLoadXML.GetValue(SaveKey, new string[0]));
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public bool VerifyStory(string storyName)
    {
        return active.Contains(storyName);
    }

    public void SetActiveStory(string storyName)
    {
        if (!active.Contains(storyName))
            active.Add(storyName);
        Save();
        CheckStory();
    }

    /// <summary>
    /// The story whose action was performed is done.
    /// </summary>
    public void FinishStory(Action action)
    {
        Story story = stories.Find(x => x.action == action);
        if (story != null)
            active.Remove(story.name);
        Save();
    }

    public Story GetFirstActiveStory()
    {
        return stories.Find(IsOffered);
    }

    /// <summary>
    /// Counts the stories on offer after a change and redraws the panel.
    /// </summary>
    public void CheckStory()
    {
        activeStoreCounter = stories.FindAll(IsOffered).Count;
        if (PanelManager.Instance != null)
            PanelManager.Instance.RefreshCurrentPanel();
    }

    private bool IsOffered(Story story)
    {
        return active.Contains(story.name) && story.action.VerifyActionRequirements();
    }

    private void Save()
    {
        SaveLoadXML.SetValue(SaveKey, active.ToArray());
    }
}

/// <summary>
/// A step of a story line: while active, its action is offered on the action panel.
/// </summary>
[Serializable]
public class Story
{
    public string name;
    public Action action;
}
