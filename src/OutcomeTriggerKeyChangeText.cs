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
        Outcome component = base.GetComponent<Outcome>();
        // When change is set, the text replaces the description. Otherwise it follows it after a
        // blank line.
        string str = !this.change ? (Localization.Instance.GetLocale(component.description_id) + "\n\n" + Localization.Instance.GetLocale(this.changeTextKey) + " ") : Localization.Instance.GetLocale(this.changeTextKey);
        if (!string.IsNullOrEmpty(this.triggerName))
        {
            // Appends the days left on the trigger's cooldown, so cdDay 10 on day 7 gives "3".
            int num = WorldTime.Instance.triggerCooldownList.Find(x => x.event_name == this.triggerName).cdDay - PlayerInfo.Instance.day;
            str = str + num.ToString();
        }
        PanelManager.Instance.EventPanel.descriptionText.text = str;
    }
}
