/*
 * The training's clock: StartTimingSignal starts it, PauseTimeSignal pauses (true) and resumes (false) it, and when
 * totalTime seconds have run it dispatches TimeOutSignal. A full bar's gift stops the game and holds the clock; the
 * landing of its gold (GiftGoldMoveFinishSignal) ends the time.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class GameTrainingTimerView : GameView
    {
        [Inject] public StartTimingSignal mStartTimingSignal { get; set; }
        [Inject] public PauseTimeSignal mPauseTimeSignal { get; set; }
        [Inject] public TimeOutSignal mTimeOutSignal { get; set; }
        [Inject] public GiftGoldMoveFinishSignal giftGoldMoveFinishSignal { get; set; }

        public float totalTime = 30f;

        private float leftTime;
        private bool isTiming;
        private bool isPaused;

        protected override void OnRegister()
        {
            base.OnRegister();
            mStartTimingSignal.AddListener(StartTiming);
            mPauseTimeSignal.AddListener(PauseTiming);
            giftGoldMoveFinishSignal.AddListener(EndTiming);
        }

        protected override void OnUnRegister()
        {
            mStartTimingSignal.RemoveListener(StartTiming);
            mPauseTimeSignal.RemoveListener(PauseTiming);
            giftGoldMoveFinishSignal.RemoveListener(EndTiming);
            base.OnUnRegister();
        }

        private void StartTiming()
        {
            leftTime = totalTime;
            isPaused = false;
            isTiming = true;
        }

        private void PauseTiming(bool pause)
        {
            isPaused = pause;
        }

        void Update()
        {
            if (!isTiming || isPaused)
                return;
            leftTime -= Time.deltaTime;
            if (leftTime <= 0)
                EndTiming();
        }

        private void EndTiming()
        {
            if (!isTiming)
                return;
            isTiming = false;
            mTimeOutSignal.Dispatch();
        }
    }
}
