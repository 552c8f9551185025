/*
 * Acts as one of a group of category buttons for a dance step. Clicking plays a sound and, unless
 * this button is already selected, broadcasts its step and name on the shared category signal.
 * Every category of that step then shows the select sprite if the name is its own, or its original
 * sprite otherwise. Pressing down broadcasts its name on a separate press signal. The original
 * sprite is captured in OnRegister, so the Image must hold the unselected sprite at that point.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using strange.extensions.signal;
using strange.extensions.mediation;
using TabTale;

namespace TabTale.Zenmenia {
	public class DanceUICategoryView : GameView , IPointerClickHandler , IPointerDownHandler , IPointerUpHandler {

	//-------------- inject
		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

	//-------------- private
		[SerializeField]
		private DanceStep targetDanceStep;

		[SerializeField]
		private string selfName = string.Empty;

		private Sprite recordSprite;

		public Sprite selectSprite;
		private Image targetImage;

		private bool isSelect = false;
		public bool enableClick = true;


		protected override void OnRegister()
		{
			base.OnRegister ();

			gameData.curDanceCategorySelectSignal.AddListener (OnButtonSelectedEvent);

			targetImage = GetComponent<Image> ();
			recordSprite = targetImage.sprite;
		}

		protected override void OnUnRegister()
		{
			gameData.curDanceCategorySelectSignal.RemoveListener (OnButtonSelectedEvent);
			base.OnUnRegister ();
		}


		public void OnPointerDown(PointerEventData eventData)
		{
			gameData.curDanceButtonUIPressSignal.Dispatch (selfName);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// When disabled, a click plays no sound and dispatches nothing.
			if(!enableClick)
				return;
			
			///dance音效

			soundManager.PlaySound (CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main, false);

			// A repeated click on the selected category still plays the sound but is not
			// re-dispatched.
			if(isSelect)
				return;
			
			gameData.curDanceCategorySelectSignal.Dispatch (targetDanceStep , selfName);
		}




		private void OnButtonSelectedEvent(DanceStep pStep , string pTargetName)
		{
			// Null or empty names change nothing, while any other name that is not selfName
			// deselects this button.
			if(pStep != targetDanceStep || string.IsNullOrEmpty(pTargetName))
				return;
			
			isSelect = pTargetName == selfName;

			targetImage.sprite = isSelect ? selectSprite : recordSprite;

			// Selecting a PlayDance category ends the teaching step.
			if(isSelect && targetDanceStep == DanceStep.PlayDance)
			{
				gameData.IsTeachStep = false;
			}
		}


	}

}
