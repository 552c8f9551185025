/*
 * Relays an age element's clicks and drag phases as signals. A flag set when a drag begins makes
 * the next click be dropped, so listeners never see a stray click after a drag.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using UnityEngine;
using TabTale;

public class GameAgeGateDragView : GameView, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
  public Signal<GameObject> onClickSignal = new Signal<GameObject>();
  public Signal<PointerEventData> onBeginDragSignal = new Signal<PointerEventData>();
  public Signal<PointerEventData> onDragSignal = new Signal<PointerEventData>();
  public Signal<PointerEventData> onEndDragSignal = new Signal<PointerEventData>();

  public int targetAge;
  public bool enableClick = true;

  /// <summary>
  /// Set by OnBeginDrag and cleared only by the click it swallows, so it stays true if no click
  /// follows.
  /// </summary>
  bool haveDraged = false;

  protected override void OnRegister()
  {
    base.OnRegister();
  }

  protected override void OnUnRegister()
  {
    onClickSignal.RemoveAllListeners();
    onBeginDragSignal.RemoveAllListeners();
    onDragSignal.RemoveAllListeners();
    onEndDragSignal.RemoveAllListeners();
    
    base.OnUnRegister();
  }

  public void OnPointerClick(PointerEventData eventData)
  {
    // Checked before enableClick, so the flag is cleared even while clicks are disabled.
    if (haveDraged)
    {
      haveDraged = false;
      return;
    }
    if (!enableClick)
    {
      return;
    }
    onClickSignal.Dispatch(this.gameObject);
  }
  
  // IBeginDragHandler
  public void OnBeginDrag(PointerEventData eventData)
  {
    haveDraged = true;
    onBeginDragSignal.Dispatch(eventData);
  }
  
  // IDragHandler
  public void OnDrag(PointerEventData eventData)
  {
    onDragSignal.Dispatch(eventData);
  }
  
  // IEndDragHandler
  public void OnEndDrag(PointerEventData eventData)
  {
    onEndDragSignal.Dispatch(eventData);
  }
}
