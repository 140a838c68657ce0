using System.Collections.Generic;
using UnityEngine;

public class OutcomeNotItemChangeText : MonoBehaviour
{
    [SerializeField]
    private string headerTextKey;

    [SerializeField]
    private string[] items;

    [SerializeField]
    private bool change;

    /// <summary>
    /// Does nothing if the player has all listed tools. Otherwise it lists the missing ones in
    /// green.
    /// </summary>
    public void DoAction()
    {
        if (Inventory.Instance.HasTools(new List<string>(this.items)))
        {
            return;
        }
        Outcome component = base.GetComponent<Outcome>();
        // When change is set, the header replaces the outcome description. Otherwise it is added
        // below the description.
        string str = !this.change ? (Localization.Instance.GetLocale(component.description_id) + "\n" + Localization.Instance.GetLocale(this.headerTextKey) + "\n") : Localization.Instance.GetLocale(this.headerTextKey);
        str = str + "<color=#147832>";
        foreach (string str2 in this.items)
        {
            if (!Inventory.Instance.HasTool(str2))
            {
                str = str + Localization.Instance.GetLocale(PlayerInfo.Instance.GetItem(str2).text_id) + "\n";
            }
        }
        str = str + "</color>";
        PanelManager.Instance.EventPanel.descriptionText.text = str;
    }
}
