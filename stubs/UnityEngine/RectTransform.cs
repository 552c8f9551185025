// Stand-in for the Unity engine (UnityEngine.RectTransform): a Transform with a rectangle; anchoredPosition is the
// local position's x/y; anchors widen the rectangle by the parent's size between them but do not move it.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                pivot = r.pivot;
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
            }
        }

        /// <summary>
        /// Here this is always the local position's x and y. In Unity it is the pivot's offset from
        /// the anchors' reference point in the parent rectangle, which equals the local position
        /// only when that point lies at the parent's origin.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        // Size: the parent rectangle's part between the anchors, plus sizeDelta.
        Vector2 AnchorSpan
        {
            get { return parent is RectTransform p ? Vector2.Scale(p.rect.size, anchorMax - anchorMin) : Vector2.zero; }
        }
        public Rect rect
        {
            get
            {
                Vector2 size = AnchorSpan + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 max = offsetMax;
                sizeDelta = max - value;
                anchoredPosition = value + Vector2.Scale(sizeDelta, pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 min = offsetMin;
                sizeDelta = value - min;
                anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 span = AnchorSpan;
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size - span.x, sizeDelta.y) : new Vector2(sizeDelta.x, size - span.y);
        }

        public enum Axis { Horizontal, Vertical }
    }
}
