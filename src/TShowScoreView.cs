/*
 * Shows a score as text on this object, starting from "0", and replays the object's Animation each
 * time TShowScoreChangeSignal delivers a value. The handler is attached on register and removed on
 * unregister.
 */
using UnityEngine;
using UnityEngine.UI;

public class TShowScoreView:TabTale.GameView
{
	private Text mScoreText;

	private Animation mScoreAni;

	[Inject]
	public TShowScoreChangeSignal tShowScoreChangeSignal		{ get; set; }

	protected override void Start()
	{
		base.Start();

		mScoreText = GetComponent<Text> ();
		mScoreAni = GetComponent<Animation> ();

		mScoreText.text = "0";
	}

	protected override void OnRegister()
	{
		base.OnRegister ();

		tShowScoreChangeSignal.AddListener (ScoreChange);
	}

	protected override void OnUnRegister()
	{
		tShowScoreChangeSignal.RemoveListener (ScoreChange);

		base.OnUnRegister ();
	}

	private void ScoreChange(int pScore)
	{
		// The value replaces the text outright, so senders pass the running total rather than an
		// increment.
		mScoreText.text = pScore.ToString ();

		mScoreAni.Play ();
	}
}

public class TShowScoreChangeSignal:strange.extensions.signal.impl.Signal<int>
{
}
