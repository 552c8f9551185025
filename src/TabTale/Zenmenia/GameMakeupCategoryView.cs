/*
 * Drives one makeup category button. Its category data is injected, and the first
 * InitUICategoryButtonSignal it receives may replace it, after which it stops listening. A click
 * dispatches a request to create that category's items. Each UICategoryButtonSelectSignal compares
 * category names to switch between selectSprite and the sprite recorded at registration. When the
 * button becomes selected, it also hides the drag tool and turns the current character to face the
 * camera.
 */
namespace TabTale.Zenmenia {
	using UnityEngine;
	using UnityEngine.UI;
	using P31;
	using strange.extensions.context.api;
	using strange.extensions.signal.impl;

	public class GameMakeupCategoryView : GameView {

		Sprite recordSprite;
		public Sprite selectSprite;
		Image targetImage;
		bool isSelect;

		#region StrangeIOC

		/// <summary> 初始化Item配置传入 </summary>
		[Inject]
		public InitUICategoryButtonSignal initUICategoryButtonSignal{ get; set;}

		/// <summary> 自身的类型数据（传入） </summary>
		[Inject]
		public TallenorUICategoryData selfCategoryData{ get; set;}

		/// <summary> 生成资源物体信号 </summary>
		[Inject]
		public CreateUICategoryItemsSignal createUICategoryItemsSignal{ get; set;}

		/// <summary> 分类按钮选中信号 </summary>
		[Inject]
		public UICategoryButtonSelectSignal buttonSelectSignal{ get; set;}

		/// <summary> 玩家装扮控制器 </summary>
		[Inject]
		public GamePlayerDressController dressController{ get; set;}

		[Inject]
		public HideMakeupDragToolViewSignal hideDragToolSignal{ get; set;}

		/// <summary> 声音管理器 </summary>
		[Inject]
		public SoundManager soundManager{get; set;}

		#endregion

		protected override void OnRegister() {

			base.OnRegister ();

			targetImage = transform.GetComponent<Image> ();

			// Kept so the original sprite can be restored when another category is selected.
			recordSprite = targetImage.sprite;

			initUICategoryButtonSignal.AddListener (InitCategoryButton);
			buttonSelectSignal.AddListener (CategoryButtonSelectEvent);

		}
	
		protected override void OnUnRegister() {

			initUICategoryButtonSignal.RemoveListener (InitCategoryButton);
			buttonSelectSignal.RemoveListener (CategoryButtonSelectEvent);

			base.OnUnRegister ();
		}

		public void OnClick(){

			soundManager.PlaySound (CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main, false);
			createUICategoryItemsSignal.Dispatch (selfCategoryData);
		}

		//初始化分类按钮信息
		void InitCategoryButton(TallenorUICategoryData pTargetData){
			// The listener is removed right away, so only the first initialization signal after
			// registration changes the data.
			selfCategoryData = pTargetData;
			initUICategoryButtonSignal.RemoveListener (InitCategoryButton);
		}

		void CategoryButtonSelectEvent(TallenorUICategoryData pTargetData){

			bool isNowSelect = (pTargetData.categoryName == selfCategoryData.categoryName);

			// Returns early when the selection state is unchanged, so the hide signal and the face
			// turn fire only on the change to selected.
			if (isNowSelect == isSelect)
				return;
			
			isSelect = isNowSelect;
			targetImage.sprite = isNowSelect ? selectSprite : recordSprite;

			if (isNowSelect) {
				hideDragToolSignal.Dispatch ();

				if (dressController.mCurCharacterController != null) {
					dressController.mCurCharacterController.MakeCharacterFaceToCamera (null, null);
				}
			}

		}

	}
}
