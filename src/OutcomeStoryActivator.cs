/*
 * Outcome hook that makes the named story active in StoryManager.
 */
using UnityEngine;

public class OutcomeStoryActivator : MonoBehaviour
{
    [SerializeField]
    private string storyName;

    public void DoAction()
    {
        StoryManager.Instance.SetActiveStory(this.storyName);
    }
}
