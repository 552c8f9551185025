/*
 * Runs the world-map screen: it pans the map in from the left, shows the star progress bar, the
 * fan count and the rank, and drives the phone popups and the scene buttons. Injected signals are
 * wired in OnRegister and unwired in OnUnRegister. Start sets up the view and starts the
 * MapEnterMove coroutine, which waits for the scene transition, plays the entry sequence and only
 * then turns on buttons and dragging. Dragging, button taps and popup closes come back through the
 * signal handlers. The shared mainCtrl.isCanDrag flag acts as the input gate for most of them, and
 * gameData.curMsg decides which phone message shows next.
 */
using UnityEngine;
namespace TabTale.Zenmenia {
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System;
using UnityEngine.EventSystems;
using strange.extensions.signal.impl;
using System.Collections;
using System.Collections.Generic;

	public class GameImageMapSceneManager : GameView {

		public Transform mFingerGestureTrans;
		public Camera uiCamera;
		public GameObject phone;
		public Transform UIMapMiddleTrans;
		public Transform archor;
		public GameObject videoImage;
		public Transform buttonParent;
		/// <summary>
		/// Written nowhere in this class; the drag gate actually read is mainCtrl.isCanDrag.
		/// </summary>
		private bool isCanDrag = false;
		private int maxWidth;
		private float StartX;
		/// <summary>
		/// Mirrors the last value passed to SetButtonState, so a drag only pays for the button walk
		/// once, on its first Updated phase.
		/// </summary>
		private bool buttonState=false;
		/// <summary>
		/// The most recent phone popup, created by CreatePhoneMessage or CreateSecondMsg;
		/// OnUnRegister destroys it if it still exists.
		/// </summary>
		private GameObject pObj;
		public Image starProcessImage;
		public Text starText;
		public GameObject[] mapStar;
		public Transform createPos;
		public Transform videoPos;
		public Transform targetPos;
		public Transform videoTarget;
		private GameObject star;
		private GameObject video;
		/// <summary>
		/// Star progress label in the form "current / max", rebuilt by SetMaxStar and AddStarCount.
		/// </summary>
		private string starStr;
		public Image playerIcon;
		public Text fansText;
		public Text rankText;
		public Sprite phoneHead;
		/// <summary>
		/// Holds the phone's sprite as Start finds it, so the flashes in MapEnterMove can swap in
		/// phoneHead and then put this one back.
		/// </summary>
		private Sprite oriPhoneHead;

		// globals
		private Vector3 recordPos = Vector3.zero;
		private Vector3 startPos = Vector3.zero;
		/// <summary>
		/// Horizontal gap between imageTopLeft and topLeft at Start, used as the half-range of the
		/// map's horizontal travel.
		/// </summary>
		private float dis;
		public GameObject topLeft;
		public GameObject imageTopLeft;
		public GameObject moveParent;
		public GameObject starEnoughPar;
		/// <summary>
		/// Drag scale: the finger's per-frame delta is multiplied by Time.deltaTime and by this
		/// value before it moves the map.
		/// </summary>
		private float Speed = 0.6f;
		private string pId;
		private bool mIsUnlocked;
		public Animation starAnima;
		/// <summary>
		/// Set only to true, by CreatePhoneMessage; after the first popup, Update stops checking
		/// for the rate-us prompt while this view exists.
		/// </summary>
		private bool HasMsg=false;
		public GameObject mHomeBtnMaskObj;
		/// <summary>
		/// The map's own scene id, reported to the plugin manager's analytics calls for entry,
		/// duration and app close.
		/// </summary>
		private GameSceneId mCurSceneId = GameSceneId.Map;
		/// <summary>
		/// Latest name reported by characterNameChangeSingal; it is committed only when
		/// "HomeEditNameOk" arrives.
		/// </summary>
		private string curCharacterNameString = string.Empty;
		/// <summary>
		/// Subscribes every handler this view needs; each one is removed again in OnUnRegister so
		/// the signals don't call into a destroyed view.
		/// </summary>
		protected override void OnRegister () {
			base.OnRegister();

			this.setButtonStateSignal.AddListener(this.SetButtonState);
			this.dragGestureSignal.AddListener(this.ProcessDragGesture);
			this.destorySignal.AddListener(this.PhoneControl);
			this.phoneMessageSignal.AddListener(this.CreatePhoneMessage);
			this.sendIdSignal.AddListener(this.GetSceneId);
			this.starFinish.AddListener(this.AddStarCount);
			this.closeRankAndVideoSignal.AddListener(this.CloseRankAndVideo);
			this.nameButtonSignal.AddListener(ProcessBackButtonEvent);
			gameData.characterNameChangeSingal.AddListener(ProcessCharacterNameChangeEvent);

			requestUpdatePriceSignal.AddListener (updatePriced);
            rankAttenuationSignal.AddListener(rankAttenuation);
		}

