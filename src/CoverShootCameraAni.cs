/*
 * Makes the camera object drift slightly in a looping six-step pattern while camera animation is
 * on, and snaps it to a preset pose when a reset signal arrives. The injected reset signal calls
 * cameraReset with an index. That index picks matching entries from mCameraPos and mCameraAngel,
 * and then the animation is turned on. Setting CanShowCameraAni to true restarts the drift
 * coroutine by name, and setting it to false stops it. Unregistering removes the listener and
 * stops the coroutine.
 */
using System;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class CoverShootCameraAni : GameView
{
	public bool mCanShowCameraAni;

	public Vector3[] mCameraPos;

	public Vector3[] mCameraAngel;

	[Inject]
	public CameraResetSignal cameraResetSignal
	{
		get;
		set;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	public bool CanShowCameraAni
	{
		get
		{
			return this.mCanShowCameraAni;
		}
		// Before restarting, this stops any running loop and cancels this object's tweens, so two
		// loops never stack. StopCoroutine with a string only matches coroutines started with a
		// string, which is why the start call uses the name too.
		set
		{
			this.mCanShowCameraAni = value;
			if (this.mCanShowCameraAni)
			{
				base.StopCoroutine("showCameraAni");
				LeanTween.cancel(base.gameObject);
				base.StartCoroutine("showCameraAni");
			}
			else
			{
				base.StopCoroutine("showCameraAni");
			}
		}
	}

	/// <summary>
	/// Each step tweens position by 0.005 units per axis over 5 seconds, measured from the position
	/// at that moment, and then waits 5 seconds. Over one cycle the offsets sum to zero per axis
	/// (X: + - - + + -), so the camera comes back near where it started. The loop condition is only
	/// checked after all six steps.
	/// </summary>
	private IEnumerator showCameraAni()
	{
		while (this.CanShowCameraAni)
		{
			LeanTween.moveX(base.gameObject, base.transform.position.x + 0.005f, 5f);
			LeanTween.moveZ(base.gameObject, base.transform.position.z + 0.005f, 5f);
			yield return new WaitForSeconds(5f);
			LeanTween.moveX(base.gameObject, base.transform.position.x - 0.005f, 5f);
			LeanTween.moveY(base.gameObject, base.transform.position.y + 0.005f, 5f);
			LeanTween.moveZ(base.gameObject, base.transform.position.z - 0.005f, 5f);
			yield return new WaitForSeconds(5f);
			LeanTween.moveX(base.gameObject, base.transform.position.x - 0.005f, 5f);
			LeanTween.moveY(base.gameObject, base.transform.position.y - 0.005f, 5f);
			LeanTween.moveZ(base.gameObject, base.transform.position.z - 0.005f, 5f);
			yield return new WaitForSeconds(5f);
			LeanTween.moveX(base.gameObject, base.transform.position.x + 0.005f, 5f);
			LeanTween.moveY(base.gameObject, base.transform.position.y - 0.005f, 5f);
			LeanTween.moveZ(base.gameObject, base.transform.position.z + 0.005f, 5f);
			yield return new WaitForSeconds(5f);
			LeanTween.moveX(base.gameObject, base.transform.position.x + 0.005f, 5f);
			LeanTween.moveY(base.gameObject, base.transform.position.y + 0.005f, 5f);
			LeanTween.moveZ(base.gameObject, base.transform.position.z + 0.005f, 5f);
			yield return new WaitForSeconds(5f);
			LeanTween.moveX(base.gameObject, base.transform.position.x - 0.005f, 5f);
			LeanTween.moveZ(base.gameObject, base.transform.position.z - 0.005f, 5f);
			yield return new WaitForSeconds(5f);
		}
		yield break;
	}

	protected override void OnRegister()
	{
		base.OnRegister();
		this.cameraResetSignal.AddListener(this.cameraReset);
	}

	protected override void OnUnRegister()
	{
		this.cameraResetSignal.RemoveListener(this.cameraReset);
		base.StopCoroutine("showCameraAni");
		base.OnUnRegister();
	}

	/// <summary>
	/// pTimer must be a valid index into both mCameraPos and mCameraAngel, or the array access
	/// throws before the animation starts.
	/// </summary>
	private void cameraReset(int pTimer)
	{
		base.transform.localPosition = this.mCameraPos[pTimer];
		base.transform.localEulerAngles = this.mCameraAngel[pTimer];
		this.CanShowCameraAni = true;
	}
}
