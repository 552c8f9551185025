/*
 * Activates the assigned target object once, delayTime seconds after this component starts.
 */
using UnityEngine;

public class AutoActive : MonoBehaviour {

	public GameObject autoAutoTarget;

	public float delayTime = 0.5f;

	void Start () {
	
		Invoke ("ProcessAutoActive", delayTime);
	}

	void ProcessAutoActive(){

		autoAutoTarget.SetActive (true);
	}
}
