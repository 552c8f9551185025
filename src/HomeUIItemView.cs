/*
 * A tappable face-design item. Unlocked, it selects itself for its DesignFaceStep through
 * gameData.curDesignFaceItemSelectSignal; locked, it offers a rewarded video or the mini store.
 * Every item of the same step hears each select dispatch and turns on only if the dispatched name
 * equals its selfName, and it keeps designFaceDataList in step when recordSelect is set. A
 * finished rewarded video for this item records it in gameData and dispatches refreshRvSignal,
 * which makes every registered item rerun InitLoackStatus.
 */
using UnityEngine;
using TabTale.Operations.GameShop.Resources;
using strange.extensions.mediation.impl;
using TabTale;
using TabTale.Zenmenia;
using strange.extensions.context.api;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale.Publishing;

public class HomeUIItemView : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
	[Inject]
	public GameData gameData { get ;set ;}

	[Inject]
	public SoundManager soundManager { get ;set; }

	[Inject] public InventoryStateModel inventoryStateModel { get; set; }

	[Inject] public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }

	[Inject] public IRewardedAds rewardedAds { get; set; }

	[Inject] public RequestRefreshButtonRvSignal refreshRvSignal { get; set; }

	[Inject] public RequestRewardedAdsSignal requestRvSignal { get; set; }

	[Inject] public RewardedAdResultSignal rewardAdResultSignal { get; set; }

    [Inject] public GamePluginManager pluginManager { get; set; }

    [Inject] public GameRecordStateModel recordStateModel { get; set; }

    [ SerializeField] private DesignFaceStep targetStep;
	[ SerializeField] private int targetMorphIndex;
	[ SerializeField] private string selfName = string.Empty;
	public GameObject selectEffectObj;
	private bool isSelect = false;
	[SerializeField] private bool enableUnSelect = false;

	[SerializeField] private bool isLocked = false;
	public bool neverLocked = true;
	private bool mIsRvReady = false;
	public GameObject lockEffectObj;
	public GameObject getFreeObj;
	public GameObject getFreeEffect;
	private const string rvFlurryEvent = "Rewarded_Videos";
	private const string rvFlurryAvailKey = "Video_Available_Impression";
	private const string rvFlurryClickKye = "Video_Clicked";
	public string rvFlurryValue = "Theatre";

	[SerializeField] private bool recordSelect = true;
	[SerializeField] private bool workUnderSelect = false;
	[SerializeField] private bool useScale = false;
	/// <summary>
	/// Scale applied while pressed when useScale is set; recordScale holds the scale captured in
	/// OnRegister so OnPointerUp can restore it.
	/// </summary>
	public Vector3 toScale = Vector3.one * 1.1f;
	private Vector3 recordScale = Vector3.one;
	
	protected override void OnRegister()
	{
		base.OnRegister ();
		recordScale = this.transform.localScale;
		gameData.curDesignFaceItemSelectSignal.AddListener(OnButtonSelectedEvent);

		refreshRvSignal.AddListener (InitLoackStatus);

		// Both overlays start hidden here; InitLoackStatus returns early for neverLocked items
		// without touching them, so this is what keeps them off for those items.
		if(lockEffectObj != null)
			lockEffectObj.SetActive (false);
		if (getFreeObj != null)
			getFreeObj.SetActive (false);

		InitLoackStatus ();

		Init ();
	}

	protected override void OnUnRegister()
	{
		selectEffectObj = null;
		lockEffectObj = null;
		getFreeObj = null;
		getFreeEffect = null;

		refreshRvSignal.RemoveListener (InitLoackStatus);


		gameData.curDesignFaceItemSelectSignal.RemoveListener(OnButtonSelectedEvent);

		base.OnUnRegister ();
	}

	private void Init()
	{
		if (recordSelect)
		{
			// Selection carries over between registrations only through designFaceDataList;
			// without recordSelect, isSelect keeps its current value, which is false on a new
			// view.
			isSelect = gameData.designFaceDataList.Contains(selfName);
		}

		if(selectEffectObj != null)
			selectEffectObj.SetActive(isSelect);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);

		if (isLocked) {
			if (mIsRvReady) {
                pluginManager.LogEvent (rvFlurryEvent, rvFlurryClickKye, rvFlurryValue);
				// Subscribes before requesting so the result for this item is caught;
				// RewardResultEvent unsubscribes itself once a result carrying this item's key
				// arrives.
				rewardAdResultSignal.AddListener (RewardResultEvent);
				requestRvSignal.Dispatch (new GameElementData (GameElementType.State, selfName, 0));
			} else {
				showMiniStoreSignal.Dispatch (false);
			}
		} else {
			// workUnderSelect lets an already selected item dispatch its own name again instead of
			// being handled as a toggle.
			if (isSelect && !workUnderSelect) 
			{
				if (enableUnSelect) {
					// The suffixed name differs from selfName, so OnButtonSelectedEvent clears
					// this item's selection, and that of any other item in the step not named
					// exactly that; e.g. selfName "Hat" dispatches "HatunSelect".
					gameData.curDesignFaceItemSelectSignal.Dispatch (targetStep, selfName + "unSelect", targetMorphIndex);
				}
			} 
			else 
			{
				gameData.curDesignFaceItemSelectSignal.Dispatch (targetStep, selfName, targetMorphIndex);
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (useScale) {
			this.transform.localScale = toScale;
		}
		gameData.curDanceButtonUIPressSignal.Dispatch (selfName);
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		if (useScale) {
			this.transform.localScale = recordScale;
		}
	}
	private void OnButtonSelectedEvent(DesignFaceStep pStep, string pTargetName, int pIndex)
	{
		// Dispatches for other steps are ignored, and so is a null or empty name, which leaves the
		// current selection untouched.
		if (pStep != targetStep || string.IsNullOrEmpty(pTargetName))
			return;
		
		isSelect = pTargetName == selfName;
		if (selectEffectObj != null)
			selectEffectObj.SetActive(isSelect);

		// Add and Remove are each guarded by Contains, so this path adds selfName only when absent
		// and removes it only when present.
		if (!recordSelect)
			return;
		if (!isSelect && gameData.designFaceDataList.Contains(selfName))
		{
			gameData.designFaceDataList.Remove(selfName);
		}
		else if (isSelect && !gameData.designFaceDataList.Contains(selfName))
		{
			gameData.designFaceDataList.Add(selfName);
		}
	}


	private void InitLoackStatus()
	{
		// neverLocked items skip every check and leave mIsRvReady and both overlays as they were.
		if (neverLocked) {
			isLocked = false;
			return;
		}
		string id = gameData.GetProductBundleIdentifier(GameProductId.AllItems);
		// The item counts as unlocked when the all-items bundle is owned or a rewarded video has
		// already been recorded for selfName.
		isLocked = !(inventoryStateModel.HasItem(id) || gameData.GetExistRvButtonData(selfName));

		if (isLocked) {
			// A video is offered only when ads may be shown and an ad is loaded; the availability
			// event is logged on every refresh where both hold.
			mIsRvReady = recordStateModel.CanShowAds;
			if (mIsRvReady) {
				mIsRvReady = rewardedAds.IsAdReady ();
			}

            if (mIsRvReady) 
            {
                pluginManager.LogEvent(rvFlurryEvent, rvFlurryAvailKey, rvFlurryValue);
            }

            if(lockEffectObj != null)
				lockEffectObj.SetActive (!mIsRvReady);
			
			if (getFreeObj != null)
				getFreeObj.SetActive (mIsRvReady);
		} else {
			if (lockEffectObj != null)
				lockEffectObj.SetActive (false);

			if (getFreeObj != null)
				getFreeObj.SetActive (false);
		}
	}

	private void RewardResultEvent(bool pResult, GameElementData pData)
	{
		// Results for other items are ignored, and this listener stays subscribed until this
		// item's own result arrives.
		if (pData.key != selfName) {
			return;
		}

		if (pResult) {
			if (getFreeEffect != null) {
				GameObject go = GameObject.Instantiate (getFreeEffect) as GameObject;
				go.transform.SetParent (this.transform);
				go.transform.localPosition = Vector3.zero;
				go.transform.localEulerAngles = Vector3.zero;
				go.transform.localScale = new Vector3 (160f, 130f, 1f);
			}

			gameData.AddRvGetButtonDatas (selfName);
		}

		// Dispatched on success and failure alike, so every registered item, this one included,
		// reruns InitLoackStatus against the updated data.
		refreshRvSignal.Dispatch ();

		rewardAdResultSignal.RemoveListener (RewardResultEvent);
	}
}
