using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The day's time slots (morning, day, evening, night), each a GeneralEvent with the actions open
/// in it, and the continue action that closes an event.
/// </summary>
public class EventManager : MonoBehaviour
{
    public static EventManager Instance { get; private set; }

    public List<GameObject> GeneralEventList = new List<GameObject>();
    public int current_event_id;
    public Action continue_action;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Makes the slot that holds the current time current (-1 when none does).
    /// </summary>
    public void UpdateCurrentEvent()
    {
        float time = WorldTime.Instance.current_time;
        current_event_id = GeneralEventList.FindIndex(x => time > x.GetComponent<GeneralEvent>().eventTime.start && time <= x.GetComponent<GeneralEvent>().eventTime.end);
    }

    /// <summary>
    /// The actions of the current slot whose requirements are met.
    /// </summary>
    public List<Action> GetCurrentActions()
    {
        if (current_event_id < 0 || current_event_id >= GeneralEventList.Count)
            return new List<Action>();
        return GeneralEventList[current_event_id].GetComponent<ActionListController>().GetAvailableActions();
    }

    public void ClearActions()
    {
        PanelManager.Instance.EventPanel.EventActionPanel.Clear();
    }
}
