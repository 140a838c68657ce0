/*
 * Handles a click on an editor action by sending DrawPreview up the hierarchy with what the action
 * leads to: its child Outcomes and, when present, its RandomEventController's random events. A
 * single result is sent on its own, several as lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using ObjectsExtensionMethods;

public class EditorEventActionController : EventActionController {
	public override void OnPointerClick(PointerEventData eventData) {
		// Clicks on actions of type "continue" produce no preview.
		if(action.type == "continue") {
			return;
		}
		List<Outcome> listOutcome = action.GetChildrenComponents<Outcome>();
		RandomEventController rcontroller = action.GetComponent<RandomEventController>();
		if(rcontroller != null) {
			if(rcontroller.Count == 0 && listOutcome.Count == 0) {
				return;
			}
			if(rcontroller.Count == 1 && listOutcome.Count == 0) {
				SendMessageUpwards("DrawPreview", rcontroller.randomEventList[0]);
			} else if(rcontroller.Count == 0 && listOutcome.Count == 1) {
				SendMessageUpwards("DrawPreview", listOutcome[0]); 
			} else {
				// Any other mix, such as one random event plus one outcome, draws the random
				// events first and then appends the outcomes through AddDrawPreview.
				SendMessageUpwards("DrawPreview", rcontroller.randomEventList);
				SendMessageUpwards("AddDrawPreview", listOutcome); 
			}
		} else {
			if(listOutcome.Count > 1) {
				SendMessageUpwards("DrawPreview", listOutcome); 
			} else if (listOutcome.Count == 1) {
				SendMessageUpwards("DrawPreview", listOutcome[0]); 
			}
		}
	}

	protected override bool DrawOutcomeChance() {
		return true;
	}
}
