/*
 * The ads banner popup's close button: tells the dress-up scene that the popup is gone, so that it takes its mask
 * down, and closes the popup.
 */
using UnityEngine;
using TabTale;

public class AdsBannerPopupView : GameView {

	[Inject]
	public AdsBannerPopupCloseSigin adPopupClose { get; set; }

	public void AdsBannerClose ()
	{
		adPopupClose.Dispatch ();
		GetComponent<AppModalView> ().Close ();
	}
}
