/*
 * The age gate that CheckForAgeGate shows: hears the clicks of its age elements (GameAgeGateDragView,
 * among its children). An age of at least minAge is the right answer: it stores "AgeGateConfirmed" in
 * PlayerPrefs, so the gate is not shown again, and hides the gate. A younger age keeps the gate.
 */
using UnityEngine;
using TabTale;

public class GameAgeGateView : GameView
{
	public int minAge = 18;

	protected override void Start()
	{
		base.Start();
		foreach (GameAgeGateDragView ageView in GetComponentsInChildren<GameAgeGateDragView>(true))
			ageView.onClickSignal.AddListener(OnAgeClicked);
	}

	private void OnAgeClicked(GameObject pAge)
	{
		if (pAge.GetComponent<GameAgeGateDragView>().targetAge < minAge)
			return;
		PlayerPrefs.SetInt("AgeGateConfirmed", 1);
		PlayerPrefs.Save();
		gameObject.SetActive(false);
	}
}
