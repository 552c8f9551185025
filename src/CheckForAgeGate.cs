/*
 * Shows the age gate on Awake unless PlayerPrefs already holds the confirmation key.
 */
using UnityEngine;

public class CheckForAgeGate : MonoBehaviour {

	public GameObject ageGate;

	private void Awake () {
		if (!PlayerPrefs.HasKey("AgeGateConfirmed")) {
			this.ageGate.SetActive(true);
		}
	}
}
