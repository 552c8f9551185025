/*
 * Moves an object left and right under the A and D keys within a limit taken from the scene, and
 * subscribes to an injected drag signal. Start records the object's starting position and the
 * horizontal gap between two reference objects. Update then moves the object by 10 units per
 * second and clamps it to the start x plus or minus that gap.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;

namespace TabTale.Zenmenia
{
	public class TestSignal :GameView {

		public GameObject topLeft;
		public GameObject imageTopLeft;
		public GameObject moveParent;

		float dis = 0;
		Vector3 recordPos = Vector3.zero;
		Vector3 startPos = Vector3.zero;

		[Inject]
		public DragGestureSignal dragSignal { get; set; }
		

		protected override void OnRegister()
		{
			base.OnRegister();

			// The listener added here must be removed in OnUnRegister, which does so before
			// calling the base.
			dragSignal.AddListener(ProcessDrag);
		}
		
		protected override void OnUnRegister()
		{
			dragSignal.RemoveListener(ProcessDrag);
			base.OnUnRegister();
		}


		// Use this for initialization
		void Start () 
		{
			recordPos = moveParent.transform.position;
			// A signed x distance; Update takes its absolute value, so the order of the two
			// objects does not matter.
			dis = imageTopLeft.transform.position.x - topLeft.transform.position.x;
			
		}
		
		// Update is called once per frame
		void Update () 
		{
			if(Input.GetKey(KeyCode.A))
			{
				Vector3 pos = moveParent.transform.position;
				
				Debug.LogWarning("xxx " + pos);
				
				// A moves toward +x and D toward −x, each at 10 world units per second.
				pos.x += 10 * Time.deltaTime;
				
				
				// With a start x of 0 and a gap of −5, x stays within −5 to 5.
				pos.x = Mathf.Clamp(pos.x,recordPos.x - Mathf.Abs(dis),recordPos.x + Mathf.Abs(dis));
				
				moveParent.transform.position = pos;
			}
			
			if(Input.GetKey(KeyCode.D))
			{
				Vector3 pos = moveParent.transform.position;
				
				Debug.LogWarning("xxx " + pos);
				
				pos.x -= 10 * Time.deltaTime;
				
				
				
				pos.x = Mathf.Clamp(pos.x,recordPos.x - Mathf.Abs(dis),recordPos.x + Mathf.Abs(dis));
				
				moveParent.transform.position = pos;
			}
		}

		void TestMessage(){}


		void ProcessDrag(DragGesture pDrag)
		{
			
		}
	}
}
