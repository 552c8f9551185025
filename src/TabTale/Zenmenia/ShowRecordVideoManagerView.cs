/*
 * Plays back a saved or randomly generated stage show in a scene built at runtime. A
 * playRecordVideoSignal reaches StartInitVideoData, which picks the record JSON and builds
 * everything under one environmentParent. The record comes from the saved ShowRecordList or from
 * CreateRandomVideoData. The Init methods then parse the record's ';'-separated fields into lists
 * and a dictionary. StartPlayDance is the main coroutine: it waits for clothes, applies morph and
 * makeup, then runs curtain open, entry, the dance segments, the ending and curtain close, while
 * StartPlayCameraAnim and StartPlayDanceEffect run beside it, kept alive by the
 * isCameraAnimPlaying and animIsPlaying flags. Pause and back requests arrive as name-button
 * strings, and StopVideoAndBack tears the scene down and restores the UI; gameData.isPlayingRecord
 * blocks a second start until then.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

namespace TabTale.Zenmenia
{
		/// <summary>
		/// A GameView that registers itself with backButtonService as a back-button listener for as
		/// long as it is registered.
		/// </summary>
		public class ShowRecordVideoManagerView :GameView,IBackButtonListener
		{
				/// <summary>
				/// These UI roots are shown and hidden by localScale (one shows, zero hides), not
				/// SetActive. hideTargetParent and grayBg are hidden during playback,
				/// transitionParent covers the loading phase, and showTargetParent appears once the
				/// show starts; StopVideoAndBack puts them back.
				/// </summary>
				public GameObject hideTargetParent;
				public GameObject transitionParent;
				public GameObject showTargetParent;
				public GameObject recordUITip;
				public GameObject grayBg;
				public GameObject shieldBg;
				public GameObject backUIButton;

				/// <summary>
				/// True selects theater mode. False selects voting mode, in which the back button
				/// is ignored, the voting stars UI is shown after the curtain closes, and playback
				/// waits for votingFinished before leaving.
				/// </summary>
				public bool isTheraterVideo = true;
				/// <summary>
				/// Set false when a voting-mode show starts. StartPlayDance then waits on it at the
				/// end, and it is set true by "VotingStarFinished" or when the curtain has no
				/// animator.
				/// </summary>
				bool votingFinished = true;

				/// <summary>
				/// Records whether the "TheVideoPopUp" duration tracking has been started, so that
				/// every start call is matched by exactly one end call.
				/// </summary>
				private bool isProcessingFlurry;
				/// <summary>
				/// True from the moment the show UI appears until after the curtain closes;
				/// HandleBackButtonPress only pauses while it is set.
				/// </summary>
				private bool isPlayingVideo;

				/// <summary>
				/// The record being played. It is read for allCloths, allMakeupTools,
				/// animController, sceneModels, animOrderIndex, danceEffectData and morphData, and
				/// is set back to null by StopVideoAndBack.
				/// </summary>
				private JsonData recordData;
				/// <summary>
				/// Root of every object instantiated for playback, so a single Destroy in
				/// StopVideoAndBack removes the whole stage.
				/// </summary>
				private GameObject environmentParent;

				private Camera mainCamera;
				/// <summary>
				/// Animated camera rig. Its first child's "camera" and "cameratarget" transforms
				/// drive mainCamera in StartPlayCameraAnim.
				/// </summary>
				private GameObject cameraAnimParent;

				private GameCharacterController targetCharacterController;
				private GamePlayerShadowController shadowController;
				private Animator characterAnimator;
				private Transform mCharacterTrans;
				private RuntimeAnimatorController animatorController;
				private GameObject curCurtainParent;
				private GameObject curMusicParent;
				/// <summary>
				/// True only during the dance-segment loop; PauseAnimBgMusic touches the stage
				/// music source only while it is set.
				/// </summary>
				private bool isProcessDance = false;
				/// <summary>
				/// Blend values, one per dance segment. Its count also picks the camera clips:
				/// exactly 8 entries selects the long ones.
				/// </summary>
				private List<int> animIndexList;

				/// <summary>
				/// Consumed from the front by StartPlayDanceEffect, so entries need ascending
				/// timeIndex. CreateRandomVideoData writes them in that order.
				/// </summary>
				private List<RecordEffectData> effectDataList;
				private Transform roseParticle;

				/// <summary>
				/// One morph value per face step; a later entry for the same step replaces the
				/// earlier one.
				/// </summary>
				private Dictionary<DesignFaceStep,int> morphDataDic;
				/// <summary>
				/// Filled by ProcessMakeupData as resultMatSignal answers the requests made in
				/// InitMakeupData.
				/// </summary>
				private List<TallenorAssetData> makeupDataList;

				/// <summary>
				/// Toggled by "VideoPause"; drives Time.timeScale and the sound pause.
				/// </summary>
				private bool paused;
				/// <summary>
				/// Blocks a second "VideoBack" while StopVideoAndBack runs, and lets StartPlayDance
				/// stop at its final checkpoints.
				/// </summary>
				private bool closeVideo;
				/// <summary>
				/// Keeps StartPlayDanceEffect looping; cleared after the curtain-close wait or on
				/// stop.
				/// </summary>
				private bool animIsPlaying = false;
				/// <summary>
				/// Keeps the current StartPlayCameraAnim loop running. It is cleared to end one
				/// camera phase before being set again for the next.
				/// </summary>
				private bool isCameraAnimPlaying = false;
				/// <summary>
				/// Count of 0.1 second ticks since StartPlayDanceEffect began; reset to 0 in
				/// StopVideoAndBack.
				/// </summary>
				private int timeRecord;

				[Inject]
				public GameData gameData{ get; set;}

				[Inject]
				public GamePlayerDressController dressController{ get; set;}

				[Inject]
				public GameRecordStateModel recordStateModel{get;set;}

				[Inject]
				public GameCommonNameButtonSignal nameButtonSignal{get;set;}

				[Inject]
				public SoundManager soundManager{ get; set;}

				[Inject]
				public RequestAssetMaterialSignal requestMatSignal{ get; set;}

				[Inject]
				public ResultAssetMaterialSignal resultMatSignal{ get; set;}
	
				[Inject]
				public ItemConfigModel itemConfigModel{ get; set;}


				[Inject]
				public GamePluginManager pluginManager {get;set;}


				[Inject]
				public IBackButtonService backButtonService{get;set;}

				[Inject]
				public HandleCommonNameButtonSignal handleNameButtonSignal{get;set;}


				/// <summary>
				/// Subscribes to the play, name-button and material-result signals and starts
				/// popup-duration tracking in theater mode. It also hides shieldBg.
				/// </summary>
				protected override void OnRegister ()
				{
						base.OnRegister ();
						gameData.playRecordVideoSignal.AddListener (StartInitVideoData);
						nameButtonSignal.AddListener (ProcessNameButtonClickEvent);
						resultMatSignal.AddListener (ProcessMakeupData);

						SubscribeToBackButtonEvent ();
	
						// The isProcessingFlurry guard makes the tracking start only once while
						// the popup is open.
						if (!isProcessingFlurry && isTheraterVideo) {
								pluginManager.ShowSceneStartDurationFlurry ("TheVideoPopUp", false);
								pluginManager.ShowVideoUIPopupFlurry ("Action", "Open");
								isProcessingFlurry = true;
						}
						if (shieldBg != null) {
								shieldBg.transform.localScale = Vector3.zero;
						}
		
				}

				/// <summary>
				/// Mirrors OnRegister: ends tracking if it is still running, unsubscribes every
				/// listener, then frees unused assets.
				/// </summary>
				protected override void OnUnRegister ()
				{
						hideTargetParent = null;
						transitionParent = null;
						showTargetParent = null;
						recordUITip = null;
						grayBg = null;
						// Clearing the cached random record means the next view generates a new
						// one instead of replaying this one.
						gameData.curRandomVideoData = null;

						if (isProcessingFlurry && isTheraterVideo) {
								pluginManager.ShowSceneEndDurationFlurry ("TheVideoPopUp", false);
								isProcessingFlurry = false;
						}

						UnSubscribeFromBackButtonEvent ();

						gameData.playRecordVideoSignal.RemoveListener (StartInitVideoData);
						nameButtonSignal.RemoveListener (ProcessNameButtonClickEvent);
						resultMatSignal.RemoveListener (ProcessMakeupData);
						Resources.UnloadUnusedAssets ();
						GC.Collect ();
						
						base.OnUnRegister ();
				}

				public void SubscribeToBackButtonEvent ()
				{
						backButtonService.AddListener (this);
				}
	
				public void UnSubscribeFromBackButtonEvent ()
				{
						backButtonService.RemoveListener (this);
				}


		
				/// <summary>
				/// Back-button handling. It returns false in voting mode so the press is not
				/// consumed here. During playback it toggles pause only once the show UI is
				/// visible, and outside playback it exits. Any other case returns true.
				/// </summary>
				public bool HandleBackButtonPress ()
				{
						if (!isTheraterVideo) {
								return false;
						}
						if (gameData.isPlayingRecord) {
								if (isPlayingVideo) {
										handleNameButtonSignal.Dispatch ("VideoPause");
								}
						} else {
								handleNameButtonSignal.Dispatch ("VideoExit");
						}
						return true;
				}
		
				/// <summary>
				/// Entry point for playback; it ignores the request while a record is already
				/// playing. The Init calls run after environmentParent exists because each one
				/// parents its objects under it. InitMakeupData also recreates makeupDataList
				/// before it sends its material requests, and those requests' answers are appended
				/// to that list.
				/// </summary>
				private void StartInitVideoData (string pName, bool isRandomVideo)
				{
						if (gameData.isPlayingRecord) {
								return;
						}

						// Paired with the Dispatch(false) in StopVideoAndBack.
						gameData.processRecordVideoSignal.Dispatch (true);
						//flurry
						if (isProcessingFlurry && isTheraterVideo) {
								pluginManager.ShowSceneEndDurationFlurry ("TheVideoPopUp", false);
								isProcessingFlurry = false;
						}
						if (isTheraterVideo) {
								pluginManager.ShowVideoManagerFlurry ("Videos_Play");
						}
						
						gameData.isPlayingRecord = true;
						// Hides the main dressed character while the playback copy is on stage; it
						// is re-enabled at the end of StopVideoAndBack.
						if (dressController.mCharacterRootTrans != null) {
								dressController.mCharacterRootTrans.gameObject.SetActive (false);
						}
						soundManager.PauseSoundLayer (SoundLayer.Music);
						if (isRandomVideo) {
								CreateRandomVideoData ();
						} else {
								// Finds the saved record whose showName equals pName. Entries
								// without that key read as "-1". The match is marked not new and
								// written back. If nothing matches, recordData keeps its previous
								// value (null after an earlier stop) and the Init methods return
								// early.
								for(int i = 0;i < recordStateModel.ShowRecordList.Count;i ++)
								{
										string temp = recordStateModel.ShowRecordList[i];
										if(string.IsNullOrEmpty(temp))
										{
												continue;
										}
										JsonData jd = JsonMapper.ToObject(temp);
										string showName = jd.ContainsKey("showName")?jd["showName"].ToString():"-1";
										if(pName == showName)
										{
												recordData = jd;
												jd["isNew"] = false;
												recordStateModel.ShowRecordList[i] = jd.ToJson();
												// Editing an element does not run the property
												// setter; reassigning the list to its own property
												// does.
												recordStateModel.ShowRecordList = recordStateModel.ShowRecordList;
												break;
										}
								}
						}
						
						transitionParent.transform.localScale = Vector3.one;
						if (hideTargetParent != null) {
								hideTargetParent.transform.localScale = Vector3.zero;
						}
						if (grayBg != null) {
								grayBg.transform.localScale = Vector3.zero;
						}

						// Built at the origin, then moved to x = 1000 once everything is parented,
						// which keeps the stage apart from the rest of the scene.
						environmentParent = new GameObject ("environmentParent_New");
						environmentParent.transform.position = Vector3.zero;
						environmentParent.transform.rotation = Quaternion.identity;
						environmentParent.transform.localScale = Vector3.one;
		
						InitCameraData ();
						InitCharacterData ();
						InitMakeupData ();
						InitSceneModels ();
						InitAnimData ();
						InitDanceEffectData ();
						InitMorphData ();
			
						environmentParent.transform.position = Vector3.right * 1000;
						// Started by name so that StopVideoAndBack can stop it with
						// StopCoroutine("StartPlayDance").
						StartCoroutine ("StartPlayDance");
				}

				/// <summary>
				/// Builds or reuses gameData.curRandomVideoData, then round-trips it through JSON
				/// so that recordData has the same JsonData shape as a saved record. A cached
				/// record is reused as-is, so replaying a random video in the same view shows the
				/// same show.
				/// </summary>
				private void CreateRandomVideoData ()
				{
						if (gameData.curRandomVideoData != null) {
								string json = JsonMapper.ToJson (gameData.curRandomVideoData);
								recordData = JsonMapper.ToObject (json);
								return;
						} else {
								gameData.curRandomVideoData = new RecordVideoData ();
						}
						List<string> tempList = dressController.RandomCharacterDress (true);
						for (int i = 0; i < tempList.Count; i++) {
								gameData.curRandomVideoData.allCloths += tempList [i] + ";";
						}
						List<string> tempMakeupList = dressController.RandomCharacterMakep (false);
						for (int i = 0; i < tempMakeupList.Count; i++) {
								if (string.IsNullOrEmpty (tempMakeupList [i])) {
										continue;
								}
								gameData.curRandomVideoData.allMakeupTools += tempMakeupList [i] + ";";
						}
						gameData.curRandomVideoData.animController = "ShowAnimController";
						// Each prefix gets a random suffix from 1 to 5 (Random.Range's int maximum
						// is exclusive), for example "opera_stage_floor_0" + 3 gives
						// "opera_stage_floor_03;". The sceneModels string starts with
						// "theater_base;".
						string[] scenes = new string[]{ "opera_stage_floor_0",
												"opera_stage_background_0",
												"opera_stage_curtain_0",
												"Light_scene_0",
												"opera_stage_music_0"};
						gameData.curRandomVideoData.sceneModels += "theater_base;";
						for (int i = 0; i < scenes.Length; i++) {
								gameData.curRandomVideoData.sceneModels += scenes [i] + UnityEngine.Random.Range (1, 6) + ";";
						}
						int[] frontThanRehersal = new int[]{ 1, 3, 4, 9, 10, 12, 13 };
						int[] lipSyncIndex = new int[]{ 0, 2, 5, 6, 7, 8, 11, 14, 15, 16, 17, 18, 19 };
						// Picks four segments. Random.value > 0.7 (about 30%) takes a value from
						// frontThanRehersal, otherwise from lipSyncIndex. Four entries is not 8,
						// so random videos use the short camera clips.
						for (int i = 0; i < 4; i++) {
								int temp = frontThanRehersal [UnityEngine.Random.Range (0, frontThanRehersal.Length)];
								int temp1 = lipSyncIndex [UnityEngine.Random.Range (0, lipSyncIndex.Length)];
								int temp2 = UnityEngine.Random.value > 0.7f ? temp : temp1;
								gameData.curRandomVideoData.animOrderIndex += temp2 + ";";
						}
						string[] allParticals = new string[]{ 
							"Particle_bubble_01",
							"Particle_butterfly_01",
							"Particle_flower_01",
							"Particle_hart_base_01",
							
							"Light_Effect_1",
							"Light_Effect_2",
							"Light_Effect_3",
							
							"Character_Effect_1",
							"Character_Effect_2",
							"Character_Effect_3",

							"Viewer_Effect_1",
							"Viewer_Effect_2"
						};
						// Time indexes run from 106 to 425 in steps of 4 to 15 ticks, which is
						// ascending order. At each step each of the 13 effects has a 20% chance,
						// giving entries such as "106,Particle_bubble_01;". A tick is 0.1 s, so
						// 106 is about 10.6 s after the effect coroutine starts.
						for (int i = 106; i < 426; i += UnityEngine.Random.Range (3, 15) + 1) {
								for (int j = 0; j < allParticals.Length; j++) {
										if (UnityEngine.Random.value < 0.2f) {
												gameData.curRandomVideoData.danceEffectData += i + "," + allParticals [j] + ";";
										}
								}
						}
						DesignFaceStep[] allMorph = new DesignFaceStep[]{ 
								DesignFaceStep.Eye,
								DesignFaceStep.Face,
								DesignFaceStep.Mouth,
								DesignFaceStep.Nose,
								DesignFaceStep.Skin
						};
						// One entry per face step with a value from 0 to 5, for example "Eye,3;".
						for (int i = 0; i < allMorph.Length; i++) {
								gameData.curRandomVideoData.morphData += allMorph [i] + "," + UnityEngine.Random.Range (0, 6) + ";";
						}
						string json2 = JsonMapper.ToJson (gameData.curRandomVideoData);
						recordData = JsonMapper.ToObject (json2);

				}
		
				/// <summary>
				/// Instantiates the camera prefab and the camera rig under environmentParent.
				/// mainCamera is the child Camera, and its parent transform is what
				/// StartPlayCameraAnim moves.
				/// </summary>
				private void InitCameraData ()
				{
						GameObject tempCameraObj = Resources.Load ("Show/ShowRecordCamera", typeof(GameObject)) as GameObject;
						if (tempCameraObj == null) {
								return;
						}
						GameObject tempCamera = (GameObject)Instantiate (tempCameraObj);
						mainCamera = tempCamera.GetComponentInChildren<Camera> ();
						tempCamera.transform.SetParent (environmentParent.transform);
			
						GameObject tempCameraAnimObj = Resources.Load ("Show/ShowCameraAnimParent", typeof(GameObject)) as GameObject;
						if (tempCameraAnimObj == null) {
								return;
						}
						cameraAnimParent = (GameObject)Instantiate (tempCameraAnimObj);
						cameraAnimParent.transform.SetParent (environmentParent.transform);
				}
		
				/// <summary>
				/// Creates a new character named "pNewCharacter" (StopVideoAndBack removes it by
				/// that name) and requests each cloth id from allCloths. Loading is not awaited
				/// here; StartPlayDance waits on IsAllClothReady. It then assigns the animator
				/// controller loaded from "Show/" + animController.
				/// </summary>
				private void InitCharacterData ()
				{
						string allClothers = string.Empty;
						string animName = string.Empty;
						if (recordData == null) {
								return;
						}
						allClothers = recordData.ContainsKey ("allCloths") ? recordData ["allCloths"].ToString () : string.Empty;
						animName = recordData.ContainsKey ("animController") ? recordData ["animController"].ToString () : string.Empty;
						if (string.IsNullOrEmpty (allClothers)) {
								return;
						}
						targetCharacterController = dressController.CreateNewCharaterTrans ("pNewCharacter", DressPersonType.tallenor, 0);
						mCharacterTrans = targetCharacterController.mCharacterTrans;
						string[] clothSplitArray = allClothers.Split (new char[] {';'});
						for (int i = 0; i < clothSplitArray.Length; i++) {
								if (string.IsNullOrEmpty (clothSplitArray [i])) {
										continue;
								}
								targetCharacterController.RequestNewClothByDesign (clothSplitArray [i], false);
						}
			
						targetCharacterController.mCharacterRootTrans.SetParent (environmentParent.transform);

						if (string.IsNullOrEmpty (animName)) {
								return;
						}
						characterAnimator = targetCharacterController.GetComponent<Animator> ();
						animatorController = Resources.Load ("Show/" + animName, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
						if (characterAnimator != null) {
								characterAnimator.runtimeAnimatorController = animatorController;
						}
				}
		
				/// <summary>
				/// Instantiates each model listed in sceneModels from "Show/". It keeps the last
				/// model whose name contains "curtain" and the last whose name contains "music".
				/// Names that fail to load are skipped.
				/// </summary>
				private void InitSceneModels ()
				{
						string allSceneModels = string.Empty;
						if (recordData == null) {
								return;
						}
						allSceneModels = recordData.ContainsKey ("sceneModels") ? recordData ["sceneModels"].ToString () : string.Empty;
						if (string.IsNullOrEmpty (allSceneModels)) {
								return;
						}
						string[] modelArr = allSceneModels.Split (new char[] {';'});
						for (int i = 0; i < modelArr.Length; i++) {
								if (string.IsNullOrEmpty (modelArr [i])) {
										continue;
								}
								GameObject tempModelObj = Resources.Load ("Show/" + modelArr [i], typeof(GameObject)) as GameObject;
								if (tempModelObj == null) {
										continue;
								}
								GameObject tempModel = (GameObject)Instantiate (tempModelObj);
								tempModel.transform.SetParent (environmentParent.transform);
								if (tempModel.transform.name.ToLower ().Contains ("curtain")) {
										curCurtainParent = tempModel;
								} else if (tempModel.transform.name.ToLower ().Contains ("music")) {
										curMusicParent = tempModel;
										AudioSource tempAudio = curMusicParent.GetComponentInChildren<AudioSource> ();
										if (tempAudio != null) {
												// The music is stopped here so that it starts only
												// when the dance loop begins, in PlayAnimBgMusic.
												tempAudio.playOnAwake = false;
												tempAudio.Stop ();
										}
								}
						}
				}
		
				/// <summary>
				/// Parses animOrderIndex, for example "3;11;0;7;" becomes [3, 11, 0, 7]. Empty,
				/// non-numeric and negative entries are dropped. The list is created even when
				/// there is no record, so the camera count check works.
				/// </summary>
				private void InitAnimData ()
				{
						animIndexList = new List<int> ();
						string allAnimData = string.Empty;
						if (recordData == null) {
								return;
						}
						allAnimData = recordData.ContainsKey ("animOrderIndex") ? recordData ["animOrderIndex"].ToString () : string.Empty;
						if (string.IsNullOrEmpty (allAnimData)) {
								return;
						}
						string[] animArr = allAnimData.Split (new char[] {';'});
						for (int i = 0; i < animArr.Length; i++) {
								if (string.IsNullOrEmpty (animArr [i])) {
										continue;
								}
								int tempVal = -1;
								if (!int.TryParse (animArr [i], out tempVal)) {
										tempVal = -1;
								}
								if (tempVal < 0) {
										continue;
								}
								animIndexList.Add (tempVal);
						}
				}
		
				/// <summary>
				/// Instantiates the effects prefab whether or not any data exists. It then parses
				/// danceEffectData, for example "106,Particle_bubble_01;" becomes (106,
				/// "Particle_bubble_01"), skipping entries whose time is not a number.
				/// </summary>
				private void InitDanceEffectData ()
				{
						effectDataList = new List<RecordEffectData> ();
						GameObject tempEffectObj = Resources.Load ("Show/ShowPlayDanceEffects", typeof(GameObject)) as GameObject;
						if (tempEffectObj == null) {
								return;
						}
						GameObject tempEffect = (GameObject)Instantiate (tempEffectObj);
						tempEffect.transform.SetParent (environmentParent.transform);
						roseParticle = tempEffect.transform.FindChild ("RosePartile");
						string allDanceEffect = string.Empty;
						if (recordData == null) {
								return;
						}
						allDanceEffect = recordData.ContainsKey ("danceEffectData") ? recordData ["danceEffectData"].ToString () : string.Empty;
						if (string.IsNullOrEmpty (allDanceEffect)) {
								return;
						}
						string[] effectDataArr = allDanceEffect.Split (new char[] {';'});
						for (int i = 0; i < effectDataArr.Length; i++) {
								if (string.IsNullOrEmpty (effectDataArr [i])) {
										continue;
								}
								string[] tempArr = effectDataArr [i].Split (new char[] {','});
								int tempTimeIndex = -1;
								if (!int.TryParse (tempArr [0], out tempTimeIndex)) {
										continue;
								}
								effectDataList.Add (new RecordEffectData (tempTimeIndex, tempArr [1]));
						}
				}
		
				/// <summary>
				/// Parses morphData into morphDataDic, for example "Eye,3" maps DesignFaceStep.Eye
				/// to 3. Enum.Parse throws if the name is not a DesignFaceStep member.
				/// </summary>
				private void InitMorphData ()
				{
						morphDataDic = new Dictionary<DesignFaceStep, int> ();
						string allMorphData = string.Empty;
						if (recordData == null) {
								return;
						}
						allMorphData = recordData.ContainsKey ("morphData") ? recordData ["morphData"].ToString () : string.Empty;
						if (string.IsNullOrEmpty (allMorphData)) {
								return;
						}
						string[] morphStrArr = allMorphData.Split (new char[] {';'});
						for (int i = 0; i < morphStrArr.Length; i++) {
								if (string.IsNullOrEmpty (morphStrArr [i])) {
										continue;
								}
								string[] tempArr = morphStrArr [i].Split (new char[] {','});
								int tempVal = 0;
								if (!int.TryParse (tempArr [1], out tempVal)) {
										continue;
								}
								DesignFaceStep tempIndex = (DesignFaceStep)Enum.Parse (typeof(DesignFaceStep), tempArr [0]);
								// Removing before Add makes a repeated step take its last value
								// instead of throwing.
								if (morphDataDic.ContainsKey (tempIndex)) {
										morphDataDic.Remove (tempIndex);
								}
								morphDataDic.Add (tempIndex, tempVal);
						}
				}
		
				/// <summary>
				/// Sends each stored face-step value to the playback character. It is called after
				/// the clothes are ready.
				/// </summary>
				private void ProcessMorphDataToCharacter ()
				{
						foreach (DesignFaceStep tempKey in morphDataDic.Keys) {
								gameData.setTargetMorphValueByIndexSignal.Dispatch (mCharacterTrans, tempKey, morphDataDic [tempKey]);
						}
				}
		
				/// <summary>
				/// Looks up each makeup id and requests its material. Results arrive one at a time
				/// through ProcessMakeupData.
				/// </summary>
				private void InitMakeupData ()
				{
						makeupDataList = new List<TallenorAssetData> ();
						string allMakeup = string.Empty;
						if (recordData == null) {
								return;
						}
						allMakeup = recordData.ContainsKey ("allMakeupTools") ? recordData ["allMakeupTools"].ToString () : string.Empty;
						if (string.IsNullOrEmpty (allMakeup)) {
								return;
						}
						string[] makeupArr = allMakeup.Split (new char[] {';'});
						for (int i = 0; i < makeupArr.Length; i++) {
								if (string.IsNullOrEmpty (makeupArr [i])) {
										continue;
								}
								requestMatSignal.Dispatch (itemConfigModel.GetTallenorAssetDataById (makeupArr [i]));
						}
				}
		
				private void ProcessMakeupData (TallenorAssetData pTargetData)
				{
						makeupDataList.Add (pTargetData);
				}
		
				/// <summary>
				/// Applies the collected makeup. Lip, cheek and painting categories go to the
				/// renderer whose name contains "_head_", and eye categories go to the one
				/// containing "_eyeshadow_". Other categories, a null first material or a missing
				/// renderer are skipped. A new instance of "Show/MakeupMat" takes the asset's
				/// texture and is appended as an extra material, so Unity draws the last submesh
				/// again with it on top.
				/// </summary>
				private void ProcessMakeupDataToCharacter ()
				{
						foreach (var temp in makeupDataList) {

								string keyWord = string.Empty;
								switch (temp.targetCategoryType) {
								case AssetCategoryType.Makeup_Lipstick:
								case AssetCategoryType.Makeup_Lipgloss:
								case AssetCategoryType.Makeup_Cheek:
								case AssetCategoryType.Makeup_Painting:
										keyWord = "_head_";
										break;
			
								case AssetCategoryType.Makeup_Eyeline:
								case AssetCategoryType.Makeup_EyeShadow:
										keyWord = "_eyeshadow_";
										break;
								}
								if (temp.targetMats [0] == null) {
										continue;
								}
								if (string.IsNullOrEmpty (keyWord)) {
										continue;
								}
								SkinnedMeshRenderer tempRenderObject = GetTargetRenderByName (keyWord);
								if (tempRenderObject == null) {
										continue;
								}
								Material originalMat = Resources.Load ("Show/MakeupMat", typeof(Material)) as Material;
								Material newMat = (Material)Instantiate (originalMat);
								newMat.mainTexture = temp.targetMats [0].mainTexture;
								List<Material> targetList = new List<Material>();
								for (int i = 0; i < tempRenderObject.materials.Length; i++) {
										targetList.Add(tempRenderObject.materials [i]);
								}
								targetList.Add (newMat);
								tempRenderObject.materials = targetList.ToArray ();
						}
				}
		
				/// <summary>
				/// Returns the first SkinnedMeshRenderer under the character whose name contains
				/// pName, or null if none does.
				/// </summary>
				private SkinnedMeshRenderer GetTargetRenderByName (string pName)
				{
						SkinnedMeshRenderer temp = null;
						SkinnedMeshRenderer[] tempRenders = mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer> ();
						for (int i = 0; i < tempRenders.Length; i++) {
								if (tempRenders [i].name.Contains (pName)) {
										temp = tempRenders [i];
										break;
								}
						}
						return temp;
				}
		
				/// <summary>
				/// Releases the per-video data. CleanAll runs on each makeup asset, all references
				/// are dropped, and the animator controller is detached before it is unloaded.
				/// </summary>
				private void ClearVideoData ()
				{
						if (makeupDataList != null) {
								for (int i = 0; i < makeupDataList.Count; i++) {
										makeupDataList [i].CleanAll ();
								}
						}
						makeupDataList = null;
			
						roseParticle = null;
						if (effectDataList != null) {
								for (int i = 0; i < effectDataList.Count; i++) {
										effectDataList [i] = null;
								}
						}
						effectDataList = null;
						animIndexList = null;
						curCurtainParent = null;
						curMusicParent = null;
						mainCamera = null;
						cameraAnimParent = null;
						shadowController = null;
						targetCharacterController = null;
						mCharacterTrans = null;
						if (characterAnimator != null) {
								characterAnimator.runtimeAnimatorController = null;
						}
						characterAnimator = null;
						Resources.UnloadAsset (animatorController);
				}
		
				/// <summary>
				/// Handles the name-button strings. "VideoBack" starts teardown once, guarded by
				/// closeVideo. "VideoPause" toggles the pause; timeScale 0 also stalls every
				/// WaitForSeconds here, since those use scaled time. "VotingStarFinished" releases
				/// the voting wait and sends "VideoBack" back through this same handler.
				/// </summary>
				private void ProcessNameButtonClickEvent (string pName)
				{
						switch (pName) {
						case "VideoBack":
								if (closeVideo) {
										return;
								}
								closeVideo = true;
								StartCoroutine (StopVideoAndBack ());
								break;
						case "VideoPause":
								paused = !paused;
			
								Time.timeScale = paused ? 0 : 1;
								PauseAnimBgMusic (paused);
								gameData.pauseGameSignal.Dispatch (paused);
								break;
						case "VotingStarFinished":
								votingFinished = true;
								nameButtonSignal.Dispatch ("VideoBack");
								break;
						}
				}
		
				/// <summary>
				/// Runs the whole show in order: clothes ready, morph and makeup, curtain open,
				/// entry, dance segments, ending and curtain close, then "VideoBack". It exits
				/// early if no character was created, and exits after the curtain phase if there is
				/// no animator.
				/// </summary>
				private IEnumerator StartPlayDance ()
				{
						if (targetCharacterController == null) {
								yield break;
						}
						// Clothes load asynchronously, so morph and makeup must wait until the
						// renderers exist.
						while (!targetCharacterController.IsAllClothReady) {
								yield return new WaitForEndOfFrame ();
						}
			
						ProcessMorphDataToCharacter ();
						ProcessMakeupDataToCharacter ();
			
			
						yield return new WaitForSeconds (1f);
			
						if (isTheraterVideo) {
								pluginManager.ShowSceneStartDurationFlurry ("PlaySavedVideo_duration_unlocked", false);
						} else {
								pluginManager.RecordDicFlurry("Theater_Voting_Video_Play");
								pluginManager.RecordFirstFlowFlurry("FirstTimeFlow_Theater_Voting_Video_Play");
								votingFinished = false;
						}

				
						gameData.canPlayDanceEffect = true;
						shadowController = mCharacterTrans.GetComponent<GamePlayerShadowController> ();
						if (shadowController != null) {
								shadowController.offsetPos = Vector3.up * 0.01f;
						}
						animIsPlaying = true;
						StartCoroutine ("StartPlayDanceEffect");
			
						transitionParent.transform.localScale = Vector3.zero;
						showTargetParent.transform.localScale = Vector3.one;

						isPlayingVideo = true;
			
						// The character is hidden 10 units down until its Entry state is reached,
						// then moved back to its place.
						mCharacterTrans.localPosition = Vector3.down * 10;
						isCameraAnimPlaying = true;
						StartCoroutine (StartPlayCameraAnim (0));
						if (curCurtainParent != null && (curCurtainParent.GetComponentInChildren<Animator> () != null)) {
								Animator curCurtainAnim = curCurtainParent.GetComponentInChildren<Animator> ();
								curCurtainAnim.Play ("Open", 0, 0);
								soundManager.PlaySound (CustomSoundMapping.Map.ShowCurtainOpen, SoundLayer.Main, false);
								// Play takes effect on a later frame, so the loop waits until the
								// state is current before the fixed 2.67 second wait.
								while (!curCurtainAnim.GetCurrentAnimatorStateInfo (0).IsName ("Open")) {
										yield return new WaitForEndOfFrame ();
								}
								yield return new WaitForSeconds (2.67f);
						} else {
								Debug.LogError ("Curtain Without Animator and Open Animation State !");
						}

						if (characterAnimator == null) {
								yield break;
						}
						soundManager.PlaySound (CustomSoundMapping.Map.ShowBeforeCurtainOpen, SoundLayer.Main, false);
						characterAnimator.SetBool ("StartEntry", true);
						characterAnimator.Play ("Entry", 0, 0);
						while (!characterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Entry")) {
								yield return new WaitForEndOfFrame ();
						}
						mCharacterTrans.localPosition = Vector3.zero;
						characterAnimator.SetBool ("StartEntry", false);
						while (characterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Entry")) {
								yield return new WaitForEndOfFrame ();
						}
						yield return new WaitForSeconds (1.5f);
						// Clearing the flag ends the entry camera coroutine. The 0.5 second gap
						// gives its per-frame loop time to exit before the next phase sets the
						// flag again.
						isCameraAnimPlaying = false;
						yield return new WaitForSeconds (0.5f);
			
						PlayAnimBgMusic ();
			
						isCameraAnimPlaying = true;
						StartCoroutine (StartPlayCameraAnim (1));
						isProcessDance = true;
						// For each segment, StartPos plus the Blend value moves the animator into
						// "Blend Tree". The bool is reset once the state is entered, and the loop
						// waits until the state ends before the next segment. Negative values are
						// skipped.
						for (int i = 0; i < animIndexList.Count; i++) {
								Debug.LogWarning ("index [" + i + "] target anim index is " + animIndexList [i]);
								if (animIndexList [i] < 0) {
										continue;
								}
								characterAnimator.SetBool ("StartPos", true);
								characterAnimator.SetFloat ("Blend", animIndexList [i]);
								while (!characterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Blend Tree")) {
										yield return new WaitForEndOfFrame ();
								}
								characterAnimator.SetBool ("StartPos", false);
								while (characterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Blend Tree")) {
										yield return new WaitForEndOfFrame ();
								}
						}
						// Fades the stage music out over one second.
						StopAnimBgMusic ();
						yield return new WaitForSeconds (1.5f);
						isCameraAnimPlaying = false;
						// These checkpoints stop the show here if "VideoBack" arrived during the
						// waits.
						if(closeVideo)
						{
								yield break;
						}
						yield return new WaitForSeconds (0.5f);
						if(closeVideo)
						{
								yield break;
						}
						isCameraAnimPlaying = true;
						StartCoroutine (StartPlayCameraAnim (2));
						characterAnimator.SetBool ("StartEnd", true);
						while (!characterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("End")) {
								yield return new WaitForEndOfFrame ();
						}
						characterAnimator.SetBool ("StartEnd", false);
						soundManager.PlaySound (CustomSoundMapping.Map.ShowEndEffect, SoundLayer.Main, false);
						soundManager.PlaySound (CustomSoundMapping.Map.ShowCurtainClose, SoundLayer.Main, false);
						isProcessDance = false;
						// Rose effect code 0 is sent when the ending starts, 1 after the curtain
						// close begins, and 2 on stop in StopVideoAndBack.
						gameData.showEffectRoseSingal.Dispatch (0);

						yield return new WaitForSeconds (6.5f);
						animIsPlaying = false;
						if (curCurtainParent != null && (curCurtainParent.GetComponentInChildren<Animator> () != null)) {
								Animator curCurtainAnim = curCurtainParent.GetComponentInChildren<Animator> ();
								curCurtainAnim.Play ("Close", 0, 0);
								while (!curCurtainAnim.GetCurrentAnimatorStateInfo (0).IsName ("Close")) {
										yield return new WaitForEndOfFrame ();
								}
								gameData.showEffectRoseSingal.Dispatch (1);
								yield return new WaitForSeconds (4.5f);
								gameData.canPlayDanceEffect = false;
				
								if (!isTheraterVideo) {
										nameButtonSignal.Dispatch ("ShowVotingStarsUI");
								}
								yield return new WaitForSeconds (2.5f);
						} else {
								// Without a curtain animator there is no voting UI, so the flag is
								// set to keep the final wait from blocking.
								votingFinished = true;
								Debug.LogError ("Curtain Without Animator and Close Animation State!");
						}
						isPlayingVideo = false;
						isCameraAnimPlaying = false;
						yield return new WaitForEndOfFrame ();
						yield return new WaitForEndOfFrame ();
						if (!isTheraterVideo) {
								// In voting mode the show waits here until "VotingStarFinished"
								// arrives.
								while (!votingFinished) {
										yield return new WaitForEndOfFrame();
								}
						}
						handleNameButtonSignal.Dispatch ("VideoBack");
				}
		
				/// <summary>
				/// Camera phase 0 (start), 1 (dance) or 2 (end); other values do nothing. Phases 0
				/// and 1 use the long clips only when animIndexList has exactly 8 entries. Each
				/// frame it moves the camera's parent to the rig's "camera" point until
				/// isCameraAnimPlaying is cleared.
				/// </summary>
				private IEnumerator StartPlayCameraAnim (int pIndex)
				{
						if (cameraAnimParent == null) {
								Debug.LogError ("cameraAnimParent is null !");
								yield break;
						}
						Animator cameraAnimator = cameraAnimParent.GetComponentInChildren<Animator> ();
						if (cameraAnimator == null) {
								Debug.LogError ("cameraAnimator is null !");
								yield break;
						}
						int pAnimCount = animIndexList.Count;
						string pStateName = string.Empty;
						switch (pIndex) {
						case 0:
								if (pAnimCount == 8) {
										pStateName = "StartLong";
								} else {
										pStateName = "StartShort";
								}
								break;
				
						case 1:
								if (pAnimCount == 8) {
										pStateName = "PlayLongAnim";
								} else {
										pStateName = "PlayShortAnim";
								}
								break;
				
						case 2:
								pStateName = "End";
								break;
						}
						if (string.IsNullOrEmpty (pStateName)) {
								yield break;
						}
						cameraAnimator.Play (pStateName, 0, 0);
						Transform followTrans = cameraAnimParent.transform.GetChild (0).FindChild ("camera");
						Transform focusTrans = cameraAnimParent.transform.GetChild (0).FindChild ("cameratarget");
						while (isCameraAnimPlaying) {
								mainCamera.transform.parent.position = followTrans.position;
								// Phase 1 aims at the character's first child at a fixed height of
								// 1.2 instead of the rig's target. For example, a child at (1000,
								// 0.9, 2) becomes an aim point of (1000, 1.2, 2).
								if (pIndex != 1) {
										mainCamera.transform.LookAt (focusTrans);
								} else {
										Vector3 characterPos = mCharacterTrans.GetChild (0).position;
										characterPos.y = 1.2f;
										Vector3 dir = characterPos - mainCamera.transform.position;
										Quaternion rotation = Quaternion.LookRotation (dir);
										mainCamera.transform.rotation = rotation;
								}
								yield return new WaitForEndOfFrame ();
						}
				}
		
				/// <summary>
				/// Every 0.1 s tick it fires all front entries whose timeIndex equals the tick. For
				/// example, entries 106, 106, 110 fire two effects at tick 106 and one at 110.
				/// </summary>
				private IEnumerator StartPlayDanceEffect ()
				{
						while (animIsPlaying) {
								yield return new WaitForSeconds (0.1f);
								timeRecord++;
								while (effectDataList.Count > 0) {
										if (effectDataList [0].timeIndex == timeRecord) {
												gameData.curDanceItemSelectSignal.Dispatch (DanceStep.PlayDance, effectDataList [0].effectName);
												effectDataList.RemoveAt (0);
										} else {
												break;
										}
								}
						}
				}
		
				/// <summary>
				/// Tears down playback. It stops both loops by flag and by name, removes the
				/// playback character, restores sound, tracking and UI, destroys the stage, resets
				/// the pause state and frees assets.
				/// </summary>
				private IEnumerator StopVideoAndBack ()
				{
						// If paused, it sends "VideoPause". paused, timeScale and the music pause
						// are also reset explicitly further down.
						if(paused)
						{
								handleNameButtonSignal.Dispatch ("VideoPause");
						}
						gameData.showEffectRoseSingal.Dispatch (2);
						animIsPlaying = false;
						isCameraAnimPlaying = false;
						recordData = null;
						// Stopping by name works only for coroutines started by name.
						// StartPlayCameraAnim is started by IEnumerator and ends through
						// isCameraAnimPlaying.
						StopCoroutine ("StartPlayDance");
						StopCoroutine ("StartPlayDanceEffect");
			
						dressController.RemoveCharacterController ("pNewCharacter");
						dressController.mCurCharacterController = dressController.mCharacterController;
			
						soundManager.UnPauseSoundLayer (SoundLayer.Music);
						soundManager.StopSoundLayer (SoundLayer.Main);
						// Restarts the popup-duration tracking that StartInitVideoData ended.
						if (!isProcessingFlurry && isTheraterVideo) {
								pluginManager.ShowSceneStartDurationFlurry ("TheVideoPopUp", false);
								pluginManager.ShowVideoUIPopupFlurry ("Action", "Open");
								isProcessingFlurry = true;
						}

						if (isTheraterVideo) {
								pluginManager.ShowSceneEndDurationFlurry ("PlaySavedVideo_duration_unlocked", false);
						} else {
								pluginManager.RecordDicFlurry("Theater_Voting_Video_Completed");
								pluginManager.RecordFirstFlowFlurry("FirstTimeFlow_Theater_Voting_Video_Completed");
						}

						// Waits one frame before clearing the data and destroying the stage.
						yield return new WaitForEndOfFrame ();
						gameData.processRecordVideoSignal.Dispatch (false);
						ClearVideoData ();
						
						showTargetParent.transform.localScale = Vector3.zero;
						if (hideTargetParent != null) {
								hideTargetParent.transform.localScale = Vector3.one;
						}
						if (grayBg != null) {
								grayBg.transform.localScale = Vector3.one;
						}
						if (shieldBg != null) {
								shieldBg.transform.localScale = Vector3.zero;
						}

						// Removes the camera, character root, scene models and effects together,
						// since all of them were parented here.
						Destroy (environmentParent);	
						gameData.isPlayingRecord = false;
						closeVideo = false;
						timeRecord = 0;
						paused = false;
						Time.timeScale = 1;
						PauseAnimBgMusic (false);
						StopAnimBgMusic (false);
						soundManager.StopSoundLayer (SoundLayer.Main);
						if (dressController.mCharacterRootTrans != null) {
								dressController.mCharacterRootTrans.gameObject.SetActive (true);
						}
						
						yield return new WaitForEndOfFrame ();
						Resources.UnloadUnusedAssets ();
						GC.Collect ();
						
						// In voting mode the popup is closed after teardown.
						if (!isTheraterVideo) {
								nameButtonSignal.Dispatch ("VotingClosePopup");
						}
				}
		
				/// <summary>
				/// Restarts the stage music from the beginning at full volume, unless the Music
				/// layer is muted or the stage has no music source.
				/// </summary>
				private void PlayAnimBgMusic ()
				{
						if (soundManager.IsLayerMuted (SoundLayer.Music)) {
								return;
						}
						if (curMusicParent == null) {
								return;
						}
						AudioSource pAudio = curMusicParent.GetComponentInChildren<AudioSource> ();
						if (pAudio == null) {
								return;
						}
						pAudio.volume = 1;
						pAudio.time = 0;
						pAudio.Play ();
				}
		
				/// <summary>
				/// The Main sound layer always follows pPause. The stage music source is paused or
				/// resumed only during the dance loop and when Music is not muted.
				/// </summary>
				private void PauseAnimBgMusic (bool pPause)
				{
						if (pPause) {
								soundManager.PauseSoundLayer (SoundLayer.Main);
						} else {
								soundManager.UnPauseSoundLayer (SoundLayer.Main);
						}
						if (soundManager.IsLayerMuted (SoundLayer.Music)) {
								return;
						}
						if (curMusicParent == null) {
								return;
						}
						if (!isProcessDance) {
								return;
						}
						AudioSource pAudio = curMusicParent.GetComponentInChildren<AudioSource> ();
						if (pAudio == null) {
								return;
						}
						if (pPause) {
								pAudio.Pause ();
						} else {
								pAudio.Play ();
						}
				}
		
				/// <summary>
				/// By default fades the stage music from 1 to 0 over one second through
				/// ChangeAudioVolume; with pAtOnece it stops the music at once.
				/// </summary>
				private void StopAnimBgMusic (bool pAtOnece = false)
				{
						if (soundManager.IsLayerMuted (SoundLayer.Music)) {
								return;
						}
						if (curMusicParent == null) {
								return;
						}
						AudioSource pAudio = curMusicParent.GetComponentInChildren<AudioSource> ();
						if (pAudio == null) {
								return;
						}
						if (!pAtOnece) {
								LeanTween.value (gameObject, 1, 0, 1).setOnUpdate (ChangeAudioVolume);
						} else {
								pAudio.Stop ();
						}
				}
		
				/// <summary>
				/// LeanTween update callback. It sets the volume and stops the source when the
				/// tween reaches exactly 0.
				/// </summary>
				private void ChangeAudioVolume (float pValue)
				{
						if (curMusicParent == null) {
								return;
						}
						AudioSource pAudio = curMusicParent.GetComponentInChildren<AudioSource> ();
						if (pAudio == null) {
								return;
						}
						pAudio.volume = pValue;
						if (pValue == 0) {
								pAudio.Stop ();
						}
				}
		
				/// <summary>
				/// One parsed dance effect: the tick (0.1 s units of StartPlayDanceEffect) and the
				/// effect name sent with DanceStep.PlayDance.
				/// </summary>
				private class RecordEffectData
				{
						public int timeIndex;
						public string effectName;
			
						public RecordEffectData (int pIndex,string pName)
						{
								timeIndex = pIndex;
								effectName = pName;
						}
				}
		
		}
}
