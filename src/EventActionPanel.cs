using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buttons of the event panel's actions, and the screen an event opened with it.
/// </summary>
public class EventActionPanel : MonoBehaviour
{
    [SerializeField]
    private BaseActionController[] buttons;

    /// <summary>
    /// A screen that belongs to the event shown; it closes with the event.
    /// </summary>
    public GameObject ScreenAnchor { get; set; }

    public void Draw(IEnumerable<Action> actions)
    {
        foreach (BaseActionController button in buttons)
            button.Clear();
        int i = 0;
        foreach (Action action in actions)
        {
            if (i < buttons.Length)
                buttons[i++].Draw(action);
        }
    }

    public BaseActionController GetAction(int index)
    {
        return buttons[index];
    }

    public void Clear()
    {
        foreach (BaseActionController button in buttons)
            button.Clear();
        if (ScreenAnchor != null)
            Destroy(ScreenAnchor);
        ScreenAnchor = null;
    }
}
