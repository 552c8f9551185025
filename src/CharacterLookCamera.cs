/*
 * Turns this object every frame to face the main camera's local position.
 */
using UnityEngine;

public class CharacterLookCamera : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		base.transform.LookAt(Camera.main.transform.localPosition);
	}
}
