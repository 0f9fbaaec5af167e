/*
 * Forwards page drags to CardControl: each drag event goes to DragWithPage and the end of the drag
 * to DragWithPageEnd. CardControl.Instance must exist for either call.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragMovePage : MonoBehaviour,IDragHandler,IEndDragHandler
{

	public DragMovePage ()
	{
	}

	#region IDragHandler implementation

	public void OnDrag (PointerEventData eventData)
	{
		CardControl.Instance.DragWithPage (eventData);
	}

	#endregion
	#region IEndDragHandler implementation

	public void OnEndDrag (PointerEventData eventData)
	{
		CardControl.Instance.DragWithPageEnd ();
	}

	#endregion
}
