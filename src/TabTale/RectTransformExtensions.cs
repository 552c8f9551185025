/*
 * Size helpers on RectTransform (width and height of its rect, set through sizeDelta) and the
 * children of a Transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public static class RectTransformExtensions
    {
        /// <summary>
        /// Reads the rect's current size, which follows both the anchors and sizeDelta.
        /// </summary>
        public static float GetWidth(this RectTransform pTrans)
        {
            return pTrans.rect.width;
        }

        public static float GetHeight(this RectTransform pTrans)
        {
            return pTrans.rect.height;
        }

        public static void SetWidth(this RectTransform pTrans, float pWidth)
        {
            // SetSizeWithCurrentAnchors keeps the anchors and adjusts sizeDelta so that the rect
            // takes this size along the axis.
            pTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pWidth);
        }

        public static void SetHeight(this RectTransform pTrans, float pHeight)
        {
            pTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, pHeight);
        }

        public static IEnumerable<Transform> GetChildren(this Transform pTrans)
        {
            // Lazy: childCount is checked at each step as the caller iterates, so reparenting
            // children during the loop changes which ones are visited.
            for (int i = 0; i < pTrans.childCount; i++)
                yield return pTrans.GetChild(i);
        }
    }
}
