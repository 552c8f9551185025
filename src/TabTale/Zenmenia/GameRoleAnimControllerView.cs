/*
 * Animates one selectable character on a role-choice screen and follows the shared current role in
 * GameData. Until the role button signal arrives, Update rolls for a random idle blend every few
 * seconds; after that, the character is held in idle. When gameData.curRole changes, the instance
 * whose type became current plays its click animation and shows a selection effect. Once the clip
 * ends, it stores a character record and dispatches the role signal, while other instances delete
 * their effect. OnRegister fetches the Animator that all later methods use.
 */
using UnityEngine;
using System.Collections;
using System;
using strange.extensions.mediation.impl;
using tabtale;
using System.Collections.Generic;
using System.Linq;
namespace TabTale.Zenmenia
{
    public class GameRoleAnimControllerView : GameView
    {
        private GameCharacterController gameCharacterController;
        private Animator characterAnimator;
        public GameCharacterTypes gameCharacterTypes;
        public GameObject roleSelectEffect;
        private GameCharacterTypes lastGameCharacterTypes;
        private bool mHadSelectRole = false;
        /// <summary>
        /// Starts at 5 so that the first Update pushes it past the threshold and rolls for a blend
        /// at once.
        /// </summary>
        private float mTimer = 5f;
        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public GameRoleUiSwitchButtonSignal buttonSignal { get; set; }

        [Inject]
        public GameRoleSignal roleSignal { get; set; }
        [Inject]
        public GamePlayerDressController mainGameCharacterController { get; set; }
        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();
            buttonSignal.AddListener(OnButtonClicked);
            gameCharacterController = transform.GetComponent<GameCharacterController>();
            characterAnimator = transform.GetComponent<Animator>();
        }
        protected override void OnUnRegister()
        {
            buttonSignal.RemoveListener(OnButtonClicked);
            base.OnUnRegister();
        }
        protected override void Start()
        {
            base.Start();
            // Seeding with the current role keeps the first Update from seeing a change, so an
            // already chosen character shows its effect without replaying the load sequence.
            lastGameCharacterTypes = gameData.curRole;
            if(gameCharacterTypes == gameData.curRole)
            {
                Add3DSelectEffect();
            }
        }
        void Update()
        {
            if(!mHadSelectRole)
            {
                // The timer only grows before a role is chosen. Afterwards the idle flags are set
                // every frame, so any blend a late roll starts is cleared on the next frame.
                mTimer += Time.deltaTime;
            }
            else
            {
                characterAnimator.SetBool("toIdle", true);
                characterAnimator.SetBool("IdleToBlend", false);

            }

            // Worked example: at 5.02, a roll above 0.6 drops the timer to -4.98, about ten
            // seconds before the next roll. A failed roll drops it to 3.02, about two seconds.
            if(mTimer > 5f)
            {
                if(UnityEngine.Random.Range(0,1f) > 0.6f)
                {
                    mTimer -= 10f;
                    // The int overload of Random.Range excludes its maximum, so Blend gets 0, 1, 2
                    // or 3.
                    characterAnimator.SetFloat("Blend", UnityEngine.Random.Range(0,4));
                    characterAnimator.SetBool("IdleToBlend",true);
                }
                else
                {
                    mTimer -= 2f;
                }
            }
            if(lastGameCharacterTypes != gameData.curRole)
            {
                lastGameCharacterTypes = gameData.curRole;
                if (lastGameCharacterTypes == gameCharacterTypes)
                {
                    StartCoroutine(LoadLevelMap());
                }
                else
                {
                    Delate3DSelectEffect();
                }
            }
            // Trigger flags are cleared once the animator is in a state tagged blend or click, so
            // each transition fires once instead of repeating.
            if (characterAnimator.GetCurrentAnimatorStateInfo(0).IsTag("blend"))
            {
                characterAnimator.SetBool("IdleToBlend", false);
            }
		    if (characterAnimator.GetCurrentAnimatorStateInfo(0).IsTag("click"))
		    {
			    characterAnimator.SetBool("Click", false);
		    }


        }
        void OnButtonClicked(GameHomeCharacterView pView)
        {
            mHadSelectRole = true;
        }
        IEnumerator LoadLevelMap()
        {
            characterAnimator.SetBool("Click", true);
            yield return new WaitForEndOfFrame();
            Add3DSelectEffect();
            
			// This is the clip playing on layer 0 after the frame wait. Its length delays storing
			// the record and dispatching the role signal.
			AnimationClip tAnimClip = characterAnimator.GetCurrentAnimatorClipInfo(0)[0].clip;
			yield return new WaitForSeconds(tAnimClip.length);
            
            TallenorCharacterRecordData pTargetData = new TallenorCharacterRecordData();
            pTargetData.SetCharacterType(gameData.curRole.ToString());
            pTargetData.SetClothContentString(gameData.GameDesignDressInfos(gameData.curRole).Select((item) => { return item; }).ToList());
            pTargetData.SetFaceDataString(gameData.GetDesingFaceDataString());
            pTargetData.SetCharacterName(gameData.curCharacterName);
            recordStateModel.SetCharacterRecord(pTargetData);
            
			roleSignal.Dispatch(gameData.curRole, mainGameCharacterController.mCurCharacterController, true);
            
        }
        void Add3DSelectEffect()
        {
            GameObject mCharacterEffect = UnityEngine.Object.Instantiate(roleSelectEffect);
            // The name CharacterEffect is how Delate3DSelectEffect later finds this object among
            // the parent's children.
            mCharacterEffect.name = "CharacterEffect";
            mCharacterEffect.transform.SetParent(characterAnimator.transform.parent);
            mCharacterEffect.transform.localPosition = Vector3.zero;
            mCharacterEffect.transform.localScale = Vector3.one;
            mCharacterEffect.transform.localEulerAngles = Vector3.zero;
			
        }
        void Delate3DSelectEffect()
        {
            foreach (Transform roleSelectEff in characterAnimator.transform.parent)
            {
                if (roleSelectEff != null && roleSelectEff.name == "CharacterEffect")
                {
                    // Deactivating first hides the effect at once, since Destroy only removes the
                    // object at the end of the frame.
                    roleSelectEff.gameObject.SetActive(false);
                    UnityEngine.Object.Destroy(roleSelectEff.gameObject);
                }
            }
        }

    }
}
