/*
 * On click, asks ancestor objects to preview the story object's GeneralEvent, or its Outcome when
 * it has none, then to close the change-event panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EditorChangeItem : EditorBaseItem {
	public override void OnPointerClick(PointerEventData eventData) {
		GeneralEvent gEvent = storyTransform.GetComponent<GeneralEvent> ();
		if (gEvent != null) {
			SendMessageUpwards ("DrawPreview", gEvent);
		} else {
			SendMessageUpwards ("DrawPreview", storyTransform.GetComponent<Outcome>());
		}
		SendMessageUpwards ("DestroyChangeEventPanel");
	}
}
