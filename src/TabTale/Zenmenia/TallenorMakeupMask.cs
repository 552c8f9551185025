/*
 * The canvas mask of a makeup step: where on the face texture paint may go (its alpha, stretched
 * over the whole canvas). TallenorMakeupPaintInfo turns the texture into one alpha byte a pixel.
 */
using RenreRia.MakeupSalon;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class TallenorMakeupMask
    {
        public TallenorMakeupMask(Texture2D pMask, int? pTypeId = null)
        {
            Info = new TallenorMakeupPaintInfo(pTypeId ?? 0, pMask, new Color32[0]);
        }

        public TallenorMakeupPaintInfo Info { get; private set; }

        /// <summary>The mask's alpha (0-255) at a canvas position given in 0..1.</summary>
        public byte AlphaAt(float pU, float pV)
        {
            int x = Mathf.Clamp((int)(pU * Info.PaintMaskWidth), 0, Info.PaintMaskWidth - 1);
            int y = Mathf.Clamp((int)(pV * Info.PaintMaskHeight), 0, Info.PaintMaskHeight - 1);
            return Info.PaintMaskPoints[y * Info.PaintMaskWidth + x];
        }
    }
}
