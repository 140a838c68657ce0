/*
 * Targets the "talk_inmates" action with the arrow 20 units below, and on closing opens the
 * "TutorialScreenStat" tutorial.
 */
using UnityEngine;

public class TutorialScreenStateUp : TutorialScreenClickObject {
    public override GameObject AddClickObject() {
        GameObject clickObject = base.AddClickObject();
        Arrow.position = clickObject.transform.position + new Vector3(0, -20);
        return clickObject;
    }

    public override void RemoveScreen() {
        base.RemoveScreen();
        // RemoveScreen runs after RevertClickObject, so the target is already back in place.
        ScreenManager.CreateTutorial("TutorialScreenStat", false, true);

    }

    public override GameObject ClickObject {
        get {
            // Unity's bool conversion treats a missing or destroyed action as false, giving null.
            return PanelManager.Instance.ActionPanel.GetAction("talk_inmates") ? PanelManager.Instance.ActionPanel.GetAction("talk_inmates").gameObject : null;
        }
    }
}
