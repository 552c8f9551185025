using UnityEngine;
namespace TabTale.Zenmenia
{
	public class Test : MonoBehaviour {
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
}
