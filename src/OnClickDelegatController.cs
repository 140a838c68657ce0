using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises onClick on a tap; tutorials add it to the element they lift.
/// </summary>
public class OnClickDelegatController : MonoBehaviour, IPointerClickHandler
{
    public System.Action onClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
            onClick();
    }
}
