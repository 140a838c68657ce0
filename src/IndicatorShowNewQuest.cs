/*
 * Counts new quests, keyed by name plus character name, and new stories.
 */
using System.Collections.Generic;

public class IndicatorShowNewQuest : IndicatorShowNewTools
{
    private Story activeStore;
    private List<string> quests = new List<string>();

    public override int GetNewCount()
    {
        return quests.Count + GetNewStoryCount();
    }

    public void AddQuest(Quest q)
    {
        // A duplicate key is stored twice, and Remove drops only one copy.
        quests.Add(q.name + q.char_name);
    }

    public void ClearQuest()
    {
        quests.Clear();
        activeStore = StoryManager.Instance.GetFirstActiveStory();
    }

    public void RemoveQuest(Quest q)
    {
        quests.Remove(q.name + q.char_name);
    }

    public int GetNewStoryCount()
    {
        int count = 0;
        // The first call records the first active story and returns 0; later calls return the
        // manager's counter once that story differs.
        if(activeStore == null)
        {
            activeStore = StoryManager.Instance.GetFirstActiveStory();
        }
        else if(activeStore != StoryManager.Instance.GetFirstActiveStory())
        {
            count = StoryManager.Instance.activeStoreCounter;
        }
        return count;
    }
}
