// Stand-in for the Unity engine (UnityEngine.UI and the Canvas parts of UnityEngine): graphics, button, scroll rect,
// input field, layout groups, canvas, canvas group, canvas scaler, text mesh and GUI.Button. Nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // UI parts live on a RectTransform: adding one turns the object's Transform into a RectTransform, as in Unity.
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material { get; set; }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Sprite overrideSprite { get { return overrideSpriteSet != null ? overrideSpriteSet : sprite; } set { overrideSpriteSet = value; } }
        Sprite overrideSpriteSet;
        public Type type = Type.Simple;
        public float fillAmount = 1f;

        public void SetNativeSize()
        {
            Sprite s = overrideSprite;
            RectTransform rt = rectTransform;
            if (s != null && rt != null) rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public FontStyle fontStyle = FontStyle.Normal;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable = true;

        // A selectable takes the press itself (as in Unity), so that its own click follows.
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }

        // Interactable when set so and no CanvasGroup above says otherwise.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>())
            {
                if (!g.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        public Graphic placeholder;
        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        string value = "";

        // As in Unity: a new text shows in the text component and raises onValueChanged.
        public string text
        {
            get { return value; }
            set
            {
                if (this.value == (value ?? "")) return;
                this.value = value ?? "";
                if (textComponent != null) textComponent.text = this.value;
                onValueChanged.Invoke(this.value);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public MovementType movementType = MovementType.Elastic;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 normalized;

        Vector2 normalizedPosition
        {
            get { return normalized; }
            set
            {
                if (normalized == value) return;
                normalized = value;
                onValueChanged.Invoke(normalized);
            }
        }
        public float horizontalNormalizedPosition
        {
            get { return normalized.x; }
            // Only the stored value changes and onValueChanged fires here; Unity also moves the
            // content to that position.
            set { normalizedPosition = new Vector2(value, normalized.y); }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
    }

    [RequireComponent(typeof(RectTransform))]
    public class CanvasScaler : UIBehaviour { }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class GUI
    {
        /// <summary>
        /// Always false in this stub, unlike Unity, which draws the button and returns true on the
        /// frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { return false; }
    }
}
