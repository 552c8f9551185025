/*
 * Grows a clicked object named "Cube" and, from a GUI button, re-skins a mesh onto a player rig. A
 * left click raycasts from the mouse. A hit on Cube stores its transform, collider, hit point and
 * normal, then scales the cube along the hit face. On release it raycasts again, passes the drag
 * vector and stored normal to ProcessRotate, and resets the stored collider size and scale to one.
 * The button clones a target skinned mesh onto the player's bones, matched by name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Test
{
	public class TestUse : MonoBehaviour {

		public Transform playerTrans;
		public Transform targetSkinedMeshRender;


		Transform mCubeTrans;

		BoxCollider mCollider;

		Vector3 mHitPos;
		Vector3 mHitEndPos;
		Vector3 mHitNormal;

		void Start () {
		
		}

		private Animation aa;
		
		// Update is called once per frame
		void Update () 
		{
			if(Input.GetMouseButtonDown(0))
			{
				Ray pRay = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hitInfo;
				
				if(Physics.Raycast(pRay,out hitInfo))
				{
					// Only an object with exactly this name is handled; other hits are ignored.
					if(hitInfo.transform.name == "Cube")
					{
						mCubeTrans = hitInfo.transform;

						mCollider = mCubeTrans.GetComponent<BoxCollider>();

						mHitPos = hitInfo.point;

						mHitNormal = hitInfo.normal;

						// mCubeTrans must be set before this call, because ProcessHitPos scales
						// mCubeTrans, not the transform it is passed.
						ProcessHitPos (hitInfo.transform,hitInfo.point,hitInfo.normal);
					}
				
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				Ray pRay = Camera.main.ScreenPointToRay(Input.mousePosition);

				RaycastHit hitInfo;
				
				if(Physics.Raycast(pRay,out hitInfo))
				{
					if(hitInfo.transform.name == "Cube")
					{
						mHitEndPos = hitInfo.point;

						// The drag vector runs from the press hit point to the release hit point,
						// both on the cube.
						ProcessRotate(mHitEndPos - mHitPos,mHitNormal);
					}
				}

				// The reset runs on every release, even when the release ray misses; the null
				// checks cover a release with no earlier cube hit.
				if(mCollider != null)
					mCollider.size = Vector3.one;
				if(mCubeTrans != null)
					mCubeTrans.localScale = Vector3.one;

			}
		}

		void ProcessHitPos(Transform pTrans,Vector3 pHitPos,Vector3 pHitNormal)
		{
			Vector3 pLocal = pTrans.InverseTransformPoint(pHitPos);

			List<int> pIdxHitKey = new List<int>();

			for(int i=0; i<3; i++)
			{
				// In local space, a point on a face of a unit cube has one coordinate at ±0.5,
				// which gives exactly 0.5 here. That face's normal axis is skipped. A tangent
				// coordinate such as 0.2 gives 0.8 and is kept.
				float abs = Mathf.Abs(Mathf.Abs(pLocal[i]) - 1);

				Debug.LogWarning("Axis " + i + " :" + abs);
				if(abs != 0.5f)
				{
					pIdxHitKey.Add(i);
				}
			}

			foreach(int tempKey in pIdxHitKey)
			{
				Vector3 tempLocalScale = mCubeTrans.localScale;
				// Each kept axis gains 20 scale units, so a face hit usually stretches the cube
				// along its two in-face axes.
				tempLocalScale[tempKey] = tempLocalScale[tempKey] + 20f;

				mCubeTrans.localScale = tempLocalScale;
			}
		}

		void ProcessRotate(Vector3 pDragDir,Vector3 pHitNormal)
		{
		}


		void OnGUI()
		{
			if(GUI.Button(new Rect(0,0,200,100),"change cloth"))
			{
				GameObject tempObj = new GameObject("xxxx");

				SkinnedMeshRenderer tempSkinned = tempObj.AddComponent<SkinnedMeshRenderer>();

				SkinnedMeshRenderer targetSkinned = targetSkinedMeshRender.GetComponentInChildren<SkinnedMeshRenderer>();

				// The search covers every transform under the player, the root included. The first
				// one whose name matches wins.
				Transform[] pBones = playerTrans.GetComponentsInChildren<Transform>();

				Transform[] oldBones = targetSkinned.bones;

				List<Transform> newBones = new List<Transform>();

				foreach(Transform oldBone in oldBones)
				{
					int before = newBones.Count;
					foreach(Transform playerBone in pBones)
					{
						if(playerBone.name == oldBone.name)
						{
							Debug.LogWarning(oldBone.name + " -- " + playerBone.name);
							newBones.Add(playerBone);
							break;
						}
					}
					if(newBones.Count == before)
					{
						// An unmatched bone becomes a null entry, so each index still lines up
						// with the mesh's bone weights.
						newBones.Add(null);
					}
				}

				Debug.LogWarning("sss " + newBones.Count);

				tempSkinned.bones = newBones.ToArray();
				tempSkinned.sharedMesh = targetSkinned.sharedMesh;
				tempSkinned.sharedMaterials = targetSkinned.sharedMaterials;
				tempSkinned.updateWhenOffscreen = true;

				// The local transform is copied after parenting, so it is taken relative to the
				// player.
				tempObj.transform.parent = playerTrans;

				tempSkinned.transform.localPosition = targetSkinned.transform.localPosition;
				tempSkinned.transform.localRotation = targetSkinned.transform.localRotation;
				tempSkinned.transform.localScale = targetSkinned.transform.localScale;
			}
		}
	}
}
