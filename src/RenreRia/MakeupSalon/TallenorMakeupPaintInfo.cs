/*
 * Tracks painting on one face area. The mask is reduced to alpha bytes, and the area's original
 * pixels are cloned so that changes to the caller's array do not reach them. A paint alpha is kept
 * for each original pixel, together with a count of nonzero alphas that drives IsPainted.
 */
using UnityEngine;

namespace RenreRia.MakeupSalon
{
	public class TallenorMakeupPaintInfo {

		public TallenorMakeupPaintInfo (int pPaintTypeId, Texture2D pPaintMask, Color32[] pPaintOriginPixels) {
			mTypeId = pPaintTypeId;

			if (pPaintMask != null) {
				mMaskWidth = pPaintMask.width;
				mMaskHeight = pPaintMask.height;
				
				Color32[] lPoints = pPaintMask.GetPixels32();
				mMaskPoints = new byte[lPoints.Length];
				for (int i = 0; i < lPoints.Length; ++i) {
					mMaskPoints[i] = lPoints[i].a;
				}
			} else {
				mMaskWidth = 1;
				mMaskHeight = 1;
				mMaskPoints = new byte[] {255};
			}

			// pPaintOriginPixels must not be null. The paint alpha array takes its length from it,
			// not from the mask.
			mOriginPixels = (Color32[])pPaintOriginPixels.Clone();
			mPaintAlphas = new byte[mOriginPixels.Length];
			mPaintPixelCount = 0;
		}

		private int mTypeId;
		public int PaintTypeId {
			get {
				return mTypeId;
			}
		}

		private int mMaskWidth;
		public int PaintMaskWidth {
			get {
				return mMaskWidth;
			}
		}

		private int mMaskHeight;
		public int PaintMaskHeight {
			get {
				return mMaskHeight;
			}
		}

		// User byte array instead of Color32 array, to save final memory space.
		private byte[] mMaskPoints;
		public byte[] PaintMaskPoints {
			get {
				return mMaskPoints;
			}
		}

		private Color32[] mOriginPixels;
		public Color32[] PaintOriginPixels {
			get {
				return mOriginPixels;
			}
		}

		private byte[] mPaintAlphas;

		private int mPaintPixelCount;
		public bool IsPainted {
			get {
				return mPaintPixelCount > 0;
			}
		}

		public int UpdatePaintAlpha (int pIndex, int pDeltaAlpha, int pMaxAlpha = 255) {
			if (pIndex < 0 || pIndex >= mPaintAlphas.Length) {
				return 0;
			}

			byte lOldAlpha = mPaintAlphas[pIndex];
			// For example, alpha 0 plus 40 gives 40 and the painted count rises; 40 minus 60
			// clamps to 0 and the count falls. An out-of-range index returns 0 and changes
			// nothing.
			int lNewAlpha = Mathf.Clamp (lOldAlpha + pDeltaAlpha, 0, pMaxAlpha);// compare to 0 for negative pDeltaAlpha
			mPaintAlphas[pIndex] = (byte)lNewAlpha;

			if (lNewAlpha > lOldAlpha && lOldAlpha == 0) {
				++mPaintPixelCount;
			} else if (lNewAlpha < lOldAlpha && lNewAlpha == 0) {
				--mPaintPixelCount;
			}

			return lNewAlpha;
		}

		/// <summary>
		/// Resets every alpha and the count together, so IsPainted becomes false.
		/// </summary>
		public void CleanPaintAlpha () {
			for (int i = 0; i < mPaintAlphas.Length; ++i) {
				mPaintAlphas[i] = 0;
			}
			mPaintPixelCount = 0;
		}
	}
}
