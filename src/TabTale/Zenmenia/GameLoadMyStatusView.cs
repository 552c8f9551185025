/*
 * A click target that dispatches GameLoadMyStatusSignal with myStatusType. It starts unclickable
 * on registration and becomes clickable only after CanClickButtonSignal fires. A click also needs
 * GameMainController.isCanDrag to be true, and plays the common click sound.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class GameLoadMyStatusView : GameView, IPointerClickHandler
	{
		private bool canClick;
		public MyStatusType myStatusType;
		[Inject]
		public GameLoadMyStatusSignal loadMyStatusSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		[Inject]
		public CanClickButtonSignal canClickButtonSignal{ get; set; }

		[Inject]
		public GameMainController mainCtrl {get;set;}

		protected override void OnRegister ()
		{
			base.OnRegister ();
			// Reset on every registration, so a re-registered view waits for the signal again.
			canClick = false;
			canClickButtonSignal.AddListener (ForbidTouchSingleCallBack);

		}
		protected override void OnUnRegister ()
		{
			canClickButtonSignal.RemoveListener (ForbidTouchSingleCallBack);
			base.OnUnRegister ();
		}

		public void OnPointerClick (PointerEventData eventData) {
			// Both gates must pass; a blocked click plays no sound.
			if(!canClick ||  !mainCtrl.isCanDrag)
				return;
			soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main);
			loadMyStatusSignal.Dispatch(myStatusType);
		}

		private void ForbidTouchSingleCallBack()
		{
			// Nothing here sets it back to false except a fresh registration.
			canClick = true ;
		}
	}
}
