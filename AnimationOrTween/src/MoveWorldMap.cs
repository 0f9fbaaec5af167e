/*
 * Turns a horizontal drag of the map into a page change. It records the anchored x at drag start
 * and end, and calls PrevMap for a move of more than 200 units right or NextMap for more than 200
 * left.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveWorldMap : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{

	
	private RectTransform mapRect;
	
	private float beginX;
	private float endX;
	
	void Start ()
	{	
       
		mapRect = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	
	public void OnEndDrag(PointerEventData eventData)  //这个方法在拖动操作结束时被调用
	{
		endX = mapRect.anchoredPosition.x;
		
		// Going from 0 to 250 gives 250, so PrevMap runs; ending at -150 changes nothing.
		if(endX - beginX > 200f){  //意味着地图向右滑动
			WorldMap.Instance.PrevMap(false);
		}
		else if(endX - beginX < -200f){  //意味着地图向左滑动
			WorldMap.Instance.NextMap(false);
		}
	}
	
	
	/// <summary>
	/// Left empty, but Unity's event system only delivers begin and end drag events to an object
	/// that also handles drag.
	/// </summary>
	public void OnDrag(PointerEventData eventData)   //当拖动操作保持时被调用
	{
	
	}
	

	public void OnBeginDrag(PointerEventData eventData)  //实现此方法，在拖动操作开始时被调用
	{
		beginX = mapRect.anchoredPosition.x;
	}
}
