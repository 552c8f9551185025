/*
 * Shows a hint while a restaurant item is held. RestaurantTipSignal with true blinks the tip
 * objects and slides a hand from below the item toward targetPos; with false it stops both and
 * hides them. Both coroutines are started and stopped by name, because StopCoroutine with a string
 * only stops coroutines started with that name. Each cycle lasts 4.5 s and ends hidden.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    public class RestaurantTipSignal : Signal<GameRestaurantItemId, bool> { }

    public class GameRestaurantTipView :  GameView
    {
        [Inject]
        public RestaurantTipSignal mRestaurantTipSignal { get; set; }

        public Transform TipTrans;
        public Transform handTrans;

        public Vector3 targetPos;

        private Vector3 initPos = Vector3.zero;

        /// <summary>
        /// Slot positions indexed by item: Hamburg 0, Cake 1, Salad 2, Juice 3, coffee 4, so it
        /// needs at least five entries.
        /// </summary>
        public Transform[] ItemTrans;

        protected override void OnRegister()
        {
            base.OnRegister();
            mRestaurantTipSignal.AddListener(SetTipState);
        }

        protected override void OnUnRegister()
        {
            mRestaurantTipSignal.RemoveListener(SetTipState);

            base.OnUnRegister();
        }

        private void SetTipState(GameRestaurantItemId itemid, bool state)
        {
            if (state)
            {               
                StartCoroutine("StartTip");
                StartCoroutine("StartHandTip");
                SetInitPos(itemid);
            }
            else
            {
                StopCoroutine("StartTip");
                StopCoroutine("StartHandTip");
                // Cancels a hand move still in progress so it does not keep moving after the tip
                // ends.
                LeanTween.cancel(handTrans.gameObject);
                OpenOrCloseTipTrans(false);
                SetInitPos(itemid);
                handTrans.gameObject.SetActive(false);
            }
        }

        private void SetInitPos(GameRestaurantItemId itemid)
        {
            switch (itemid)
            {
                case GameRestaurantItemId.Cake:
                    handTrans.position = ItemTrans[1].position;
                    break;

                case GameRestaurantItemId.coffee:
                    handTrans.position = ItemTrans[4].position;
                    break;

                case GameRestaurantItemId.Hamburg:
                    handTrans.position = ItemTrans[0].position;
                    break;

                case GameRestaurantItemId.Juice:
                    handTrans.position = ItemTrans[3].position;
                    break;

                case GameRestaurantItemId.Salad:
                    handTrans.position = ItemTrans[2].position;
                    break;
            }

            // Starts the hand 90 units below the item's slot; ids without a case use the hand's
            // current position as the base.
            initPos = handTrans.localPosition - new Vector3(0, 90,0);

            handTrans.localPosition = initPos;
        }

        /// <summary>
        /// Three cycles of 0.5 s hidden and 1 s shown, 4.5 s in all, ending hidden.
        /// </summary>
        IEnumerator StartTip()
        {
            OpenOrCloseTipTrans(false);
            yield return new WaitForSeconds(0.5f);
            OpenOrCloseTipTrans(true);
            yield return new WaitForSeconds(1f);
            OpenOrCloseTipTrans(false);

            yield return new WaitForSeconds(0.5f);
            OpenOrCloseTipTrans(true);
            yield return new WaitForSeconds(1f);
            OpenOrCloseTipTrans(false);

            yield return new WaitForSeconds(0.5f);
            OpenOrCloseTipTrans(true);
            yield return new WaitForSeconds(1f);
            OpenOrCloseTipTrans(false);
        }

        /// <summary>
        /// Three passes, each a 1 s move from initPos to the fixed local targetPos followed by a
        /// 0.5 s pause, after which the hand is hidden.
        /// </summary>
        IEnumerator StartHandTip()
        {
            handTrans.gameObject.SetActive(true);

            handTrans.localPosition = initPos;
            LeanTween.moveLocal(handTrans.gameObject, targetPos, 1f);

            yield return new WaitForSeconds(1.5f);

            handTrans.localPosition = initPos;
            LeanTween.moveLocal(handTrans.gameObject, targetPos, 1f);

            yield return new WaitForSeconds(1.5f);

            handTrans.localPosition = initPos;
            LeanTween.moveLocal(handTrans.gameObject, targetPos, 1f);

            yield return new WaitForSeconds(1.5f);

            handTrans.gameObject.SetActive(false);
        }

        private void OpenOrCloseTipTrans(bool state)
        {
            // Iterating a Transform visits its direct children, so these are what get shown or
            // hidden.
            foreach (var item in TipTrans)
            {
                ((Transform)item).gameObject.SetActive(state);
            }
        }
    }
}
