/*
 * Scrolls a mesh texture sideways each frame, wrapping its offset within 0 to 1; the default speed
 * of -5 moves it 0.2 per second.
 */
using UnityEngine;

public class MapSpaUVAnimation : MonoBehaviour {

	public MeshRenderer spaMeshRenderer;

	float offsetX;
	public float speed = -5f;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		offsetX += Time.deltaTime / speed;
		
		if (offsetX > 1 )
			offsetX = 0f ;
		if (offsetX < 0)
			offsetX = 1f ;
		
		spaMeshRenderer.material.mainTextureOffset = new Vector2(offsetX, 0f) ; 
	}
}
