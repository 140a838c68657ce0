/*
 * Clears event actions, calls the event panel with false, opens the named screen, and performs the
 * continue action once that screen is destroyed.
 */
using UnityEngine;

public class OutcomeScreenOpener : MonoBehaviour
{
    [SerializeField]
    string screenName;

    public void DoAction()
    {
        EventManager.Instance.ClearActions();
		PanelManager.Instance.CallEventPanel (false);
		ScreenBase screenBase = ScreenManager.Instance.CreateScreen(screenName, false).GetComponent<ScreenBase>();
        screenBase.onDestroy += OnClickContinue;
    }

    void OnClickContinue()
    {
        EventManager.Instance.continue_action.Perform_Action();
    }
}
