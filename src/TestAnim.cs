using UnityEngine;

public class TestAnim : MonoBehaviour {

	Animation myAnimation;


	void Start () 
	{

		myAnimation = GetComponent<Animation>();

		myAnimation.Play();

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
