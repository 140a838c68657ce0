using UnityEngine;
using UnityEngine.EventSystems;



/// <summary>
/// Перетаскивание текущего объекта
/// </summary>
public class DragObject : DragObjectBase, IBeginDragHandler, IDragHandler, IEndDragHandler 
{
	
}
