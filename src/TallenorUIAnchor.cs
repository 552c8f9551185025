/*
 * A component that stores only an anchor position and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TallenorUIAnchor : MonoBehaviour {

	public UIAnchorPos anchorPos = UIAnchorPos.Middle;

}
