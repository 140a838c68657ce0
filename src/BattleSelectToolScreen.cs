/*
 * Battle tool popup showing either a select or an unselect button, by the current state, and
 * handing the tool to the matching callback before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleSelectToolScreen : ToolScreen {
	
	[SerializeField]
	private Button unSelectBttn;
	
	Action<DefaultTool> OnSelectDelegat;
	Action<DefaultTool> OnUnSelectDelegat;

	/// <summary>
	/// Must run before either button is used, since both callbacks are null until set here.
	/// </summary>
	public void SetScreenView(DefaultTool tool, bool isSelected, Action<DefaultTool> OnSelect, Action<DefaultTool> OnUnSelect) {
		this.tool = tool;
		SetScreenView(tool);
		
		selectBttn.gameObject.SetActive(!isSelected);
		unSelectBttn.gameObject.SetActive(isSelected);
		
		OnSelectDelegat = OnSelect;
		OnUnSelectDelegat = OnUnSelect;
	}
	
	public void OnSelectTool(){
		OnSelectDelegat(tool);
		Destroy(gameObject);
	}
	
	public void OnUnSelectTool(){
		OnUnSelectDelegat(tool);
		Destroy(gameObject);
	}
}
