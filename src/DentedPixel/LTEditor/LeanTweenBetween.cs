/*
 * Declares LeanTweenBetween, which tells whether a tween runs FromTo or only To.
 */
using UnityEngine;

namespace DentedPixel.LTEditor {
	public enum LeanTweenBetween{FromTo, To};
}
