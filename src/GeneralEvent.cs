using System;
using UnityEngine;

/// <summary>
/// An event: a time slot of the day, or an event that an action may lead to. Launched, it shows
/// its text and its actions in the event panel.
/// </summary>
public class GeneralEvent : MonoBehaviour
{
    [Serializable]
    public class EventTime
    {
        public float start;
        public float end;
    }

    public EventTime eventTime = new EventTime();
    public string description_id;
    [SerializeField]
    private float baseChance = 100f;

    /// <summary>
    /// The chance of a random event, over 100: its base chance plus its modifiers.
    /// </summary>
    public float chance;

    public void ModifyChance()
    {
        SendMessage("CheckModifyChance", SendMessageOptions.DontRequireReceiver);
        chance = baseChance;
        foreach (IChanceModifier modifier in GetComponents<IChanceModifier>())
            chance += modifier.GetModifier();
    }

    public void Launch()
    {
        SendMessage("GeneralEvent_Launch", SendMessageOptions.DontRequireReceiver);
        PanelManager.Instance.ShowEvent(Localization.Instance.GetLocale(description_id), GetComponent<ActionListController>().GetAvailableActions());
    }
}
