/*
 * Drives a draggable clinic tool. Pressing it turns on tip animations and a stand loop, dragging
 * moves TargetGameObject under the pointer, and releasing puts it back in its slot. While the item
 * is not yet done, each drag event line-casts through Trriger along z. A hit on a
 * GameClinicSickItemView with the same id fades that object's material. When alpha reaches 0.1 or
 * lower, the object is swapped for a star effect and counted, and after SickCount cures the item
 * is stored as done in GameData and ClinicPlayAniSignal fires. IsClinicCanDragSignal toggles
 * dragging, and enabling it may return the tool and show the complete marker.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace TabTale.Zenmenia
{
	public class GameClinicSparyView : GameView,IPointerDownHandler,IPointerUpHandler,IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public GameClinicItemId itemId;
		public GameObject selfObj;
		public GameObject mLockedObj;
		public GameObject mGetFreeObj;
		public GameObject mCompleteObj;
		public GameObject TargetGameObject;
		public GameObject Trriger;
		/// <summary>
		/// TargetGameObject's local position at registration; drag end and MoveBack restore it.
		/// </summary>
		private Vector3 initPosition;
		private bool mIsUnlocked;
		private Camera UICamera;
		/// <summary>
		/// Sick objects removed so far; compared with SickCount to choose between
		/// PlaySparyAnimSingal and completion.
		/// </summary>
		private int cureSickCount;
		public int SickCount = 3;
		/// <summary>
		/// Alpha lost per second of contact; at 3, a fully opaque object drops to 0.1 in about 0.3
		/// s.
		/// </summary>
		public int speed = 3;
		/// <summary>
		/// Subtracted from the local position after the tool is placed under the pointer.
		/// </summary>
		public Vector3 offset;
		/// <summary>
		/// Its Image becomes a raycast target while pressed, and stops being one on release or on
		/// completion.
		/// </summary>
		public GameObject shiledObj;
		public GameObject starParPerfab;
		private bool  IsCanDrag = true;

		[Inject]
		public GameData gameData {get;set;}

		[Inject]
		public ClinicPlayAniSignal mClinicPlayAniSignal{ get; set; }

		[Inject]
		public IsClinicCanDragSignal mIsCanDragSignal{ get; set; }

		[Inject]
		public PlayStandLoopSignal mPlayStandLoopSignal{ get; set; }

		[Inject]
		public StopPlayStandLoopSignal mStopPlayStandLoopSignal{ get; set; }

		[Inject]
		public PlaySparyAnimSingal mPlaySparyAnimSingal{ get; set; }
		
		[Inject]
		public ClinicTipSignal mClinicTipSignal{ get; set; }

		[Inject]
		public SprayHandTipSignal SprayHandTipSignal{get;set;}

		[Inject]
		public SoundManager soundManager {get;set;}
		public void OnPointerDown (PointerEventData eventData)
		{
			// A press makes the shield image a raycast target and turns on both tip signals for
			// this item.
			shiledObj.GetComponent<Image>().raycastTarget=true;
			mPlayStandLoopSignal.Dispatch ();
			SprayHandTipSignal.Dispatch (true);
			mClinicTipSignal.Dispatch (itemId, true);
		}

		public void OnPointerUp (PointerEventData eventData)
		{
			shiledObj.GetComponent<Image>().raycastTarget=false;
			mStopPlayStandLoopSignal.Dispatch ();
			mClinicTipSignal.Dispatch (itemId, false);
			// Release undoes the press: the shield image stops being a raycast target, the stand
			// loop stops and both tips are hidden.
			SprayHandTipSignal.Dispatch (false);		}


		protected override void OnRegister(){
			base.OnRegister ();
			mIsCanDragSignal.AddListener (SetIsCanDrag);
			// Captured once, so the tool must sit at its rest position when the view registers.
			initPosition = TargetGameObject.transform.localPosition;
			mLockedObj.SetActive (false);
			mGetFreeObj.SetActive (false);
			// Looks up the UI camera by object name; OnDrag needs it to convert pointer positions.
			UICamera = GameObject.Find ("Camera_UI").GetComponent<Camera> ();
		}

		protected override void OnUnRegister(){
			mIsCanDragSignal.RemoveListener (SetIsCanDrag);
			UICamera = null;
			base.OnUnRegister ();
		}

		private void SetIsCanDrag(bool isCanDrag){
			IsCanDrag = isCanDrag;
			// Every change, whether enabling or disabling, starts MoveBack; the coroutine itself
			// checks IsCanDrag.
			StartCoroutine (MoveBack ());
		}

		private IEnumerator MoveBack(){
			// Corron only: once its state is stored as done and the marker is still hidden, the
			// sound plays, the marker is shown and this view's object is destroyed.
			if (IsCanDrag && itemId == GameClinicItemId.Corron  &&  gameData.GetClinicItemState (itemId) && !mCompleteObj.activeSelf) {
				soundManager.PlaySound(CustomSoundMapping.Map.EffectComplete, SoundLayer.Main, false);
				mCompleteObj.SetActive (true);
				Destroy (this.gameObject);
			}
			// A disabled slot image means the tool is still out of its slot; it is tweened back
			// over 0.5 s, then snapped, hidden and the slot image restored.
			if (IsCanDrag && !selfObj.GetComponent<UnityEngine.UI.Image> ().enabled) {
				LeanTween.moveLocal (TargetGameObject, initPosition, 0.5f);
				yield return new WaitForSeconds (0.5f);
				soundManager.PlaySound(CustomSoundMapping.Map.EffectComplete, SoundLayer.Main, false);
				TargetGameObject.transform.localPosition = initPosition;
				TargetGameObject.SetActive (false);
				selfObj.GetComponent<UnityEngine.UI.Image> ().enabled = true;
				if (gameData.GetClinicItemState (itemId) && !mCompleteObj.activeSelf) {
					mCompleteObj.SetActive (true);
				}
			}
		}

		public void OnBeginDrag (PointerEventData eventData)
		{
			if (IsCanDrag) {
				selfObj.GetComponent<UnityEngine.UI.Image> ().enabled = false;
				TargetGameObject.SetActive (true);
				// Spray only: when the music layer is muted, the tool's child AudioSource is muted
				// as well.
				if (soundManager.IsLayerMuted (SoundLayer.Music) && itemId == GameClinicItemId.Spray && TargetGameObject.GetComponentInChildren<AudioSource> () != null) {
					TargetGameObject.GetComponentInChildren<AudioSource> ().mute = true;
				}
			}
		}

		public void OnEndDrag (PointerEventData eventData)
		{
			if (IsCanDrag) {
				TargetGameObject.transform.localPosition = initPosition;
				TargetGameObject.SetActive (false);
				selfObj.GetComponent<UnityEngine.UI.Image> ().enabled = true;
			}
		}

		public void OnDrag (PointerEventData eventData)
		{
			if (IsCanDrag) {
				// The pointer position is converted through the UI camera, then offset is removed
				// in local space.
				TargetGameObject.transform.position = UICamera.ScreenToWorldPoint (eventData.position);
				TargetGameObject.transform.localPosition -= offset;
				// Contact checks stop once the item is stored as done.
				if (!gameData.GetClinicItemState (itemId)) {
					RaycastHit hit;
					// The segment spans z from -50 to 50 at Trriger's x and y, so any collider
					// crossing that depth range under the trigger point is hit.
					Vector3 startPoint = new Vector3 (Trriger.transform.position.x, Trriger.transform.position.y,-50f);
					Vector3 endPoint = new Vector3 (Trriger.transform.position.x, Trriger.transform.position.y,50f);
					Debug.DrawLine (startPoint, endPoint, Color.red);
					if (Physics.Linecast (startPoint, endPoint, out hit)) {
						// Any hit, whether it is a matching sick item or not, hides this item's
						// tips.
						mClinicTipSignal.Dispatch (itemId, false);
						SprayHandTipSignal.Dispatch (false);
						if (hit.transform != null && hit.transform.GetComponent<GameClinicSickItemView> () != null) {
							ClearScarAndHurtProgress (hit.transform.GetComponent<GameClinicSickItemView> ());
						}
					}
				}
			}
		}

		private void ClearScarAndHurtProgress (GameClinicSickItemView SickItemData)
		{
			// The Spray and Corron branches do the same work, except that finishing Corron also
			// hides TargetGameObject.
			if (itemId == SickItemData.itemId && itemId == GameClinicItemId.Spray) {
				Color mColor = SickItemData.SpineObj.transform.GetComponent<Renderer> ().material.color;
				// The fade is scaled by frame time: at speed 3 and 60 fps, alpha falls by 0.05 per
				// drag frame of contact.
				mColor.a -= speed * Time.deltaTime;
				mColor.a = Mathf.Clamp (mColor.a, 0f, 1f);
				SickItemData.SpineObj.GetComponent<Renderer> ().material.color = mColor;
				if (mColor.a <= 0.1f) {
					soundManager.PlaySound (CustomSoundMapping.Map.SingleComplete, SoundLayer.Main, false);
					GameObject star = Instantiate (starParPerfab);
					// The star takes the sick object's parent and local position, so it appears
					// where the object was.
					star.transform.SetParent (SickItemData.transform.parent);
					star.transform.localPosition = SickItemData.transform.localPosition;
					star.transform.localScale = Vector3.one;
					Destroy (SickItemData.gameObject);
					cureSickCount++;
					// With SickCount 3, the first and second cures each request another spray
					// animation, and the third saves the item as done instead.
					if (cureSickCount < SickCount) {
						mPlaySparyAnimSingal.Dispatch ();
					}
					if (cureSickCount == SickCount) {
						gameData.SetClinicItemState (itemId, true);
						mClinicPlayAniSignal.Dispatch (itemId);
						shiledObj.GetComponent<Image>().raycastTarget=false;
					}
				}
			}
			if (itemId == SickItemData.itemId && itemId == GameClinicItemId.Corron) {
				Color mColor = SickItemData.SpineObj.GetComponent<Renderer> ().material.color;
				mColor.a -= speed * Time.deltaTime;
				mColor.a = Mathf.Clamp (mColor.a, 0f, 1f);
				SickItemData.SpineObj.GetComponent<Renderer> ().material.color = mColor;
				if (mColor.a <= 0.1f) {
					soundManager.PlaySound (CustomSoundMapping.Map.SingleComplete, SoundLayer.Main, false);
					GameObject star = Instantiate (starParPerfab);
					star.transform.SetParent (SickItemData.transform.parent);
					star.transform.localPosition = SickItemData.transform.localPosition;
					star.transform.localScale = Vector3.one;
					Destroy (SickItemData.gameObject);
					cureSickCount++;
					if (cureSickCount < SickCount) {
						mPlaySparyAnimSingal.Dispatch ();
					}
					if (cureSickCount == SickCount) {
						gameData.SetClinicItemState (itemId, true);
						mClinicPlayAniSignal.Dispatch (itemId);
						// Only the Corron branch hides the dragged tool on completion.
						TargetGameObject.SetActive (false);
						shiledObj.GetComponent<Image>().raycastTarget=false;
					}
				}
			}
		}
	}
}
