/*
 * Pressing A plays an animation. Each frame while it plays, a coroutine copies one transform's
 * local position here and turns this object toward the focus transform.
 */
using UnityEngine;
using System.Collections;

public class TestCamraMove : MonoBehaviour {


	public Transform pos;
	public Transform fous;

	public Animation temp;

	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.A))
		{
			temp.Play();
			StartCoroutine(play());
		}

	}

	IEnumerator play()
	{
		while(temp.isPlaying)
		{
			transform.localPosition = pos.transform.localPosition;

			transform.LookAt(fous);

			yield return new WaitForEndOfFrame();
		}
	}
}
