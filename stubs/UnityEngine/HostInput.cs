// Stand-in for the Unity engine: the input half of the host's entry (Host.SetMouse, PressKey, Touches, PointerDown/Up,
// Click, Drag, Tap, Pinch, DragScreen). Pointer events go to the handler components of the object (or the nearest
// parent that has one), as the EventSystem sends them, unless its raycast would pass the object by; Input shows the
// same pointer.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Host
    {
        static bool resetHooked;
        static readonly List<Touch> touches = new List<Touch>();

        // Input is reset with the engine (Host.Reset); hooked on first use, as only these entries change it.
        static void Hook()
        {
            if (resetHooked) return;
            resetHooked = true;
            OnReset += ResetInput;
        }

        // Touches that Input reports (the host fills and clears them; gesture code falls back to the mouse).
        public static List<Touch> Touches { get { Hook(); return touches; } }

        // The UI object under the host's pointer while it is pressed (EventSystem.IsPointerOverGameObject).
        public static GameObject PointerOverUI { get; private set; }

        public static void SetMouse(Vector2 screenPos, bool down)
        {
            Hook();
            Input.mouse = new Vector3(screenPos.x, screenPos.y, 0f);
            if (down && !Input.mouseHeld) Input.downFrame[KeyCode.Mouse0] = Time.frameCount + 1;
            if (!down && Input.mouseHeld) Input.upFrame[KeyCode.Mouse0] = Time.frameCount + 1;
            Input.mouseHeld = down;
            // On a handheld the pressed pointer is also touch 0, as the device reports it.
            if (Platform == RuntimePlatform.Android || Platform == RuntimePlatform.IPhonePlayer)
            {
                touches.Clear();
                if (down) touches.Add(new Touch { fingerId = 0, position = screenPos, phase = TouchPhase.Moved });
            }
        }

        // GetKeyDown and GetKey hold in the next frame, GetKeyUp in the one after.
        public static void PressKey(KeyCode key)
        {
            Hook();
            int next = Time.frameCount + 1;
            Input.downFrame[key] = next;
            Input.heldUntil[key] = next;
            Input.upFrame[key] = next + 1;
        }

        public static void SetAcceleration(Vector3 value) { Hook(); Input.acceleration = value; }

        static void ResetInput()
        {
            Input.Clear();
            touches.Clear();
            PointerOverUI = null;
            press = null;
        }

        static PointerEventData press;

        // A UI object's world x,y, or its point through the camera of a screen-space-camera canvas (the root one, whose
        // mode nested canvases take); a scene object's point through the main camera.
        static Vector2 ScreenPointOf(GameObject go)
        {
            Camera cam = Camera.main;
            if (go.transform is RectTransform)
            {
                Canvas root = RootCanvas(go);
                if (root == null || root.renderMode != RenderMode.ScreenSpaceCamera || root.worldCamera == null)
                    return new Vector2(go.transform.position.x, go.transform.position.y);
                cam = root.worldCamera;
            }
            Vector3 p = cam.WorldToScreenPoint(go.transform.position);
            return new Vector2(p.x, p.y);
        }

        // Runs the handlers of type T on the first object from go upwards that has one; returns that object.
        static GameObject Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                bool found = false;
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    if (!(c is T handler) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                    found = true;
                    // A handler's exception is logged and the event goes on, as the EventSystem does.
                    try { call(handler); }
                    catch (Exception e) { Engine.Report(e); }
                }
                if (found) return t.gameObject;
            }
            return null;
        }

        static GameObject FindHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                foreach (Component c in t.gameObject.GetComponents<Component>())
                    if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static PointerEventData NewPointer(GameObject go, Vector2 position)
        {
            var data = new PointerEventData(EventSystem.current)
            {
                position = position,
                pressPosition = position,
                pointerEnter = go,
                eligibleForClick = true,
                pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = position, worldPosition = go.transform.position },
            };
            return data;
        }

        public static void PointerDown(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) { Debug.LogWarning("Host: no active object to press"); return; }
            Vector2 pos = ScreenPointOf(go);
            SetMouse(pos, true);
            if (go.transform is RectTransform) PointerOverUI = go;
            press = NewPointer(go, pos);
            GameObject target = Execute<IPointerDownHandler>(go, h => h.OnPointerDown(press));
            press.pointerPress = target ?? FindHandler<IPointerClickHandler>(go);
        }

        public static void PointerUp(GameObject go)
        {
            if (go == null) return;
            PointerEventData data = press ?? NewPointer(go, ScreenPointOf(go));
            GameObject target = data.pointerPress ?? go;
            SetMouse(data.position, false);
            PointerOverUI = null;
            Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            press = null;
        }

        // What the EventSystem's raycast passes by: a Graphic with raycastTarget off, one under a CanvasGroup that
        // blocks no raycasts, a scene object under an open popup, or one under a full-screen ground drawn above it.
        static bool RaycastOff(GameObject go)
        {
            // GetComponents, as GetComponent would make a missing Graphic up on a placeholder.
            return Array.Exists(go.GetComponents<UI.Graphic>(), g => !g.raycastTarget)
                || Array.Exists(go.GetComponentsInParent<CanvasGroup>(), c => !c.blocksRaycasts)
                || TabTale.ModalityManager.Covers(go)
                || Covered(go);
        }

        // An active raycast-target Graphic stretched over the screen and drawn above the object: the raycast answers with
        // that one, the topmost. Drawn above: in a canvas of a higher sorting order, or of the same and later in the
        // hierarchy (roots as made, each depth-first).
        static bool Covered(GameObject go)
        {
            UI.Graphic[] grounds = Array.FindAll(Object.FindObjectsOfType<UI.Graphic>(), g => g.raycastTarget && FullScreen(g.rectTransform));
            if (grounds.Length == 0) return false;
            var order = new List<Transform>();
            foreach (GameObject root in Engine.LiveObjects())
                if (root.transform.parent == null) order.AddRange(root.GetComponentsInChildren<Transform>(true));
            int sorting = SortingOrder(go), at = order.IndexOf(go.transform);
            return Array.Exists(grounds, g =>
            {
                int above = SortingOrder(g.gameObject);
                return above > sorting || above == sorting && order.IndexOf(g.transform) > at;
            });
        }

        // The sorting order of the canvas that draws the object: the nearest that sorts itself, else the root one.
        static int SortingOrder(GameObject go)
        {
            Canvas c = Array.Find(go.GetComponentsInParent<Canvas>(), x => x.overrideSorting) ?? RootCanvas(go);
            return c != null ? c.sortingOrder : 0;
        }

        // The outermost canvas above the object, or null.
        static Canvas RootCanvas(GameObject go)
        {
            Canvas[] canvases = go.GetComponentsInParent<Canvas>();
            return canvases.Length > 0 ? canvases[canvases.Length - 1] : null;
        }

        // Stretched over the screen: each RectTransform from the graphic up to its canvas (or to a plain Transform)
        // anchored to its parent's corners and reaching them.
        static bool FullScreen(RectTransform r)
        {
            for (Transform t = r; t is RectTransform rt && rt.GetComponents<Canvas>().Length == 0; t = t.parent)
                if (rt.anchorMin != Vector2.zero || rt.anchorMax != Vector2.one || rt.offsetMin.x > 0f || rt.offsetMin.y > 0f
                    || rt.offsetMax.x < 0f || rt.offsetMax.y < 0f)
                    return false;
            return true;
        }

        // Pointer down, up and click on the object (Button.onClick runs through the button's click handler).
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) { Debug.LogWarning("Host: no active object to click"); return; }
            if (RaycastOff(go)) { Debug.LogWarning("Host: the raycast does not hit " + go.name); return; }
            PointerDown(go);
            PointerEventData data = press;
            PointerUp(go);
            GameObject clickTarget = FindHandler<IPointerClickHandler>(go);
            if (data.eligibleForClick && clickTarget != null && (data.pointerPress == null || data.pointerPress == clickTarget))
                Execute<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(data));
        }

        // Press on the object, move the pointer by delta over the given time (frames are stepped), let go.
        public static void Drag(GameObject go, Vector2 delta, float seconds)
        {
            if (go == null || !go.activeInHierarchy) { Debug.LogWarning("Host: no active object to drag"); return; }
            if (RaycastOff(go)) { Debug.LogWarning("Host: the raycast does not hit " + go.name); return; }
            PointerDown(go);
            PointerEventData data = press;
            Step(FrameStep);
            GameObject dragTarget = FindHandler<IDragHandler>(go);
            data.pointerDrag = dragTarget;
            data.eligibleForClick = false;
            data.dragging = true;
            Execute<IBeginDragHandler>(dragTarget ?? go, h => h.OnBeginDrag(data));
            Vector2 start = data.position;
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 1; i <= frames; i++)
            {
                Vector2 pos = start + delta * ((float)i / frames);
                data.delta = pos - data.position;
                data.position = pos;
                SetMouse(pos, true);
                if (dragTarget != null) Execute<IDragHandler>(dragTarget, h => h.OnDrag(data));
                Step(FrameStep);
            }
            data.delta = Vector2.zero;
            PointerUp(go);
            data.dragging = false;
            Execute<IEndDragHandler>(dragTarget ?? go, h => h.OnEndDrag(data));
            Step(FrameStep);
        }

        // The mouse pressed at a screen point for one frame and let go the next.
        public static void Tap(Vector2 screenPos)
        {
            SetMouse(screenPos, true);
            Step(FrameStep);
            SetMouse(screenPos, false);
            Step(FrameStep);
        }

        // Two touches level about a screen point, 200 pixels apart, their gap scaled by scale over the given time
        // (frames are stepped), then lifted.
        public static void Pinch(Vector2 center, float scale, float seconds)
        {
            Hook();
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i <= frames + 1; i++)
            {
                TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
                Vector2 half = new Vector2(100f * (1f + (scale - 1f) * Math.Min(i, frames) / frames), 0f);
                touches.Clear();
                touches.Add(new Touch { fingerId = 0, position = center - half, phase = phase });
                touches.Add(new Touch { fingerId = 1, position = center + half, phase = phase });
                Step(FrameStep);
            }
            touches.Clear();
            Step(FrameStep);
        }

        // The mouse pressed at a screen point and moved by delta over the given time, then let go.
        public static void DragScreen(Vector2 from, Vector2 delta, float seconds)
        {
            SetMouse(from, true);
            Step(FrameStep);
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 1; i <= frames; i++)
            {
                SetMouse(from + delta * ((float)i / frames), true);
                Step(FrameStep);
            }
            SetMouse(from + delta, false);
            Step(FrameStep);
        }
    }
}
