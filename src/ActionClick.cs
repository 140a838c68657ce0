/*
 * Forwards UI button events from the object it sits on to the scene's single GUIController. It
 * passes along the action object, item_name or id set on the component, so one script can back
 * many different buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionClick : MonoBehaviour {
	
	public GameObject action;
	public string item_name;
	public int id;

	private GUIController guiController;
	
	
	void Start () {
		// This lookup uses the object name and runs in Start. If a button is used before Start has
		// run, or the scene has no object named GUIController, guiController stays null and every
		// handler throws.
		guiController = GameObject.Find("GUIController").GetComponent<GUIController>();
	}

	public void PerformAction(){
		guiController.PerformAction(action);
	}


	public void CloseButton(){
		guiController.CloseButton();
	}

	public void StashItem(){
		guiController.StashItem(item_name);
	}

	public void UnStashItem(){
		guiController.UnStashItem(item_name);
	}

	public void CallCharPanel(){
		guiController.CallCharPanel();
	}

	public void CallQuestPanel(){
		guiController.CallQuestPanel();
	}

	public void CallInfoPanel(){
		guiController.CallInfoPanel();
	}

	public void RemoveQuest(){
		guiController.RemoveQuest(item_name);
	}

	public void ReturnToMenu(){
		guiController.ReturnToMenu();
	}

	public void BuyItem(){
		// BuyItem also passes this button's own GameObject along with the item name.
		guiController.BuyItem(item_name, this.gameObject);
	}

	public void CraftButtonClick(){
		guiController.CraftButtonClick(id);
	}

	public void ClickDown(){
		// ClickDown and ClickUp hand over this button's own GameObject rather than a stored field,
		// which lets one controller method serve every button using them.
		guiController.ClickDown(this.gameObject);
	}

	public void ClickUp(){
		guiController.ClickUp(this.gameObject);
	}

	public void ArrowButtonClick(int value){
		guiController.onArrowButtonClick(value);
	}

	public void IncreaseStashMod(){
		guiController.IncreaseStashMod();
	}
	public void DecreaseStashMod(){
		guiController.DecreaseStashMod();
	}

	public void IncreaseStashPage(){
		guiController.IncreaseStashPage();
	}

	public void DecreaseStashPage(){
		guiController.DecreaseStashPage();
	}

	public void DropItem(){
		guiController.DropItem(item_name);
	}
	public void ConfirmDialog(){
		// The dialog is confirmed with both the id and item_name, so both must be set on the
		// button.
		guiController.ConfirmDialog(id, item_name);
	}
}
