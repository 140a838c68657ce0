/*
 * Sets the event description to a localized label followed by the days left until a saved due day.
 * The outcome's text comes first unless change is set.
 */
using UnityEngine;

public class OutcomeStateKeyChangeText : MonoBehaviour
{
    [SerializeField]
    private string stateName;

    [SerializeField]
    private string changeTextKey;

    [SerializeField]
    private bool change;

    public void DoAction()
    {
        Outcome outcome = base.GetComponent<Outcome>();
        string text = !this.change ? (Localization.Instance.GetLocale(outcome.description_id) + "\n\n" + Localization.Instance.GetLocale(this.changeTextKey) + " ") : Localization.Instance.GetLocale(this.changeTextKey);
        if (!string.IsNullOrEmpty(this.stateName) && SaveLoadXML.HasKey(this.stateName))
        {
            // For example, a saved day of 12 on day 9 shows 3; a past day shows a negative number.
            float daysLeft = SaveLoadXML.GetValue<float>(this.stateName, 0f) - PlayerInfo.Instance.day;
            text = text + daysLeft.ToString();
        }
        PanelManager.Instance.EventPanel.descriptionText.text = text;
    }
}
