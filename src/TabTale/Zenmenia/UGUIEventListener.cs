/*
 * Forwards uGUI pointer, drag, selection, scroll and move events from the EventSystem to delegate
 * fields that other scripts assign, so they can react to input on any GameObject without
 * implementing the handler interfaces themselves. Callers usually fetch the component through Get,
 * which attaches it on first use, and then set only the callbacks they need. Every handler checks
 * its delegate for null first, so an event with no callback set is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class UGUIEventListener : MonoBehaviour, 
		IPointerClickHandler, 
		IPointerDownHandler, 
		IPointerUpHandler, 
		IBeginDragHandler, 
		IDragHandler, 
		IEndDragHandler, 
		IPointerEnterHandler, 
		IPointerExitHandler,
		ISelectHandler, 
		IUpdateSelectedHandler, 
		IDeselectHandler,
		IDropHandler,
		IScrollHandler,
		IMoveHandler
	{
		public delegate void VoidDelegate(PointerEventData eventData);
		public delegate void BoolDelegate(PointerEventData eventData, bool press);
		public delegate void VoidBaseEventDelegate (BaseEventData eventData);
		public delegate void VoidAxisEventDelegate (AxisEventData eventData);

		public VoidDelegate onClick;
		/// <summary>
		/// Receives both pointer down (press true) and pointer up (press false), so one handler can
		/// track whether the pointer is held.
		/// </summary>
		public BoolDelegate onPress;

		public VoidDelegate onEnter;
		public VoidDelegate onExit;

		public VoidBaseEventDelegate onSelect;
		public VoidBaseEventDelegate onUpdateSelect;
		public VoidBaseEventDelegate onDeSelect;

		public VoidDelegate onDragStart;
		public VoidDelegate onDrag;
		public VoidDelegate onDragEnd;
		public VoidDelegate onDrop;
		public VoidDelegate onScroll;
		public VoidAxisEventDelegate onMove;

		/// <summary>
		/// Free slot where callers can attach their own data to this listener; nothing in this
		/// class reads it.
		/// </summary>
		public object parameter;

		#region IEventSystemHandler implementation

		public void OnPointerClick (PointerEventData eventData)
		{
			if (onClick != null)
				onClick (eventData);
		}

		public void OnPointerDown (PointerEventData eventData)
		{
			if (onPress != null)
				onPress (eventData, true);
		}

		public void OnPointerUp (PointerEventData eventData)
		{
			if (onPress != null)
				onPress (eventData, false);
		}

		public void OnPointerEnter (PointerEventData eventData)
		{
			if (onEnter != null)
				onEnter (eventData);
		}

		public void OnPointerExit (PointerEventData eventData)
		{
			if (onExit != null)
				onExit (eventData);
		}

		public void OnSelect (BaseEventData eventData)
		{
			if (onSelect != null)
				onSelect (eventData);
		}
			
		public void OnUpdateSelected (BaseEventData eventData)
		{
			if (onUpdateSelect != null)
				onUpdateSelect (eventData);
		}

		public void OnDeselect (BaseEventData eventData)
		{
			if (onDeSelect != null)
				onDeSelect (eventData);
		}

		public void OnBeginDrag (PointerEventData eventData)
		{
			if (onDragStart != null)
				onDragStart (eventData);
		}

		public void OnDrag (PointerEventData eventData)
		{
			if (onDrag != null)
				onDrag (eventData);
		}

		public void OnEndDrag (PointerEventData eventData)
		{
			if (onDragEnd != null)
				onDragEnd (eventData);
		}

		public void OnDrop (PointerEventData eventData)
		{
			if (onDrop != null)
				onDrop (eventData);
		}

		public void OnScroll (PointerEventData eventData)
		{
			if (onScroll != null)
				onScroll (eventData);
		}

		public void OnMove (AxisEventData eventData)
		{
			if (onMove != null)
				onMove (eventData);
		}

		#endregion

		/// <summary>
		/// Returns the listener already on the object or adds one, so repeated calls share one
		/// component and its callbacks. Assigning a callback with = replaces any handler set
		/// earlier, while += adds to it.
		/// </summary>
		static public UGUIEventListener Get (GameObject go)
		{
			UGUIEventListener listener = go.GetComponent<UGUIEventListener>();
			if (listener == null) listener = go.AddComponent<UGUIEventListener>();
			return listener;
		}
	}
}
