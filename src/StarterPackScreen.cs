/*
 * Timed starter-pack offer. Start registers the screen on the starter pack button and picks texts
 * for the saved pack name. When the player already owns a bailiff, the gun offer becomes five
 * bullets. The deadline is saved, so reopening the screen resumes the same countdown, and a
 * one-second coroutine updates the display and closes the screen when time runs out. Closing
 * through Later shows the starter pack button again, while PurchasDestroy (on timeout or after the
 * tool animation) closes the screen without showing it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ObjectsExtensionMethods;

public class StarterPackScreen : ScreenBase
{
	[SerializeField]
	private Text headerText;
	[SerializeField]
	private Text OFFText;
	[SerializeField]
	private Text matchesNumberText;
	[SerializeField]
	private Text cigsNumberText;
	[SerializeField]
	private Text gunText;
	[SerializeField]
	private Text gunNumberText;
	[SerializeField]
	private Image gunImage;
	[SerializeField]
	private Sprite bulletSprite;
	[SerializeField]
	private Text buyButtonText;
	[SerializeField]
	private Text TimeText;

	public static readonly string STARTER_PACK_SHOW = "STARTER_PACK_SHOW";
	public static readonly string STARTER_PACK_SCREEN_TIME = "STARTER_PACK_SCREEN_TIME";
	DateTime endTime;
	AudioSource sound;
	string namePack;


	void Start()
	{
		PanelManager.Instance.StarterPackButton.StarterPackPanel = this;
		sound = GetComponent<AudioSource>();

		namePack = SaveLoadXML.GetValue<string>(STARTER_PACK_SHOW);
		// A stored "starter_pack" is treated as "starter_pack_a", and this mapped name is also the
		// product bought in OnByButtonClick. Any other value, null included, falls through to the
		// last branch.
		namePack = namePack == "starter_pack" ? "starter_pack_a" : namePack;
		if(namePack == "starter_pack_a")
		{
			headerText.text = Localization.Instance.GetLocale("STRARTER_PACK");
			OFFText.text = "80%\nOFF";
			cigsNumberText.text = "1000";
			matchesNumberText.text = "2000";
			buyButtonText.text = "$9.99";
		}
		else if(namePack == "mega_sale")
		{
			headerText.text = Localization.Instance.GetLocale("STARTER_SALE");
			OFFText.text = "60%\nOFF";
			cigsNumberText.text = "500";
			matchesNumberText.text = "1200";
			buyButtonText.text = "$9.99";
		}
		else
		{
			headerText.text = Localization.Instance.GetLocale("STARTER_LAST");
			OFFText.text = "50%\nOFF";
			cigsNumberText.text = "500";
			matchesNumberText.text = "1000";
			buyButtonText.text = "$9.99";
		}

		if(Inventory.Instance.HasTool("bailiff") || Inventory.Instance.HasTool("bailiff_empty"))
		{
			gunText.text = Localization.Instance.GetLocale("STARTER_BULLET");
			gunNumberText.text = "5";
			gunImage.sprite = bulletSprite;
		}
		else
		{
			gunText.text = Localization.Instance.GetLocale("STARTER_GUN");
			gunNumberText.text = string.Empty;
		}

		// A saved deadline that is still in the future is reused; a missing or past one starts a
		// fresh 30-minute window, which is saved.
		if(SaveLoadXML.HasKey(STARTER_PACK_SCREEN_TIME) && SaveLoadXML.GetValue<DateTime>(STARTER_PACK_SCREEN_TIME).Subtract(DateTime.Now) > TimeSpan.Zero)
			endTime = SaveLoadXML.GetValue<DateTime>(STARTER_PACK_SCREEN_TIME);
		else
		{
			endTime = DateTime.Now.AddMinutes(30);
			SaveLoadXML.SetValue(STARTER_PACK_SCREEN_TIME, endTime);
		}
			
		StartCoroutine(ShowTimeCoroutine());

		onDestroy += OnDestroyStarterPackScreen;
		onDestroy += OnStarterPackButtonShow;
	}


	public void OnLaterButtonClick()
	{
		Destroy(gameObject);
	}

	public void OnByButtonClick()
	{
		AudioManager.Instance.Play(0, true);
        InternetConnection.CheckInternetConnected(delegate () { Purchaser.BuyProduct(namePack); });
	}

	IEnumerator ShowTimeCoroutine()
	{
		TimeSpan time_difference;
		do
		{
			if(!GameData.current.mute && sound)
			{
				sound.Play();
			}

			time_difference = endTime.Subtract(DateTime.Now);
			// Shows minutes and seconds: with 12 min 5 s left the text reads "12:05".
			if(time_difference >= TimeSpan.Zero)
				TimeText.text = string.Format("{0:00}:{1:00}", time_difference.Minutes, time_difference.Seconds);

			yield return new WaitForSeconds(1f);
		}
		while(time_difference > TimeSpan.Zero);

		PurchasDestroy();
	}

	private void OnStarterPackButtonShow()
	{
		PanelManager.Instance.StarterPackButton.Show();
	}

	void OnDestroyStarterPackScreen()
	{
		PanelManager.Instance.StarterPackButton.StarterPackPanel = null;
	}

	public void ToolAnimation()
	{
		float timetotal = 0.4f;

		// Moved to the canvas so the icon keeps flying after the screen itself is destroyed; it is
		// removed when the 0.4 s tween ends.
		gunImage.transform.SetParent(transform.GetParentCanvas().transform, true);
		gunImage.ScaleTo(new Vector2(0.2f, 0.2f), timetotal);
		gunImage.MoveTo(330f, -600f, timetotal, false);

		Destroy(gunImage.gameObject, timetotal);

		AudioManager.Instance.Play(5, true);

		PurchasDestroy();
	}

	public void PurchasDestroy()
	{
		onDestroy -= OnStarterPackButtonShow;
		Destroy(gameObject);
	}
}
