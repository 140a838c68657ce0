/*
 * Opens the named tutorial instead, without setting a screen anchor.
 */
using UnityEngine;

public class GeneralEventTutorialOpener : GeneralEventScreenOpener
{
    public override void GeneralEvent_Launch()
    {
        ScreenManager.CreateTutorial(this.screenName, true, false);
    }
}
