/*
 * Runs a collectable gold coin: on its own it plays an entry animation, sparkles and shakes at
 * random intervals, then flies to the object named "statesIcon". A click, or a drag passing over
 * it, sends it there early. Update drives a timed step sequence through playAnimStepIndex and
 * timeRecord, and FlyToTarget halts that sequence before starting the tween. When the flight ends,
 * the coin's value goes out through GoldMoveFinishSignal and the coin's parent object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Carries the coin's value once it reaches the target.
    /// </summary>
    public class GoldMoveFinishSignal : Signal<int> { }

    public class GoldFlyToTargetSingnal : Signal { }
    
    public class GameRestaurantGoldMoveView : GameView, IPointerClickHandler, IDragHandler, IEndDragHandler
    {
        #region Fields

        /// <summary>
        /// Together with the Clinic scene, selects the left-side entry animation.
        /// </summary>
        public bool isLeft;
        public int value;

        public ParticleSystem starPar;

        private Camera uiCamera;

        /// <summary>
        /// 0 runs the timed steps in Update; 1, set by FlyToTarget, stops them for good.
        /// </summary>
        private int curStatusIndex = 0;
        /// <summary>
        /// Seconds of sparkling and shaking before the coin flies off by itself.
        /// </summary>
        private float destoryTime = 4f;
        /// <summary>
        /// True once the flight has started; OnDrag skips coins that are already flying.
        /// </summary>
        public bool isPlaingAni = false;

        /// <summary>
        /// One-shot flag for the landing sound; FlyToTarget sets it too, so a coin sent off early
        /// stays silent.
        /// </summary>
        private bool isPlayDownAudio;

        private float timeRecord;

        private bool playShakePos;
        private int playAnimStepIndex;
        private float shakePosTimeRecord;
        #endregion

        #region Injects

        [Inject]
        public GoldMoveFinishSignal mGoldMoveFinishSignal{ get; set; }

        [Inject]
        public GameData mGameData{ get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }
        #endregion

        #region Private

        protected override void OnRegister()
        {
            base.OnRegister();

            uiCamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
        }

        protected override void OnUnRegister()
        {
            base.OnUnRegister();
        }


        public void OnPointerClick(PointerEventData eventData)
        {
            FlyToTarget();
        }

        /// <summary>
        /// Blocks dressing drags while the pointer sweeps coins, until OnEndDrag re-enables them.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            mGameData.dressCanDrag = false;

            // Collects every coin whose collider lies under the pointer, so one swipe can gather
            // several.
            var items = GoldGetComponents<GameRestaurantGoldMoveView>(uiCamera,eventData.position);

            foreach (var item in items)
            {
                if (!item.isPlaingAni)
                {
                    item.FlyToTarget();
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            mGameData.dressCanDrag = true;
        }

        void Update()
        {
            if (!isPlayDownAudio)
            {
                // Plays the landing sound once, on the first frame the coin is within 10 units of
                // local y 120.
                if (Mathf.Abs(transform.localPosition.y - 120) < 10)
                {
                    isPlayDownAudio = true;
                    soundManager.PlaySound(CustomSoundMapping.Map.GoldDown, SoundLayer.Main, false);
                }
            }

            switch (curStatusIndex)
            {
                case 0:
                    // timeRecord starts at zero, so the first step runs on the first frame.
                    if (timeRecord < Time.time)
                    {
                        PlayTargetAnimation();
                    }
                    break;
                case 1://stop
                    break;
            }

            PlayShakePosition();
        }

        private void PlayTargetAnimation()
        {
            switch (playAnimStepIndex)
            {
                // Step 0 starts the entry animation and waits 2.7 s. Step 1 starts sparkles and
                // shaking and waits destoryTime (4 s). Step 2 sends the coin off, and step 3
                // matches no case, so nothing more runs.
                case 0:
                    timeRecord = Time.time + 2.7f;

                    if (isLeft && mGameData.currentSceneId == GameSceneId.Clinic)
                    {
                        GetComponent<Animation>().Play("GoldLeftMove");
                    }
                    else
                    {
                        GetComponent<Animation>().Play("GoldMove");
                    }

                    playAnimStepIndex = 1;
                    break;

                case 1:
                    starPar.Play();

                    playShakePos = true;

                    playAnimStepIndex = 2;
                    timeRecord = Time.time + destoryTime;
                    // With integer arguments Random.Range excludes the maximum, so the next punch
                    // comes after 2 or 3 seconds.
                    shakePosTimeRecord = Time.time + UnityEngine.Random.Range(2, 4);
                    break;

                case 2:
                    FlyToTarget();
                    playAnimStepIndex = 3;
                    break;
            }
        }

        private void PlayShakePosition()
        {
            if (playShakePos && shakePosTimeRecord < Time.time)
            {
                shakePosTimeRecord = Time.time + UnityEngine.Random.Range(2, 4);

                GetComponent<Animation>().Play("GoldPunch");
            }
        }

        public void FlyToTarget()
        {
            curStatusIndex = 1;

            isPlayDownAudio = true;

            playShakePos = false;

            GetComponent<Animation>().Stop();

            // A coin already sent off has its raycast turned off, so repeated clicks or duplicate
            // hits from a drag return here.
            if (!GetComponent<Image>().raycastTarget || isPlaingAni)
            {
                return;
            }

            StartToTarget();
        }

        private void StartToTarget()
        {
            GetComponent<Image>().raycastTarget = false;

            isPlaingAni = true;

            if (GameObject.Find("statesIcon") != null)
            {
                // The helper object is placed at the icon's world position under the coin's
                // parent, so its localPosition gives the icon in the space the coin moves in.
                GameObject statecObj = new GameObject();
                statecObj.transform.parent = this.transform.parent;
                statecObj.transform.position = GameObject.Find("statesIcon").transform.position;

                Vector3[] path = new Vector3[4];
                path[0] = this.transform.localPosition;

                path[3] = statecObj.transform.localPosition;

                // Both inner points sit at the midpoint, so the path stays a straight line from
                // the coin to the icon.
                path[1] = new Vector3((path[0].x + path[3].x) / 2, (path[0].y + path[3].y) / 2, 0);
                path[2] = path[1];

                LeanTween.moveLocal(transform.gameObject, path, 0.8f);
            
                // Shrinks over the same 0.8 s as the move; the end of this tween triggers the
                // payout.
                LeanTween.scale(transform.gameObject, new Vector3(0.48f, 0.48f, 0f), 0.8f).setOnComplete(GoldDestorySelf);
            }
        }

        private void GoldDestorySelf()
        {
            this.mGoldMoveFinishSignal.Dispatch(value);
            soundManager.PlaySound(CustomSoundMapping.Map.GoldFlyToTarget, SoundLayer.Main, false);
            // Destroys the parent, not just this object, so the coin must sit under its own
            // container.
            Destroy(this.transform.parent.gameObject);
        }

        /// <summary>
        /// Returns the T found on or below each object hit by a ray reaching up to 1000 units from
        /// the camera through the screen point. The same component can appear more than once, and
        /// an empty list means nothing was hit.
        /// </summary>
        public static List<T> GoldGetComponents<T>(Camera camera,Vector3 ScreenPos)  where T : MonoBehaviour
        {
            var ray = camera.ScreenPointToRay(ScreenPos);

            RaycastHit[] hits = Physics.RaycastAll(ray, 1000);

            List<RaycastHit> rayList = new List<RaycastHit>(hits);

            List<T> items = new List<T>();

            foreach (var tempRay in rayList)
            {
                var item = tempRay.transform.GetComponentInChildren<T>();

                if (item != null)
                {
                    items.Add(item);
                }
            }

            return items;
        }
        #endregion
    }
}
