/*
 * On a click, plays this button's press animation, broadcasts its name to listeners, then plays
 * the common click sound.
 */
using System;
using TabTale.Zenmenia;
using TabTale;
using strange.extensions.injector;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonClick : GameView, IPointerClickHandler {

    public string ButtonName;

    [Inject]
    public SoundManager soundManager { get; set; }

    /// <summary>
    /// Static, so one subscription hears every button.
    /// </summary>
    public static event Action<string> OnButtonClicked;

    public void OnPointerClick(PointerEventData eventData) 
    {
        GetComponent<Animation>().Play("AgeGateButton");
        if (OnButtonClicked != null)
            OnButtonClicked(this.ButtonName);
        this.soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick);
    }

}
