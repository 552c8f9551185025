/*
 * Paints makeup on a face texture in layers. The kit copies the texture named by a material
 * property (or the main texture) of the target's renderer into its own canvas and puts the canvas
 * on the material. Each canvas layer is a TallenorMakeupPaintInfo whose origin pixels hold the
 * layer's colours and whose paint alphas hold how much of it shows; the canvas shows the original
 * pixels with the layers over them, lowest id first. Paint stamps the current brush at a UV
 * position (0..1), joining the stamps of one stroke at the brush's point spacing until PaintEnd;
 * in erase mode the stamps take paint away instead.
 */
using System.Collections.Generic;
using RenreRia.MakeupSalon;
using UnityEngine;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Painting goes SetCurrentCanvasLayer (id 0 if never called), then Paint for each point of a
    /// stroke, then PaintEnd to close the stroke.
    /// </summary>
    public class TallenorMakeupPaintKit
    {
        /// <summary>
        /// Stays null when the target has no renderer or the parameterless constructor is used, and
        /// painting and resetting then leave every pixel untouched.
        /// </summary>
        private Texture2D mCanvas;
        /// <summary>
        /// Never written after construction; Compose starts every pixel from these, which is how
        /// erased or reset paint gives back the original texture.
        /// </summary>
        private Color32[] mOriginPixels;
        private Color32[] mPixels;
        private int mWidth;
        private int mHeight;

        /// <summary>
        /// Sorted by id, so Compose blends lower ids first and a higher id ends up on top; layer
        /// 2's paint covers layer 1's.
        /// </summary>
        private SortedDictionary<int, TallenorMakeupPaintInfo> mLayers = new SortedDictionary<int, TallenorMakeupPaintInfo>();
        private TallenorMakeupPaintInfo mCurrentLayer;
        private int mCurrentLayerId;

        /// <summary>
        /// Built from one brush and pattern pair and rebuilt in Paint only when either object is
        /// swapped; the brush's Size is copied in separately on every call.
        /// </summary>
        private TallenorMakeupBrushInfo mBrushInfo;
        private TallenorMakeupBrush mInfoBrush;
        private TallenorMakeupPattern mInfoPattern;

        private bool mInStroke;
        private Vector2 mLastPoint;
        /// <summary>
        /// The box of pixels one Paint call touched; it starts inverted (min at the canvas size,
        /// max at -1), so the first Stamp sets it.
        /// </summary>
        private int mDirtyMinX, mDirtyMinY, mDirtyMaxX, mDirtyMaxY;

        public TallenorMakeupPaintKit()
        {
        }

        public TallenorMakeupPaintKit(GameObject pTarget, string pMaterialProperty)
        {
            Renderer renderer = pTarget != null ? pTarget.GetComponent<Renderer>() : null;
            if (renderer == null)
                return;
            // Renderer.material returns the renderer's own material instance, so putting the
            // canvas on it affects only this renderer.
            Material material = renderer.material;
            // A texture that is not a Texture2D casts to null and gets the blank canvas;
            // GetPixels32 needs a CPU-readable source.
            Texture2D source = (pMaterialProperty == null ? material.mainTexture : material.GetTexture(pMaterialProperty)) as Texture2D;

            if (source != null)
            {
                mWidth = source.width;
                mHeight = source.height;
                mOriginPixels = source.GetPixels32();
            }
            else
            {
                // No texture yet: an overlay canvas that starts clear.
                mWidth = 256;
                mHeight = 256;
                mOriginPixels = new Color32[mWidth * mHeight];
            }
            mPixels = (Color32[])mOriginPixels.Clone();
            mCanvas = new Texture2D(mWidth, mHeight);
            mCanvas.SetPixels32(mPixels);
            mCanvas.Apply();
            // Writes the canvas back to the slot it was read from; a null property means the main
            // texture.
            if (pMaterialProperty == null)
                material.mainTexture = mCanvas;
            else
                material.SetTexture(pMaterialProperty, mCanvas);
        }

        public TallenorMakeupBrush CurrentBrush { get; set; }

        public TallenorMakeupMask CurrentPaintMask { get; set; }

        public TallenorMakeupPattern CurrentPattern { get; set; }

        public MakeupStepType CurrentStepType { get; set; }

        public bool IsEraseMode { get; set; }

        /// <summary>
        /// Ends any stroke first, so the next Paint does not join a line across layers. An id seen
        /// before keeps its paint; a new id gets blank colours and a null mask texture.
        /// </summary>
        public void SetCurrentCanvasLayer(int pLayerId)
        {
            PaintEnd();
            mCurrentLayerId = pLayerId;
            mCurrentLayer = null;
            if (mCanvas == null)
                return;
            if (!mLayers.TryGetValue(pLayerId, out mCurrentLayer))
            {
                mCurrentLayer = new TallenorMakeupPaintInfo(pLayerId, null, new Color32[mWidth * mHeight]);
                mLayers.Add(pLayerId, mCurrentLayer);
            }
        }

        public void Paint(Vector2 pUV)
        {
            if (mCanvas == null || CurrentBrush == null || CurrentPattern == null)
                return;
            if (mCurrentLayer == null)
                SetCurrentCanvasLayer(mCurrentLayerId);
            if (mBrushInfo == null || mInfoBrush != CurrentBrush || mInfoPattern != CurrentPattern)
            {
                mBrushInfo = new TallenorMakeupBrushInfo(CurrentBrush.Mask, CurrentPattern.Pattern, CurrentPattern.InfoFillMode);
                mInfoBrush = CurrentBrush;
                mInfoPattern = CurrentPattern;
            }
            mBrushInfo.BrushSize = CurrentBrush.Size;

            mDirtyMinX = mWidth; mDirtyMinY = mHeight; mDirtyMaxX = -1; mDirtyMaxY = -1;
            // Converts UV to canvas pixels: (0.5, 0.25) on a 256×256 canvas is (128, 64).
            Vector2 point = new Vector2(pUV.x * mWidth, pUV.y * mHeight);
            // Within a stroke, stamps fill the gap from the last point every spacing pixels: last
            // (0,0), now (10,0) and spacing 4 give stamps at 4 and 8, then the end point at 10.
            if (mInStroke)
            {
                float distance = Vector2.Distance(mLastPoint, point);
                float spacing = mBrushInfo.BrushMaxPointSpacing;
                for (float d = spacing; d < distance; d += spacing)
                    Stamp(Vector2.Lerp(mLastPoint, point, d / distance));
            }
            Stamp(point);
            mInStroke = true;
            mLastPoint = point;
            // Only the touched box is recomposed. If every stamp was clipped away, the box stays
            // inverted and no pixel is recomposed.
            Compose(mDirtyMinX, mDirtyMinY, mDirtyMaxX, mDirtyMaxY);
        }

        public void PaintEnd()
        {
            mInStroke = false;
        }

        /// <summary>
        /// Clears only the current layer's alphas. Its colours stay but are hidden, since Compose
        /// skips alpha 0 and the next paint there overwrites the colour.
        /// </summary>
        public void ResetCurrentLayer()
        {
            PaintEnd();
            if (mCurrentLayer == null)
                return;
            mCurrentLayer.CleanPaintAlpha();
            Compose(0, 0, mWidth - 1, mHeight - 1);
        }

        /// <summary>
        /// Clears every layer's alphas but keeps the layers and their ids.
        /// </summary>
        public void Reset()
        {
            PaintEnd();
            foreach (TallenorMakeupPaintInfo layer in mLayers.Values)
                layer.CleanPaintAlpha();
            if (mCanvas != null)
                Compose(0, 0, mWidth - 1, mHeight - 1);
        }

        /// <summary>
        /// Covers a square of side twice the brush size, centred on the point and clipped to the
        /// canvas: centre (5, 5) with size 8 gives x and y from 0 to 13.
        /// </summary>
        private void Stamp(Vector2 pCenter)
        {
            float size = mBrushInfo.BrushSize;
            int minX = Mathf.Max(0, (int)(pCenter.x - size));
            int maxX = Mathf.Min(mWidth - 1, (int)(pCenter.x + size));
            int minY = Mathf.Max(0, (int)(pCenter.y - size));
            int maxY = Mathf.Min(mHeight - 1, (int)(pCenter.y + size));
            if (minX > maxX || minY > maxY)
                return;

            byte[] brushPoints = mBrushInfo.MaskPoints;
            int brushW = mBrushInfo.BrushMaskWidth, brushH = mBrushInfo.BrushMaskHeight;
            Color32[] pattern = mBrushInfo.BrushPatternPixels;
            int patternW = mBrushInfo.BrushPatternWidth, patternH = mBrushInfo.BrushPatternHeight;
            bool canvasFill = mBrushInfo.BrushPatternFillMode == TallenorMakeupBrushInfo.PatternFillMode.Area;
            Color32[] layerColors = mCurrentLayer.PaintOriginPixels;

            for (int y = minY; y <= maxY; y++)
            {
                // Gives the position inside the stamp square as 0..1: with size 8 at y 100 the
                // square spans 92..108, so y 100 reads the brush's middle row.
                float v = (y - (pCenter.y - size)) / (2 * size);
                int by = Mathf.Clamp((int)(v * brushH), 0, brushH - 1);
                for (int x = minX; x <= maxX; x++)
                {
                    float u = (x - (pCenter.x - size)) / (2 * size);
                    int bx = Mathf.Clamp((int)(u * brushW), 0, brushW - 1);
                    float cu = (x + 0.5f) / mWidth, cv = (y + 0.5f) / mHeight;
                    int maskAlpha = CurrentPaintMask != null ? CurrentPaintMask.AlphaAt(cu, cv) : 255;
                    // Scales brush alpha by the canvas mask in integer math: brush 200 under mask
                    // 128 gives 200*128/255 = 100.
                    int strength = brushPoints[by * brushW + bx] * maskAlpha / 255;
                    if (strength == 0)
                        continue;

                    int index = y * mWidth + x;
                    if (IsEraseMode)
                    {
                        mCurrentLayer.UpdatePaintAlpha(index, -strength);
                    }
                    else
                    {
                        // Area fill samples the pattern across the whole canvas; otherwise the
                        // pattern is stretched over each stamp square.
                        float pu = canvasFill ? cu : u, pv = canvasFill ? cv : v;
                        int px = Mathf.Clamp((int)(pu * patternW), 0, patternW - 1);
                        int py = Mathf.Clamp((int)(pv * patternH), 0, patternH - 1);
                        Color32 color = pattern[py * patternW + px];
                        int delta = strength * color.a / 255;
                        if (delta == 0)
                            continue;
                        int oldAlpha = mCurrentLayer.UpdatePaintAlpha(index, 0);
                        // A pixel with no paint takes the pattern colour outright; otherwise its
                        // colour moves toward it by delta/255, so delta 100 moves it about 39%.
                        layerColors[index] = oldAlpha == 0 ? color : Color32.Lerp(layerColors[index], color, delta / 255f);
                        mCurrentLayer.UpdatePaintAlpha(index, delta, Mathf.Min(CurrentPattern.MaxAlpha, maskAlpha));
                    }
                }
            }
            mDirtyMinX = Mathf.Min(mDirtyMinX, minX); mDirtyMaxX = Mathf.Max(mDirtyMaxX, maxX);
            mDirtyMinY = Mathf.Min(mDirtyMinY, minY); mDirtyMaxY = Mathf.Max(mDirtyMaxY, maxY);
        }

        /// <summary>
        /// Rebuilds each pixel in the box from the original and the layers, keeping the highest
        /// alpha seen: origin alpha 0 under layer alpha 200 gives 200, so paint shows on a clear
        /// overlay canvas.
        /// </summary>
        private void Compose(int pMinX, int pMinY, int pMaxX, int pMaxY)
        {
            for (int y = pMinY; y <= pMaxY; y++)
            {
                for (int x = pMinX; x <= pMaxX; x++)
                {
                    int index = y * mWidth + x;
                    Color32 color = mOriginPixels[index];
                    foreach (TallenorMakeupPaintInfo layer in mLayers.Values)
                    {
                        // A zero change reads the layer's alpha without touching it.
                        int alpha = layer.UpdatePaintAlpha(index, 0);
                        if (alpha > 0)
                        {
                            Color32 layerColor = layer.PaintOriginPixels[index];
                            byte outAlpha = (byte)Mathf.Max(color.a, alpha);
                            color = Color32.Lerp(color, layerColor, alpha / 255f);
                            color.a = outAlpha;
                        }
                    }
                    mPixels[index] = color;
                }
            }
            mCanvas.SetPixels32(mPixels);
            mCanvas.Apply();
        }
    }
}
