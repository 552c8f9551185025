namespace GooglePlayGames.BasicApi.Video
{
    using System;

    /// <summary>
    /// Interface define the Game Services Video API. They can be accessed
    /// through GooglePlayGames.Instance.Video.
    /// </summary>
    public interface IVideoClient
    {
        /// <summary>
        /// Asynchronously retrieves the video capture capabilities.
        /// </summary>
        /// <param name="callback">Callback method.</param>
        void GetCaptureCapabilities(Action<ResponseStatus, VideoCapabilities> callback);

        /// <summary>
        /// Shows the capture overlay.
        /// </summary>
        void ShowCaptureOverlay();

        /// <summary>
        /// Asynchronously retrieves the capture state.
        /// </summary>
        /// <param name="callback">Callback method.</param>
        void GetCaptureState(Action<ResponseStatus, VideoCaptureState> callback);

        /// <summary>
        /// Asynchronously retrieves whether a recording using the given capture mode
        /// is supported.
        /// </summary>
        /// <param name="captureMode">The video capture mode.</param>
        /// <param name="callback">Callback.</param>
        void IsCaptureAvailable(VideoCaptureMode captureMode, Action<ResponseStatus, bool> callback);

        /// <summary>
        /// Determines whether capture is supported. Note that this is a heuristic - if
        /// the installed app does not recognize/implement intents / methods required to
        /// support capture, this will return false. However, if the software has not been
        /// updated to recognize these capabilities, this may return false even if capture
        /// is supported.
        /// </summary>
        bool IsCaptureSupported();

        /// <summary>
        /// Registers the capture overlay state listener.
        /// </summary>
        /// <param name="listener">Overlay state listener.</param>
        void RegisterCaptureOverlayStateChangedListener(CaptureOverlayStateListener listener);

        /// <summary>
        /// Unregisters the capture overlay state listener.
        /// </summary>
        void UnregisterCaptureOverlayStateChangedListener();
    }

    /// <summary>
    /// Delegate for using a callback method when the VideoCaptureOverlayState changes on Android.
    /// </summary>
    public interface CaptureOverlayStateListener
    {
        /// <summary>
        /// Called when the capture overlay state changes.
        /// </summary>
        /// <param name="overlayState">The state of the capture overlay.</param>
        void OnCaptureOverlayStateChanged(VideoCaptureOverlayState overlayState);
    }
}
