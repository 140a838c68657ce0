using UnityEngine;

public class ActionScreenOpener : MonoBehaviour
{
    [SerializeField]
    private string screenName;

    [SerializeField]
    private string afterType;

    private void action_screen()
    {
        ScreenManager.Instance.CreateScreen(screenName, false);

        if (!string.IsNullOrEmpty(afterType))
        {
            // Runs the follow-up as a method named action_<afterType> on this GameObject's
            // components.
            gameObject.SendMessage("action_" + afterType);
        }
    }

    /// <summary>
    /// A merchant action opens its screen as a screen action does.
    /// </summary>
    private void action_merchant()
    {
        action_screen();
    }
}
