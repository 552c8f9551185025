/*
 * Drives the phone message button: it shakes and rings the phone while GameData has a pending
 * message, and dispatches GamePhoneMessageSignal when clicked. Each pointer handler does nothing
 * unless touch is allowed, a CanClickButtonSignal has arrived and the main controller allows
 * dragging. Update only works once maxStar exceeds 1 and while the current message is not ShowRank
 * or FirstMainFinish. It counts time while HaveMessageNowSignal last reported false. Every
 * infoTime seconds it queues a daily invitation or a star-enough message if none is pending.
 * ForbidButtonUITouchSignal switches allowTouch by layer mask.
 */
using System.Collections.Generic;

using TabTale.Zenmenia;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.signal.impl;

namespace TabTale
{
	/// <summary>
	/// Responsible for sending the UI signals when the user click the buttons.
	/// </summary>
	public class UIMessageButtonView : GameView, TabTale.Zenmenia.IUIButton, UnityEngine.EventSystems.IPointerClickHandler, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
	{

		[SerializeField]
		private ButtonLayerType _type = ButtonLayerType.None;
		[SerializeField]
		private bool _useAnimation = true;
		[SerializeField]
		private bool _allowTouch = true;
		
		

		
		[Inject]
		public GameUITouchDownAnimationSignal touchDownAnim
		{
			get;set;
		}

		[Inject]
		public GameUITouchUpAnimationSignal touchUpanim
		{
			get;set;
		}

		[Inject]
		public GameData gameData{
			
			get;
			set;
		}


		[Inject]
		public GamePhoneMessageSignal msgSignal{
			get;
			set;
		}

		// 强制禁止UI触碰信号
		[Inject]
		public ForbidButtonUITouchSignal forbidTouchSignal
		{
			get;
			set;
		}
		
		// 设置按钮种类的属性
		public ButtonLayerType type
		{
			get { return _type; } 
			set { _type = value; }
		}
		
		// 动画
		public bool useAnimation
		{
			get { return _useAnimation; } 
			set { _useAnimation = value; }
		}
		
		// 是否能够点击使用
		public bool allowTouch
		{
			get { return _allowTouch; } 
			set { _allowTouch = value; }
		}

		[SerializeField]
		public Transform tipTrans;

		[Inject]
		public GamePluginManager pluginMgr{
			get;
			set;
		}

		[Inject]
		public SoundManager soundMgr{
			get;
			set;
		}


		[Inject]
		public GameRecordStateModel recordStateModel{
			get;
			set;
		}

		[Inject]
		public CanClickButtonSignal canClickButtonSignal{
			get;
			set;
		}

		[Inject]
		public HaveMessageNowSignal haveMessageNowSignal{
			get;
			set;
		}

		[Inject]
		public GameMainController mainCtrl{
			get;
			set;
		}

		/// <summary>
		/// Each listener added here is removed again in OnUnRegister.
		/// </summary>
		protected override void OnRegister ()
		{
			base.OnRegister ();

			forbidTouchSignal.AddListener (ForbidTouchSingleCallBack);
			canClickButtonSignal.AddListener (CanClickOrNot);
			haveMessageNowSignal.AddListener (IsHaveMessage);
		}

		protected override void OnUnRegister ()
		{
			forbidTouchSignal.RemoveListener (ForbidTouchSingleCallBack);
			canClickButtonSignal.RemoveListener (CanClickOrNot);
			haveMessageNowSignal.RemoveListener (IsHaveMessage);
			
			base.OnUnRegister ();
		}

		// Processing the button's touch
		public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (!allowTouch || !canClick || !mainCtrl.isCanDrag ) 
			{
				return;
			}

			// Clicking does nothing until maxStar exceeds 1, the same threshold that gates the
			// ringing in Update.
			if(recordStateModel.maxStar > 1)
			{
				msgSignal.Dispatch();
			}
		}
		
		public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (!allowTouch || !canClick || !mainCtrl.isCanDrag ) 
			{
				return;
			}
			
