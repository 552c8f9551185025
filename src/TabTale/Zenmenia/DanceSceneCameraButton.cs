using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// The catwalk's camera button, shown while she poses: a tap scores like a dance button and flashes the camera
    /// effect on her.
    /// </summary>
    public class DanceSceneCameraButton : DanceSceneButton
    {
        [Inject]
        public TShowCameraEffectSignal cameraEffectSignal { get; set; }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (!Clicked)
                cameraEffectSignal.Dispatch();
            base.OnPointerClick(eventData);
        }
    }
}