		[Inject] public DragGestureSignal dragGestureSignal { get; set;}
		[Inject] public GameMainController mainCtrl {get; set;}
		[Inject] public SoundManager soundManager{get; set;}
		[Inject] public CanClickButtonSignal canClickButtonSignal{get; set;}
		[Inject] public GameRecordStateModel recordStateModel{get; set;}
		[Inject] public GameData gameData{get; set;}
		[Inject] public IModalityManager modalityManager {get; set;}
		[Inject] public GamePhoneMessageDestorySignal destorySignal{get; set;}
		[Inject] public GameLoadLevelSignal loadlevelSignal{get; set;}
		[Inject] public GamePhoneMessageSignal phoneMessageSignal{get; set;}
		[Inject] public GamePluginManager pluginManager{ get; set;}
		[Inject] public GameMainController gameMainController { get; set;}
		[Inject] public GameLoadMyStatusSignal loadMyStatusSignal { get; set;}
		[Inject] public SendGameSceneIdSignal sendIdSignal { get; set;}
		[Inject] public MapStarFlyFinishSignal starFinish{get; set;}
		[Inject] public InventoryStateModel inventoryStateModel{get; set;}
		[Inject] public GameShowRateUsSignal gameShowRateUsSignal{get; set;}

		[Inject] public CloseRankAndVideoSignal closeRankAndVideoSignal {get; set;}
		[Inject] public GameCommonNameButtonSignal nameButtonSignal { get; set;}
		[Inject] public SetButtonStateSignal setButtonStateSignal {get; set;}
		[Inject] public RequestUpdatePriceSignal requestUpdatePriceSignal{get; set;}

		[Inject] public RankAttenuationSignal rankAttenuationSignal {get; set;}


		/// <summary>
		/// Losing focus (app sent to background) reports an app-close analytics event with whether
		/// the map scene is locked.
		/// </summary>
		private void OnApplicationFocus(bool focus){
			if(!focus)
			{
			    pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
			}
		}

		private void OnApplicationQuit()
		{
			pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
		}

		/// <summary>
		/// Polls once per frame until the map scene becomes unlocked and then switches the duration
		/// tracking over. It is started by name in MapEnterMove, so OnUnRegister can stop it by the
		/// same name.
		/// </summary>
		private IEnumerator waitSceneUnlock()
		{

			while (gameMainController.GetSceneIsLocked(mCurSceneId))
			{
				yield return new WaitForEndOfFrame();
			}

			pluginManager.ChangeCurSceneDurationFlurry ();
		}

		/// <summary>
		/// Ends the scene-duration tracking with the current locked state. When still locked, the
		/// polling coroutine is stopped first so it can't report after the view goes away.
		/// </summary>
		protected override void OnUnRegister ()
		{
			if (gameMainController.GetSceneIsLocked (mCurSceneId))
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, true);
            }
            else
            {
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
            }

            setButtonStateSignal.RemoveListener (this.SetButtonState);
			closeRankAndVideoSignal.RemoveListener (this.CloseRankAndVideo);
			sendIdSignal.RemoveListener (this.GetSceneId);
			dragGestureSignal.RemoveListener(this.ProcessDragGesture);
			destorySignal.RemoveListener(this.PhoneControl);
			this.phoneMessageSignal.RemoveListener(this.CreatePhoneMessage);
			starFinish.RemoveListener (this.AddStarCount);
			nameButtonSignal.RemoveListener (ProcessBackButtonEvent);
			gameData.characterNameChangeSingal.RemoveListener(ProcessCharacterNameChangeEvent);

			requestUpdatePriceSignal.RemoveListener (updatePriced);
            rankAttenuationSignal.RemoveListener(rankAttenuation);

			// The popup is parented under archor but is destroyed here so it doesn't outlive the
			// map view.
			if (pObj!=null)
			{
				Destroy (pObj);
			}

