/*
 * Shower tool: pressing it hides its own icon and shows TargetGameObject, which follows the
 * pointer during the drag and is returned and hidden on release. On each drag frame, CheckFoamOpen
 * fades out any opaque foam under FoamParent near Trigger, reports that foam's number through
 * SetWaterActiveSignal and counts it. When the count reaches the number of foam Animations, the
 * tool locks and dispatches the item animation signal.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
namespace TabTale.Zenmenia
{
    public class GameSalonShowerItemView:GameView,IPointerDownHandler,IDragHandler,IPointerUpHandler {
        /// <summary>
        /// The object that actually moves. Its local position at register time is the rest position
        /// restored on release and on completion.
        /// </summary>
        public GameObject TargetGameObject;
		public GameObject Trigger;
        private Vector3 initPosition;
        private Camera UICamera;

		private Animation[] foamsAnim;
		
        /// <summary>
        /// Number of foams washed so far; reaching foamsAnim.Length ends the step.
        /// </summary>
        private int count;
        private bool isCanDrag = true;
        public GameObject FoamParent;

        [Inject]
        public PayItemAnimationSignal mPayItemAnimationSignal { get; set; }

        [Inject]
        public SetWaterActiveSignal mSetWaterActiveSignal { get; set; }

        [Inject]
        public PlayIdleAniSignal mPlayIdleAniSignal { get; set; }

        [Inject]
        public SoundManager soundManager{ get; set; }



        protected override void OnRegister()
        {
            base.OnRegister();

            initPosition = TargetGameObject.transform.localPosition;
            UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
			foamsAnim = FoamParent.GetComponentsInChildren<Animation>();          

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
                // Keeps the shower's audio silent while the music layer is muted.
                if (soundManager.IsLayerMuted (SoundLayer.Music)) {
                    if (TargetGameObject.GetComponentInChildren <AudioSource>() != null) {
                        TargetGameObject.GetComponentInChildren<AudioSource> ().mute = true;
                    }
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (isCanDrag)
            {
                TargetGameObject.transform.position = UICamera.ScreenToWorldPoint(eventData.position);

                CheckFoamOpen();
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

        private void  CheckFoamOpen(){
			foreach(Animation st in foamsAnim)
			{
				// The hit area reaches 0.3 units either side of Trigger on x and 0.4 on y. Foams
				// still playing an animation are skipped.
				if(Mathf.Abs(st.transform.position.x - Trigger.transform.position.x) < 0.3f)
				{
					if(Mathf.Abs(st.transform.position.y - Trigger.transform.position.y)< 0.4f)
					{
						if(!st.isPlaying)
						{
							// An alpha of exactly 1 marks untouched foam. Setting 0.98 at once
							// stops later frames from counting the same foam again while its 0.5
							// second fade to 0 runs.
							if (st.GetComponent<Image>().color.a == 1) {
								st.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0.98f);
								LeanTween.color (st.gameObject.GetComponent<RectTransform> (), new Color (1f, 1f, 1f, 0f), 0.5f);

								count++;
								// The foam's name needs an integer as its third
								// underscore-separated part; for example, foam_a_3 sends 3, and
								// any other form makes the parse or the index throw.
								mSetWaterActiveSignal.Dispatch (int.Parse (st.gameObject.name.Split ('_') [2]));
								if (count == foamsAnim.Length) {
									isCanDrag = false;
									TargetGameObject.transform.localPosition = initPosition;
									TargetGameObject.SetActive (false);
									GetComponent<Image> ().enabled = true;

									mPayItemAnimationSignal.Dispatch (true);
								}
							}
						}
					}
				}
			}
		}



    }
}
