/*
 * Sets the draw order once at Start, either on a Canvas that is added when missing, or on every
 * child Renderer.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
public class GameUIDepthView : MonoBehaviour {

	public int order;

	public bool isUI=true;

	// Use this for initialization
	void Start () {

		if(isUI)
		{
			Canvas c=GetComponent<Canvas>();
			
			if(c==null)
			{
				c=gameObject.AddComponent<Canvas>();
			}
			
			// Without overrideSorting, a nested Canvas ignores its own sortingOrder.
			c.overrideSorting=true;
			
			c.sortingOrder=order;
		}
		else
		{
			Renderer[] r=GetComponentsInChildren<Renderer>();
			
			foreach (Renderer renderer in r) {

		

				renderer.sortingOrder=order;
			}
		}
	}

}
}
