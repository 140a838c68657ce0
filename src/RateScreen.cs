/*
 * Rating prompt: it checks the connection, records that the player rated, and opens this app's
 * store page.
 */
using UnityEngine;

public class RateScreen : ScreenBase
{
	/// <summary>
	/// Saved game-data key that marks that the player chose to rate.
	/// </summary>
	public static readonly string stateName = "PLAYER_ESTIMATE";
	
	/// <summary>
	/// Stops repeated taps from starting more connection checks until the current one fails or the
	/// screen closes.
	/// </summary>
	private bool isBlock;
	
	public void OnBttnClickEstimate()
	{
		if (!isBlock)
		{
            AudioManager.Instance.Play((int)EAudio.CLICK);

			isBlock = true;
			InternetConnection.CheckInternetConnected(OnEstimate, OnExite, true);
		}
	}
	
	public void OnBttnClickNotEstimate()
	{
        AudioManager.Instance.Play((int)EAudio.CLICK);

        Destroy(this.gameObject);
	}
	
	private void OnEstimate()
	{
		SaveLoadXML.GetGameData().SetValue(stateName, true);
		Application.OpenURL("market://details?id=" + Application.identifier);
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// A failed connection check unblocks the button so the player can try again.
	/// </summary>
	private void OnExite()
	{
		isBlock = false;
	}
}
