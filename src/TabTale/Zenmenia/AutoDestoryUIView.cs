/*
 * After a delay with no pointer over it, slides a target object to a local position and destroys
 * it when the move ends. It also dispatches a category selection with the name "none" for its
 * dance step. Hovering stops the timer, and leaving restarts it with the full delay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using strange.extensions.signal;
using strange.extensions.mediation;
using TabTale;

namespace TabTale.Zenmenia {
	public class AutoDestoryUIView : GameView , IPointerEnterHandler , IPointerExitHandler {

		public GameObject targetDestoryObj;
		public float delayTime = 2;
		public Vector3 toPos = Vector3.zero;
		private float recordTime;
		private bool worked;

		public bool afterMove;
		public DanceStep targetDanceStep;

		[Inject]
		public GameData gameData { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister ();	

			// Deadline in game time; e.g. registering at t=5 with the default delay of 2 gives 7.
			recordTime = Time.time + delayTime;

		}

		protected override void OnUnRegister()
		{
			targetDestoryObj = null;
			base.OnUnRegister ();
		}

		void Update()
		{

			if(worked)
				return;
			
			if(recordTime < Time.time)
			{
				// Set first so the move and dispatch run once per deadline.
				worked = true;

				// The move lasts 0.2 s when afterMove is set, otherwise 0.1 s.
				float recordTimer = afterMove ? 0.2f : 0.1f;

				LeanTween.moveLocal(targetDestoryObj , toPos , recordTimer)
				.setDestroyOnComplete(true);

				// Category views treat "none" as a real name, so each one of this step deselects
				// unless its own name is "none".
				gameData.curDanceCategorySelectSignal.Dispatch (targetDanceStep , "none");
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			worked = true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// Restarts the full delay, which also re-arms the timer if it has already fired.
			recordTime = Time.time + delayTime;
			worked = false;
		}
	}

}
