/*
 * Eases the parent ScrollRect's horizontal position toward a target. Each frame the position moves
 * by a Lerp factor of twice the frame time. It stops within 0.01 of the target, or when StopSpring
 * is called. A component that finds an earlier one of its kind on the same object removes itself.
 */
using strange.extensions.signal.impl;
using UnityEngine;

public class TallenorUIGrideSpring : MonoBehaviour {

	public bool isSpring = false;
	public float targetDir;
	public float workTime = 1f;

	private UnityEngine.UI.ScrollRect scrollRect; 

	// Use this for initialization
	void Start () {
		if (transform.GetComponents<TallenorUIGrideSpring>()[0] != this) {
			Destroy(this);
			return;
		}
		scrollRect = this.GetComponentInParent<UnityEngine.UI.ScrollRect>();
	}

	// Update is called once per frame
	void Update() {
		if (!isSpring) {
			return;
		}
		if (Mathf.Abs(scrollRect.horizontalNormalizedPosition - targetDir) < 0.01f) {
			this.isSpring = false;
			return;
		}
		scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetDir, Time.deltaTime * 2f); 
	} 

	public void SetSpringData (float pData) {
		// The target is taken relative to the current position: at 0.5 with pData 0.2, the target
		// becomes 0.3.
		targetDir =  scrollRect.horizontalNormalizedPosition - pData;
		this.isSpring = true;
	}

	public void StopSpring () {
		this.isSpring = false;
	}
}
