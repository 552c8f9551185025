/*
 * Removes one entry from the designed dance list when clicked. It plays a click sound, sends its
 * targetIndex with a null value on the list-item signal, then dispatches the check for whether the
 * design is finished. Press and release scale the button to 1.1 and back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using strange.extensions.signal;
using strange.extensions.mediation;
using TabTale;

namespace TabTale.Zenmenia {
	public class DesignDanceListItemRemoveView : GameView , IPointerClickHandler , IPointerDownHandler , IPointerUpHandler {


		//---------------inject
		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		public int targetIndex;
		protected override void OnRegister()
		{
			base.OnRegister ();	
		}

		protected override void OnUnRegister()
		{
			base.OnUnRegister ();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			//dance 音效
			soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);

			// Dispatched before the completion check so the check follows the clearing of the slot
			// at targetIndex.
			gameData.setDanceItemListItemDataSignal.Dispatch (targetIndex , null);

			gameData.checkDesignDanceOverSignal.Dispatch ();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// Uses fixed scales rather than the object's own, so a button scaled differently in
			// the editor returns to 1 on release.
			transform.localScale = Vector3.one * 1.1f;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			transform.localScale = Vector3.one;
		}

	}

}
