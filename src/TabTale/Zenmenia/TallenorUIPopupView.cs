/*
 * Registering the view grows it into place, and a later disappear request shrinks it and closes
 * its modal view once the shrink finishes.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class TallenorUIPopupView : GameView
	{
		public GameObject uiScaleParent;
		public GameObject grayBgObj;

		public bool handleDisappear = true;
		public bool ignoreTimeScale = true;

		[Inject]
		public  CloseRankAndVideoSignal closeSignal{get;set;}

		#region Public 
		protected override void OnRegister ()
		{
			base.OnRegister ();

			// Without an assigned scale target, the whole view object is animated.
			if(uiScaleParent == null)
			{
				uiScaleParent = this.gameObject;
			}

			AppearSelfView();
		}

		protected override void OnUnRegister()
		{
			Resources.UnloadUnusedAssets();
			base.OnUnRegister();
		}

		public void DisappearPopupView()
		{
			// When handleDisappear is false, calls do nothing.
			if(handleDisappear)
			{
				DisappearSelfView();
			}
		}
		#endregion

		#region Private
		private  void AppearSelfView()
		{
			if(grayBgObj!=null)
			{
				grayBgObj.SetActive(true);
			}
			
			if(uiScaleParent!=null)
			{
				// The 0.3-second tween grows the view from 1% to full size, and easeOutBack
				// overshoots slightly before settling.
				uiScaleParent.transform.localScale=Vector3.one*0.01f;
				LeanTween.scale(uiScaleParent, Vector3.one, 0.3f)
					.setIgnoreTimeScale(ignoreTimeScale)
					.setEase(LeanTweenType.easeOutBack);
			}
		}

		private  void DisappearSelfView()
		{
			if(grayBgObj!=null)
			{
				grayBgObj.SetActive(false);
			}
			
			if(uiScaleParent!=null)
			{
				LeanTween.scale(uiScaleParent, Vector3.zero, 0.3f)
					.setIgnoreTimeScale(ignoreTimeScale)
					.setEase(LeanTweenType.easeInBack)
					.setOnComplete(GetComponent<AppModalView>().Close);

				// This fires right away, before the 0.3-second shrink finishes and Close runs.
				closeSignal.Dispatch();
			}
		}
		#endregion
	}
}
