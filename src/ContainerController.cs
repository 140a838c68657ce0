/*
 * Rebuilds the content list with one change item per Action-bearing child of the given transform.
 */
using UnityEngine;

public class ContainerController : ContainerControllerBase {
	public override void Draw(Transform trans) {
		DestroyContent ();
		foreach (Transform tmp in trans) {
			Action act = tmp.GetComponent<Action> ();
			if (act != null) {
				// Each item's click event is named after this controller's object name.
				EditorBaseItem.CreatEditorChangeItem(tmp.gameObject, actionPrefab, content.transform, Localization.Instance.GetLocale(act.text_id)).GetComponent<EditorEventExecuter>().eventName="OnClick_"+name;
				countItems++;
			}
		}
	}
}
