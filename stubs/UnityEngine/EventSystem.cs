// Stand-in for the Unity engine (UnityEngine.EventSystems): EventSystem, event data, handler interfaces, UIBehaviour.
// Pointer events are sent by the host (Host.PointerDown/Up/Click/Drag in HostInput.cs).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem made;
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public int pixelDragThreshold = 5;

        // The enabled EventSystem of the scene; when the scene has none, one kept across scenes is made up.
        public static EventSystem current
        {
            // Unity gives null when no EventSystem is enabled and makes none; this stub makes one
            // instead.
            get
            {
                systems.RemoveAll(s => s == null);
                for (int i = systems.Count - 1; i >= 0; i--)
                    if (systems[i] != null && systems[i].isActiveAndEnabled) return systems[i];
                if (made == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    made = go.AddComponent<EventSystem>();
                }
                return made;
            }
        }

        void OnEnable() { systems.Add(this); }
        void OnDisable() { systems.Remove(this); }

        /// <summary>
        /// Answers from Host.PointerOverUI, set only while the host holds a press on a UI object,
        /// where Unity raycasts the mouse pointer.
        /// </summary>
        public bool IsPointerOverGameObject() { return UnityEngine.Host.PointerOverUI != null; }
        /// <summary>
        /// pointerId is ignored in this stub; Unity asks about the pointer with that id.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return UnityEngine.Host.PointerOverUI != null; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
}
