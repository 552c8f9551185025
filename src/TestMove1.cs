/*
 * Pressing Q adds a child under pTrans with a new SkinnedMeshRenderer that shares targetSkin's
 * mesh and materials. Its bones are rebuilt by matching each of targetSkin's bones by name among
 * pTrans's descendants.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestMove1 : MonoBehaviour {

	public SkinnedMeshRenderer targetSkin;

	public Transform pTrans;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Q))
		{
			GameObject tempOBJ = new GameObject("test__");
			
			tempOBJ.transform.SetParent(pTrans);
			
			SkinnedMeshRenderer tempSkinned = tempOBJ.AddComponent<SkinnedMeshRenderer>();
			
			Transform[] pBones = pTrans.GetComponentsInChildren<Transform>();
			
			Transform[] oldBones = targetSkin.bones;
			
			List<Transform> temp = new List<Transform>();
			
			foreach(Transform tempTran in oldBones)
			{
				int before = temp.Count;
				foreach(Transform tempp in pBones)
				{
					// A null entry in either array never matches. That target bone then falls
					// through to the null placeholder.
					if(tempTran!= null && tempp != null)
					{
						if(tempTran.name != tempp.name)
						{
							continue;
						}
						else
						{
							temp.Add(tempp);
							break;
						}
					}
				}
				if(temp.Count == before)
				{
					// The placeholder keeps the new bone array the same length and order as
					// targetSkin.bones, so the shared mesh's bone indices still apply.
					temp.Add(null);
				}
			}
			
			tempSkinned.bones = temp.ToArray();
			tempSkinned.sharedMesh = targetSkin.sharedMesh;
			tempSkinned.sharedMaterials = targetSkin.sharedMaterials;
		}
	}
}
