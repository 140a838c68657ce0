using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands a tap on to transferObject, as if the tap were on it.
/// </summary>
public class OnClickTransfer : MonoBehaviour, IPointerClickHandler
{
    public MonoBehaviour transferObject;

    public void OnPointerClick(PointerEventData eventData)
    {
        IPointerClickHandler handler = transferObject as IPointerClickHandler;
        if (handler != null)
            handler.OnPointerClick(eventData);
    }
}
