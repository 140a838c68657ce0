using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game screen's panels: the action panel with the stats and the actions of the time slot, the
/// event panel that shows an event or an outcome with its actions, and the currency panels.
/// </summary>
public class PanelManager : MonoBehaviour
{
    public static PanelManager Instance { get; private set; }

    public ActionPanel ActionPanel;
    public EventPanel EventPanel;
    public CashDisplayPanelController CashPanel;
    public CashSoftDisplayPanelController CashSoftPanel;
    public CraftingPanelController CraftingPanel;
    public ParcelController ParcelButton;
    public StarterPackController StarterPackButton;
    public Button CraftingButton;
    public Button InventoryButton;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    private void Start()
    {
        CallEventPanel(false);
    }

    /// <summary>
    /// True while the action panel offers its actions, no event being shown.
    /// </summary>
    public bool IsActionPanel()
    {
        return !EventPanel.gameObject.activeSelf;
    }

    public void RefreshCurrentPanel()
    {
        if (IsActionPanel())
            ActionPanel.Draw();
    }

    public void CallCraftingPanel()
    {
        CraftingPanel.gameObject.SetActive(true);
        CraftingPanel.OpenCraftingWindow();
    }

    /// <summary>
    /// Shows the event panel (the clock stops) or goes back to the actions.
    /// </summary>
    public void CallEventPanel(bool show)
    {
        EventPanel.gameObject.SetActive(show);
        WorldTime.Instance.pause = show;
        ActionPanel.ShowActions(!show);
        if (!show)
        {
            EventPanel.EventActionPanel.Clear();
            ActionPanel.Draw();
        }
    }

    /// <summary>
    /// Shows a text with its actions in the event panel.
    /// </summary>
    public void ShowEvent(string description, IEnumerable<Action> actions)
    {
        CallEventPanel(true);
        EventPanel.descriptionText.text = description;
        EventPanel.EventActionPanel.Draw(actions);
    }
}
