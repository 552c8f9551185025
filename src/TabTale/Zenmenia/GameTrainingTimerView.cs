/*
 * The training's clock: StartTimingSignal starts it, PauseTimeSignal pauses (true) and resumes (false) it, and when
 * totalTime seconds have run it dispatches TimeOutSignal.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class GameTrainingTimerView : GameView
    {
        [Inject] public StartTimingSignal mStartTimingSignal { get; set; }
        [Inject] public PauseTimeSignal mPauseTimeSignal { get; set; }
        [Inject] public TimeOutSignal mTimeOutSignal { get; set; }

        public float totalTime = 30f;

        private float leftTime;
        private bool isTiming;
        private bool isPaused;

        protected override void OnRegister()
        {
            base.OnRegister();
            mStartTimingSignal.AddListener(StartTiming);
            mPauseTimeSignal.AddListener(PauseTiming);
        }

        protected override void OnUnRegister()
        {
            mStartTimingSignal.RemoveListener(StartTiming);
            mPauseTimeSignal.RemoveListener(PauseTiming);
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
            {
                isTiming = false;
                mTimeOutSignal.Dispatch();
            }
        }
    }
}
