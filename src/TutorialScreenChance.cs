/*
 * Points the tutorial at the first action in the event panel's action list.
 */
using UnityEngine;

public class TutorialScreenChance : TutorialScreenClickObject {
    public override GameObject ClickObject {
        get {
            return PanelManager.Instance.EventPanel.EventActionPanel.GetAction(0).gameObject;
        }
    }
}
