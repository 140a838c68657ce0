/*
 * Targets the energy/health panel; the first screen click swaps in a follow-up text, and the next
 * click restores the panel and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreenEnergy: TutorialScreenClickObject {

    [SerializeField]
    private Text text;

    public override void Start() {
        base.Start();
        onClick += OnClickScreen;
    }

    public override GameObject ClickObject {
        get {
            return PanelManager.Instance.ActionPanel.EnergyHealthPanel;
        }
    }

    private void OnClickScreen() {
        text.text = Localization.Instance.GetLocale("TUTORIAL_SCREEN_2a");
        // Assigning rather than adding replaces OnClickScreen, so the text swap happens only once.
        onClick = RevertClickObject;
        onClick += RemoveScreen;
    }

}
