/*
 * Sets MegaModifiers.ThreadingOn off at start, then flips it on each press of T.
 */
using UnityEngine;

public class MegaToggleMultiCore : MonoBehaviour
{
	bool Enabled = false;

	void Start()
	{
		MegaModifiers.ThreadingOn = Enabled;
	}

	void Update()
	{
		if ( Input.GetKeyDown(KeyCode.T) )
		{
			Enabled = !Enabled;
			MegaModifiers.ThreadingOn = Enabled;
		}
	}
}
