/*
 * Targets the object holding the action panel's time display.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreenTime : TutorialScreenClickObject {

    public override GameObject ClickObject {
        get {
            return PanelManager.Instance.ActionPanel.displayTime.transform.parent.gameObject;
        }
    }
}
