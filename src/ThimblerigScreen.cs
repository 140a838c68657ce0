/*
 * Start screen of a three-round shell game. startAddCashSoft and isTakeAwayCashSoft decide whether
 * starting costs matches, is free, or needs an ad. A successful start hides the start panel and
 * shows the round button, which hides itself and shuffles the rotator. SetRoundComplete marks each
 * finished round and shows the button again until the last round is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThimblerigScreen : MgBase
{
	[SerializeField]
	private ThimblerigRotator rotator;
	[SerializeField]
	private GameObject screenStart;
	[SerializeField]
	private Text headerText;
	[SerializeField]
	private GameObject roundButton;
	[SerializeField]
	private Text roundButtonText;
	[SerializeField]
	private GameObject[] roundsComplete;

	[SerializeField]
	private bool isTakeAwayCashSoft;
	private bool isBlockStart;
	[SerializeField]
	private float startAddCashSoft = -10f;
	int numberRounds = 3;

	void Start () 
	{
		SetHeaderText(1);
		roundButtonText.text = Localization.Instance.GetLocale("ROUND") + " " + "1";
	}

	public void OnClickButtonStart()
	{
		// Guards against repeated taps. Only UnBlockStart clears it, and that is called on the ad,
		// no-ad and too-few-matches paths.
		if(isBlockStart)
			return;
		isBlockStart = true;

		AudioManager.Instance.Play((int)EAudio.CLICK, true);
		if(startAddCashSoft != 0 )
		{
			if(isTakeAwayCashSoft)
			{
				// startAddCashSoft is a negative cost. At -10, a player with 9 matches gets the
				// purchase panel, and one with 10 or more has them deducted through AddCash(-10).
				if(GameData.current.cash_soft < -startAddCashSoft)
				{
					ScreenManager.Instance.CreateScreen("PurchaseMatchPanel", false);
					UnBlockStart();
				}
				else
				{
					PanelManager.Instance.CashSoftPanel.AddCash(startAddCashSoft);
					ShowRoundButton();
				}
			}
			else
			{
				ShowRoundButton();
			}
		}
		else if(MobileAdvertisement.Instance.IsLoaded())
			MobileAdvertisement.Instance.Show(ShowRoundButton, UnBlockStart);
		else
			InternetConnection.CheckInternetConnected(() =>
				{
					ScreenManager.CreateHintScreen(307);
					UnBlockStart();
				}, 
				UnBlockStart); 
	}

	public void OnClickRoundButton()
	{
		AudioManager.Instance.Play((int)EAudio.CLICK, true);
		roundButton.SetActive(false);
		rotator.Shuffle();
	}

	public void ShowRoundButton()
	{
		screenStart.SetActive(false);
		roundButton.SetActive(true);
	}

	public void UnBlockStart()
	{
		isBlockStart = false;
	}

	public void SetHeaderText(int value)
	{
		headerText.text = Localization.Instance.GetLocale("SHELL_GAME_ROUND") + " " + value;
	}

	public void SetRoundComplete(int value)
	{
		roundsComplete[value].SetActive(true);
		// Rounds are zero-based: value 2 of 3 completes the game, and value 0 labels the button
		// with round 2.
		IsComplite = (value == numberRounds - 1);

		if(!IsComplite)
		{
			roundButtonText.text = Localization.Instance.GetLocale("ROUND") + " " + (value + 2).ToString();
			roundButton.SetActive(true);
		}
	}
}
