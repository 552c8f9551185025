/*
 * The colours a makeup step lays down, and how they are laid: stretched over the whole canvas
 * (CanvasArea) or over each brush stamp (BrushArea). The fill modes are the existing
 * TallenorMakeupBrushInfo.PatternFillMode under the names the callers use.
 */
using RenreRia.MakeupSalon;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class TallenorMakeupPattern
    {
        public enum FillMode
        {
            BrushArea = TallenorMakeupBrushInfo.PatternFillMode.Point,
            CanvasArea = TallenorMakeupBrushInfo.PatternFillMode.Area
        }

        public TallenorMakeupPattern(Texture2D pPattern, FillMode pFillMode, int? pMaxAlpha = null)
        {
            Pattern = pPattern;
            Mode = pFillMode;
            MaxAlpha = pMaxAlpha ?? 255;
        }

        public Texture2D Pattern { get; private set; }

        public FillMode Mode { get; private set; }

        /// <summary>The highest paint alpha (0-255) this pattern builds up to.</summary>
        public int MaxAlpha { get; private set; }

        public TallenorMakeupBrushInfo.PatternFillMode InfoFillMode
        {
            get { return (TallenorMakeupBrushInfo.PatternFillMode)(int)Mode; }
        }
    }
}
