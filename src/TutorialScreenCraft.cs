/*
 * Targets the crafting button and, when this screen is destroyed, forces the crafting panel's help
 * to show.
 */
using UnityEngine;

public class TutorialScreenCraft : TutorialScreenClickObject {
    public override void Start() {
        base.Start();
        onDestroy += ShowCraftHelp;
    }

    private void ShowCraftHelp() {
        PanelManager.Instance.CraftingPanel.GetComponent<HelpMGController>().ForciblyShow();
    }

    public override GameObject ClickObject {
        get {
            return PanelManager.Instance.CraftingButton.gameObject;
        }
    }
}
