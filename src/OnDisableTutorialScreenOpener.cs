/*
 * Opens the named tutorial each time this component is disabled, which includes its object being
 * deactivated or destroyed.
 */
using UnityEngine;

public class OnDisableTutorialScreenOpener : MonoBehaviour
{
    [SerializeField]
    private string screenName;

    [SerializeField]
    private bool isNotBlock;

    private void OnDisable()
    {
        ScreenManager.CreateTutorial(this.screenName, this.isNotBlock, false);
    }
}
