/*
 * Runs the role selection scene. It reuses or creates the main character and disables its
 * GameAnimtorController, then spawns four preview characters side by side facing the camera, each
 * given a GameRoleAnimControllerView with its character type. Dragging a character spins it about
 * Y and tweens it back when the drag ends. Tapping a character whose type differs from
 * gameData.curRole stores the new role and dispatches the matching home character view; after
 * that, taps are ignored. The delay-load signal is raised in OnRegister and lowered once all four
 * previews report ready.
 */
using System.Collections;
using TabTale;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameRoleSceneManager : GameView
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public GameObject roleSelectedEffect;

		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public GamePlayerDressController dressController { get; set; }
	
		[Inject]
		public DragGestureSignal dragGestureSignal { get; set; }

		[Inject]
		public TapGestureSignal tapGestureSignal{ get; set; }

		[Inject]
		public GameRoleSignal gameRoleSignal{ get; set; }

		[Inject]
		public ItemConfigModel itemConfigModel{ get; set; }

		[Inject]
		public RequestClothAssetBundleSignal requestAssetBundleSignal{ get; set; }

		[Inject]
		public GameDelayLoadLevelSignal gameDelayLoadLevelSignal { get; set; }

		[Inject]
		public GameRoleUiSwitchButtonSignal buttonSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		[Inject]
		public GamePluginManager pluginManager { get; set; }
		
		[Inject]
		public GameMainController gameMainController { get; set; }

		private Vector3 mOrignCharacterEulerAngles = new Vector3(0f, 180f, 0f);
		private Transform mCharacterTrans;
		/// <summary>
		/// The root's active state as found on entry, restored in OnUnRegister.
		/// </summary>
		private bool isCharacterRootEnable;
		private GameCharacterController mMainCharacterController;
		private GameSceneId mCurSceneId = GameSceneId.Role;
        protected override void OnRegister()
		{
			base.OnRegister ();
			soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music,true);

			dragGestureSignal.AddListener(ProcessDragGesture);
			tapGestureSignal.AddListener(ProcessTapGesture);
			gameDelayLoadLevelSignal.Dispatch (true);
			// With no root yet, the main character is built here first so the lines below can read
			// its transforms.
			if(dressController.mCharacterRootTrans == null)
			{
				dressController.CreateMainCharacter(true);
				isCharacterRootEnable = false;
			}
			isCharacterRootEnable = dressController.mCharacterRootTrans.gameObject.activeSelf;
			dressController.mCharacterRootTrans.gameObject.SetActive (true);
			dressController.mCharacterTrans.gameObject.SetActive(true);
			mCharacterTrans = dressController.mCurCharacterTrans;
			mMainCharacterController = dressController.mCurCharacterController;
			// Disabled while this scene runs and enabled again in OnUnRegister.
			mMainCharacterController.GetComponent<GameAnimtorController>().enabled = false;
            
		}

        /// <summary>
        /// Polls each frame until the current scene is no longer locked, then switches the plugin
        /// manager's duration timing.
        /// </summary>
        IEnumerator waitSceneUnlock()
        {
            while (gameMainController.getCurSceneLock)
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.ChangeCurSceneDurationFlurry();
        }


	
        protected override void OnUnRegister()
		{
            // Removes each preview by the same names CreateRole used.
            for(int i=0;i<roleName.Length;i++)
            {
                dressController.RemoveCharacterController(roleName[i]);
            }
			dragGestureSignal.RemoveListener(ProcessDragGesture);
            tapGestureSignal.RemoveListener(ProcessTapGesture);
			dressController.mCharacterRootTrans.gameObject.SetActive (isCharacterRootEnable);
			mMainCharacterController.GetComponent<GameAnimtorController>().enabled = true;
			base.OnUnRegister ();
		}
        
 
		protected override void Start ()
		{
			base.Start ();
			StartCoroutine(CreateCharacter());
			// Caches the home character views under the object tagged sceneuiroot;
			// ProcessTapGesture searches them by character type.
			tGameHomeCharacterView = GameObject.FindWithTag("sceneuiroot").GetComponentsInChildren<GameHomeCharacterView>();
		}

		/// <summary>
		/// Started: a line cast from the mouse position in world space to a point 100 units along
		/// +Z (Vector3.back * -100 is (0,0,100)) picks the transform to spin and saves its
		/// rotation. Updated: turns it about Y by half the horizontal delta, so a 20 pixel drag to
		/// the right turns it -10 degrees. Ended: tweens it back to the saved rotation over 0.2
		/// seconds.
		/// </summary>
		private void ProcessDragGesture(DragGesture pDragGesture)
		{
			switch(pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				Vector3 tV3 = mainCamera.ScreenToWorldPoint(Input.mousePosition);
				Vector3 tV32 = tV3 + Vector3.back * -100;
				RaycastHit tRaycastHit;
				if(Physics.Linecast(tV3 , tV32 ,out tRaycastHit))
				{
					mTrans = tRaycastHit.collider.transform;
					mOrignEuler = mTrans.localEulerAngles;
				}
				break;
				
			case ContinuousGesturePhase.Updated:
				if(mTrans != null)
				{
					mTrans.Rotate(0 , -pDragGesture.DeltaMove.x * 0.5f , 0);
				}
				break;
			case ContinuousGesturePhase.Ended:
				if(mTrans != null && mOrignEuler != Vector3.one)
				{
					LeanTween.rotateLocal(mTrans.gameObject , mOrignEuler , 0.2f);
					mTrans = null;
					mOrignEuler = Vector3.one;
				}
				break;
			}
		}

        private Transform mTrans;
        /// <summary>
        /// Vector3.one marks no saved rotation, so Ended only tweens back after Started has saved
        /// one.
        /// </summary>
        private Vector3 mOrignEuler = Vector3.one;
		/// <summary>
		/// Set once a role is picked; from then on taps return at once.
		/// </summary>
		private bool mHadSelectRole = false;
		private void ProcessTapGesture(TapGesture pTapGesture)
		{
			if(mHadSelectRole)
			{
				return;
			}
			Vector3 screenPosition = pTapGesture.Position;
			Ray tRayCast = mainCamera.ScreenPointToRay(screenPosition);
			RaycastHit tRayCastHit;
			
			if(Physics.Raycast(tRayCast , out tRayCastHit))
			{
				Transform tTargetTrans = tRayCastHit.collider.transform;
				GameRoleAnimControllerView tRoleView = tTargetTrans.gameObject.GetComponent<GameRoleAnimControllerView>();
				if(tRoleView == null)
				{
					return;
				}
				GameCharacterTypes tTypes = tRoleView.gameCharacterTypes;
				// Tapping the role that is already current does nothing; mHadSelectRole is set
				// only when a matching home view is found.
				if(tTypes != gameData.curRole)
				{
					gameData.curRole = tTypes;
					for(int i=0;i<tGameHomeCharacterView.Length;i++)
					{
						if(tGameHomeCharacterView[i].characterType == gameData.curRole)
						{
							mHadSelectRole = true;
							buttonSignal.Dispatch(tGameHomeCharacterView[i]);
							break;
						}
					}
				}
			}
		}

        /// <summary>
        /// Parallel arrays indexed by CreateRole's pIndex, 0 to 3: the name, type and local x
        /// position of each preview.
        /// </summary>
        private string[] roleName = new string[]{"Ada","Bella","Kelly","Regina"};
		private GameCharacterTypes[] roleType = new GameCharacterTypes[]{GameCharacterTypes.Ada,GameCharacterTypes.Bella,GameCharacterTypes.Kelly,GameCharacterTypes.Regina};
		private float[] rolePosX = new float[]{996.5f,998.8f,1001.2f,1003.8f};

		private GameHomeCharacterView[] tGameHomeCharacterView;
 
		public Camera mainCamera;
		/// <summary>
		/// Waits for the main character's clothes, then starts the four CreateRole coroutines with
		/// callbacks that count completions and polls until the count is 4. It then restores the
		/// main controller as dressController's current controller and lowers the delay-load signal
		/// raised in OnRegister.
		/// </summary>
		private IEnumerator CreateCharacter()
		{
			while(!(dressController.mCurCharacterController.IsAllClothReady))
			{
				yield return new WaitForEndOfFrame();
			}
			
			int tCount = 0;
			StartCoroutine(CreateRole(0,delegate() {tCount++;}));
			StartCoroutine(CreateRole(1,delegate() {tCount++;}));
			StartCoroutine(CreateRole(2,delegate() {tCount++;}));
			StartCoroutine(CreateRole(3,delegate() {tCount++;}));
			while(tCount < 4)
			{
				yield return new WaitForEndOfFrame();
			}

			dressController.mCurCharacterController = mMainCharacterController;
			gameDelayLoadLevelSignal.Dispatch (false);
		}
		
		/// <summary>
		/// Places the preview's parent at (rolePosX, -2, 8) at scale 70 and turns it to face the
		/// camera, then sets the pitch to 8 degrees while keeping yaw and roll. Once the clothes
		/// are ready it swaps in this scene's animator controller and disables
		/// GameAnimtorController. It then adds the view that tap selection reads and calls fun.
		/// </summary>
		private IEnumerator CreateRole(int pIndex , System.Action fun)
		{
			string pName = roleName[pIndex];
			GameCharacterTypes pTypes = roleType[pIndex];
			float pPosX = rolePosX[pIndex];
			GameCharacterController tCharacterController = dressController.CreateNewCharaterTrans(pName , DressPersonType.tallenor , 0);
			tCharacterController.transform.parent.localPosition = new Vector3(pPosX , -2 , 8);
			tCharacterController.transform.parent.localScale = Vector3.one * 70;
			tCharacterController.transform.parent.transform.LookAt(mainCamera.transform);
			Vector3 tv3 = tCharacterController.transform.parent.transform.localEulerAngles;
			tCharacterController.transform.parent.transform.localEulerAngles = new Vector3(8 , tv3.y , tv3.z);
			gameRoleSignal.Dispatch(pTypes , tCharacterController , false);
			while(!tCharacterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}
			tCharacterController.GetComponent<Animator>().runtimeAnimatorController = runtimeAnimatorController;
			tCharacterController.gameObject.GetComponent<GameAnimtorController>().enabled = false;
			
			GameRoleAnimControllerView tGameRoleAnimControllerView = tCharacterController.gameObject.AddComponent<GameRoleAnimControllerView>();
			tGameRoleAnimControllerView.gameCharacterTypes = pTypes;
			tGameRoleAnimControllerView.roleSelectEffect = roleSelectedEffect;
			if(fun != null)
			{
				fun();
			}
		}
	}
}