			if (useAnimation) 
			{
			    touchUpanim.Dispatch(transform);
			}
		}
		
		public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (!allowTouch || !canClick || !mainCtrl.isCanDrag ) 
			{
				return;
			}
			
			if (useAnimation) 
			{
			    touchDownAnim.Dispatch(transform);
			}
		}

		[Inject] 
		public InventoryStateModel inventoryStateModel{
			get;
			set;
		}
		private float infoTime = 30;


		private bool canClick = false;

		private float updateTime;

		private bool haveMessage = false;
		
		//==================================================

		protected override	void Start ()
		{
			base.Start ();
			if (tipTrans != null)
				tipTrans.gameObject.SetActive (false);


			// The unlock state and the phone's original sprite are read once here; PlayAnim puts
			// mOriginSprite back when the ringing stops.
			pId = gameData.GetProductBundleIdentifier(GameProductId.UltimateDance);
			mIsUnlocked = inventoryStateModel.HasItem(pId);
			mOriginSprite = phoneTrans.GetComponent<Image>().sprite;
		}


		public PhoneSenderSpriteMap[] SenderSprite;

		public Transform phoneTrans;

		private string pId;

		public bool canUpdateMsg = false;

		void Update () {

			if (recordStateModel.maxStar > 1 && gameData.curMsg != PhoneMsgType.ShowRank 
			   && gameData.curMsg != PhoneMsgType.FirstMainFinish)
			{
				// A pending message only starts ringing after canClick is set, but clearing the
				// message stops the ringing regardless.
				if(gameData.hasMsg)
				{
					if(canClick)
					{
						if(tipTrans != null)
							tipTrans.gameObject.SetActive(true);
						PlayAnim(true);
					}
				}
				else
				{
					if(tipTrans != null)
						tipTrans.gameObject.SetActive(false);
					PlayAnim(false);
				}

				// The timer only advances while no message is signalled and clicking is enabled;
				// with infoTime 30, the else branch runs after about 30 seconds of such frames and
				// then resets the timer to 0.
				if(updateTime < infoTime)
				{
					if(!haveMessage && canClick)
					{
						updateTime += Time.deltaTime;
					}
				}
				else
				{
					// If a message is already pending, the timer just resets without replacing
					// curMsg. StarEnough replaces the daily invitation while the item for pId is
					// not owned and currentStar has reached maxStar.
					if(!gameData.hasMsg)
					{
						gameData.curMsg = PhoneMsgType.DailyInviation;
						
						// if no phone message, just still push star enough;
						if(!mIsUnlocked && recordStateModel.currentStar >= recordStateModel.maxStar)
						{
							gameData.curMsg = PhoneMsgType.StarEnough; 
						}
					}
					updateTime = 0;
				}
				
			}

			// A signalled message holds the timer at zero on every frame, even outside the gated
			// block above.
			if(haveMessage)
				updateTime = 0;
		}

		
		/// <summary>
		/// Records whether the shake tween is running, so PlayAnim only starts or stops it when the
		/// state changes, even though Update calls it every frame.
		/// </summary>
		private bool _AnimStatus;

		private void PlayAnim(bool pStatus)
		{
			if (pStatus)
			{
				if(!_AnimStatus)
				{
					LeanTween.rotateZ(phoneTrans.gameObject, 5f, 1f).setFrom(-5f).setLoopPingPong().setEase(LeanTweenType.easeOutElastic);
					_AnimStatus = true;

					pluginMgr.LogEvent("Phone_Ring","Phone_Ring","Phone_Ring");
					soundMgr.PlaySound(new List<string>(){"1.20"}, SoundLayer.Main, false);

					if(tipTrans != null)
						tipTrans.gameObject.SetActive(true);
					
					// Swaps in the sprite whose name matches the sender of the current message; if
					// none matches, the phone keeps its current sprite.
					foreach (var item in SenderSprite) {
						if(item.name == gameData.GetCurSender(gameData.curMsg))
						{
							phoneTrans.GetComponent<Image>().sprite = item.sprite;
							break;
						}
					}
				}
			}
			else
			{
				if(_AnimStatus)
				{
					// Cancels the looping shake, then eases the rotation back to 0 over 0.1
					// seconds.
					LeanTween.cancel(phoneTrans.gameObject);
					LeanTween.rotateZ(phoneTrans.gameObject,0f,0.1f);
					_AnimStatus = false;
					
					if(tipTrans != null)
						tipTrans.gameObject.SetActive(false);
					
					phoneTrans.GetComponent<Image>().sprite = mOriginSprite;
				}
			}
		}

		private void ForbidTouchSingleCallBack(ButtonLayerType pLayer)
		{
			if(pLayer == ButtonLayerType.None)
			{
				allowTouch = true;
				return;
			}
			// The button is blocked when all of its type's bits are contained in the given mask:
			// with flags A and B, a mask of A|B blocks a type A button but not a type C one. Only
			// a None layer sets allowTouch back to true.
			if((pLayer | type) == pLayer)
			{
				allowTouch = false;
			}
		}
		
		private bool mIsUnlocked;

		private Sprite mOriginSprite;
		private void CanClickOrNot()
		{
			// canClick only ever becomes true; until the first CanClickButtonSignal, the button
			// ignores touches and the message timer does not run.
			canClick = true;
		}


		private void IsHaveMessage(bool isMessage)
		{
			haveMessage = isMessage;
		}
	}

	public class HaveMessageNowSignal : Signal<bool>
	{
	}
}
