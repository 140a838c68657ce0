/// <summary>
/// A rewarded-video ad network: Show calls onRewarded after a completed view and
/// onClosedWithoutReward when the ad closes.
/// </summary>
public interface IMobileRewarded
{
    void Initialise();

    bool IsLoaded();

    void Show(System.Action onRewarded, System.Action onClosedWithoutReward);
}
