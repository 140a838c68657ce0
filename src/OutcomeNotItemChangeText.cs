/*
 * Returns early when Inventory.HasTools accepts the whole list. Otherwise the code rewrites the
 * event description: a header, then each tool the player lacks, by its localized name in green.
 * The description follows the outcome's own text, or replaces it when change is set.
 */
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

    public void DoAction()
    {
        if (Inventory.Instance.HasTools(new List<string>(this.items)))
        {
            return;
        }
        Outcome outcome = base.GetComponent<Outcome>();
        string text = !this.change ? (Localization.Instance.GetLocale(outcome.description_id) + "\n" + Localization.Instance.GetLocale(this.headerTextKey) + "\n") : Localization.Instance.GetLocale(this.headerTextKey);
        text = text + "<color=#147832>";
        foreach (string toolName in this.items)
        {
            if (!Inventory.Instance.HasTool(toolName))
            {
                text = text + Localization.Instance.GetLocale(PlayerInfo.Instance.GetItem(toolName).text_id) + "\n";
            }
        }
        text = text + "</color>";
        PanelManager.Instance.EventPanel.descriptionText.text = text;
    }
}
