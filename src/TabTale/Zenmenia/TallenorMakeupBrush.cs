/*
 * A makeup brush: the texture whose alpha shapes each stamp, and the stamp's size (half its width,
 * in canvas pixels). The paint kit turns it into pixel data through TallenorMakeupBrushInfo.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class TallenorMakeupBrush
    {
        public TallenorMakeupBrush(Texture2D pMask, int? pSize = null)
        {
            Mask = pMask;
            // Same default as TallenorMakeupBrushInfo: half the mask width, rounded up.
            Size = pSize ?? (MaskWidth + 1) / 2;
        }

        public Texture2D Mask { get; private set; }

        public int MaskWidth { get { return Mask != null ? Mask.width : 1; } }

        public float Size { get; set; }
    }
}
