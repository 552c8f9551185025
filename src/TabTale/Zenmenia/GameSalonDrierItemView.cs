/*
 * Lets the player drag a dryer over water drops. Pressing hides this object's image and shows
 * TargetGameObject, which follows the pointer. On each drag step, a ray is cast from the UI camera
 * through the Trigger's screen position, and every water drop found there is faded. A drop whose
 * image alpha reaches zero has its collider disabled and adds to count; when count reaches
 * maxCount, dragging stops, the dryer snaps back and the pay-item animation signal fires with
 * true. Releasing early snaps the dryer back and keeps the progress made so far.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale.Zenmenia;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// 吹风机盖
    /// </summary>
    public class GameSalonDrierItemView : GameView
                                        , IPointerDownHandler
                                        , IPointerUpHandler
                                        , IDragHandler
    {
        public GameObject TargetGameObject;
        /// <summary>
        /// Point on the dryer that does the drying; its world position, not the pointer's, is what
        /// gets raycast.
        /// </summary>
        public GameObject Trigger;

        private Vector3 initPosition;
        private Camera UICamera;

        [Inject]
        public PayItemAnimationSignal mPayItemAnimationSignal { get; set; }

        [Inject]
        public PlayIdleAniSignal mPlayIdleAniSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        private int count = 0;
        private bool isCanDrag = true;
        /// <summary>
        /// Number of dried drops needed to finish.
        /// </summary>
        private int maxCount = 6;

        /// <summary>
        /// Alpha lost per second of drag over a drop; at 2, a fully opaque drop fades out in about
        /// half a second.
        /// </summary>
        private float speed = 2;

        #region override

        protected override void OnRegister()
        {
            base.OnRegister();
            initPosition = TargetGameObject.transform.localPosition;
            UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
        }

        protected override void OnUnRegister()
        {
            UICamera = null;
            base.OnUnRegister();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (isCanDrag)
            {
                mPlayIdleAniSignal.Dispatch(false);
                GetComponent<Image>().enabled = false;
                TargetGameObject.SetActive(true);

                // When the Music layer is muted, the dryer's child AudioSource is muted too.
                if(soundManager.IsLayerMuted(SoundLayer.Music) && TargetGameObject.GetComponentInChildren<AudioSource>()!=null)
                    TargetGameObject.GetComponentInChildren<AudioSource>().mute = true;
            }

        }

        public void OnDrag(PointerEventData eventData)
        {
            if (isCanDrag)
            {
                TargetGameObject.transform.position = UICamera.ScreenToWorldPoint(eventData.position);

                List<GameWaterDropDownView> waterDropViews = GetComponents<GameWaterDropDownView>(UICamera, UICamera.WorldToScreenPoint(Trigger.transform.position));
                foreach (GameWaterDropDownView waterDrop in waterDropViews)
                {
                    DyeProgress(waterDrop.gameObject);
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (isCanDrag)
            {
                TargetGameObject.transform.localPosition = initPosition;
                TargetGameObject.SetActive(false);
                GetComponent<Image>().enabled = true;
            }
        }

        /// <summary>
        /// Plays the drop's animation if it is idle and lowers the drop image's alpha by speed
        /// times frame time, e.g. from 1 to 0.968 with a 0.016 s frame. At 0.02 or below, alpha is
        /// forced to 0 and the BoxCollider on the drop view's object is disabled; provided that is
        /// the collider the ray hits, the drop is counted once.
        /// </summary>
        private void DyeProgress(GameObject water)
        {
            Transform waterDrop = water.transform.GetComponent<GameWaterDropDownView>().targetObj.transform;

            if (!waterDrop.GetComponent<Animation>().isPlaying)
            {
                waterDrop.GetComponent<Animation>().Play();
            }

            Color waterDropColor = waterDrop.GetComponent<Image>().color;
            waterDropColor.a -= speed * Time.deltaTime;
            waterDropColor.a = Mathf.Clamp(waterDropColor.a, 0, 1);
            waterDrop.GetComponent<Image>().color = waterDropColor;
            if (waterDropColor.a <= 0.02f)
            {
                waterDropColor.a = 0f;
                waterDrop.GetComponent<Image>().color = waterDropColor;
                water.GetComponent<BoxCollider>().enabled = false;
                count++;
            }

            // Completion resets the dryer the same way OnPointerUp does and sets isCanDrag false,
            // so every pointer handler stops acting.
            if (count == maxCount)
            {
                isCanDrag = false;
                TargetGameObject.transform.localPosition = initPosition;
                TargetGameObject.SetActive(false);
                GetComponent<Image>().enabled = true;

                mPayItemAnimationSignal.Dispatch(true);
            }
        }

        /// <summary>
        /// Casts a ray from the camera through the screen point for up to 1000 units and collects,
        /// for each collider hit, the first T on the hit object or its children; an empty list
        /// means nothing matched.
        /// </summary>
        public static List<T> GetComponents<T>(Camera camera, Vector3 ScreenPos) where T : MonoBehaviour
        {
            Ray ray = camera.ScreenPointToRay(ScreenPos);
            RaycastHit[] raycastHits = Physics.RaycastAll(ray, 1000.0f);//射线和物体的碰撞结果
            List<RaycastHit> hitList = new List<RaycastHit>(raycastHits);//只存储碰撞到的物体list
            List<T> behicaviours = new List<T>();
            foreach (var hit in hitList)
            {
                T behicaviour = hit.transform.GetComponentInChildren<T>();
                if (behicaviour != null)
                {
                    behicaviours.Add(behicaviour);
                }
            }
            return behicaviours;
        }

        #endregion
    }
}
