/*
 * Category tab button for the spa screen. A click dispatches buttonSelectSignal with this tab's
 * category data. Every listening tab compares that name with its own and swaps between
 * selectSprite and the sprite it had at register time. The newly selected tab plays a click sound,
 * turns the character toward the camera and shows the plate for its category. Selection can also
 * arrive by name through buttonSelectByNameSignal.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace TabTale.Zenmenia
{
	public class GameSpaCategoryView : GameView,IPointerClickHandler {
		/// <summary>
		/// Sprite the image had at register time; it is restored when the tab is deselected.
		/// </summary>
		private Sprite recordSprite;
		public Sprite selectSprite;
		private Image targetImage;
		private bool isSelect;

		[Inject]
		public InitUICategoryButtonSignal initUICategoryButtonSignal{ get; set; }
		[Inject]
		public TallenorUICategoryData selfCategoryData{ get; set; }
		[Inject]
		public UICategoryButtonSelectSignal buttonSelectSignal{ get; set; }
		[Inject]
		public UICategoryButtonSelectByNameSignal buttonSelectByNameSignal{ get; set; }
		[Inject]
		public ShowOrHideSpaPlateSignal showOrHidePlateSignal{ get; set; }
		[Inject]
		public GamePlayerDressController dressController{ get; set; }
		[Inject]
		public SoundManager soundManager{ get; set; }

		protected override void OnRegister ()
		{
			base.OnRegister ();
			targetImage = GetComponent<Image>();
			recordSprite = targetImage.sprite;
			initUICategoryButtonSignal.AddListener (InitCategoryButton);
			buttonSelectSignal.AddListener (CategoryButtonSelectEvent);
			buttonSelectByNameSignal.AddListener (CategoryButtonSelectByNameEvent);
		}

		#region implemented abstract members of GameView

		protected override void OnUnRegister ()
		{
			initUICategoryButtonSignal.RemoveListener (InitCategoryButton);
			buttonSelectSignal.RemoveListener (CategoryButtonSelectEvent);
			buttonSelectByNameSignal.RemoveListener (CategoryButtonSelectByNameEvent);
			base.OnUnRegister ();
		}

		#endregion

		/// <summary>
		/// Takes the data from the first init dispatch, then stops listening, so later dispatches
		/// do not overwrite it.
		/// </summary>
		private void InitCategoryButton(TallenorUICategoryData pTargetData)
		{
			selfCategoryData = pTargetData;
			initUICategoryButtonSignal.RemoveListener (InitCategoryButton);
		}

		#region IPointerClickHandler implementation

		public void OnPointerClick (PointerEventData eventData)
		{
			buttonSelectSignal.Dispatch (selfCategoryData);
		}

		#endregion

		private void CategoryButtonSelectEvent(TallenorUICategoryData pTargetData)
		{
			CategoryButtonSelectByNameEvent (pTargetData.categoryName);
		}

		private void CategoryButtonSelectByNameEvent(string pTargetCategoryName)
		{
			bool isSelectThis = pTargetCategoryName == selfCategoryData.categoryName;
			// Only a change of state does anything, so clicking the current tab again plays no
			// sound and sends no plate signal.
			if (isSelectThis == isSelect) {
				return;
			}
			isSelect = isSelectThis;
			targetImage.sprite = isSelectThis ? selectSprite : recordSprite;
			if (isSelectThis) {
                soundManager.PlaySound(CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main, false);
                if (dressController.mCurCharacterController != null)
                {
                    dressController.mCurCharacterController.MakeCharacterFaceToCamera();
                }
                    // Uses the first entry of assetCategoryTypes, so that list must not be empty.
                    showOrHidePlateSignal.Dispatch(true, selfCategoryData.assetCategoryTypes[0]);
            }
        }
    }
}
