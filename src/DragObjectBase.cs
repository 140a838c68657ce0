using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Moves its object with the pointer while it is dragged, keeping the point where it was taken
/// under the pointer.
/// </summary>
public class DragObjectBase : MonoBehaviour
{
    private Vector3 offset;

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        offset = transform.position - (Vector3)eventData.position;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        transform.position = (Vector3)eventData.position + offset;
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
    }
}
