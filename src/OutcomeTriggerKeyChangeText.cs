/*
 * Shows the days left until the named trigger's cooldown day from WorldTime's list. The outcome
 * text comes first unless change is set.
 */
using UnityEngine;

public class OutcomeTriggerKeyChangeText : MonoBehaviour
{
    [SerializeField]
    private string triggerName;

    [SerializeField]
    private string changeTextKey;

    [SerializeField]
    private bool change;

    public void DoAction()
    {
        Outcome outcome = base.GetComponent<Outcome>();
        string text = !this.change ? (Localization.Instance.GetLocale(outcome.description_id) + "\n\n" + Localization.Instance.GetLocale(this.changeTextKey) + " ") : Localization.Instance.GetLocale(this.changeTextKey);
        if (!string.IsNullOrEmpty(this.triggerName))
        {
            // Uses the first entry with this event name; cdDay 10 on day 7 gives 3.
            int daysLeft = WorldTime.Instance.triggerCooldownList.Find(x => x.event_name == this.triggerName).cdDay - PlayerInfo.Instance.day;
            text = text + daysLeft.ToString();
        }
        PanelManager.Instance.EventPanel.descriptionText.text = text;
    }
}
