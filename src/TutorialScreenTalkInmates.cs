/*
 * Picks the first available action among talk_inmates, rest, skip and go_sleep, shows the matching
 * text and lifts that action as the click target with the arrow 20 units below. Start marks the
 * tutorial active and parents the screen to its root canvas. Only when talk_inmates is found is
 * the screen recorded as shown and the game saved. Destroying the screen clears the tutorial flag.
 */
using UnityEngine;
using UnityEngine.UI;
using ObjectsExtensionMethods;

public class TutorialScreenTalkInmates : TutorialScreenClickObject {

    [SerializeField]
    private Text textBubble;

    public override void Start() {
        // This Start does not call base.Start, so the null-target check and click blocking of
        // TutorialScreenClickObject do not apply here.
        ScreenManager.Instance.current = null;
        transform.SetParent(transform.GetParentCanvas().transform, true);
        PlayerInfo.Instance.isTutorial = true;

        if (SetClickObject()) {
            // For this class the key is "SHOW_TUTORIALSCREENTALKINMATES".
            SaveLoadXML.GetGameData().SetValue("SHOW_" + GetType().Name.ToUpper(), "true");
            SaveLoadXML.FullSave(false);
        }

        onDestroy += delegate () {
            // Unity's bool check is false once the PlayerInfo object is destroyed, so no flag is
            // written then.
            if (PlayerInfo.Instance) {
                PlayerInfo.Instance.isTutorial = false;
            }
        };
        AddClickObject();
    }
    /// <summary>
    /// Set only by SetClickObject; ClickObject returns it, so revert acts on the same object.
    /// </summary>
    private GameObject _clickObject;

    public override GameObject ClickObject {
        get {
            return _clickObject;
        }
    }

    public override GameObject AddClickObject() {
        GameObject clickObject = base.AddClickObject();
        Arrow.position = clickObject.transform.position + new Vector3(0, -20);
        return clickObject;
    }

    /// <summary>
    /// The true result comes only from talk_inmates; fallbacks set target and text but leave the
    /// screen unmarked as shown.
    /// </summary>
    private bool SetClickObject() {
        if (PanelManager.Instance.ActionPanel.HasAction("talk_inmates")) {
            _clickObject = PanelManager.Instance.ActionPanel.GetAction("talk_inmates").gameObject;
            textBubble.text = Localization.Instance.GetLocale("TUTORIAL_SCREEN_ACTION");
            return true;
        } else if (PanelManager.Instance.ActionPanel.HasAction("rest")) {
            _clickObject = PanelManager.Instance.ActionPanel.GetAction("rest").gameObject;
            textBubble.text = Localization.Instance.GetLocale("TUTORIAL_SCREEN_ACTION_LOW_ENERGY");
        } else if (PanelManager.Instance.ActionPanel.HasAction("skip")) {
            _clickObject = PanelManager.Instance.ActionPanel.GetAction("skip").gameObject;
            textBubble.text = Localization.Instance.GetLocale("TUTORIAL_SCREEN_ACTION_WANDER");
        } else if (PanelManager.Instance.ActionPanel.HasAction("go_sleep")) {
            _clickObject = PanelManager.Instance.ActionPanel.GetAction("go_sleep").gameObject;
            textBubble.text = Localization.Instance.GetLocale("TUTORIAL_SCREEN_ACTION_NIGHT");
        }
        return false;
    }
}
