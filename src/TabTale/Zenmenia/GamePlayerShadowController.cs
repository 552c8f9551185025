using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Game player shadow controller. Shadow is used as a shadow projection of tallenor in the game.
	/// </summary>
	public class GamePlayerShadowController : GameView
	{
			
		#region Init_Fields

		private string shadowPrefab = "ModelPrefabs/doll_yinying";
		public Vector3 offsetPos = -Vector3.up * 0.003f;
		public Vector3 scale = Vector3.one * 6.0f;
		private float toScaleFactor = 6.0f;
		/// <summary>
		/// The tarfget color.
		/// </summary>
		public Color tarfgetColor = Color.clear;

		/// <summary>
		/// The shadow person root trans.
		/// </summary>
		private GameObject shadowTrans;
		/// <summary>
		/// The shadow flow trans.
		/// </summary>
		public Transform shadowFlowTrans;

		/// <summary>
		/// The target material.
		/// </summary>
		private Material targetMaterial;

		/// <summary>
		/// The name of the self character.
		/// </summary>
		private string selfCharacterName;

		/// <summary>
		/// The minimum shadow dis.
		/// </summary>
		private float minShadowDis;

		/// <summary>
		/// The init minimum dis.
		/// </summary>
		private bool initMinDis;

		#endregion

		[Inject]
		public InitCharacterSignal initCharacterSignal { get; set; }

		#region Base

		/// <summary>
		/// Raises the register event by strangeioc.
		/// </summary>
		protected override void OnRegister () {
			base.OnRegister ();
			this.initCharacterSignal.AddListener (this.InitCharacterEvent);
			this.InitShodow ();
		}

		/// <summary>
		/// Raises the unregister event by strangeioc.
		/// </summary>
		protected override void OnUnRegister () {
			this.initCharacterSignal.RemoveListener (this.InitCharacterEvent);
			base.OnUnRegister ();
		}

		#endregion

		#region Update
		private void Update ()
		{
			if (this.shadowFlowTrans == null)
				return;

			if (shadowTrans == null)
				return;

			Vector3 tmpPos = this.shadowFlowTrans.position;
			this.shadowTrans.transform.position = tmpPos;
			tmpPos = this.shadowTrans.transform.localPosition; 
			tmpPos.y = 0;
			tmpPos += offsetPos;
			this.shadowTrans.transform.localPosition = tmpPos;


		}
		#endregion

		#region EventLister
		private void InitCharacterEvent (TallenorCharacterData pTargetData)
		{
			if (pTargetData.targetBoneTrans != this.transform)
				return;

			selfCharacterName = pTargetData.targetPersonName;
		}

		/// <summary>
		/// Inits the shodow.
		/// </summary>
		private void InitShodow()
		{
			this.shadowTrans = Instantiate (Resources.Load (shadowPrefab, typeof(GameObject))) as GameObject;
			this.shadowTrans.transform.SetParent (this.transform);
			this.shadowTrans.transform.localScale = scale;

			this.shadowFlowTrans = this.transform.Find ("Bip001");

			this.targetMaterial = this.shadowTrans.GetComponent<Renderer> ().material;
			this.tarfgetColor = this.targetMaterial.color;
		}
		#endregion
	}

}
