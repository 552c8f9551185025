/*
 * Runs the hair salon scene: it builds the main character, steps through a row of salon items one
 * at a time, and reacts to signals by changing hair type and color, playing character animations
 * and awarding stars. Start fills the per-item tables and launches InitCharacter, which waits for
 * clothing to load before it normalises the hair and begins the idle loop. OnRegister subscribes
 * the handlers and OnUnRegister removes them, restoring the chosen hair. Coroutines that must be
 * stoppable are started by name, because Unity's StopCoroutine(string) only stops coroutines that
 * were started with a string. Hair state lives in hairType, hairId and hairColor, and item
 * progress lives in currentIndex and ItemCompleteState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using strange.extensions.injector.api;
using TabTale;
using TabTaleBehaviourData;

namespace TabTale.Zenmenia
{
	public class GameHairSalonSceneManager : GameView
	{
		[Inject]
		public GameData gamedata
		{
			get;
			set;
		}
		
		[Inject]
		public GamePlayerDressController	dressController{get;set;}
		
		[Inject]		
		public PayItemAnimationSignal		mPayItemAnimationSignal{get;set;}
		[Inject]		
		public GenerateStarSingal		mGenerateStarSingal{get;set;}
		[Inject]		
		public ChangeHairColorSignal		mChageHairColorSignal{get;set;}
		[Inject]		
		public PlayIdleAniSignal		mPlayIdleAniSignal{get;set;}
		[Inject]		
		public ChangeMaterialColorSignal		mChangeMaterialColorSignal{get;set;}
		[Inject]		
		public ChangeNextItemSignal		mChangeNextItemSignal{get;set;}
		[Inject]		
		public ChangeHairTypeSignal		mChangeHairTypeSignal{get;set;}
		
		
		
		[Inject]
		public GameData gameData{get;set;}
		
		[Inject]
		public SoundManager soundManager{get; set;}
		
		[Inject]
		public ChangePreviousItemSignal mChangePreviousItemSignal{get; set;}
		
		
		[Inject]
		public GamePluginManager pluginManager{get;set;}
		
		[Inject]
		public GameMainController gameMainController{get; set;}
		
		[Inject]
		public ChangeColorToNextSignal mChangeColorToNextSignal{get; set;}
		
		[Inject]
		public GameLoadLevelSignal loadLevelSignal{get;set;}
		
		[Inject]
		public GameRecordStateModel recordStateModel{get;set;}
		
		/// <summary>
		/// Taken from the created character in InitCharacter, so any handler that uses it before
		/// that coroutine runs meets null.
		/// </summary>
		private Animator characterAnimator;
		
		public RuntimeAnimatorController targetAnimatorController;
		
		/// <summary>
		/// Root of the character, moved to the origin while the scene runs; its original position
		/// is kept in initPos.
		/// </summary>
		private Transform mSceneRootTrans;
		private Transform mCharacterTrans;
		
		private GameCharacterController characterController;
		/// <summary>
		/// Last non-default hair style chosen; OnUnRegister uses it together with hairColor to pick
		/// the hair to restore.
		/// </summary>
		private  HairType hairType = HairType.Default;
		/// <summary>
		/// Asset id of the hair currently on record; style is read back from it by the "001".."010"
		/// substrings.
		/// </summary>
		private  string hairId = string.Empty;
		
		public AssetColorType hairColor = AssetColorType.Color_LightBrown;
		
		/// <summary>
		/// Position in SalonGameObjects and plates; the item shown is always the one at this index.
		/// </summary>
		private int currentIndex;
		private Vector3 initPos;
		/// <summary>
		/// True while NextItem is animating, so a second move can't start mid-transition.
		/// </summary>
		private bool IsMoving;
		private GameSceneId mCurSceneId = GameSceneId.HairSalon;
		
		private AnimatorStateInfo animatorInfo;
		
		public Animation allItemAnima;
		
		public Material[] materials;
		private Transform hairDecoTrans;
		
		public GameObject[] plates;
		
		public GameObject[] SalonGameObjects; 
		
		/// <summary>
		/// Star count per item, passed to mGenerateStarSingal the first time that item is
		/// completed.
		/// </summary>
		private Dictionary<GameSalonItemId,int> GameGenerateItemCount = new Dictionary<GameSalonItemId, int>();
		private Dictionary<GameSalonItemId ,int> GameGenerateItemValue = new Dictionary<GameSalonItemId, int>();
		/// <summary>
		/// Whether each item has been completed; Comb's entry also gates hair-color recording and
		/// the avatar capture.
		/// </summary>
		private Dictionary<GameSalonItemId,bool> ItemCompleteState = new Dictionary<GameSalonItemId, bool>();
		
		
		/// <summary>
		/// Names ending in StateName are Animator bool parameters, while names ending in AniName
		/// are full state paths used with AnimatorStateInfo.IsName.
		/// </summary>
		private string IdleStateName = "IsStandLook";
		
		private string IdleAniName = "Base Layer.Stand_look";
		
		
		private string Mirror01StateName = "IsMirror01";
		
		private string Mirror01AniName = "Base Layer.Mirror_01";
		
		
		private string Mirror02StateName = "IsMirror02";
		
		private string Mirror02AniName = "Base Layer.Mirror_02";
		
		private string SmileStateName = "IsSmile";
		
		private string SmileAniName = "Base Layer.Smile";
		
		private string WinStateName = "IsWin";
		
		private string WinAniName = "Base Layer.Win";
		
		public ParticleSystem BigPar;
		
		public ParticleSystem SmallPar;
		
		public GameObject previousButton;
		
		private AudioSource audioSource;
		
		/// <summary>
		/// Maps a full animation state path to a resource name under "Sounds/"; a path with no
		/// entry gets no sound.
		/// </summary>
		private Dictionary<string, string> dicCharacterAnimAudio;
		
		private bool isPlaingIdle = false;
		
		public Camera avatarCamera;
		
		/// <summary>
		/// Set once the avatar capture has begun, so later load-level events don't start it again.
		/// </summary>
		private bool isEndHomeScene = false;
		protected override void Start ()
		{
			base.Start ();
			
			InitData();
			
			StartCoroutine(InitCharacter());
		}
		
		
		/// <summary>
		/// Reads the current hair, swaps any non-default style for the default style in the same
		/// color, and records the change before the idle loop starts. Each wait on IsAllClothReady
		/// is needed because the later steps read or replace clothing that loads asynchronously.
		/// </summary>
		private IEnumerator InitCharacter()
		{
			characterController = dressController.CreateMainCharacter(true);
			
			mCharacterTrans = dressController.mCharacterTrans;
			
			mCharacterTrans.localPosition = Vector3.zero;
			
			characterAnimator = mCharacterTrans.GetComponent<Animator>();
			
			characterAnimator.runtimeAnimatorController = targetAnimatorController;
			
			mSceneRootTrans = dressController.mCharacterRootTrans;
			
			initPos = mSceneRootTrans.localPosition;
			
			mSceneRootTrans.localPosition = new Vector3(0, 0, 0);
			
			while(!characterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}
			
			// Reads the hair the character is wearing now, which becomes hairId and, if it
			// differs, hairColor.
			TallenorAssetData pData = characterController.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair);
			
			gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);
			
			this.hairId = pData.targetAssetId;
			
			if(pData.targetColorType != hairColor) hairColor = pData.targetColorType;
			
			// Decoration children are hidden for the scene, and OnUnRegister shows them again.
			foreach(Transform trans in mCharacterTrans)
			{
				if(trans.name.Contains("hairdeco"))
				{
					hairDecoTrans = trans;
					
					trans.gameObject.SetActive(false);
				}
			}
			
			string oldId = string.Empty;
			
			// For example, hairId "x_004" is not a default id, so the default-style id for
			// hairColor is requested and oldId is set to it; when the hair is already default,
			// oldId stays empty.
			if(!hairId.Contains("001"))
			{
				oldId = gamedata.HairTypeID[HairType.Default][hairColor];
				characterController.RequestNewClothByDesign(oldId, false);
			}
			
			// Sets hairType from the original hairId, so the style is kept even though a default
			// one is now shown.
			RestHairType();
			
			while(!characterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}
			
			characterController.SaveHairRecord(oldId, hairId);
			
			audioSource = (GetComponent<AudioSource>() == null) ? gameObject.AddComponent<AudioSource>() : GetComponent<AudioSource>();
			audioSource.playOnAwake = false;
			audioSource.spread = 0;
			
			// Started by name so that PlayIdleAnim and OnUnRegister can stop it.
			StartCoroutine("PlayIdleAnima");
		}
		
		/// <summary>
		/// Maps the first matching substring to a style, so "002" matches before "003". If no
		/// substring matches, hairType is left as it was.
		/// </summary>
		private void RestHairType()
		{
			if(hairId.Contains("001"))
			{
				hairType = HairType.Default;
			}
			
			else if(hairId.Contains("002"))
			{
				hairType = HairType.Hair_02;
			}
			
			else if(hairId.Contains("003"))
			{
				hairType = HairType.Hair_03;
			}
			
			else if(hairId.Contains("004"))
			{
				hairType = HairType.Hair_04;
			}
			
			else if(hairId.Contains("005"))
			{
				hairType = HairType.Hair_05;
			}
			
			else if(hairId.Contains("006"))
			{
				hairType = HairType.Hair_06;
			}
			
			else if(hairId.Contains("007"))
			{
				hairType = HairType.Hair_07;
			}
			
			else if(hairId.Contains("008"))
			{
				hairType = HairType.Hair_08;
			}
			
			else if(hairId.Contains("009"))
			{
				hairType = HairType.Horsetail;
			}
			
			else if(hairId.Contains("010"))
			{
				hairType = HairType.Chaplet;
			}
		}
		
		/// <summary>
		/// Each of the six salon items gets count 5, value 18 and an incomplete flag. Add throws on
		/// a duplicate key, so this must run only once per instance.
		/// </summary>
		private void InitData()
		{
			GameGenerateItemCount.Add(GameSalonItemId.Shampo, 5);
			GameGenerateItemCount.Add(GameSalonItemId.Shower, 5);
			GameGenerateItemCount.Add(GameSalonItemId.Drier, 5);
			GameGenerateItemCount.Add(GameSalonItemId.Bacteria_comb, 5);
			GameGenerateItemCount.Add(GameSalonItemId.Dye, 5);
			GameGenerateItemCount.Add(GameSalonItemId.Comb, 5);
			
			GameGenerateItemValue.Add(GameSalonItemId.Shampo, 18);
			GameGenerateItemValue.Add(GameSalonItemId.Shower, 18);
			GameGenerateItemValue.Add(GameSalonItemId.Drier, 18);
			GameGenerateItemValue.Add(GameSalonItemId.Bacteria_comb, 18);
			GameGenerateItemValue.Add(GameSalonItemId.Dye, 18);
			GameGenerateItemValue.Add(GameSalonItemId.Comb, 18);
			
			ItemCompleteState.Add(GameSalonItemId.Shampo, false);
			ItemCompleteState.Add(GameSalonItemId.Shower, false);
			ItemCompleteState.Add(GameSalonItemId.Drier, false);
			ItemCompleteState.Add(GameSalonItemId.Bacteria_comb, false);
			ItemCompleteState.Add(GameSalonItemId.Dye, false);
			ItemCompleteState.Add(GameSalonItemId.Comb, false);
			
			
			
			dicCharacterAnimAudio = new Dictionary<string, string>();

			dicCharacterAnimAudio.Add("Base Layer.Win", "2.09");
		}
		
		protected override void OnRegister()
		{
			base.OnRegister();
			
			// Resets this scene's stored value to 0 and replaces the music with the room
			// background track on loop.
			gameData.SetSceneValue(GameSceneId.HairSalon, 0);
			
			soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
			
			currentIndex = 0;
			
			loadLevelSignal.AddListener(ProcessLoadLevelEvent);
			
			mPayItemAnimationSignal.AddListener(ChangeChangeNextItem);
			
			mChageHairColorSignal.AddListener(ChangeHairColor);
			
			mPlayIdleAniSignal.AddListener(PlayIdleAnim);
			
			mChangeMaterialColorSignal.AddListener(SetMaterialColor);
			
			mChangeNextItemSignal.AddListener(StartNext);//change next item

			mChangePreviousItemSignal.AddListener(StartPrevious);//change previous item

			mChangeHairTypeSignal.AddListener(ChangeHairType);
			
			StartCoroutine(StartFlurryEvent());
			
			mChangeColorToNextSignal.AddListener(ChangeHairColorToNext);
		}
		
		void OnApplicationFocus(bool focus)
		{
			if(!focus) pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
		}
		
		void OnApplicationQuit()
		{
			pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
		}
		
		private IEnumerator StartFlurryEvent()
		{
			while(!gameMainController.SceneTranstionFinished)
				yield return new WaitForEndOfFrame();
			
			pluginManager.StartSceneEntryFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
			
			if(gameMainController.GetSceneIsLocked(mCurSceneId))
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
		}
		
		private IEnumerator waitSceneUnlock()
		{
			while(gameMainController.GetSceneIsLocked(mCurSceneId))
				yield return new WaitForEndOfFrame();
			
			pluginManager.ChangeCurSceneDurationFlurry();
		}
		
		/// <summary>
		/// Ends the duration call using the current lock state, then puts back the chosen hair
		/// (hairType with hairColor) and the decoration before detaching every handler and
		/// animation.
		/// </summary>
		protected override void OnUnRegister()
		{
			if(gameMainController.GetSceneIsLocked(mCurSceneId))
			{
				StopCoroutine("waitSceneUnlock");
				pluginManager.EndCurSceneDurationFlurry(mCurSceneId, true);
			}
			else
				pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
			
			if(hairDecoTrans != null) hairDecoTrans.gameObject.SetActive(true);
			// Because ChangeHairType never stores Default in hairType, this restores the last
			// non-default style even if the default preview is showing.
			characterController.RequestNewClothByDesign(gamedata.HairTypeID[hairType][hairColor], false);
			
			mChangeColorToNextSignal.RemoveListener(ChangeHairColorToNext);
			
			loadLevelSignal.RemoveListener(ProcessLoadLevelEvent);

			mChangeNextItemSignal.RemoveListener(StartNext);

			mChangePreviousItemSignal.RemoveListener(StartPrevious);
			
			mSceneRootTrans.localPosition = initPos;
			
			currentIndex = 0;
			
			mPayItemAnimationSignal.RemoveListener(ChangeChangeNextItem);
			
			mChageHairColorSignal.RemoveListener(ChangeHairColor);
			
			mPlayIdleAniSignal.RemoveListener(PlayIdleAnim);
			
			mSceneRootTrans.localPosition = Vector3.zero;
			
			StopCoroutine("PlayCharacterAnimation");
			
			StopCoroutine("PlayIdleAnima");
			
			mChangeMaterialColorSignal.RemoveListener(SetMaterialColor);
			
			mChangeHairTypeSignal.RemoveListener(ChangeHairType);
			
			characterAnimator.runtimeAnimatorController = null;
			
			targetAnimatorController = null;
			base.OnUnRegister();
		}
		
		/// <summary>
		/// The S and W keys move forward and back one item, like StartNext and StartPrevious.
		/// </summary>
		private void Update()
		{
			if(Input.GetKeyDown(KeyCode.S)&&!IsMoving)
			{
				StartCoroutine("NextItem",1);
			}
			
			if(Input.GetKeyDown(KeyCode.W)&&!IsMoving)
			{
				StartCoroutine("NextItem",-1);
			}
		}
		
		/// <summary>
		/// Plays the completion effect, and the first time the current item finishes it dispatches
		/// that item's star count and value. The cast treats currentIndex as a GameSalonItemId, so
		/// an index without a matching key throws KeyNotFoundException.
		/// </summary>
		private void ChangeChangeNextItem(bool isChangeItem)
		{
			StartCoroutine("PlayParicleEffect");
			if(!IsMoving)
			{
				if(!ItemCompleteState[(GameSalonItemId)currentIndex])
				{
					ItemCompleteState[(GameSalonItemId)currentIndex] = true;
					mGenerateStarSingal.Dispatch(GameGenerateItemCount[(GameSalonItemId)currentIndex],GameGenerateItemValue[(GameSalonItemId)currentIndex]);
				}
				
				StartCoroutine("PlayCharacterAnimation", isChangeItem);
			}
		}
		
		/// <summary>
		/// The big effect plays for every item except the last, which gets the small one; both are
		/// switched off after one second.
		/// </summary>
		private IEnumerator PlayParicleEffect()
		{
			soundManager.PlaySound(CustomSoundMapping.Map.CompleteStarParticle, SoundLayer.Main, false);
			
			if(currentIndex < SalonGameObjects.Length - 1)
			{
				BigPar.gameObject.SetActive(true);
			}
			else{
				SmallPar.gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(1);
			BigPar.gameObject.SetActive(false);
			SmallPar.gameObject.SetActive(false);
		}
		
		private void StartNext()
		{
			if(IsMoving) return;
			StartCoroutine("NextItem",1);
		}
		
		/// <summary>
		/// Previews the default style before moving back; hairType keeps the last real style.
		/// </summary>
		private void StartPrevious()
		{
			ChangeHairType(HairType.Default);
			
			StartCoroutine("NextItem",-1);
		}
		
		/// <summary>
		/// Moves by index (+1 or -1) only if the result stays in range. For example, with 6 items,
		/// +1 at index 5 or -1 at index 0 does nothing. The down clip plays, the old item and plate
		/// are hidden, the new ones are shown, and then the up clip plays.
		/// </summary>
		private IEnumerator NextItem(int index)
		{
			if(index > 0  && currentIndex < SalonGameObjects.Length -1 || index < 0 && currentIndex > 0)
			{
				IsMoving = true;
				allItemAnima.clip = allItemAnima.GetClip("Salon_ItemDown");
				allItemAnima.Play();
				yield return new WaitForSeconds(allItemAnima.clip.length);
				SalonGameObjects[currentIndex].SetActive(false);
				plates[currentIndex].SetActive(false);
				
				currentIndex += index;
				
				SalonGameObjects[currentIndex].SetActive(true);
				plates[currentIndex].SetActive(true);
				allItemAnima.clip = allItemAnima.GetClip("Salon_ItemUp");
				allItemAnima.Play();
				yield return new WaitForSeconds(allItemAnima.clip.length);
				IsMoving = false;
			}
		}
		
		/// <summary>
		/// Stays silent and stops any clip when the music layer is muted, when the animation has no
		/// mapped sound, or when the resource fails to load.
		/// </summary>
		private void PlayAnimAudio(string name)
		{
			if(soundManager.IsLayerMuted(SoundLayer.Music))
			{
				audioSource.Stop();
				return;
			}
			
			string pAudioName = GetCharacterAnimAudio(name);
			
			if(string.IsNullOrEmpty(pAudioName))
			{
				audioSource.Stop();
				return;
			}
			
			AudioClip clip = Resources.Load("Sounds/" + pAudioName, typeof(AudioClip)) as AudioClip;
			
			if(clip == null) 
			{
				audioSource.Stop();
				return;
			}
			
			audioSource.clip = clip;
			
			audioSource.Play();
		}
		
		public string GetCharacterAnimAudio(string pTargetAnimName)
		{
			return dicCharacterAnimAudio.ContainsKey(pTargetAnimName) ? dicCharacterAnimAudio[pTargetAnimName] : string.Empty;
		}
		
		/// <summary>
		/// Always stores the new color, but writes a hair record and updates hairId only after the
		/// Comb item is complete.
		/// </summary>
		private void ChangeHairColor(AssetColorType color)
		{
			hairColor = color;
			
			if(ItemCompleteState[GameSalonItemId.Comb])
			{
				characterController.SaveHairRecord(hairId, gamedata.HairTypeID[hairType][hairColor]);
				hairId = gamedata.HairTypeID[hairType][hairColor];
			}
		}
		
		/// <summary>
		/// Applies the default style in the current color, then records it against hairId once the
		/// clothing has loaded.
		/// </summary>
		private void ChangeHairColorToNext()
		{
			string id = gamedata.HairTypeID[HairType.Default][hairColor];
			
			characterController.RequestNewClothByDesign(gamedata.HairTypeID[HairType.Default][hairColor], false);
			
			StartCoroutine("changeColor",id);
		}
		
		private IEnumerator changeColor(string id)
		{
			while(!characterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}
			characterController.SaveHairRecord(id, hairId);
		}
		
		/// <summary>
		/// Always applies and records the requested id, but only a non-default type updates
		/// hairType.
		/// </summary>
		private void ChangeHairType(HairType type)
		{
			string id = gamedata.HairTypeID[type][hairColor];
			
			characterController.RequestNewClothByDesign(id, false);
			
			hairId = id;
			
			if(type == HairType.Default) return;
			
			hairType = type;
		}
		
		/// <summary>
		/// true restarts the idle loop from a fresh delay; false stops it and clears the Win and
		/// idle flags so the Animator leaves those states.
		/// </summary>
		private void PlayIdleAnim(bool value)
		{
			if(value)
			{
				isPlaingIdle = true;
				StopCoroutine("PlayIdleAnima");
				StartCoroutine("PlayIdleAnima");
			}
			
			else 
			{
				isPlaingIdle = false;
				StopCoroutine("PlayIdleAnima");
				characterAnimator.SetBool(WinStateName, false);
				characterAnimator.SetBool(IdleStateName, false);
			}
		}

		/// <summary>
		/// Waits 2 to 5 whole seconds (the int overload of Random.Range excludes 6), raises the
		/// idle flag, waits until the Animator reaches the idle state, holds for that clip's
		/// length, and then starts itself again by name. Each isPlaingIdle check lets
		/// PlayIdleAnim(false) end it partway through, and while the flag is false the loop exits
		/// after the first delay.
		/// </summary>
		private IEnumerator PlayIdleAnima()
		{
			int random = Random.Range(2,6);
			
			yield return new WaitForSeconds(random);
			
			if(!isPlaingIdle) yield break;
			
			characterAnimator.SetBool(IdleStateName, true);
			
			animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
			
			while(!animatorInfo.IsName(IdleAniName) && isPlaingIdle)
			{
				animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
				yield return new WaitForEndOfFrame();
			}
			if(!isPlaingIdle) yield break;
			
			// No entry in dicCharacterAnimAudio matches the idle path, so this call stops
			// audioSource rather than playing a sound.
			PlayAnimAudio(IdleAniName);
			
			yield return new WaitForSeconds(animatorInfo.length);
			
			if(!isPlaingIdle) yield break;
			
			characterAnimator.SetBool(IdleStateName, false);
			
			StartCoroutine("PlayIdleAnima");
		}
		
		
		/// <summary>
		/// Picks a reaction from currentIndex. Indices 0 and 1 smile; indices from 2 up to the
		/// second-to-last pick Mirror01 or Mirror02 at random (Range(1,3) gives 1 or 2); the last
		/// index plays Win with its sound. Each branch sets its flag, waits until the state is
		/// entered, holds for the clip length and clears the flag, then the idle loop restarts.
		/// When isChangeItem is true it then moves to the next item.
		/// </summary>
		private IEnumerator PlayCharacterAnimation(bool isChangeItem)
		{
			
			yield return new WaitForEndOfFrame();
			
			if(currentIndex <= 1)
			{
				
				characterAnimator.SetBool(SmileStateName, true);
				
				animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
				
				while(!animatorInfo.IsName(SmileAniName))
				{
					animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
					yield return new WaitForEndOfFrame();
				}
				
				yield return new WaitForSeconds(animatorInfo.length);
				
				characterAnimator.SetBool(SmileStateName, false);
				
			}
			
			else if(currentIndex < SalonGameObjects.Length - 1 && currentIndex > 1)
			{
				int random = Random.Range(1,3);
				
				if(random == 1)
				{
					
					characterAnimator.SetBool(Mirror01StateName, true);
					
					animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
					
					while(!animatorInfo.IsName(Mirror01AniName))
					{
						animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
						yield return new WaitForEndOfFrame();
					}
					
					yield return new WaitForSeconds(animatorInfo.length);
					
					characterAnimator.SetBool(Mirror01StateName, false);
				}
				
				else
				{
					characterAnimator.SetBool(Mirror02StateName, true);
					
					animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
					
					while(!animatorInfo.IsName(Mirror02AniName))
					{
						animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
						yield return new WaitForEndOfFrame();
					}
					
					yield return new WaitForSeconds(animatorInfo.length);
					
					characterAnimator.SetBool(Mirror02StateName, false);
				}
			}
			
			else if(currentIndex == SalonGameObjects.Length - 1)
			{
				characterAnimator.SetBool(WinStateName, true);
				
				animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
				
				while(!animatorInfo.IsName(WinAniName))
				{
					animatorInfo = characterAnimator.GetCurrentAnimatorStateInfo(0);
					yield return new WaitForEndOfFrame();
				}
				
				PlayAnimAudio(WinAniName);
				
				yield return new WaitForSeconds(animatorInfo.length);
				
				characterAnimator.SetBool(WinStateName, false);
			}
			
			StopCoroutine("PlayIdleAnima");
			StartCoroutine("PlayIdleAnima");
			
			if(isChangeItem)
			{
				StartCoroutine("NextItem",1);
			}
		}
		
		/// <summary>
		/// Tints every material in materials through its "_Discolor" property with the color for
		/// hairColor.
		/// </summary>
		private void SetMaterialColor()
		{
			Color tempColor = dressController.GetTargetColorByColorType(hairColor);
			
			foreach(Material material in materials)
			{
				material.SetColor("_Discolor", tempColor);
			}
		}
		
		/// <summary>
		/// Faces the character forward in Idle, places avatarCamera in front of it, captures an
		/// 80x80 image, and clears the alpha of each pixel where the AvatarMask texture is
		/// transparent. It saves the image and the character's name and clothing. The mask is read
		/// with the same indices, so it must hold at least 6400 pixels.
		/// </summary>
		private IEnumerator TakeCharacterAvatarImage()
		{
			mCharacterTrans.localEulerAngles = Vector3.zero;
			
			characterAnimator.Play("Idle", 0 , 0.0f);
			
			characterAnimator.SetBool("IsWave", false);
			characterAnimator.SetBool("IsDress", false);
			
			yield return new WaitForEndOfFrame();
			
			avatarCamera.gameObject.SetActive(true);
			
			avatarCamera.transform.SetParent(mCharacterTrans);
			avatarCamera.transform.localPosition = new Vector3(0f, 1.06f, 0.56f);
			avatarCamera.transform.localEulerAngles = new Vector3(0, -180, 0);
			
			yield return new WaitForEndOfFrame();
			
			Texture2D pTex = pluginManager.TakeCameraScreenCapture(avatarCamera, 80, 80);
			
			Color[] pColors = pTex.GetPixels();
			Destroy(pTex);
			
			Texture2D pMaskTex = Resources.Load("brush/AvatarMask", typeof(Texture)) as Texture2D;
			
			Color[] pMaskColors = pMaskTex.GetPixels();
			
			Texture2D pNewTex = new Texture2D(80, 80, TextureFormat.ARGB32, false);
			
			for(int i = 0; i < pColors.Length; ++i)
			{
				if(pMaskColors[i].a == 0)
				{
					pColors[i].a = 0;
				}
			}
			
			pNewTex.SetPixels(pColors);
			pNewTex.Apply();
			
			pluginManager.SaveTextureToPersistentDataPath(pNewTex, pluginManager.characterAvatarImagePath);
			Destroy(pNewTex);
			
			recordStateModel.SetString(gameData.characterNameKey, gameData.curCharacterName);
			
			dressController.SaveMainCharacterClothRecord();
			
			yield return new WaitForEndOfFrame();
			
			avatarCamera.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Takes the avatar only if the Comb item is complete, and only once per scene.
		/// </summary>
		private void ProcessLoadLevelEvent(GameSceneId pSceneID)
		{
			if(!ItemCompleteState[GameSalonItemId.Comb]) return;
			
			if(isEndHomeScene) return;
			
			isEndHomeScene = true;
			
			StartCoroutine(TakeCharacterAvatarImage());
		}
	}
}
