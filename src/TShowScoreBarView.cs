/*
 * Drives a UI Image's fill amount as a score bar. Each score sent through TShowSendScoreSignal
 * adds score / ScoreValueCount to the fill, capped at 1, and the bar's first arrival at full
 * dispatches ScoreBarFullSignal. ScoreValueResetSignal empties the bar again. Both handlers use
 * the image fetched in Start.
 */
using UnityEngine.UI;

public class TShowScoreBarView:TabTale.GameView
{
	/// <summary>
	/// Divisor that turns a score into a fill fraction, so a total of this many points fills the
	/// bar.
	/// </summary>
	public static int ScoreValueCount = 100;

	private Image mScoreBarImage;

	[Inject]
    public TShowSendScoreSignal	mTShowSendScoreSignal		{ get; set; }
	[Inject]
	public ScoreValueResetSignal	mScoreValueResetSignal		{ get; set; }
	[Inject]
	public ScoreBarFullSignal	mScoreBarFullSignal		{ get; set; }

	protected override void Start()
	{
		base.Start ();

		mScoreBarImage = GetComponent<Image> ();
		mScoreBarImage.fillAmount = 0f;
	}

	protected override void OnRegister()
	{
		base.OnRegister ();

		mTShowSendScoreSignal.AddListener (addScore);
		mScoreValueResetSignal.AddListener (resetValue);
	}

	protected override void OnUnRegister()
	{
		mTShowSendScoreSignal.RemoveListener (addScore);
		mScoreValueResetSignal.RemoveListener (resetValue);

		base.OnUnRegister ();
	}

	private void resetValue()
	{
		mScoreBarImage.fillAmount = 0f;
	}

	private void addScore(int pScore)
	{
		// Once the bar is full, further scores are ignored, so ScoreBarFullSignal fires once per
		// fill until a reset.
		if (mScoreBarImage.fillAmount >= 1f)
			return;
		
		// Example: with ScoreValueCount 100, a score of 25 adds 0.25. From a fill of 0.8 that
		// would reach 1.05, so the fill is clamped to 1 and the full signal is sent.
		float addScore =  (float)pScore / (float)ScoreValueCount;

		if (mScoreBarImage.fillAmount + addScore >= 1f)
		{
			mScoreBarImage.fillAmount = 1f;
			mScoreBarFullSignal.Dispatch ();
		}
		else
		{
			mScoreBarImage.fillAmount += addScore;
		}
	}

	private void ScoreChange(int pScore)
	{
		float score = pScore / ScoreValueCount;

		if (score > 1f)
			score = 1f;

		mScoreBarImage.fillAmount = score;

	}
}

public class ScoreValueResetSignal:strange.extensions.signal.impl.Signal
{
}

public class ScoreBarFullSignal:strange.extensions.signal.impl.Signal
{
}
