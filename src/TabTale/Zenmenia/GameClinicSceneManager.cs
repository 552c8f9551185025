/*
 * Runs the clinic scene: it builds and dresses a separate patient character, then drives its
 * Animator through treatment animations that arrive as signals. Coroutines change Animator bools
 * (IsPlayAin, one bool per item, IsWin, IsLook) and poll the current state name to know when each
 * animation starts and ends. They share isPlaying, itemCompleteCount, ItemCompleteState and
 * animatorInfo. PlayIdleAnima keeps restarting itself to play idle looks between treatments.
 * OnRegister sets up data and listeners and hides the main character, InitCharacter builds the
 * patient, and OnUnRegister undoes both. Update starts the voice audio that belongs to each
 * animation.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;using strange.extensions.command.impl;
using System;
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia {
	public class GameClinicSceneManager : GameView {
		public UnityEngine.Animation CupAnim;
		public UnityEngine.Animation IceBagAnim;
		public UnityEngine.Animation TowelAnim;
		public UnityEngine.Animation PillAnim;
		/// <summary>
		/// Blocks new treatments while one runs: PlayAni sets it and returns early while it is
		/// true, and PlayAniFinish clears it.
		/// </summary>
		private bool isPlaying = false;
		/// <summary>
		/// Holds the clip name that PlayAnimAudio last looked up.
		/// </summary>
		private string mCurAnimName = string.Empty;
		/// <summary>
		/// faceMaterial and headMaterial are appended to the head renderer as extra material slots,
		/// and MaterialColorFade fades their alpha.
		/// </summary>
		public Material faceMaterial;
		public Material headMaterial;

		[Inject]
		public GamePlayerDressController dressController {get;set;}

		[Inject]
		public GameData gameData {get;set;}
		
		[Inject]
		public IsClinicCanDragSignal mIsCanDragSignal { get; set; }
		
		[Inject]
		public ClinicPlayAniSignal mClinicPlayAniSignal { get; set; }
		
		[Inject]
		public GenerateStarSingal mGenerateStarSingal { get; set; }
		
		[Inject]
		public PlayStandLoopSignal mPlayStandLoopSignal { get; set; }
		
		[Inject]
		public StopPlayStandLoopSignal mStopPlayStandLoopSignal { get; set; }
		
		[Inject]
		public PlaySparyAnimSingal mPlaySparyAnimSingal { get; set; }
		
		[Inject]
		public GameMakeupController makeupController { get; set; }
		
		[Inject]
		public ClinicItemUpDownStateSignal mClinicItemUpDownStateSignal { get; set; }

		[Inject]
		public GameMainController gameMainController {get;set;}

		[Inject]
		public GamePluginManager pluginManager {get;set;}

		[Inject]
		public SoundManager soundManager {get;set;}

		/// <summary>
		/// MaterialColorFade activates this for the head fade and destroys it when the fade ends.
		/// </summary>
		public ParticleSystem IceBagPar;
		private AudioSource audioSource;
		protected override void Start()
		{
			base.Start();
			StartCoroutine(InitCharacter());
		}
		/// <summary>
		/// Creates the patient and requests its clothing. It then waits until all clothing is
		/// ready, because the morph signal and the head renderer edits below need the loaded
		/// meshes.
		/// </summary>
		private  IEnumerator InitCharacter()
		{
			characterController = dressController.CreateNewCharaterTrans("Stooge_0",DressPersonType.tallenor,0);
			dressController.mCurCharacterController = characterController;
			mCharacterTrans = characterController.transform;	
			characterController.RequestNewClothByDesign("model_basic_001_body_001", false);
			characterController.RequestNewClothByDesign("model_basic_001_head_001", false);
			characterController.RequestNewClothByDesign("model_makeup_001_eyecolor_001", false);
			characterController.RequestNewClothByDesign("model_makeup_001_eyebrow_001", false);
			characterController.RequestNewClothByDesign("model_makeup_001_eyelash_001", false);
			characterController.RequestNewClothByDesign("model_basic_001_eyeshadow_001", false);
			characterController.RequestNewClothByDesign("towel_hospitalgown_item", false);
			// hairId is copied from the main character in OnRegister; if it is still empty, a
			// default hair is used.
			if(hairId != string.Empty){
				characterController.RequestNewClothByDesign(hairId, false);
			}else{
				characterController.RequestNewClothByDesign("hairsalon_hair_item_002_1", false);
			}
			mCharacterTrans.localPosition = Vector3.zero;
			
			// The Animator is taken from the patient and given targetAnimatorController, which
			// OnUnRegister clears again.
			charaterAnimator = mCharacterTrans.GetComponent<Animator>();
			
			charaterAnimator.runtimeAnimatorController = targetAnimatorController;
			while (!characterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}			
			gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);
			
			yield return new WaitForEndOfFrame();
			// Grows the head renderer's material array by two. For example, 3 existing materials
			// become an array of 5: slots 0-2 are copied, slot 3 gets faceMaterial and slot 4 gets
			// headMaterial.
			if (faceMaterial != null && headMaterial != null)
			{
				TallenorAssetData tempTallenorAssetData = characterController.GetDressupStatusRef(AssetCategoryType.Basic_Head);
				Material[] tempMaterials = new Material[tempTallenorAssetData.targetSMRs[0].materials.Length + 2];
				for (int i = 0; i < tempTallenorAssetData.targetSMRs[0].materials.Length; i++)
				{
					tempMaterials[i] = tempTallenorAssetData.targetSMRs[0].materials [i];
				}
				tempMaterials[tempMaterials.Length - 1] = headMaterial;
				tempMaterials[tempMaterials.Length - 2] = faceMaterial;
				// Alpha is reset to 1 because MaterialColorFade drives these materials down to 0.
				headMaterial.SetColor("_Color", new Color(1,1,1,1));
				faceMaterial.SetColor("_Color", new Color(1,1,1,1));
				tempTallenorAssetData.targetSMRs[0].sharedMaterials = tempMaterials;
			}

			// Reuses an existing AudioSource or adds one. It is assigned last, so PlayAnimAudio's
			// null check also ensures charaterAnimator has been set.
			audioSource = gameObject.GetComponent<AudioSource>() == null ? gameObject.AddComponent<AudioSource>() : gameObject.GetComponent<AudioSource>();
			audioSource.playOnAwake = false;
			audioSource.spread = 0;
		}

		/// <summary>
		/// Switches the music and subscribes the signal handlers. It builds the lookup tables,
		/// starts analytics tracking, and hides the main character while the patient is shown.
		/// </summary>
		protected override void OnRegister()
		{
			base.OnRegister ();
			soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
			mClinicPlayAniSignal.AddListener(PlayAni);
			mPlayStandLoopSignal.AddListener(PlayStandLoop);
			mStopPlayStandLoopSignal.AddListener(StopPlayStandLoop);
			mPlaySparyAnimSingal.AddListener(StartPlaySprayAnima);
			// InitData uses Dictionary.Add, so it may only run once per instance; a second call
			// would throw on the existing keys.
			InitData();
			StartCoroutine(StartFlurryEvent());
			/// get Hair info
			if(dressController.mCharacterTrans != null){
				var clothData = dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair);
				hairId = clothData.targetAssetId;

				// The main character's active state is stored so that OnUnRegister can restore it.
				characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
				dressController.mCharacterTrans.gameObject.SetActive(false);
			}

			// Started by name so that the StopCoroutine("PlayIdleAnima") calls elsewhere can
			// cancel it; Unity only stops string-started coroutines by name.
			StartCoroutine("PlayIdleAnima");
		}

		/// <summary>
		/// Waits for the scene transition to finish, then records scene entry and starts the
		/// duration event, both tagged with the lock state. If the scene is locked, it also watches
		/// for the unlock.
		/// </summary>
		private IEnumerator StartFlurryEvent()
		{
			while(!gameMainController.SceneTranstionFinished ){
				yield return new WaitForEndOfFrame();
			}
			if(gameMainController.GetSceneIsLocked(mCurSceneId)){
				pluginManager.RecordSceneEnteredFlurry(mCurSceneId, true);
				pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
				StartCoroutine("waitSceneUnlock");
			}else{
				pluginManager.RecordSceneEnteredFlurry(mCurSceneId, false);
				pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
			}
		}
		/// <summary>
		/// Polls every frame until the scene unlocks, then calls ChangeCurSceneDurationFlurry.
		/// </summary>
		private IEnumerator waitSceneUnlock()
		{
			while(gameMainController.GetSceneIsLocked(mCurSceneId)){
				yield return new WaitForEndOfFrame();
			}
			pluginManager.ChangeCurSceneDurationFlurry();

		}
		/// <summary>
		/// Ends the duration event with the current lock state and removes every listener added in
		/// OnRegister. It resets the clinic data and removes the patient.
		/// </summary>
		protected override void OnUnRegister()
		{	
			if(gameMainController.GetSceneIsLocked(mCurSceneId)){
				StopCoroutine("waitSceneUnlock");
				pluginManager.EndCurSceneDurationFlurry(mCurSceneId, true);
			}else{
				pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
			}
			mClinicPlayAniSignal.RemoveListener(PlayAni);
			gameData.InitClinicData();
			gameData.SetSceneValue(GameSceneId.Clinic, 0);
			mPlayStandLoopSignal.RemoveListener(PlayStandLoop);
			mStopPlayStandLoopSignal.RemoveListener(StopPlayStandLoop);
			mPlaySparyAnimSingal.RemoveListener(StartPlaySprayAnima);
			makeupController.Clean();
			if(charaterAnimator!=null){
				charaterAnimator.runtimeAnimatorController = null;
			}

			targetAnimatorController = null;
			// The current controller is pointed back at the main character before the patient's
			// controller is removed.
			dressController.mCurCharacterController = dressController.mCharacterController;
			dressController.RemoveCharacterController(characterController.selfCharacterName);
			if(dressController.mCharacterTrans != null){
				dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
			}
			base.OnUnRegister();
		}

		/// <summary>
		/// Runs every frame from Update. A clip is started only in frames where the current state
		/// has just begun (normalizedTime at most 0.001). For example, a state playing clip
		/// "Clinic_dazhen" loads "Sounds/2.16" and plays it.
		/// </summary>
		private void PlayAnimAudio() {

			if (audioSource == null)
			{
				return;
			}
			// When the Main layer is muted, any playing clip is stopped and nothing new starts.
			if(soundManager.IsLayerMuted(SoundLayer.Main)){
				if(audioSource.isPlaying)
					audioSource.Stop();
				return;
			}
				
			AnimatorClipInfo[] animInfos = charaterAnimator.GetCurrentAnimatorClipInfo(0);
			if (animInfos.Length == 0)
			{
				return;
			}
			AnimatorStateInfo animatorStateInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
			if (animatorStateInfo.normalizedTime > 0.001f)
			{
                return;
            }
            mCurAnimName = animInfos[0].clip.name;
                
            string tempAudioName = GetCharacterAnimAudio(mCurAnimName);
            // Animations with no mapped sound, or with a missing resource, stop the previous clip
            // instead of letting it continue.
            if (string.IsNullOrEmpty(tempAudioName))
            {
                audioSource.Stop();
                return;
            }

			AudioClip tempClip = Resources.Load("Sounds/"+tempAudioName, typeof(AudioClip)) as AudioClip;
			if (tempClip == null)
			{
				audioSource.Stop();
				return;
			}
			audioSource.clip = tempClip;
			audioSource.Play();
		}
		private void Update() {
			PlayAnimAudio();
		}
		#region COVERT

			/// <summary>
			/// Returns an empty string for clip names without an entry, which PlayAnimAudio treats
			/// as silence.
			/// </summary>
			public string GetCharacterAnimAudio(string pTargetAnimName)
		{
			return dicCharacterAnimAudio.ContainsKey(pTargetAnimName)?dicCharacterAnimAudio[pTargetAnimName]:string.Empty;
		}
		#endregion
		
		#region TALLENOR Voice
		/// <summary>
		/// idleStateName is an Animator bool; idleAnimName is the full state path that
		/// PlayIdleAnima waits for.
		/// </summary>
		private string idleStateName = "IsLook";
		private string idleAnimName = "Base Layer.Stand_Look";
		
		#endregion
		#region Init Clinic Data

		private GameSceneId mCurSceneId = GameSceneId.Clinic;
		/// <summary>
		/// Each of the eight items is given a count of 5 and a value of 13, which PlayAniFinish
		/// passes to the star signal. GameGenerateItemValue.Count (8) is also the number of
		/// completions that triggers the win.
		/// </summary>
		private Dictionary<GameClinicItemId, int> GameGenerateItemCount = new Dictionary<GameClinicItemId, int>();
		private Dictionary<GameClinicItemId, int> GameGenerateItemValue = new Dictionary<GameClinicItemId, int>();
		/// <summary>
		/// Full state paths that PlayCharaterAni polls for. Corron and Spray share the Spray state.
		/// </summary>
		private Dictionary<GameClinicItemId,string> mCharacterClinicAniNames;
		private string hairId = string.Empty;

		/// <summary>
		/// Animator bool for each item; Corron and Spray share IsSpray.
		/// </summary>
		private Dictionary<GameClinicItemId,string> mCharacterClinicStateNames;
		private AnimatorStateInfo animatorInfo;
		private Animator charaterAnimator;
		public RuntimeAnimatorController targetAnimatorController;
		private Transform mCharacterTrans;
		private GameCharacterController characterController;
		private bool isPlaingIdle = false;
		private bool characterActiveStatus;
		
		

		/// <summary>
		/// Marks which items have finished; PlayAniFinish reads it to move the item groups.
		/// </summary>
		public Dictionary<GameClinicItemId, bool> ItemCompleteState = new Dictionary<GameClinicItemId, bool>();
		/// <summary>
		/// Counts accepted PlayAni calls, not distinct items. It is compared with 8 to decide the
		/// win.
		/// </summary>
		private int itemCompleteCount = 0;
		/// <summary>
		/// Alpha lost per second, so a fade from 1 to 0 takes about 2 seconds.
		/// </summary>
		private float fadeSpeed = 0.5f;

		
		/// <summary>
		/// Maps animation clip names to sound resource names under Sounds/.
		/// </summary>
		private Dictionary<string, string> dicCharacterAnimAudio;
		private void InitData()
		{
			itemCompleteCount = 0;
			GameGenerateItemCount.Add (GameClinicItemId.Corron, 5);
			GameGenerateItemCount.Add (GameClinicItemId.IceBag, 5);
			GameGenerateItemCount.Add (GameClinicItemId.Injector, 5);
			GameGenerateItemCount.Add (GameClinicItemId.Pill, 5);
			GameGenerateItemCount.Add (GameClinicItemId.Spray, 5);
			GameGenerateItemCount.Add (GameClinicItemId.Stethoscope, 5);
			GameGenerateItemCount.Add (GameClinicItemId.Termomete, 5);
			GameGenerateItemCount.Add (GameClinicItemId.Perspective, 5);
			
			GameGenerateItemValue.Add (GameClinicItemId.Corron, 13);
			GameGenerateItemValue.Add (GameClinicItemId.IceBag, 13);
			GameGenerateItemValue.Add (GameClinicItemId.Injector, 13);
			GameGenerateItemValue.Add (GameClinicItemId.Pill, 13);
			GameGenerateItemValue.Add (GameClinicItemId.Spray, 13);
			GameGenerateItemValue.Add (GameClinicItemId.Stethoscope, 13);
			GameGenerateItemValue.Add (GameClinicItemId.Termomete, 13);
			GameGenerateItemValue.Add (GameClinicItemId.Perspective, 13);

			
			mCharacterClinicAniNames = new Dictionary<GameClinicItemId, string> ();
			mCharacterClinicAniNames.Add (GameClinicItemId.Corron, "Base Layer.Spray");
			mCharacterClinicAniNames.Add (GameClinicItemId.IceBag, "Base Layer.IceBag");
			mCharacterClinicAniNames.Add (GameClinicItemId.Injector, "Base Layer.Injection");
			mCharacterClinicAniNames.Add (GameClinicItemId.Pill, "Base Layer.Pill");
			mCharacterClinicAniNames.Add (GameClinicItemId.Spray, "Base Layer.Spray");
			mCharacterClinicAniNames.Add (GameClinicItemId.Stethoscope, "Base Layer.Stethoscope");
			mCharacterClinicAniNames.Add (GameClinicItemId.Termomete, "Base Layer.Thermometer");
			mCharacterClinicAniNames.Add (GameClinicItemId.Perspective, "Base Layer.Smile");
			
			mCharacterClinicStateNames = new Dictionary<GameClinicItemId, string> ();
			mCharacterClinicStateNames.Add (GameClinicItemId.Corron, "IsSpray");
			mCharacterClinicStateNames.Add (GameClinicItemId.IceBag, "IsIceBag");
			mCharacterClinicStateNames.Add (GameClinicItemId.Injector, "IsInjection");
			mCharacterClinicStateNames.Add (GameClinicItemId.Pill, "IsEatPill");
			mCharacterClinicStateNames.Add (GameClinicItemId.Spray, "IsSpray");
			mCharacterClinicStateNames.Add (GameClinicItemId.Stethoscope, "IsStethoscope");
			mCharacterClinicStateNames.Add (GameClinicItemId.Termomete, "IsThermometer");
			mCharacterClinicStateNames.Add (GameClinicItemId.Perspective, "IsSmile");
			
			ItemCompleteState.Add (GameClinicItemId.Corron, false);
			ItemCompleteState.Add (GameClinicItemId.IceBag, false);
			ItemCompleteState.Add (GameClinicItemId.Injector, false);
			ItemCompleteState.Add (GameClinicItemId.Pill, false);
			ItemCompleteState.Add (GameClinicItemId.Spray, false);
			ItemCompleteState.Add (GameClinicItemId.Stethoscope, false);
			ItemCompleteState.Add (GameClinicItemId.Termomete, false);
			ItemCompleteState.Add (GameClinicItemId.Perspective, false);

			dicCharacterAnimAudio = new Dictionary<string, string> ();
			dicCharacterAnimAudio.Add ("Clinic_fubingdai", "2.10");
			dicCharacterAnimAudio.Add ("Clinic_daiji02", "2.15");
			dicCharacterAnimAudio.Add ("Clinic_dazhen", "2.16");
			dicCharacterAnimAudio.Add ("Clinic_shengli", "2.17");
		}
		#endregion
		
		#region GameItemPlayAni
		/// <summary>
		/// Accepts one treatment at a time and disables dragging until PlayAniFinish. It restarts
		/// PlayCharaterAni by name so that an earlier run cannot overlap it.
		/// </summary>
		public void PlayAni(GameClinicItemId itemid)
		{
			if(isPlaying){
				return;
			}

			itemCompleteCount++;
			isPlaying = true;
			mIsCanDragSignal.Dispatch (false);
			StopCoroutine ("PlayCharaterAni");
			charaterAnimator.SetBool("IsPlayAin",false);
			StartCoroutine ("PlayCharaterAni",itemid);
		}
		
		private IEnumerator PlayCharaterAni(GameClinicItemId itemid)
		{		
			// Perspective, Spray and Corron finish at once (stars, dragging re-enabled) and then
			// play either the win or a smile reaction.
			if(itemid == GameClinicItemId.Perspective||itemid == GameClinicItemId.Spray||itemid == GameClinicItemId.Corron){
				PlayAniFinish (itemid);
				
				StopCoroutine("PlayIdleAnima");
				// Reached when this is the eighth accepted call: the item bool is cleared and
				// IsWin is set. The loop waits until the Win state is active, then waits for its
				// length.
				if(itemCompleteCount == GameGenerateItemValue.Count){
					charaterAnimator.SetBool(mCharacterClinicStateNames[itemid],false);
					charaterAnimator.SetBool("IsWin",true);
					while(!animatorInfo.IsName("Win")){
			            animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
			            yield return new WaitForEndOfFrame();
			        }
					TowelAnim.Play("prop_maojin_shengli");
					charaterAnimator.SetBool("IsWin",false);
						yield return new WaitForSeconds(animatorInfo.length);
				}else{
					// Not the last item: the Smile state is played once, and IsSmile is cleared as
					// soon as it is entered so it does not repeat.
					charaterAnimator.SetBool("IsPlayAin",false);
					charaterAnimator.SetBool("IsSmile",true);
					animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
					while(!animatorInfo.IsName("Base Layer.Smile")){
						animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
						yield return new WaitForEndOfFrame();
					}
					charaterAnimator.SetBool("IsSmile",false);
					yield return new WaitForSeconds(animatorInfo.length);
					charaterAnimator.SetBool("IsPlayAin",true);
				}
				StopCoroutine("PlayIdleAnima");
				StartCoroutine("PlayIdleAnima");
				yield break;
			}else{
				// The other four items start their prop animations before the character's bools
				// are set. Stethoscope delays the character by one second, and Injector has no
				// prop.
				switch(itemid){
	                    case GameClinicItemId.Injector:
	                    	break;
	                    
	                    case GameClinicItemId.Stethoscope:
							yield return new WaitForSeconds(1f);
	                    	break;
	                    case GameClinicItemId.Pill:
							CupAnim.Play();
							PillAnim.Play();
							TowelAnim.Play("prop_maojin_chiyao");
	                    	break;
	                    case GameClinicItemId.IceBag:
							IceBagAnim.Play();
							// The ice bag fades the head material, which in MaterialColorFade also
							// shows the particle effect.
							StartCoroutine("MaterialColorFade", headMaterial);
						break;
				}
				StopCoroutine("PlayIdleAnima");
				string stateName = mCharacterClinicStateNames[itemid];
				string animatorInfoName = mCharacterClinicAniNames[itemid];
				
				// The bools are set, the loop waits until the state is entered, and the bools are
				// cleared so the Animator does not re-enter the state. The next loop waits until
				// it leaves.
				charaterAnimator.SetBool("IsPlayAin",true);
				charaterAnimator.SetBool(stateName,true);
				
				animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
				while(!animatorInfo.IsName(animatorInfoName)){
		            animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
		            yield return new WaitForEndOfFrame();
		        }

				charaterAnimator.SetBool(stateName,false);
				charaterAnimator.SetBool("IsPlayAin",false);

				while(animatorInfo.IsName(animatorInfoName)){
		            animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
		            yield return new WaitForEndOfFrame();
		        }
				
				yield return new WaitForEndOfFrame();
			}
			
			// For these four items, completion comes only after their animation has left its
			// state.
			PlayAniFinish (itemid);

			if(itemCompleteCount == GameGenerateItemValue.Count){
				charaterAnimator.SetBool("IsWin",true);
				while(!animatorInfo.IsName("Win")){
		            animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
		            yield return new WaitForEndOfFrame();
		        }
				TowelAnim.Play("prop_maojin_shengli");
				charaterAnimator.SetBool("IsWin",false);
				yield return new WaitForSeconds(animatorInfo.length);
			}else{
				// animatorInfo now describes the state that followed the treatment, so this waits
				// for that state's length.
				yield return new WaitForSeconds(animatorInfo.length);
			}
			
			// After a non-final item, the idle loop is resumed; after the win, it is not
			// restarted.
			if(itemCompleteCount != GameGenerateItemValue.Count){
				if(charaterAnimator.GetBool("IsPlayAin") != true){
					charaterAnimator.SetBool("IsPlayAin",true);
				}
				StopCoroutine("PlayIdleAnima");
				StartCoroutine("PlayIdleAnima");
				yield break;
			}
		
		}

		/// <summary>
		/// Marks the item done. While fewer than 8 have been accepted, finishing a whole group
		/// moves its items. For example, once Corron, IceBag, Spray and Perspective are all done,
		/// Down is dispatched.
		/// </summary>
		private void PlayAniFinish(GameClinicItemId itemid)
		{
			ItemCompleteState[itemid] = true;
			if(itemCompleteCount < ItemCompleteState.Count){
				if(ItemCompleteState[GameClinicItemId.Corron]&&ItemCompleteState[GameClinicItemId.IceBag]&&ItemCompleteState[GameClinicItemId.Spray]&&ItemCompleteState[GameClinicItemId.Perspective]){
					mClinicItemUpDownStateSignal.Dispatch(MoveType.Down);
				}
				if(ItemCompleteState[GameClinicItemId.Injector]&&ItemCompleteState[GameClinicItemId.Termomete]&&ItemCompleteState[GameClinicItemId.Pill]&&ItemCompleteState[GameClinicItemId.Stethoscope]){
					mClinicItemUpDownStateSignal.Dispatch(MoveType.Up);
				}
			}
			
			// Clears the gate and re-enables dragging before the star signal, so a new item can be
			// accepted right away.
			isPlaying = false;
			mIsCanDragSignal.Dispatch (true);
			mGenerateStarSingal.Dispatch (GameGenerateItemCount[itemid], GameGenerateItemValue[itemid]);
			// The injection fades the face material.
			if(itemid == GameClinicItemId.Injector){
				StartCoroutine("MaterialColorFade", faceMaterial);
			}
		}
		
		/// <summary>
		/// Materials whose name contains "head" (any case) wait 1.5 seconds and show the ice bag
		/// particles first. Alpha then drops by deltaTime times fadeSpeed each frame: from 1 at 60
		/// fps, that is about 0.0083 per frame, or about 120 frames.
		/// </summary>
		IEnumerator MaterialColorFade(Material mat)
		{
			if(mat.name.ToLower().Contains("head")){
				yield return new WaitForSeconds(1.5f);
				IceBagPar.gameObject.SetActive(true);
			}
			while(mat.GetColor("_Color").a > 0)
			{
				mat.SetColor("_Color", new Color(1,1,1, mat.GetColor("_Color").a - Time.deltaTime * fadeSpeed));
				yield return new WaitForEndOfFrame();
			}
		
			if(mat.name.ToLower().Contains("head") && IceBagPar!=null)
			{
				GameObject.Destroy(IceBagPar.gameObject);
			}
		}
		#endregion
		#region StandLoopPlay
		/// <summary>
		/// Holds the character in its stand loop by stopping the idle routine and clearing the look
		/// bool; isPlaingIdle also makes a running PlayIdleAnima exit.
		/// </summary>
		private void PlayStandLoop()
		{
			isPlaingIdle = true;
			StopCoroutine("PlayIdleAnima");
			charaterAnimator.SetBool("IsPlayAin",true);
			charaterAnimator.SetBool(idleStateName, false);
		}
		/// <summary>
		/// Ends the stand loop and restarts the idle cycle from its random delay.
		/// </summary>
		private void StopPlayStandLoop()
		{
			isPlaingIdle = false;
			StopCoroutine("PlayIdleAnima");
			StartCoroutine("PlayIdleAnima");
		}
		#endregion
		/// <summary>
		/// Clears the Spray bool and restarts the routine. Its one-frame wait lets the Animator see
		/// the false value before the bool is set again.
		/// </summary>
		private void StartPlaySprayAnima()
		{
			charaterAnimator.SetBool(mCharacterClinicStateNames[GameClinicItemId.Spray],false);
			StopCoroutine("PlaySprayAnima");
			StartCoroutine("PlaySprayAnima");
		}
		/// <summary>
		/// Sets the Spray bool, waits until the Spray state is active, waits for its length, then
		/// clears the bool.
		/// </summary>
		private IEnumerator PlaySprayAnima()
		{
			yield return new WaitForEndOfFrame();
			charaterAnimator.SetBool(mCharacterClinicStateNames[GameClinicItemId.Spray],true);
			animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
			while(!animatorInfo.IsName(mCharacterClinicAniNames[GameClinicItemId.Spray])){
			animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
			yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(animatorInfo.length);
			charaterAnimator.SetBool(mCharacterClinicStateNames[GameClinicItemId.Spray],false);
		}
		/// <summary>
		/// One idle cycle: it waits 2 to 5 whole seconds (the integer Range excludes 6), plays the
		/// look animation and the towel animation, then restarts itself. A set isPlaingIdle ends
		/// the cycle at any check.
		/// </summary>
		private IEnumerator PlayIdleAnima()
		{
			int random = UnityEngine.Random.Range(2, 6);				
			yield return new WaitForSeconds(random);
			
			if(isPlaingIdle){
				yield break;
			}
			
			charaterAnimator.SetBool("IsPlayAin",false);
			charaterAnimator.SetBool(idleStateName, true);
			TowelAnim.Play("prop_maojin_daiji02");
			
			animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
			while (!animatorInfo.IsName(idleAnimName) && isPlaingIdle == false) {
				animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
				yield return new WaitForEndOfFrame ();
			}
			charaterAnimator.SetBool(idleStateName, false);
			
			// If a stand loop began during the wait, the towel animation is stopped and the cycle
			// ends without restarting.
			if(isPlaingIdle){
				TowelAnim.Stop();
				yield break;
			}
				yield return new WaitForSeconds (animatorInfo.length);
			
			charaterAnimator.SetBool("IsPlayAin",true);
			
			StartCoroutine("PlayIdleAnima");
		}
	}
	
	/// <summary>
	/// Signal that carries whether clinic items can be dragged: PlayAni dispatches false and
	/// PlayAniFinish dispatches true.
	/// </summary>
	public class IsClinicCanDragSignal : strange.extensions.signal.impl.Signal<bool>
	{
		
	}
}
