using UnityEngine;

public class OutcomeTutorialScreenOpener : MonoBehaviour
{
    [SerializeField]
    private string screenName;

    public void DoAction()
    {
        // Opens the named tutorial as blocking when the outcome runs.
        ScreenManager.CreateTutorial(this.screenName, false, false);
    }
}
