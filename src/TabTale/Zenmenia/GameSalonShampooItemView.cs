/*
 * Drag tool that lathers foam. While the user drags it, each hidden foam spot under FoamParent
 * that the Trigger passes over is replaced by a new foam sprite spawned under the scene object
 * named Foam. OnRegister stores the rest position, the UI camera and the foam spots. OnBeginDrag
 * enlarges and tilts the tool, OnDrag moves it to the pointer and runs CheckFoamOpen, and
 * OnEndDrag puts it back. formArr collects the foam, and once it is large enough the tool locks
 * itself and its siblings and signals the item animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;
using System;
namespace TabTale.Zenmenia
{
    public class GameSalonShampooItemView : GameView, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Only spots within 0.25 units of this object's world position on both x and y are
        /// affected.
        /// </summary>
        public GameObject Trigger;
        private Vector3 initPosition;
        private Camera UICamera;
        public float initScale = 1f;
        public float targetScale = 1.2f;
        public GameObject FoamParent;
        /// <summary>
        /// Cleared for good once enough foam has spawned; after that every handler does nothing.
        /// </summary>
        private bool isCanDrag = true;
        /// <summary>
        /// Every Transform under FoamParent, FoamParent itself included, since
        /// GetComponentsInChildren also returns the root; its length sets the completion threshold.
        /// </summary>
        Transform[] foamsTrans;
        public Sprite[] sprites;
        /// <summary>
        /// Earliest Time.time at which the shampoo sound may play again. It is zeroed at each drag
        /// start, so the first foam of a drag always makes a sound.
        /// </summary>
        private float timeLimit;

        [Inject]
        public PayItemAnimationSignal mPayItemAnimationSignal { get; set; }

        [Inject]
        public PlayIdleAniSignal mPlayIdleAniSignal { get; set; }

        [Inject]
        public SoundManager soundManager{ get; set; }

        /// <summary>
        /// 数组
        /// </summary>
        private ArrayList formArr = new ArrayList();
        private string formPerfabName = "UIPrefabs/little_foam";

        protected override void OnRegister()
        {
            base.OnRegister();

            initPosition = transform.localPosition;
            UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
            foamsTrans = FoamParent.GetComponentsInChildren<Transform>();

        }

        protected override void OnUnRegister()
        {
            UICamera = null;

            base.OnUnRegister();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            timeLimit = 0;
            if (isCanDrag)
            {
                // Refills formArr from the Foam object's transforms, Foam included, whenever the
                // counts differ, so foam already present counts toward completion.
                if (formArr.Count != GameObject.Find("Foam").GetComponentsInChildren<Transform>().Length)
                {
                    formArr.Clear();
                    foreach (Transform t in GameObject.Find("Foam").GetComponentsInChildren<Transform>())
                    {
						formArr.Add(t.gameObject);
                    }

                }
                mPlayIdleAniSignal.Dispatch(false);
                // Enlarges the tool and tilts it 30 degrees while it is held; OnEndDrag and the
                // completion branch undo both.
                transform.localScale = new Vector3(targetScale, targetScale, transform.localScale.z);
                transform.localEulerAngles = new Vector3(0, 0, 30);
            }
        }

        #region IDragHandler implementation

        public void OnDrag(PointerEventData eventData)
        {
            if (isCanDrag)
            {
                // Moves the tool to the pointer on every drag frame, then tests it against the
                // foam spots.
                transform.position = UICamera.ScreenToWorldPoint(eventData.position);
                CheckFoamOpen();
            }
        }

        #endregion

        #region IEndDragHandler implementation

        public void OnEndDrag(PointerEventData eventData)
        {
            if (isCanDrag)
            {
                transform.localScale = new Vector3(initScale, initScale, transform.localScale.z);
                transform.localPosition = initPosition;
                transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        #endregion
        private void CheckFoamOpen()
        {
            foreach (Transform t in foamsTrans)
            {
                GameObject formObj;
                int ramdom;

                // A spot qualifies when it lies inside a 0.5 by 0.5 square around Trigger and its
                // Image is still enabled and almost fully transparent. Disabling that Image marks
                // the spot as used, so it spawns foam only once.
                if (Mathf.Abs(t.position.x - Trigger.transform.position.x) < 0.25f)
                {
                    if (Mathf.Abs(t.position.y - Trigger.transform.position.y) < 0.25f)
                    {
                        if (t.GetComponent<Image>().enabled)
                        {
                            if (t.GetComponent<Image>().color.a < 0.01f)
                            {
                                t.GetComponent<Image>().enabled = false;

                                // The new foam takes the spot's local position and name under Foam
                                // and gets a random entry of sprites at native size. It is drawn
                                // last, so it sits on top.
                                formObj = Instantiate(Resources.Load(formPerfabName, typeof(GameObject))) as GameObject;
                                formObj.transform.SetParent(GameObject.Find("Foam").transform);
                                formObj.transform.localPosition = t.localPosition;
                                formObj.GetComponent < Animation >().Play("Salon_Foam_Tobig");
                                ramdom = UnityEngine.Random.Range(0, sprites.Length);
                                formObj.GetComponent < Image >().sprite = sprites[ramdom];
                                formObj.GetComponent < Image >().SetNativeSize();
                                formObj.name = t.name;
                                formObj.transform.SetAsLastSibling();
                                formArr.Add(formObj);
                                // Tweens the new foam's colour to opaque white over 0.5 seconds.
                                LeanTween.color(formObj.GetComponent<RectTransform>(), new Color(1f,1f,1f,1f), 0.5f);
                                // Example: foam spawned at Time.time 3.0 plays the sound and sets
                                // timeLimit to 4.17, so any foam spawned before then stays silent.
                                if (timeLimit < Time.time)
                                {
                                    soundManager.PlaySound(CustomSoundMapping.Map.SalonShampo, SoundLayer.Main, false);
                                    timeLimit = Time.time + 1.17f;
                                }
                                // Example: with 21 transforms in foamsTrans, the tool locks once
                                // formArr holds 16 entries. It then resets the tool's pose,
                                // signals the item animation, and turns off touch and this script
                                // on every sibling under the same parent; each sibling must carry
                                // both components.
                                if (formArr.Count >= foamsTrans.Length - 5)
                                {
                                    isCanDrag = false;
                                    transform.localScale = new Vector3(initScale, initScale, transform.localScale.z);
                                    transform.localPosition = initPosition;
                                    transform.localEulerAngles = new Vector3(0, 0, 0);
                                    mPayItemAnimationSignal.Dispatch(true);
                                    foreach (Transform st in transform.parent)
                                    {
										st.GetComponent<GameButtonTouchDownUpView>().allowTouch = false;
                                        st.GetComponent<GameSalonShampooItemView>().enabled = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Any foam near Trigger that is not already animating plays a scale pulse, so rubbing
            // over existing foam still gives feedback.
            if (formArr.Count > 0)
            {
                foreach (GameObject s in formArr)
                {
                    if (Mathf.Abs(s.transform.position.x - Trigger.transform.position.x) < 0.25f)
                    {
						if (Mathf.Abs(s.transform.position.y - Trigger.transform.position.y) < 0.25f)
						{
                            if (!s.GetComponent<Animation>().isPlaying)
                            {
                                s.GetComponent<Animation>().Play("Salon_Foam_ScaleChange");
                            }
                        }
                    }
                }
            }
        }

        



    }
}
