/*
 * Base for tutorial overlays. Start hands the current-screen slot to the second-to-last child of
 * ScreenManager, or to null, then moves onto the canvas. It sets tutorial mode until the screen is
 * destroyed and saves a flag named after the concrete class: FooScreen saves SHOW_FOOSCREEN.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ObjectsExtensionMethods;

public class TutorialScreen : ScreenBase 
{

	public virtual void Start () 
	{
		if(ScreenManager.Instance != null && ScreenManager.Instance.current == gameObject)
		{
			ScreenManager.Instance.current = ScreenManager.Instance.transform.childCount <= 1 ? null : ScreenManager.Instance.transform.GetChild(ScreenManager.Instance.transform.childCount - 2).gameObject;
		}

		transform.SetParent(transform.GetParentCanvas().transform, true);
		PlayerInfo.Instance.isTutorial = true;
		SaveLoadXML.GetGameData().SetValue("SHOW_" + GetType().Name.ToUpper(), "true");
		SaveLoadXML.FullSave(false);

		onDestroy += () => 
		{
			if(PlayerInfo.Instance)
				PlayerInfo.Instance.isTutorial = false;
		};
	}
}
