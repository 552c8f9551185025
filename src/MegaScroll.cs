using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif
[System.Serializable]
public class MegaModLOD
{
	public Mesh mesh;
	public float distance;
}


[ExecuteInEditMode]
public class MegaScroll : MonoBehaviour
{
	public float gap = 0.5f;
	public float pos;
	public Vector3 wpos;

	MegaBend[] bends;

	void Update()
	{
		if ( bends == null )
			bends = GetComponents<MegaBend>();

		bends[1].gizmoPos.x = pos - gap;
		bends[0].gizmoPos.x = pos + gap;

		Vector3 p = transform.position;
		p.x = wpos.x + pos;
		transform.position = p;
	}
}
