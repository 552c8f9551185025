/*
 * Scrolls the main texture vertically on one of two mesh renderers, taking speed seconds per full
 * pass, and switches to the other mesh each time the offset wraps.
 */
using UnityEngine;

/// <summary>
/// Map haute UV animation.
/// </summary>
public class MapHauteUVAnimation : MonoBehaviour {

    public MeshRenderer MeshFirst;
    public MeshRenderer MeshSecond;

    private float offsetY;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

        // With speed 3 at 60 frames a second, the offset grows by about 0.0056 per frame and wraps
        // after about 3 seconds; the mesh not being scrolled keeps its last offset.
        offsetY += Time.deltaTime / speed;
        if (offsetY > 1)
        {
            offsetY = 0;
            isPlayMeshFirst = !isPlayMeshFirst;
        }

        if (offsetY < 0)
        {
            offsetY = 1;
            isPlayMeshFirst = !isPlayMeshFirst;
        }

        if(isPlayMeshFirst)
            MeshFirst.material.mainTextureOffset = new Vector2(0, offsetY);
        else
            MeshSecond.material.mainTextureOffset = new Vector2(0, offsetY);
    }

    [Tooltip("速度单位秒")]
    public float speed = 3;

    bool isPlayMeshFirst = true;
}
