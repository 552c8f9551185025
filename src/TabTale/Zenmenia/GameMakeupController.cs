/*
 * Drives touch painting of makeup onto two separate targets, a main face and an eye-shadow layer.
 * Each target has its own mesh collider, paint kit and current step data. The Set…Target methods
 * must run first, because they create the collider and the kit. SetMakeupData and
 * SetMakeupEyeShadowData then load brush, mask and pattern into the kit. The Process…Update
 * methods turn a screen point into a mesh hit and paint at its texture coordinate. Clean and the
 * unload helpers release step textures and colliders.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Holds the textures and settings for one makeup step; UnloadStepData frees its four textures.
	/// </summary>
	public class MakeupStepData
	{
		public MakeupStepType  stepType;
		public string          stepName;
		public int             layerId;
		public Texture2D       brushMask;
		public Texture2D       eraseMask;
		public Texture2D       canvasMask;
		public Texture2D       patternMask;
		public TallenorMakeupPattern.FillMode           patternFillMode;
	}

	public class GameMakeupController : GameView
	{
		#region Fields

		/// <summary>
		/// 顏料目標
		/// </summary>
		Transform           mMakeupTarget;

		/// <summary>
		/// 顏料碰撞器
		/// </summary>
		MeshCollider        mMeshCollider;

		/// <summary>
		/// 顏料目標
		/// </summary>
		Transform mMakeupEyeShadowTarget;

		/// <summary>
		/// 顏料碰撞器
		/// </summary>
		MeshCollider mEyeShadowMeshCollider;

		#endregion

		public GameMakeupController ()
		{
		}

		[Inject]
		public TallenorMakeupPaintKit 	mMakeupKit { get; set; }
		[Inject]
		public MakeupStepData 		mCurrMakeupStepData { get; set; }

		[Inject]
		public MakeupStepData 		mCurrEyeShadowMakeupStepData { get; set; }

		[Inject]
		public TallenorMakeupPaintKit mMainMakeupKit { get; set; }

		[Inject]
		public TallenorMakeupPaintKit mMakeupEyeShadowKit { get; set; }

		#region Method

		public Transform MakeupTargetTrans{ get{ return mMakeupTarget;} }

		public Transform MakeupEyeShadowTarget{ get{ return mMakeupEyeShadowTarget; } }

		/// <summary>
		/// All three kits are expected to be present here, since none is null-checked before its
		/// fields are cleared.
		/// </summary>
		public void Clean ()
		{
			
			mMainMakeupKit.CurrentBrush = null;
			mMainMakeupKit.CurrentPaintMask = null;
			mMainMakeupKit.CurrentPattern = null;

			mMakeupKit.CurrentBrush = null;
			mMakeupKit.CurrentPaintMask = null;
			mMakeupKit.CurrentPattern = null;

			mMakeupEyeShadowKit.CurrentBrush = null;
			mMakeupEyeShadowKit.CurrentPaintMask = null;
			mMakeupEyeShadowKit.CurrentPattern = null;

			CleanAssets ();


			if (mMeshCollider != null)
			{
				// The shared mesh is detached before the collider is destroyed.
				mMeshCollider.sharedMesh = null;
				GameObject.Destroy(mMeshCollider); 
			}
			mMeshCollider = null;

			if (mEyeShadowMeshCollider != null)
			{
				mEyeShadowMeshCollider.sharedMesh = null;
				GameObject.Destroy(mEyeShadowMeshCollider);
			}
			mEyeShadowMeshCollider = null;

			mMakeupTarget = null;
		}

		public void CleanAssets()
		{
			UnloadStepData (mCurrMakeupStepData);
			mCurrMakeupStepData = null;

			UnloadStepData (mCurrEyeShadowMakeupStepData);
			mCurrEyeShadowMakeupStepData = null;
		}

		/// <param name="pTarget">P target.</param>
		/// <param name="pMaterialProperty">P material property.</param>
		public void SetMakeupTarget (Transform pTarget , string pMaterialProperty = null)
		{
			// A null target leaves the previous target, collider and kit in place.
			if (pTarget == null) { return; }

			//正規化MakeupTarget
			mMakeupTarget = pTarget;

			// Zeroes only the Y rotation and pins the local position to a fixed offset. Scale is
			// forced to one while the collider is added and restored afterwards.
			Vector3 eulerAngles = mMakeupTarget.localEulerAngles;
			eulerAngles.y = 0f;
			mMakeupTarget.localEulerAngles = eulerAngles;
			Vector3 scale = mMakeupTarget.localScale;
			mMakeupTarget.localScale = Vector3.one;
			Vector3 position = mMakeupTarget.localPosition;
			mMakeupTarget.localPosition = new Vector3 (0.0f, 0.0021f, -0.0007f);

			//Target Mesh
			mMeshCollider = mMakeupTarget.gameObject.AddComponent <MeshCollider> ();

			SkinnedMeshRenderer mesh = mMakeupTarget.GetComponent <SkinnedMeshRenderer> ();

			// The collider mesh comes from a temporary head_mesh prefab instance rather than the
			// target's own renderer. The instance is destroyed once its mesh has been taken.
			GameObject obj = GameObject.Instantiate (Resources.Load ("ModelPrefabs/head_mesh", typeof(GameObject))) as GameObject;
			mMeshCollider.sharedMesh = obj.GetComponent<SkinnedMeshRenderer>().sharedMesh;
			GameObject.Destroy (obj);

			mMakeupTarget.localScale = scale;

			//Paint Kit
			mMakeupKit = new TallenorMakeupPaintKit (mMakeupTarget.gameObject , pMaterialProperty);

			// Starts with an empty step, so ProcessMakeupUpdate passes its null check before
			// SetMakeupData has run.
			mCurrMakeupStepData = new MakeupStepData();

		}

		public void SetMakeupEyeShadowTarget (Transform pTarget , string pMaterialProperty = null)
		{
			if (pTarget == null) { return; }

			//正規化MakeupEyeShadowTarget
			mMakeupEyeShadowTarget = pTarget;

			Vector3 eulerAngles = mMakeupEyeShadowTarget.localEulerAngles;
			eulerAngles.y = 0f;
			mMakeupEyeShadowTarget.localEulerAngles = eulerAngles;
			Vector3 scale = mMakeupEyeShadowTarget.localScale;
			mMakeupEyeShadowTarget.localScale = Vector3.one;
			Vector3 position = mMakeupEyeShadowTarget.localPosition;
			mMakeupEyeShadowTarget.localPosition = new Vector3 (0.0f, 0.0021f, -0.0007f);

			//Target Mesh
			mEyeShadowMeshCollider = mMakeupEyeShadowTarget.gameObject.AddComponent <MeshCollider> ();
			// Unlike the main target, the collider here uses the target's own skinned mesh.
			mEyeShadowMeshCollider.sharedMesh = mMakeupEyeShadowTarget.GetComponent <SkinnedMeshRenderer> ().sharedMesh;
			mMakeupEyeShadowTarget.localScale = scale;

			//Paint Kit
			mMakeupEyeShadowKit = new TallenorMakeupPaintKit (mMakeupEyeShadowTarget.gameObject , pMaterialProperty);

			mCurrEyeShadowMakeupStepData = new MakeupStepData();

		}

		private void UnloadStepData (MakeupStepData pData)
		{
			if (pData == null)
				return;
			// Each texture is unloaded and its reference cleared, so a second call on the same
			// data has nothing left to unload.
			Resources.UnloadAsset (pData.brushMask);
			pData.brushMask = null;
			Resources.UnloadAsset (pData.eraseMask);
			pData.eraseMask = null;
			Resources.UnloadAsset (pData.canvasMask);
			pData.canvasMask = null;
			Resources.UnloadAsset (pData.patternMask);
			pData.patternMask = null;
		}

		public void ClearMakeupData ()
		{
			CleanAssets();
			mCurrMakeupStepData = null;
			mCurrEyeShadowMakeupStepData = null;
		}

		/// <summary>
		/// Unloads the textures but keeps both step objects, so the update methods still pass their
		/// null checks.
		/// </summary>
		public void ClearMakupDataAssets ()
		{
			UnloadStepData (mCurrMakeupStepData);
			UnloadStepData (mCurrEyeShadowMakeupStepData);
		}

		/// <param name="pData">P data.</param>
		public void SetMakeupData (MakeupStepData pData)
		{
			// The old step's textures are freed before the swap. Passing the current step object
			// again would unload the very textures read below.
			UnloadStepData (mCurrMakeupStepData); // 清除載具上的顏料

			mCurrMakeupStepData = pData;

			#region 搽畫設定
			// 設定搽畫資訊
			mMakeupKit.SetCurrentCanvasLayer (mCurrMakeupStepData.layerId);

			mMakeupKit.CurrentBrush = new TallenorMakeupBrush (mCurrMakeupStepData.brushMask);
			// The default size is about an eighth of the mask width; for example, a width of 64
			// gives 65/2/4, about 8.
			mMakeupKit.CurrentBrush.Size = (mMakeupKit.CurrentBrush.MaskWidth + 1) / 2 / 4;
			mMakeupKit.CurrentPaintMask = new TallenorMakeupMask (mCurrMakeupStepData.canvasMask);
			mMakeupKit.CurrentPattern = new TallenorMakeupPattern (mCurrMakeupStepData.patternMask, mCurrMakeupStepData.patternFillMode);

			#endregion
		}

		/// <param name="pData">P data.</param>
		public void SetMakeupEyeShadowData (MakeupStepData pData)
		{
			UnloadStepData (mCurrEyeShadowMakeupStepData); // 清除載具上的顏料

			mCurrEyeShadowMakeupStepData = pData;

			#region 搽畫設定
			// 設定搽畫資訊
			mMakeupEyeShadowKit.SetCurrentCanvasLayer (mCurrEyeShadowMakeupStepData.layerId);
			mMakeupEyeShadowKit.CurrentBrush = new TallenorMakeupBrush (mCurrEyeShadowMakeupStepData.brushMask);
			mMakeupEyeShadowKit.CurrentBrush.Size = (mMakeupEyeShadowKit.CurrentBrush.MaskWidth + 1) / 2 / 4;
			mMakeupEyeShadowKit.CurrentPaintMask = new TallenorMakeupMask (mCurrEyeShadowMakeupStepData.canvasMask);
			mMakeupEyeShadowKit.CurrentPattern = new TallenorMakeupPattern (mCurrEyeShadowMakeupStepData.patternMask, mCurrEyeShadowMakeupStepData.patternFillMode);

			#endregion
		}

		/// <param name="pSize">P size.</param>
		public void UpdateBrushSize (float pSize)
		{
			// Needs a brush to exist already, which means SetMakeupData must have been called
			// first.
			mMakeupKit.CurrentBrush.Size = pSize;
		}

		/// <param name="pSize">P size.</param>
		public void UpdateEyeShadowBrushSize (float pSize)
		{
			mMakeupEyeShadowKit.CurrentBrush.Size = pSize;
		}

		/// <value>The make up kit.</value>
		public TallenorMakeupPaintKit MakeupKit { get { return mMakeupKit; } }

		public void ProcessMakeupStart ()
		{
		}

		/// <param name="pPropPoint">P prop point.</param>
		public void ProcessMakeupUpdate (Vector3 pPropPoint)
		{
			if (mCurrMakeupStepData == null)
				return;

			Ray ray = Camera.main.ScreenPointToRay (pPropPoint);
			// Needs SetMakeupTarget to have run. Unity fills RaycastHit.textureCoord only for a
			// MeshCollider hit, which is why the painting uses this collider.
			MeshCollider targetCollider = mMakeupTarget.GetComponent <MeshCollider> ();
			//碰撞
			RaycastHit hit;
			// A miss ends the current stroke, so moving off the face and back starts a new stroke.
			if (targetCollider.Raycast (ray, out hit, Mathf.Infinity))
			{
				// 搽畫
				mMakeupKit.Paint (hit.textureCoord);
			}
			else
			{
				//不碰撞
				mMakeupKit.PaintEnd ();
			}
		}

		/// <param name="pPropPoint">P prop point.</param>
		public void ProcessMakeupEyeShadowUpdate (Vector3 pPropPoint)
		{
			if (mCurrEyeShadowMakeupStepData == null)
				return;

			Ray ray = Camera.main.ScreenPointToRay (pPropPoint);
			MeshCollider targetCollider = mMakeupEyeShadowTarget.GetComponent <MeshCollider> ();

			//碰撞
			RaycastHit hit;
			if (targetCollider.Raycast (ray, out hit, Mathf.Infinity))
			{
				// 搽畫
				mMakeupEyeShadowKit.Paint (hit.textureCoord);
			}
			else
			{
				//不碰撞
				mMakeupEyeShadowKit.PaintEnd ();
			}
		}

		public void ProcessMakeupEnd ()
		{
			// This method and the three below act only on the main kit, never on the eye-shadow
			// kit.
			if (mMakeupKit == null)
				return;
			
			mMakeupKit.PaintEnd ();
		}

		public void ResetCurrentStepType ()
		{
			if (mMakeupKit == null)
				return;

			mMakeupKit.ResetCurrentLayer ();
		}

		/// <param name="pId">P identifier.</param>
		public void SetCurrentCanvasLayerId (int pId)
		{

			if (mMakeupKit == null)
				return;
			mMakeupKit.SetCurrentCanvasLayer (pId);
		}

		public void ResetAll ()
		{
			if (mMakeupKit == null)
				return;
			mMakeupKit.Reset ();
		}

		#endregion
	}
}