			base.OnUnRegister ();
		}

		/// <summary>
		/// Re-reads ownership of the UltimateDance product after a price/inventory update and
		/// recomputes the star cap, since owning it lifts maxStar to 3.
		/// </summary>
		private void updatePriced()
		{
			pId = gameData.GetProductBundleIdentifier (GameProductId.UltimateDance);
			mIsUnlocked = this.inventoryStateModel.HasItem (pId);
			SetMaxStar ();
		}

        /// <summary>
        /// Recomputes the rank from the fan count and refreshes both labels; ChangeRank may also
        /// set a rank phone message.
        /// </summary>
        private void rankAttenuation()
        {
            ChangeRank();
            fansText.text = recordStateModel.fansValue.ToString();
            rankText.text = recordStateModel.rankValue.ToString();
        }

        /// <summary>
        /// Builds the local path of the saved avatar image and waits for the plugin manager to load
        /// it, handing the texture to ProcessImageDownloadFinished.
        /// </summary>
        IEnumerator setPlayerIcon()
		{
			string pImagePath = pluginManager.GetTexturePersistentDataPath(pluginManager.characterAvatarImagePath);
			yield return StartCoroutine (pluginManager.ProcessDownloadImage(pImagePath, (pTex) => ProcessImageDownloadFinished(pTex)));
		}

		/// <summary>
		/// A null texture leaves the current icon in place; otherwise the whole texture becomes a
		/// sprite with its pivot at the bottom-left (Vector2.zero).
		/// </summary>
		void ProcessImageDownloadFinished(Texture2D pTex)
		{
			if(pTex != null)
			{
				playerIcon.sprite = Sprite.Create(pTex, new Rect(0,0,pTex.width,pTex.height), Vector2.zero);
			}
		}
		
		/// <summary>
		/// Order matters here: recordPos and dis must be read before the map is placed at its left
		/// limit, and the star cap and rank must be computed before MapEnterMove reads
		/// gameData.curMsg.
		/// </summary>
		private void Start () {

			soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.MapBgMusic, SoundLayer.Music, true);
			recordPos = moveParent.transform.position;
			dis = imageTopLeft.transform.position.x - topLeft.transform.position.x;
			// Buttons and drag stay off until MapEnterMove finishes the entry sequence.
			SetButtonState(false);
			mainCtrl.isCanDrag = false;
			InitFingerGensture();
			UIMapMiddleTrans.position = new Vector3 (recordPos.x - 
			                                         Mathf.Abs (dis), 
			                                         0, 0);
			oriPhoneHead = phone.GetComponent<Image>().sprite;

			// An empty visited-scene list is taken as nothing new to reveal, so the shown star
			// count is seeded straight from currentStar. It is capped at maxStar, for example
			// currentStar 5 with maxStar 3 gives 3.
			if(gameData.sceneIdList.Count == 0)
			{
				gameData.lastStarCount = recordStateModel.currentStar; 

				if(gameData.lastStarCount >= recordStateModel.maxStar)
				{
					gameData.lastStarCount = recordStateModel.maxStar;
				}
			}

			// Closes a gift dialog that is still open under its instantiated name when the map
			// loads.
			GameObject giftObj = GameObject.Find ("Gift(Clone)");
			if (giftObj != null) {
				giftObj.GetComponent<AppModalView>().Close();
			}

			pId = gameData.GetProductBundleIdentifier(GameProductId.UltimateDance);
			mIsUnlocked = this.inventoryStateModel.HasItem (pId);
			SetMaxStar();
			ChangeRank();
			StartCoroutine(setPlayerIcon());
			fansText.text = recordStateModel.fansValue.ToString ();
			rankText.text = recordStateModel.rankValue.ToString ();
			StartCoroutine ("MapEnterMove");
		}

		/// <summary>
		/// Once dragging is allowed and no popup has been created, the rate-us prompt is
		/// dispatched, and its limit data is cleared so it doesn't fire again every frame.
		/// </summary>
		private void Update(){
			if (HasMsg) {
				return;
			}
			if (mainCtrl.isCanDrag) {
				if (mainCtrl.canShowRateus) {
					gameShowRateUsSignal.Dispatch ();
					gameData.ClearRateusLimitData();
				}
			}
		}

		/// <summary>
		/// Sets the star cap: 1 when showTimes is 1, 3 otherwise, and always 3 with a full bar once
		/// the product is owned. For example, showTimes 2, lastStarCount 4 and not owned gives
		/// maxStar 3, a count clamped to 3, curMsg StarEnough, fillAmount 1 and the label "3 / 3".
		/// </summary>
		private void SetMaxStar()
		{
			switch (recordStateModel.showTimes) {
			case 1:
				recordStateModel.maxStar = 1;
				break;
			default:
				recordStateModel.maxStar = 3;
				break;
			}

			if (mIsUnlocked) {
				recordStateModel.maxStar = 3;
				gameData.lastStarCount = recordStateModel.maxStar;
			}
			
			// The cap is enforced only when maxStar is above 1; an owner reaches here with the
			// count already equal to the cap, so no StarEnough message is queued.
			if(gameData.lastStarCount >= recordStateModel.maxStar && recordStateModel.maxStar > 1)
			{
				if (!mIsUnlocked) {
					gameData.curMsg = PhoneMsgType.StarEnough;
				}
				gameData.lastStarCount = recordStateModel.maxStar;
			}
			
			// The multiplication by 1.0f forces float division: 2 of 3 stars gives about 0.667
			// instead of integer 0.
			starProcessImage.fillAmount = gameData.lastStarCount*1.0f/recordStateModel.maxStar;
			starStr = gameData.lastStarCount.ToString() + " / " + 
				recordStateModel.maxStar.ToString();
			
			starText.text = starStr;
			
			if(gameData.isEnteredShow)
			{
				gameData.isEnteredShow = false;
			}
		}

		/// <summary>
		/// Runs when a star finishes flying to the map. The animation is stopped first so a new
		/// star restarts it from the beginning, then the bar and label are redrawn with the same
		/// clamping as SetMaxStar.
		/// </summary>
		private void AddStarCount()
		{

			if(starAnima.isPlaying)
			{
				starAnima.Stop();
			}
			starAnima.Play();


			if(gameData.lastStarCount >= recordStateModel.maxStar && recordStateModel.maxStar > 1)
			{
				if (!mIsUnlocked) {
					// The particle effect plays only when the count lands exactly on the cap, not
					// when it overshoots and is clamped down.
					if (gameData.lastStarCount == recordStateModel.maxStar) {
						starEnoughPar.SetActive (true);
					}
					gameData.curMsg = PhoneMsgType.StarEnough;
				}
				gameData.lastStarCount = recordStateModel.maxStar;
			}
			
			starProcessImage.fillAmount = gameData.lastStarCount*1.0f/recordStateModel.maxStar;
			starStr = gameData.lastStarCount.ToString() + " / " + 
				recordStateModel.maxStar.ToString();
			
			starText.text = starStr;
		}

		/// <summary>
		/// The cast applies to GetWidth() before the division, so "/ 2" is integer division. For
		/// example, a canvas width of 1280 gives 1024 - 640 = 384.
		/// </summary>
		private void InitFingerGensture(){
			maxWidth = 1024 - (int)uiCamera.transform.FindChild("Canvas - UI").GetComponent<RectTransform>().GetWidth() / 2;
		}
		
		/// <summary>
		/// Target x for the map during a drag, kept between frames as a field.
		/// </summary>
		private float mLerpPosX;

		/// <summary>
		/// Entry sequence. It waits for the scene transition, sends the entry and duration
		/// analytics, pans the map from its left limit to its right limit over 2.5 s, then lights
		/// the stars of scenes visited since the last visit. After that it shows at most one
		/// greeting message, the captured screenshot animation and any rank or main-finish message.
		/// Only then does it re-enable the buttons.
		/// </summary>
		private IEnumerator MapEnterMove(){
			while(!mainCtrl.SceneTranstionFinished)
			{
				yield return new WaitForEndOfFrame();
			}

			pluginManager.StartSceneEntryFlurry(gameMainController.GetSceneIsLocked (mCurSceneId), mCurSceneId);

            if (gameMainController.GetSceneIsLocked (mCurSceneId))
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId, true);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
                StartCoroutine("waitSceneUnlock");
            }
            else
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId, false);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
            }

			UIMapMiddleTrans.transform.position = new Vector3 (recordPos.x -
			                                                   Mathf.Abs (dis), 
			                                                   0, 0);
			LeanTween.moveX(UIMapMiddleTrans.gameObject, recordPos.x + Mathf.Abs(dis), 2.5f);
			// mapStar is indexed in a fixed order: TrainingRoom, Spa, MakeUp, HairSalon and
			// Restaurant at 0 to 4, which appear together, then Dress at 5 and Clinic at 6, each
			// after a further second.
			if(gameData.sceneIdList.Contains(GameSceneId.TrainingRoom))
			{
				mapStar[0].SetActive(true);
			}
			if(gameData.sceneIdList.Contains(GameSceneId.Spa))
			{
				mapStar[1].SetActive(true);
			}
			if(gameData.sceneIdList.Contains(GameSceneId.MakeUp))
			{
				mapStar[2].SetActive(true);
			}
			if(gameData.sceneIdList.Contains(GameSceneId.HairSalon))
			{
				mapStar[3].SetActive(true);
			}
			if(gameData.sceneIdList.Contains(GameSceneId.Restaurant))
			{
                mapStar[4].SetActive(true);
			}
			yield return new WaitForSeconds(1.0f);
			if(gameData.sceneIdList.Contains(GameSceneId.Dress))
			{
                mapStar[5].SetActive(true);
            }
			yield return new WaitForSeconds(1.0f);
			if(gameData.sceneIdList.Contains(GameSceneId.Clinic))
			{
                mapStar[6].SetActive(true);
                yield return new WaitForSeconds(1.0f);
			}

			// The visited list is emptied so the same stars aren't revealed again on the next
			// visit; Start also uses the empty list to reseed lastStarCount.
			gameData.sceneIdList = new List<GameSceneId>();
			
			// Only the first matching branch runs. The Home greeting is skipped when a rank
			// message is already pending, because that message gets its own popup further down.
			if(recordStateModel.firstEnterScene(GameSceneId.Dress))
            {
                // Shakes the phone between -5 and 5 degrees and flashes phoneHead for one second,
                // then cancels the shake and rotates it back to 0 before the popup opens; the same
                // pattern repeats below.
                LeanTween.rotateZ(phone, 5, 0.5f).setFrom(-5).setRepeat(2).setLoopPingPong().setEase(LeanTweenType.easeOutElastic);
                phone.GetComponent<Image>().sprite = phoneHead;
                yield return new WaitForSeconds(1.0f);
                phone.GetComponent<Image>().sprite = oriPhoneHead;
                LeanTween.cancel(phone.transform.gameObject);
                LeanTween.rotateZ(phone.transform.gameObject, 0, 0.1f);
				gameData.curMsg = PhoneMsgType.FirstPlay;
                CreatePhoneMessage();
			}else if(recordStateModel.isFirstFlow && recordStateModel.showTimes == 1)
			{
                LeanTween.rotateZ(phone, 5, 0.5f).setFrom(-5).setRepeat(2).setLoopPingPong().setEase(LeanTweenType.easeOutElastic);
                phone.GetComponent<Image>().sprite = phoneHead;
                yield return new WaitForSeconds(1.0f);
                phone.GetComponent<Image>().sprite = oriPhoneHead;
                LeanTween.cancel(phone.transform.gameObject);
                LeanTween.rotateZ(phone.transform.gameObject, 0, 0.1f);
                gameData.curMsg = PhoneMsgType.FirstPlayNextTwo;
				CreatePhoneMessage();
				// Marks that this first-flow message leads to the video, so CloseRankAndVideo can
				// chain the Home message when it closes.
				gameData.isFristFlowOpenVideo = true;
			}else if(recordStateModel.firstEnterScene(GameSceneId.Home) && gameData.curMsg != PhoneMsgType.ShowRankFirst && gameData.curMsg != PhoneMsgType.ShowRank)
			{
                LeanTween.rotateZ(phone, 5, 0.5f).setFrom(-5).setRepeat(2).setLoopPingPong().setEase(LeanTweenType.easeOutElastic);
                phone.GetComponent<Image>().sprite = phoneHead;
                yield return new WaitForSeconds(1.0f);
                phone.GetComponent<Image>().sprite = oriPhoneHead;
                LeanTween.cancel(phone.transform.gameObject);
                LeanTween.rotateZ(phone.transform.gameObject, 0, 0.1f);
                gameData.curMsg = PhoneMsgType.FirstHomeFinish;
				CreatePhoneMessage();
			}

			// A pending screenshot texture is shown in a copy of videoImage. It is shrunk to 0.2
			// and flown, rotated 30 degrees, toward videoTarget over one second, then destroyed,
			// and videoTarget pulses to 1.2 and back. Clearing the texture stops the animation
			// from repeating on the next entry.
			if(pluginManager.TempScreenCaptureTexture != null){
				Debug.Log("!null");
				soundManager.PlaySound(CustomSoundMapping.Map.ClickStarFlyToMapButton, SoundLayer.Main, false);
				video = (GameObject)GameObject.Instantiate(videoImage);
				video.GetComponent<RawImage>().texture = pluginManager.TempScreenCaptureTexture;
				video.transform.SetParent(videoPos);
				video.transform.localScale = Vector3.one;
				video.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-46.4f, 75.2f, 0.0f);
				soundManager.PlaySound(CustomSoundMapping.Map.CommonScreenShot, SoundLayer.Main, false);
				yield return new WaitForSeconds(0.5f);
				LeanTween.move(video, videoTarget.position, 1.0f);
				LeanTween.rotateZ(video, 30, 1.0f);
				LeanTween.scale(video, Vector3.one * 0.2f, 1.0f);
				yield return new WaitForSeconds(1.0f);
				pluginManager.TempScreenCaptureTexture = null;
				Destroy(video);
				LeanTween.scale(videoTarget.gameObject, Vector3.one * 1.2f, 0.5f);
				yield return new WaitForSeconds(0.5f);
				LeanTween.scale(videoTarget.gameObject, Vector3.one, 0.5f); 
			}

			if(gameData.curMsg == PhoneMsgType.ShowRankFirst || gameData.curMsg == PhoneMsgType.ShowRank)
			{
                phone.GetComponent<Image>().sprite = phoneHead;
                yield return new WaitForSeconds(1.0f);
                phone.GetComponent<Image>().sprite = oriPhoneHead;
				CreatePhoneMessage();
			}

			if(gameData.curMsg == PhoneMsgType.FirstMainFinish)
			{
                LeanTween.rotateZ(phone, 5, 0.5f).setFrom(-5).setRepeat(2).setLoopPingPong().setEase(LeanTweenType.easeOutElastic);
                phone.GetComponent<Image>().sprite = phoneHead;
                yield return new WaitForSeconds(1.0f);
                phone.GetComponent<Image>().sprite = oriPhoneHead;
                LeanTween.cancel(phone.transform.gameObject);
                LeanTween.rotateZ(phone.transform.gameObject, 0, 0.1f);
                CreatePhoneMessage();
			}

            // Dragging stays off when the star cap is 1 or a rank or main-finish message is
            // pending; in those cases it is turned on by later handlers or by the popup flow.
            canClickButtonSignal.Dispatch();
            SetButtonState(true);
            if(recordStateModel.maxStar > 1 && 
               gameData.curMsg != PhoneMsgType.ShowRank && 
               gameData.curMsg != PhoneMsgType.FirstMainFinish &&
               gameData.curMsg != PhoneMsgType.ShowRankFirst)
            {
				mainCtrl.isCanDrag = true;
            }
		}
		
		/// <summary>
		/// Started records the finger transform's x into StartX. Updated moves the map by
		/// DeltaMove.x * deltaTime * Speed, clamped to recordPos.x plus or minus Mathf.Abs(dis);
		/// for example a delta of 100 at 0.02 s moves it 1.2 units. Ended re-enables the buttons
		/// and resets their scale.
		/// </summary>
		private void ProcessDragGesture(DragGesture pDragGesture) {
			if (mainCtrl.isCanDrag==false)
				return;
			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:
                StartX = mFingerGestureTrans.position.x;
                break;
			case ContinuousGesturePhase.Updated:
				// Buttons are disabled as soon as the map actually moves, so a drag that ends over
				// a button doesn't also press it.
				if(buttonState){
					SetButtonState(false);
				}
				mLerpPosX = mFingerGestureTrans.transform.position.x + pDragGesture.DeltaMove.x * Time.deltaTime * Speed;
				mLerpPosX = Mathf.Clamp(mLerpPosX, recordPos.x - Mathf.Abs (dis), recordPos.x + Mathf.Abs (dis));
				mFingerGestureTrans.position = new Vector3(mLerpPosX, mFingerGestureTrans.position.y, mFingerGestureTrans.position.z);
				break;
			case ContinuousGesturePhase.Ended:
				SetButtonState(true);
				ReSetButtonScale();
				break;
			}
		}

		/// <summary>
		/// Turns dragging and the buttons back on after the given delay in seconds.
		/// </summary>
		private IEnumerator ReSetButtonState(float time){
			yield return new WaitForSeconds(time);
			mainCtrl.isCanDrag=true;
			SetButtonState(true);
		}

		/// <summary>
		/// Applies the touch permission to every map button under buttonParent, including ones
		/// added after Start, since the children are looked up on each call.
		/// </summary>
		private void SetButtonState(bool State){
			buttonState = State;
			foreach (GameLoadLevelMapButtonView loadButton in buttonParent.GetComponentsInChildren<GameLoadLevelMapButtonView>()) { 
				loadButton.allowTouch = State;
			}
		}

		private void ReSetButtonScale()
		{
			foreach (GameLoadLevelMapButtonView loadButton in buttonParent.GetComponentsInChildren<GameLoadLevelMapButtonView>()) { 
				loadButton.transform.localScale = Vector3.one;
			}
		}
		
		/// <summary>
		/// Handles a phone popup being closed or acted on. The message type first advances the
		/// message chain: FirstPlay queues a second popup, and ShowRankFirst becomes
		/// FirstMainFinish. The scene id then routes the result: Video and Rank load a status
		/// panel, the Map stays here, and any other scene loads that level.
		/// </summary>
		private void PhoneControl(GameSceneId gameSceneID, PhoneMsgType msgType)
		{

			switch(msgType)
			{
			case PhoneMsgType.FirstPlay:
				gameData.curMsg = PhoneMsgType.FirstPlayNext;
				StartCoroutine(CreateSecondMsg());
				break;
			case PhoneMsgType.ShowRankFirst:
				gameData.curMsg = PhoneMsgType.FirstMainFinish;
				// A scene id equal to the enum's zero value reopens the popup at once with the new
				// FirstMainFinish message, and locks dragging while it is shown.
				if (gameSceneID == 0) {
					mainCtrl.isCanDrag = false;
					CreatePhoneMessage ();
				}
				break;
			default:
				break;
			}
			if(gameSceneID != GameSceneId.Map)
			{
				if(gameSceneID == GameSceneId.Video)
				{
					loadMyStatusSignal.Dispatch(MyStatusType.Video);
				}
				else if(gameSceneID == GameSceneId.Rank)
				{
					loadMyStatusSignal.Dispatch(MyStatusType.Rank);
					gameData.isShowRankPar = true;
				}
				else
				{
                    mainCtrl.isCanDrag = false;
                    SetButtonState(false);
					gameData.ClickEnteySceneType = EnteySceneClickType.From_Phone_Click;
					StartCoroutine(ControlLoadLevel(gameSceneID));
				}
			}
			// Staying on the map with no message flagged in gameData lets the rate-us prompt
			// through, as Update does.
			if (gameSceneID == GameSceneId.Map && !gameData.hasMsg && mainCtrl.canShowRateus) {
				gameShowRateUsSignal.Dispatch ();
				gameData.ClearRateusLimitData();
			}
		}
		
		/// <summary>
		/// Handles a map button tap by locking input and starting the zoom-and-load sequence,
		/// tagged as a map click.
		/// </summary>
		private void GetSceneId(GameSceneId gameId)
		{
            mainCtrl.isCanDrag = false;
            SetButtonState(false);
			gameData.ClickEnteySceneType = EnteySceneClickType.From_Map_Click;
			StartCoroutine(ControlLoadLevel(gameId));
		}
		
		/// <summary>
		/// Tweens createPos to the chosen scene's spot on the map and scales it to 1.5 over 1.5 s.
		/// Scenes without a case, such as Store and Home, get no zoom.
		/// </summary>
		private IEnumerator ControlLoadLevel(GameSceneId gameId)
		{
			switch(gameId)
			{
			case GameSceneId.Clinic:
                LeanTween.move(createPos.GetComponent<RectTransform>(), new Vector3(1173.4f, 
				                                                                    -152.4f, 0.0f), 1.5f);
				LeanTween.scale(createPos.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 1.5f);
				break;
			case GameSceneId.Dress:
				
                LeanTween.move(createPos.GetComponent<RectTransform>(), new Vector3(737.0f, 
				                                                                    191.0f, 0.0f), 1.5f);
				LeanTween.scale(createPos.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 1.5f);
				break;
			case GameSceneId.Restaurant:
                LeanTween.move(createPos.GetComponent<RectTransform>(), new Vector3(162.8f, 
				                                                                    47f, 0.0f), 1.5f);
				LeanTween.scale(createPos.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 1.5f);
				break;
			case GameSceneId.Show:
                LeanTween.move(createPos.GetComponent<RectTransform>(), new Vector3(659.14f, 
				                                                                    -195.7f, 0.0f), 1.5f);
				LeanTween.scale(createPos.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 1.5f);
				break;
			case GameSceneId.HairSalon:
                LeanTween.move(createPos.GetComponent<RectTransform>(), new Vector3(-327.0f, 
				                                                                    178.0f, 0.0f), 1.5f);
				LeanTween.scale(createPos.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 1.5f);
				break;
			case GameSceneId.PhotoStudio:
                LeanTween.move(createPos.GetComponent<RectTransform>(), new Vector3(-330.7f, 
				                                                                    -192.0f, 0.0f), 1.5f);
				LeanTween.scale(createPos.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 1.5f);
				break;
			case GameSceneId.MakeUp:
                LeanTween.move(createPos.GetComponent<RectTransform>(), new Vector3(-726.0f, 
				                                                                    -80.0f, 0.0f), 1.5f);
				LeanTween.scale(createPos.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 1.5f);
				break;
			case GameSceneId.Spa:
                LeanTween.move(createPos.GetComponent<RectTransform>(), new Vector3(-1163.5f,
				                                                                    194.3f, 0.0f), 1.5f);
				LeanTween.scale(createPos.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 1.5f);
				break;
			case GameSceneId.TrainingRoom:
                LeanTween.move(createPos.GetComponent<RectTransform>(), new Vector3(-1181.8f,
				                                                                    -194.3f, 0.0f), 1.5f);
				LeanTween.scale(createPos.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 1.5f);
				break;
			}

			// Store and Home load at once and give input back right away. Every other scene waits
			// 2 s, which is past the 1.5 s zoom, and keeps input locked while loading.
			if (gameId == GameSceneId.Store || gameId == GameSceneId.Home) {
				loadlevelSignal.Dispatch(gameId);
				mainCtrl.isCanDrag = true;
				SetButtonState(true);
			} else {
				yield return new WaitForSeconds(2.0f);
				mainCtrl.isCanDrag = false;
				SetButtonState(false);
				loadlevelSignal.Dispatch(gameId);
			}
		}
		
		/// <summary>
		/// Shows the phone popup prefab centered on archor. The popup reads which message to show
		/// from gameData.curMsg, so callers set curMsg before calling this. Any earlier pObj
		/// reference is overwritten.
		/// </summary>
		private void CreatePhoneMessage()
		{
			HasMsg = true;
			pObj = Instantiate(Resources.Load("PhoneMessage/MobileMessagePopup", typeof(GameObject))) as GameObject;
			
			pObj.transform.SetParent(archor);
			pObj.transform.localScale = Vector3.one;
			pObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		}

		/// <summary>
		/// Scans the level thresholds from the highest index down and takes the first one the fan
		/// count meets; the rank is the level count minus that index. For example, with 5 levels
		/// and the first met threshold at index 3, the rank is 2. If no threshold is met, the rank
		/// keeps its old value.
		/// </summary>
		private void ChangeRank()
		{
            int lastRank = recordStateModel.rankValue;
			for(int i = gameData.getLevelCount() - 1; i >= 0; i--)
			{
				if(recordStateModel.fansValue >= gameData.getLevelNum(i))
				{
					recordStateModel.rankValue = gameData.getLevelCount() - i;
					break;
				}
			}

            string[] param = new string[] { "Rank", "Game_Duration", "Session_Number" };
            string[] paramValue = new string[] { recordStateModel.rankValue.ToString(), 
                                                recordStateModel.totalTime.ToString(), 
                                                recordStateModel.totalSessionNum.ToString() };
            // A smaller number is a better rank, so a fall in rankValue is logged as moving up; an
            // unchanged rank logs nothing.
            if(recordStateModel.rankValue < lastRank)
            {
                pluginManager.LogEvent("Rank_Reached_Up", param, paramValue);
            }else if(recordStateModel.rankValue > lastRank)
            {
                pluginManager.LogEvent("Rank_Reached_Down", param, paramValue);
            }

			// The stored lastRank is separate from the local lastRank above. A rank message is
			// queued only when the star cap is above 1, and the stored value is updated only then,
			// so with a cap of 1 the change is reported later.
			if(recordStateModel.rankValue != recordStateModel.lastRank && recordStateModel.maxStar > 1)
			{
                if(recordStateModel.isFirstFlow)
                {
                    if(recordStateModel.rankValue < recordStateModel.lastRank)
                    {
                        gameData.curMsg = PhoneMsgType.ShowRankFirst;
                        gameData.isRankDrop = false;
                    }else
                    {
                        gameData.curMsg = PhoneMsgType.ShowRankDrop;
                        gameData.isRankDrop = true;
                    }
                }else
                {
                    if(recordStateModel.rankValue < recordStateModel.lastRank)
                    {
                        gameData.curMsg = PhoneMsgType.ShowRank;
                        gameData.isRankDrop = false;
                    }else
                    {
                        gameData.curMsg = PhoneMsgType.ShowRankDrop;
                        gameData.isRankDrop = true;
                    }
                }

				recordStateModel.lastRank = recordStateModel.rankValue;
			}
		}

		private void CloseRankAndVideo()
		{
			// Nothing happens when there are no stars yet, the cap is 3 and the main-finish
			// message is still pending.
			if (recordStateModel.currentStar == 0 && recordStateModel.maxStar == 3 && gameData.curMsg == PhoneMsgType.FirstMainFinish) {
				return;
			}
			// The flag set in MapEnterMove chains the Home message after the first-flow video
			// closes, and is cleared so this happens only once.
			if (gameData.isFristFlowOpenVideo) {
				gameData.isFristFlowOpenVideo = false;
				gameData.curMsg = PhoneMsgType.FirstHomeFinish;
				mainCtrl.isCanDrag = false;
				CreatePhoneMessage ();
			}
		}

        /// <summary>
        /// Shows the follow-up popup 0.2 s after the first one closes. It does not set HasMsg,
        /// unlike CreatePhoneMessage.
        /// </summary>
        private IEnumerator CreateSecondMsg()
        {
            yield return new WaitForSeconds(0.2f);
            pObj = Instantiate(Resources.Load("PhoneMessage/MobileMessagePopup", typeof(GameObject))) as GameObject;

            pObj.transform.SetParent(archor);
            pObj.transform.localScale = Vector3.one;
            pObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

            mainCtrl.isCanDrag = false;
        }

		private void ProcessCharacterNameChangeEvent(string pName)
		{
			curCharacterNameString = pName;
		}

        [Inject] public GamePlayerDressController dressController {get; set;}

		/// <summary>
		/// Named button events are ignored while dragging is locked, which covers the entry
		/// sequence, open popups and scene loads. "HomeEditNameOk" saves the new name only when one
		/// was reported since the view started, and "HomeEditNameClose" drops the edit.
		/// </summary>
		private void ProcessBackButtonEvent(string pButtonName)
		{
			if(mainCtrl.isCanDrag == false)
			{
				return;
			}
            switch(pButtonName)
            {
                case "MapBackButtonEvent":
                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                    loadlevelSignal.Dispatch(GameSceneId.CoverPage);
                    break;
                case "VideoExit":
                    recordStateModel.isFirstFlow = false;
                    break;
                case "HomeEditNameOk":
				if(string.IsNullOrEmpty(curCharacterNameString) == false)
				{
					pluginManager.LogEvent("Rank_PopUp_Use", "Completed", "NewName");
						gameData.curCharacterName = curCharacterNameString;
					recordStateModel.SetString(gameData.characterNameKey, gameData.curCharacterName);
				}
				break;
			case "HomeEditNameClose":
				break;
			}
		}	
	}
}
