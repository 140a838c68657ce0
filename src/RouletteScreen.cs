/*
 * Prize wheel. Each spin is unlocked by watching a loaded advertisement. When the ad completes,
 * the wheel starts spinning, a stop button appears after blockDelay, and the wheel stops on its
 * own after 4 seconds. The final angle is looked up in two range tables that pay hard cash or soft
 * cash. isBlockStart guards the start button across the ad and connection callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RouletteScreen : ScreenBase
{
	/// <summary>
	/// Each entry is (lower angle, upper angle, prize). Both bounds are exclusive, and the prize
	/// goes to the hard-cash panel.
	/// </summary>
	[SerializeField] private Vector3[] winningRange;
    /// <summary>
    /// Same layout as winningRange, but the prize goes to soft cash. These ranges are checked only
    /// when no hard-cash range matched.
    /// </summary>
    [SerializeField] private Vector3[] winningRangeMatch;
	
	[SerializeField] private Button bttnStart;
	[SerializeField] private Button bttnStop;
	
	[SerializeField] private RouletteRotator rouletteRotator;
	
	[SerializeField] private GameObject cigsAnim;
	[SerializeField] private Transform cigsAnimAnchor;

	[SerializeField] private bool IsNotAdvertDestroy = true;
    [SerializeField] private float blockDelay = 2f;

    private bool isBlockStart;

    private void Start()
    {
        PlayerInfo.Instance.CashPanel.Plus.SetActive(false);
        PlayerInfo.Instance.CashSoftPanel.Plus.SetActive(false);

        onDestroy += () =>
        {
	        var cashPanel = PlayerInfo.Instance.CashPanel;
	        // The Unity null check skips panels that have already been destroyed by the time this
	        // screen closes.
	        if (cashPanel)
				cashPanel.Plus.SetActive(true);

	        cashPanel = PlayerInfo.Instance.CashSoftPanel;
	        if(cashPanel)
		        cashPanel.Plus.SetActive(true);
        };
	}
	
	public void OnClickStart()
	{
		if (!isBlockStart)
		{
			isBlockStart = true;
			
			// Unblocks the start button after blockDelay, no matter how the ad ends.
			if (MobileAdvertisement.Instance.IsLoaded())
            {
                StartCoroutine(BlockStartButtonCoroutine());
				ShowAdvertisemen();
			}
			else
			{
                // With no ad loaded, a connected device gets a hint screen and a disconnected one
                // only gets the button unblocked. Either way another try is allowed.
                InternetConnection.CheckInternetConnected(() =>
                {
                    ScreenManager.CreateHintScreen(307);
					
					isBlockStart = false;
                }, 
				() =>
				{
					isBlockStart = false;
				}, true);
			}
		}
	}

	public void OnClickStop()
	{
		bttnStop.gameObject.SetActive(false);
		
		// Cancels the pending show-stop and auto-stop coroutines, so the automatic stop cannot
		// fire again after a manual one.
		StopAllCoroutines();
		
		rouletteRotator.StopRotator();
	}
	
	public void OnClickButtonReturn()
	{
        AudioManager.Instance.Play((int)EAudio.CLICK);

        if (PanelManager.Instance != null)
        {
	        PanelManager.Instance.RefreshCurrentPanel();
        }
        
        Destroy(this.gameObject);
	}

	private void ShowAdvertisemen()
	{
		// The first callback spins the wheel, and the second releases the start button without
		// spinning.
		MobileAdvertisement.Instance.Show(() =>
		{
			HandleShow();
		}, () =>
		{
			isBlockStart = false;
		});
	}
	
	private void HandleShow()
	{
		bttnStart.gameObject.SetActive(false);
		
		StartCoroutine(ShowStopButtonCoroutine());
		StartCoroutine(StopButtonCoroutine());
		
		rouletteRotator.StartRotator();
	}
	
	public void OnStopRouletteRotator(float angle)
	{
		bttnStart.gameObject.SetActive(true);
		
		// With ranges (10,50,100) and (50,90,0), angle 30 pays 100 cash. Angles 10 and 50 match
		// neither range, fall through to the soft-cash table, and play the lose sound if nothing
		// matches there either.
		if (GetPrize(angle) == 0)
		{
			AudioManager.Instance.Play((int)EAudio.LOOSE);
		}
	}

    private IEnumerator ShowStopButtonCoroutine()
    {
        yield return new WaitForSeconds(blockDelay);

        bttnStop.gameObject.SetActive(true);
    }

    private IEnumerator StopButtonCoroutine()
    {
        yield return new WaitForSeconds(4);

        OnClickStop();
    }
	
	private IEnumerator BlockStartButtonCoroutine()
	{
		yield return new WaitForSeconds(blockDelay);
		isBlockStart = false;
	}
	
	private float GetPrize(float angle)
	{
		foreach(var range in winningRange)
		{
			if (range.x < angle && angle < range.y)
			{
				// The first matching range wins, so overlapping ranges pay only once.
				PlayerInfo.Instance.CashPanel.AddCash(range.z);
				
				return range.z;
			}
		}

        foreach(var range in winningRangeMatch)
        {
            if (range.x < angle && angle < range.y)
            {
                PlayerInfo.Instance.CashSoftPanel.AddCash(range.z);

                return range.z;
            }
        }

        return 0;
    }
}
