/*
 * Temporarily lifts a target UI object (supplied by subclasses through ClickObject) under
 * anchorClickObject, remembering its old parent and sibling index. A click on it runs
 * RevertClickObject, which puts it back and clears the tutorial flag, then RemoveScreen. If no
 * target exists, the screen destroys itself at Start. An optional delay can briefly make the
 * target ignore clicks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ObjectsExtensionMethods;

public class TutorialScreenClickObject: TutorialScreen {
    [SerializeField]
    private Transform anchorClickObject;
    [SerializeField]
    private Transform anchorArrow;
    /// <summary>
    /// Seconds the target's Image ignores raycasts after Start; zero or less skips blocking.
    /// </summary>
    [SerializeField]
    private float blockClickObjectTime;
    public Transform Arrow {
        get {
            return anchorArrow;
        }
    }

    public Transform AnchorClickObject {
        get {
            return anchorClickObject;
        }
    }

    /// <summary>
    /// Parent and sibling index are recorded by AddClickObject so RevertClickObject can restore the
    /// original hierarchy position.
    /// </summary>
    private Transform parent;
    private int siblingIndex;
    private OnClickDelegatController onClickDelegatController;

    public override void Start() {
        // Without a target the screen removes itself and base.Start is not run.
        if (ClickObject == null) {
            Destroy(this.gameObject);
            PlayerInfo.Instance.isTutorial = false;
            return;
        }
        GameObject clickObject = AddClickObject();
        base.Start();
        if (blockClickObjectTime > 0) {
            StartCoroutine(BlockClickObjectCoroutine(clickObject.GetComponent<Image>()));
        }
    }

    private IEnumerator BlockClickObjectCoroutine(Image imageBlock) {
        imageBlock.raycastTarget = false;
        yield return new WaitForSeconds(blockClickObjectTime);
        imageBlock.raycastTarget = true;
    }

    public virtual GameObject AddClickObject() {
        GameObject clickObject = ClickObject;
        parent = clickObject.transform.parent;
        siblingIndex = clickObject.transform.GetSiblingIndex();
        clickObject.transform.SetParent(anchorClickObject, true);

        onClickDelegatController = clickObject.AddComponent<OnClickDelegatController>();
        // Handlers run in subscription order: revert first, then remove the screen.
        onClickDelegatController.onClick += RevertClickObject;
        onClickDelegatController.onClick += RemoveScreen;
        return clickObject;
    }

    public void RevertClickObject() {
        GameObject clickObject = ClickObject;
        PlayerInfo.Instance.isTutorial = false;

        clickObject.transform.SetParent(parent, true);
        clickObject.transform.SetSiblingIndex(siblingIndex);
        clickObject.SetActive(true);
        // Removing the controller drops both handlers, so later clicks on the target no longer
        // reach this screen.
        Destroy(onClickDelegatController);
    }

    public virtual void RemoveScreen() {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The base getter returns null, so a subclass must override it or the screen discards itself
    /// at Start.
    /// </summary>
    public virtual GameObject ClickObject {
        get {
            return null;
        }
    }
}
