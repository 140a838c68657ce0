/*
 * Base purchase screen. While it is open it hides the plus buttons on both cash panels and
 * restores them when it is destroyed. Its purchase button checks the connection before buying a
 * store product, and its return button refreshes the current panel or starts a new game before
 * closing.
 */
using UnityEngine;

public class PurchaseScreen : ScreenBase
{
	protected virtual void Start()
	{
        AudioManager.Instance.Play((int)EAudio.CLICK);

		PlayerInfo.Instance.CashPanel.Plus.SetActive(false);
		PlayerInfo.Instance.CashSoftPanel.Plus.SetActive(false);

		onDestroy += () =>
        {
	        PlayerInfo.Instance.CashPanel.Plus.SetActive(true);

			// The soft-cash plus stays hidden while PurchaseMatchPanel is the current screen,
			// because that screen restores the button itself when it closes.
			if (ScreenManager.Instance.current == null ||
			    ScreenManager.Instance.current.name != "PurchaseMatchPanel")
			{
				PlayerInfo.Instance.CashSoftPanel.Plus.SetActive(true);
			}
        };
	}
	
	public virtual void OnClickPurchase(string id)
	{
		InternetConnection.CheckInternetConnected(() => 
		{
			// The product is bought only after the connection check reports success.
			Purchaser.BuyProduct(id);
		});
	}
	
	public void OnClickButtonReturn()
	{
		AudioManager.Instance.Play((int)EAudio.CLICK);

        if (PanelManager.Instance != null)
        {
	        PanelManager.Instance.RefreshCurrentPanel();
        }
        else
        {
	        // When there is no panel manager, returning starts a new game from the main menu.
	        MainMenu.Instance.NewGame();
        }

        Destroy(this.gameObject);
	}
}
