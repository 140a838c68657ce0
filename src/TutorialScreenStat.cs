/*
 * Targets the action panel's stat panel as the click object.
 */
using UnityEngine;

public class TutorialScreenStat : TutorialScreenClickObject {

    public override GameObject ClickObject {
        get {
            return PanelManager.Instance.ActionPanel.StatPanel;
        }
    }
}
