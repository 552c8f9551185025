using UnityEngine;

public class test2 : MonoBehaviour {

	void Start () 
	{
		LeanTween.color(GetComponent<RectTransform>(),Color.red,5f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
