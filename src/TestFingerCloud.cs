/*
 * Draws a trail that follows a drag and logs the name of a point cloud gesture matched during it.
 * The drag handler starts, moves and fades a trail instance and clears the match state at drag
 * start. The point cloud handler stores a name when the score is above 0.6. Update logs that name
 * once the drag has ended, then clears it.
 */
using UnityEngine;

public class TestFingerCloud : MonoBehaviour {
	
	PointCloudRegognizer targetPointCloudRezr;
	public GameObject trailPrefab;
	public float offsetZ = 100;
	
	DragRecognizer dragReczer;
	
	private bool draged;
	private string pointedName = string.Empty;

	private Camera mainCamera;
	private GameObject tempTrail;

	// Use this for initialization
	void Start () {
		// Both recognizers are found by scene search and are assumed to exist; the subscriptions
		// below would throw otherwise.
		targetPointCloudRezr = FindObjectOfType<PointCloudRegognizer>();
		dragReczer = FindObjectOfType<DragRecognizer>();
		
		mainCamera = Camera.main;
		
		Debug.LogWarning("exist ? " + (targetPointCloudRezr == null));
		
		targetPointCloudRezr.OnGesture += OnPointGesture;
		dragReczer.OnGesture += OnDragGesture;
	}
	
	void Update()
	{
		if(draged && !string.IsNullOrEmpty(pointedName))
		{
			Debug.LogWarning("Match " + pointedName);
			pointedName = string.Empty;
		}
	}
	
	/// <summary>
	/// Unity calls OnEnable before Start on first activation, when both fields are still null. So
	/// this subscribes only on later re-enables, matching the removals in OnDisable.
	/// </summary>
	void OnEnable()
	{
		if(targetPointCloudRezr != null) targetPointCloudRezr.OnGesture += OnPointGesture;
		if(dragReczer != null) dragReczer.OnGesture += OnDragGesture;
	}
	
	void OnDisable()
	{
		targetPointCloudRezr.OnGesture -= OnPointGesture;
		dragReczer.OnGesture -= OnDragGesture;
	}
	
	void OnPointGesture(PointCloudGesture pointGesture)
	{
		Debug.LogWarning(pointGesture.RecognizedTemplate.name + " = " + pointGesture.MatchScore + " = " + pointGesture.MatchDistance);
		
		// Only matches scoring above 0.6 are kept; weaker ones are logged and dropped.
		if(pointGesture.MatchScore > 0.6f)
		{
			pointedName = pointGesture.RecognizedTemplate.name;
		}
	}
	
	
	
	void OnDragGesture(DragGesture dragGesture)
	{
		switch(dragGesture.Phase)
		{
		// Clearing here means a match from an earlier drag is not reported for this one.
		case ContinuousGesturePhase.Started:
			draged = false;
			pointedName = string.Empty;

			tempTrail = Instantiate(trailPrefab);

			SetTargetPos(tempTrail,dragGesture.Position);
			break;

		case ContinuousGesturePhase.Updated:
			SetTargetPos(tempTrail,dragGesture.Position);

			break;

		// Setting draged lets Update report a match that arrives after the drag ends.
		case ContinuousGesturePhase.Ended:
			draged = true;
			Debug.LogWarning("Drag End ! ");
			
			DestoryTrailObj(tempTrail);
			break;
		}
	}
	
	void SetTargetPos(GameObject pObj,Vector3 pScreenPos)
	{
		// The fixed z places the trail offsetZ units in front of the camera, 100 by default.
		pScreenPos.z = offsetZ;
		Vector3 pTempPos = mainCamera.ScreenToWorldPoint(pScreenPos);
		pObj.transform.position = pTempPos;
	}
	
	
	void DestoryTrailObj(GameObject pObj)
	{
		var tempObj = pObj;
		var tempColor = tempObj.GetComponent<Renderer>().material.color;
		
		tempColor.a = 0;
		
		// The trail's material alpha fades to 0 over 0.3 seconds, and then the object is
		// destroyed.
		LeanTween.color(tempObj,tempColor,0.3f).setDestroyOnComplete(true);
	}
}
