using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an event or an outcome: its text and the actions to answer it.
/// </summary>
public class EventPanel : MonoBehaviour
{
    public Text descriptionText;
    [SerializeField]
    private EventActionPanel eventActionPanel;

    public EventActionPanel EventActionPanel
    {
        get { return eventActionPanel; }
    }
}
