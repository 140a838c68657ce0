/*
 * When a general event launches, creates the named screen and stores it as the event action
 * panel's screen anchor.
 */
using UnityEngine;

public class GeneralEventScreenOpener : MonoBehaviour
{
    public string screenName;

    public virtual void GeneralEvent_Launch()
    {
        PanelManager.Instance.EventPanel.EventActionPanel.ScreenAnchor = ScreenManager.Instance.CreateScreen(this.screenName, false);
    }
}
