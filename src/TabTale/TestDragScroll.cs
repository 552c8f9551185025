/*
 * Scrolls a parent ScrollRect horizontally by hand while a child element is dragged. Start reads
 * the canvas and grid widths. OnPointerDown records where the press began. OnDrag converts each
 * frame's pixel delta into a change of the normalized scroll position, and picks a drag direction
 * once the pointer has moved more than 3 pixels. OnEndDrag applies the last delta, restores
 * elastic movement and carries the last delta on as velocity.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale
{
	public class TestDragScroll : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IBeginDragHandler,IDragHandler,IEndDragHandler {

		public ScrollRect parentScrollRect;
		public Camera uiCamera;

		private PointerEventData curEventData;

		private Vector2 startDragPos;

		/// <summary>
		/// Both widths default to 1366 until Start reads the real values; while they are equal, no
		/// scrolling is applied.
		/// </summary>
		private float gridWithScale = 1366;

		private float uiWithScale = 1366;

		private enum DragDir
		{
			None = 0,
			Horiz,
			Ver,
		}
		
		private DragDir curDragDir;

		private bool canDrag = true;


		void Start()
		{
			// Takes the canvas width from the nearest CanvasScaler and the content width from the
			// nearest GridLayoutGroup, as returned by the GetWidth call on their RectTransforms.
			uiWithScale = this.GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>().GetWidth();
			gridWithScale = this.GetComponentInParent<GridLayoutGroup>().GetComponent<RectTransform>().GetWidth();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			startDragPos = eventData.position;

			Debug.LogWarning(transform.parent.GetSiblingIndex() + " " + transform.parent.parent.childCount);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			curDragDir = DragDir.None;
		}

		public void OnDrag(PointerEventData eventData)
		{
			// The check avoids dividing by zero. With ui 1366, grid 2732 and a 50 pixel delta on a
			// 1366 pixel screen, 50/1366*1366/1366 lowers the position by about 0.037.
			if (gridWithScale != uiWithScale)
				parentScrollRect.horizontalNormalizedPosition -= 	(float)eventData.delta.x/Screen.width * uiWithScale / (gridWithScale - uiWithScale);

			switch (curDragDir) 
			{
			case DragDir.None:
				Vector2 moveV2 = eventData.position - startDragPos;
				// The direction is chosen only after the pointer is more than 3 pixels from the
				// press point, compared in squared form as 9.
				if(Vector2.SqrMagnitude(moveV2) > 3*3)
				{
					float dragMoveAngle = Mathf.Atan2(Mathf.Abs(moveV2.y),Mathf.Abs(moveV2.x)) * Mathf.Rad2Deg;

					// The angle is vertical movement against horizontal. A move of (2, 10) gives
					// about 78.7 degrees, which is above 60 and so yields Horiz.
					curDragDir = dragMoveAngle > 60f ? DragDir.Horiz : DragDir.Ver; 

					curEventData = eventData;

					// Unrestricted movement lets the position go past 0 to 1 during the drag until
					// OnEndDrag restores Elastic.
					parentScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
				}
				break;

			case DragDir.Horiz:
				break;

			case DragDir.Ver:

				Debug.Log("XXX Scroll " + parentScrollRect.horizontalNormalizedPosition);

				break;
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			Debug.LogWarning( eventData.delta + " " + Screen.width + " " + gridWithScale);

			if (gridWithScale != uiWithScale)
				parentScrollRect.horizontalNormalizedPosition -= 	(float)eventData.delta.x/Screen.width * uiWithScale /(gridWithScale - uiWithScale);

			curDragDir = DragDir.None;
			parentScrollRect.movementType = ScrollRect.MovementType.Elastic;

			// The release delta becomes horizontal velocity, so the ScrollRect keeps coasting
			// after the finger lifts.
			parentScrollRect.velocity = Vector2.right * eventData.delta.x;
		}
	}
}
