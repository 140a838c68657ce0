/*
 * Tutorial overlay with its button placed over the crafting button; a click closes it, opens
 * crafting and shows a hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialCraftScreen : ScreenBase 
{
	[SerializeField]
	private Button bttn;

	void Start ()
    {
		bttn.transform.position = PanelManager.Instance.CraftingButton.transform.position;
	}

	public void OnClick()
	{
		Destroy(gameObject);
		PanelManager.Instance.CallCraftingPanel();
		ScreenManager.CreateHintScreen(706);
	}
}
