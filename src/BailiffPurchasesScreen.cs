/*
 * Buys the bailiff: with at least 1000 soft cash it equips the item and flies its image to a fixed
 * spot before closing, otherwise it opens the purchase panel.
 */
using UnityEngine;
using UnityEngine.UI;
using ObjectsExtensionMethods;

public class BailiffPurchasesScreen : ScreenBase
{
	[SerializeField]
	GameObject bg;
	
	[SerializeField]
	private Image image;
	
	public void OnButtonClick() {
		if(GameData.current.cash_soft >= 1000) {
			destroyOnClick = false;
			
        	image.transform.SetParent(transform.GetParentCanvas().transform, true);
        	
			image.ScaleTo(new Vector2(0.2f, 0.2f), 0.4f);
			// OnArrivedToHome is messaged when the move ends; destroyOnClick was cleared so the
			// screen survives until then.
			image.MoveTo(330, -600, 0.4f).SetFinalMessage(gameObject, "OnArrivedToHome");
			
			bg.SetActive(false);
			PlayerInfo.Instance.EquipItem("bailiff", true, true, false, true);
			
			AudioManager.Instance.Play(AudioManager.AudioType.BailiffPurchas, true);
			
		} else {
			ScreenManager.Instance.CreateScreen("PurchaseMatchPanel", false);
		}
	}
	
	void OnArrivedToHome() {
		Destroy(image.gameObject);
		Destroy(gameObject);
	}
}
