/*
 * Targets the "skip" action with the arrow 20 units above it; with no skip action, ClickObject is
 * null and Start removes the screen.
 */
using UnityEngine;

public class TutorialScreenSkip : TutorialScreenClickObject {
    public override GameObject AddClickObject() {
        GameObject clickObject = base.AddClickObject();
        Arrow.position = clickObject.transform.position + new Vector3(0,20);
        return clickObject;
    }

    public override GameObject ClickObject {
        get {
            return PanelManager.Instance.ActionPanel.GetAction("skip")== null? null: PanelManager.Instance.ActionPanel.GetAction("skip").gameObject;
        }
    }
}
