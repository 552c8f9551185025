/*
 * Load-level button for the role screen: a click plays the button sound and dispatches
 * loadLevelSignal with targetSceneId, and repeated clicks are ignored. _HadClicked is shared by
 * both paths into a load. A click sets it, and so does Update once gameData.curRole differs from
 * the role noted at registration. While it is set, it blocks clicks and press scaling, and it lets
 * RoleSignalCallBack dispatch the load when the design-finished signal arrives.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace TabTale.Zenmenia
{
    public class GameRoleDressAndLoadLevelButtonView : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public GameSceneId targetSceneId;

        public bool useScale = true;
        public Vector3 scaleTo = Vector3.one * 1.1f;
        Vector3 recordScale;
        public bool handleButtonClick = true;

        [Inject]
        public GameLoadLevelSignal loadLevelSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }
        [Inject]
        public GamePlayerDressController dressController { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public GameDesignCharacterFinishedSignal gameDesignSkinColorFinishedSignal { get; set; }

        private GameCharacterTypes mOrignCharacterTypes;
        private GameCharacterTypes mRoleMegaTypes;
        bool _HadClicked = false;
        protected override void OnRegister()
        {
            base.OnRegister();
            // The scale is captured at registration so that OnPointerUp can restore it after the
            // press enlarges it to scaleTo.
            recordScale = transform.localScale;
            mOrignCharacterTypes = gameData.curRole;
            gameDesignSkinColorFinishedSignal.AddListener(RoleSignalCallBack);
            mRoleMegaTypes = gameData.curRole;
        }
        protected override void OnUnRegister()
        {
            gameDesignSkinColorFinishedSignal.RemoveListener(RoleSignalCallBack);
            base.OnUnRegister();
        }


        void Update()
        {
            if(mRoleMegaTypes != gameData.curRole)
            {
                _HadClicked = true;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (handleButtonClick)
            {
                // With handleButtonClick false, pointer clicks are ignored, but OnButtonClick can
                // still be called directly.
                OnButtonClick();
            }
        }

        public void OnButtonClick()
        {
            if (_HadClicked)
            {
                return;
            }
            _HadClicked = true;

            soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
            loadLevelSignal.Dispatch(targetSceneId);
            
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!useScale)
            {
                return;
            }
            if (_HadClicked)
            {
                return;
            }
            transform.localScale = scaleTo;
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!useScale)
            {
                return;
            }
            if (_HadClicked)
            {
                return;
            }
            transform.localScale = recordScale;
        }

        void RoleSignalCallBack()
        {
            // Loads only if a click or a role change has already set _HadClicked; otherwise the
            // finished signal does nothing here.
            if (_HadClicked)
            {
                loadLevelSignal.Dispatch(targetSceneId);
            }
        }
    }
}
