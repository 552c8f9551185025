/*
 * Drives a particle shower and reports where its spray lands. ShowerStart and ShowerEnd play and
 * stop the ParticleSystem on this object. Each batch of particle collisions with another object is
 * reduced to one bounding box and passed to OnShowerCollision.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

public class TallenorMakeupShowerhead : MonoBehaviour {

	public Transform rootTrans;
	public System.Action<Bounds> OnShowerCollision;

	private ParticleCollisionEvent[] mCollisionEvents = new ParticleCollisionEvent[16];

	// Use this for initialization
	void Start () {

	}

	public bool ShowerIsRunning {
		get {
			return GetComponent <ParticleSystem>().IsAlive();
		}
	}

	public void ShowerStart () {
		GetComponent <ParticleSystem>().Play();
	}

	public void ShowerEnd () {
		GetComponent <ParticleSystem>().Stop();
	}

	void OnParticleCollision (GameObject pOther) {
		int lEventCount = GetComponent <ParticleSystem>().GetSafeCollisionEventSize();
		// The event buffer grows to the size the particle system reports and is kept between
		// calls, so later collisions reuse it without reallocating.
		if (mCollisionEvents.Length < lEventCount) {
			mCollisionEvents = new ParticleCollisionEvent[lEventCount];
		}

		int lNumCollisionEvents = GetComponent <ParticleSystem>().GetCollisionEvents(pOther, mCollisionEvents);

		// Seeds the minimum and maximum corners with the first hit, then widens them axis by axis
		// over the remaining hits.
		Vector3 lPosition = mCollisionEvents[0].intersection;
		Vector3 lPotitionMin = lPosition;
		Vector3 lPotitionMax = lPosition;
		for (int i = 1; i < lNumCollisionEvents; ++i) {
			lPosition = mCollisionEvents[i].intersection;
			if (lPosition.x < lPotitionMin.x) lPotitionMin.x = lPosition.x;
			if (lPosition.y < lPotitionMin.y) lPotitionMin.y = lPosition.y;
			if (lPosition.z < lPotitionMin.z) lPotitionMin.z = lPosition.z;
			if (lPosition.x > lPotitionMax.x) lPotitionMax.x = lPosition.x;
			if (lPosition.y > lPotitionMax.y) lPotitionMax.y = lPosition.y;
			if (lPosition.z > lPotitionMax.z) lPotitionMax.z = lPosition.z;
		}

		Vector3 lCenter = (lPotitionMin + lPotitionMax) / 2f;
		// Absolute values keep each extent positive; hits at x 1 and x 3 give a center of 2 and a
		// size of 2.
		Vector3 lSize = lPotitionMin - lPotitionMax;
		lSize.x = Mathf.Abs(lSize.x);
		lSize.y = Mathf.Abs(lSize.y);
		lSize.z = Mathf.Abs(lSize.z);
		Bounds lRange = new Bounds (lCenter, lSize);

		if (OnShowerCollision != null) {
			OnShowerCollision (lRange);
		}
	}

}
