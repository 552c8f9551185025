/*
 * Turns a brush for makeup painting into raw data: the mask texture becomes one alpha byte per
 * pixel, the pattern becomes a Color32 array, and size and point spacing are derived from them.
 * The constructor must set BrushMask before BrushSize, because the default size reads the mask
 * width.
 */
using UnityEngine;

namespace RenreRia.MakeupSalon
{
	public class TallenorMakeupBrushInfo {

		public enum PatternFillMode {
			Area, // paint type of area
			Point // paint type of point
		}

		public TallenorMakeupBrushInfo (Texture2D pBrushMask, Texture2D pBrushPattern, PatternFillMode pBrushPatternFillMode = PatternFillMode.Area) {
			BrushMask = pBrushMask;
			BrushPattern = pBrushPattern;
			BrushPatternFillMode = pBrushPatternFillMode;

			// Integer halving that rounds up: a 33-pixel-wide mask gives 17, and a null mask
			// (width 1) gives 1.
			BrushSize = (BrushMaskWidth + 1) / 2;
			BrushColor = Color.gray;
		}

		private float mSize;
		public float BrushSize {
			get {
				return mSize;
			}
			set {
				mSize = value;
				if (mSize < 1) {
					mSize = 1;
				}
				// Spacing is one eighth of the size above 8 and 1 otherwise; a size of 17 gives
				// 2.125. Sizes below 1 are first raised to 1.
				mMaxSpacing = mSize > 8 ? mSize / 8 : 1;
			}
		}

		private float mMaxSpacing;
		public float BrushMaxPointSpacing {
			get {
				return mMaxSpacing;
			}
		}



		private Color32 mColor;
		public Color32 BrushColor {
			get {
				return mColor;
			}
			set {
				mColor = value;
			}
		}



		private int mMaskWidth;

		private int mMaskHeight;

		private byte[] mMaskPoints;

		public Texture2D BrushMask {
			set {
				// Only the alpha channel is kept, in GetPixels32 order. A null mask becomes a
				// single fully opaque point.
				if (value != null) {
					mMaskWidth = value.width;
					mMaskHeight = value.height;

					Color32[] lPoints = value.GetPixels32();
					mMaskPoints = new byte[lPoints.Length];
					for (int i = 0; i < lPoints.Length; ++i) {
						mMaskPoints[i] = lPoints[i].a;
					}
				} else {
					mMaskWidth = 1;
					mMaskHeight = 1;
					mMaskPoints = new byte[] {255};
				}
			}
		}

		public int BrushMaskWidth {
			get {
				return mMaskWidth;
			}
		}

		public int BrushMaskHeight {
			get {
				return mMaskHeight;
			}
		}

		public byte[] MaskPoints {
			get {
				return mMaskPoints;
			}
		}



		private int mPatternWidth;

		private int mPatternHeight;

		private Color32[] mPatternPixels;

		public Texture2D BrushPattern {
			set {
				if (value != null) {
					mPatternPixels = value.GetPixels32();
					mPatternWidth = value.width;
					mPatternHeight = value.height;
				} else {
					// A null pattern becomes one opaque white pixel, so pattern reads always find
					// data.
					mPatternPixels = new Color32[] {new Color32(255, 255, 255, 255)};
					mPatternWidth = 1;
					mPatternHeight = 1;
				}
			}
		}

		public int BrushPatternWidth {
			get {
				return mPatternWidth;
			}
		}

		public int BrushPatternHeight {
			get {
				return mPatternHeight;
			}
		}

		public Color32[] BrushPatternPixels {
			get {
				return mPatternPixels;
			}
		}

		public PatternFillMode BrushPatternFillMode {
			get;
			set;
		}
	}
}
