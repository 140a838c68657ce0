/*
 * Targets the panel's story action with the arrow 20 units above; without one, Start removes the
 * screen.
 */
using UnityEngine;

public class TutorialScreenStory : TutorialScreenClickObject {
    public override GameObject AddClickObject() {
        GameObject clickObject = base.AddClickObject();
        Arrow.position = clickObject.transform.position + new Vector3(0,20);
        return clickObject;
    }

    public override GameObject ClickObject {
        get {
            return PanelManager.Instance.ActionPanel.GetStoryAction() ? PanelManager.Instance.ActionPanel.GetStoryAction().gameObject : null;
        }
    }
}
