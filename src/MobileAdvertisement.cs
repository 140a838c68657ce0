using UnityEngine;

/// <summary>
/// The game's rewarded video, kept across scenes: it starts the ad network once and passes each
/// request to it.
/// </summary>
public class MobileAdvertisement : MonoBehaviour
{
    public static MobileAdvertisement Instance { get; private set; }

    private IMobileRewarded rewarded;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        rewarded = new MobileRewardedChartboost();
        rewarded.Initialise();
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public bool IsLoaded()
    {
        return rewarded.IsLoaded();
    }

    /// <summary>
    /// onShown runs after a completed view, onOther when the ad closes.
    /// </summary>
    public void Show(System.Action onShown, System.Action onOther)
    {
        rewarded.Show(onShown, onOther);
    }
}
