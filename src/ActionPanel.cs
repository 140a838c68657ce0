using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stats, the clock, and the buttons of the actions open now (and of the active story).
/// </summary>
public class ActionPanel : MonoBehaviour
{
    public Text BodyText;
    public Text GuardRepText;
    public Text InmateRepText;
    public Text HealthText;
    public Text EnergyText;
    public Image BodyChangeIcon;
    public Image GuardrepChangeIcon;
    public Image InmaterepChangeIcon;
    public GameObject EnergyHealthPanel;
    public GameObject StatPanel;
    public Text displayTime;

    [SerializeField]
    private GameObject actionButtons;
    [SerializeField]
    private BaseActionController[] buttons;
    [SerializeField]
    private BaseActionController storyButton;
    [SerializeField]
    private Color32 storyColor = new Color32(120, 60, 0, 255);

    private void Update()
    {
        PlayerInfo player = PlayerInfo.Instance;
        BodyText.text = Mathf.FloorToInt(player.body).ToString();
        GuardRepText.text = Mathf.FloorToInt(player.guard_rep).ToString();
        InmateRepText.text = Mathf.FloorToInt(player.inmate_rep).ToString();
        HealthText.text = Mathf.CeilToInt(player.health).ToString();
        EnergyText.text = Mathf.FloorToInt(player.energy).ToString();
        displayTime.text = WorldTime.Instance.ClockText;
    }

    public void ShowActions(bool show)
    {
        actionButtons.SetActive(show);
    }

    /// <summary>
    /// Draws the actions of the current time slot, and the active story's action.
    /// </summary>
    public void Draw()
    {
        EventManager.Instance.UpdateCurrentEvent();
        List<Action> actions = EventManager.Instance.GetCurrentActions();
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Clear();
            if (i < actions.Count && actions[i].type == "merchant")
                buttons[i].DrawSpecialAction(actions[i], new Color32(50, 50, 50, 255));
            else if (i < actions.Count)
                buttons[i].Draw(actions[i]);
        }
        Story story = StoryManager.Instance.GetFirstActiveStory();
        storyButton.Clear();
        if (story != null)
            storyButton.DrawSpecialAction(story.action, storyColor);
    }

    /// <summary>
    /// Shows which way the stat went: the icon points up for a gain, down for a loss, and hides for no change.
    /// </summary>
    public void ActivateChangeIcon(float value, Image icon)
    {
        icon.gameObject.SetActive(value != 0f);
        icon.sprite = SpriteManager.Instatce.GetSprite(value > 0f ? "Icons/Stats/up_icon" : "Icons/Stats/down_icon");
    }

    /// <summary>
    /// The button of the action of that name, if it is shown.
    /// </summary>
    public BaseActionController GetAction(string actionName)
    {
        foreach (BaseActionController button in buttons)
        {
            if (button.gameObject.activeSelf && button.action != null && button.action.name == actionName)
                return button;
        }
        return null;
    }

    public bool HasAction(string actionName)
    {
        return GetAction(actionName) != null;
    }

    public BaseActionController GetStoryAction()
    {
        return storyButton.gameObject.activeSelf ? storyButton : null;
    }
}
