using UnityEngine;

/// <summary>
/// Targets the inventory button; RemoveScreen only destroys this screen, like the base version.
/// </summary>
public class TutorialScreenTools : TutorialScreenClickObject {
    public override GameObject ClickObject {
        get {
            return PanelManager.Instance.InventoryButton.gameObject;
        }
    }


    public override void RemoveScreen() {
        Destroy(this.gameObject);
    }
    
}
