/*
 * Shows a live device camera feed as a full-canvas background for one camera direction, front or
 * back, chosen by selfBgType. InitBgImageEvent moves the view on screen (y 0) or off it (y 1000).
 * When its own type is picked, it rebuilds and starts the single WebCamTexture that all instances
 * share through a static field. Update then waits for the canvas aspect to match the screen before
 * sizing the rect. It crops the camera image through uvRect so it fills that rect without
 * stretching, and mirrors the view by scale when the screen orientation changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia
{
    public class GamePhotoRealBgImageView : GameView
    {
        #region Fields

        /// <summary>
        /// Decides which physical camera CheckWebCamDeviceAvailable looks for, and which signal
        /// type puts this view on screen.
        /// </summary>
        public PhotoBgType   selfBgType;

        private RawImage selfImage;
        /// <summary>
        /// Static, so every instance works on the same texture; when one view stops and destroys
        /// it, another view's feed ends too.
        /// </summary>
        static private WebCamTexture webCamTexture;
        /// <summary>
        /// Stays empty when no device fits selfBgType, and then no texture is created.
        /// </summary>
        private string webCamDeviceName = string.Empty;

        private bool initImageScale;

        private bool   isSelfType;

        /// <summary>
        /// Placeholder canvas size until InitImageScale reads the real one from the parent
        /// CanvasScaler.
        /// </summary>
        private float imageWidth  = 1366;
        private float imageHeight = 768;
        /// <summary>
        /// False while the crop rectangle must be recomputed for the current camera size.
        /// </summary>
        private bool webCamScaled;
        /// <summary>
        /// True only while this view's own type is active; Update skips the cropping work
        /// otherwise.
        /// </summary>
        private bool isAdapting;
        /// <summary>
        /// Last orientation the scale was set for; a mismatch with Screen.orientation triggers the
        /// flip checks.
        /// </summary>
        private ScreenOrientation selfOrientation;

        /// <summary>
        /// Camera size seen on the previous frame, reset to zero so a new texture always counts as
        /// a size change.
        /// </summary>
        private Vector2 tempWebCamSize = Vector2.zero;

        #endregion

        #region Injects

        [Inject]
        public PhotoInitBgImageByTypeSignal initBgImageSignal { get; set; }
        [Inject]
        public GamePluginManager pluginManager { get; set; }

        #endregion

        #region Private

        protected override void OnRegister()
        {
            base.OnRegister();

            // Expects a RawImage on the same GameObject; it is set to white so the camera colours
            // are not tinted.
            selfImage = GetComponent<RawImage>();
            selfImage.color = Color.white;

            initBgImageSignal.AddListener(InitBgImageEvent);

            // The device lookup runs only here, so the device name is fixed for the life of this
            // registration.
            CheckWebCamDeviceAvailable();
        }
        
        protected override void OnUnRegister()
        {
            // Releases the shared texture even if another instance started it.
            if(webCamTexture != null)
            {
                webCamTexture.Stop();
                UnityEngine.Object.Destroy(webCamTexture);
                webCamTexture = null;
            }

            initBgImageSignal.RemoveListener(InitBgImageEvent);

            base.OnUnRegister();
        }

        private void CheckWebCamDeviceAvailable()
        {
            // Every matching device overwrites the name, so with several front or back cameras the
            // last one listed wins.
            foreach(WebCamDevice wedDevice in WebCamTexture.devices)
            {
                if(selfBgType == PhotoBgType.RealBg_FrontCamera && wedDevice.isFrontFacing)
                {
                    webCamDeviceName = wedDevice.name;
                }
                else if(selfBgType == PhotoBgType.RealBg_BackCamera && !wedDevice.isFrontFacing)
                {
                    webCamDeviceName = wedDevice.name;
                }
            }
        }

        private void PrepareWebCamTexture()
        {
            if(string.IsNullOrEmpty(webCamDeviceName))
            {
                return;
            }

            if(webCamTexture != null)
            {
                return;
            }

            // Halves the requested size on screens wider than 1024 pixels: a 2048x1536 screen asks
            // for 1024x768 at 12 frames per second, while a 1024x768 screen asks for its full
            // size.
            int width = (Screen.width > 1024) ? (int)(Screen.width * 0.5f) : Screen.width;
            int height = (Screen.width > 1024) ? (int)(Screen.height * 0.5f) : Screen.height;
            int frameRate = 12;
            tempWebCamSize = Vector2.zero;
            webCamScaled = false;
            webCamTexture = new WebCamTexture(webCamDeviceName, width, height, frameRate);
        }

        private void InitBgImageEvent(PhotoBgType pType, bool pNeedOrder)
        {
            // Every instance receives the same signal and compares the selected background with
            // its own type.
            isSelfType = (pType == selfBgType);

            Vector3 tempPos = transform.localPosition;
            tempPos.y = (isSelfType) ? 0 : 1000;
            transform.localPosition = tempPos;

            // Another view is being shown. A camera texture is kept only if that view is itself a
            // camera type, because that instance drops and recreates the shared texture for its
            // own device anyway.
            if(isSelfType == false)
            {
                if(pType != PhotoBgType.RealBg_FrontCamera && pType != PhotoBgType.RealBg_BackCamera)
                {
                    if(webCamTexture != null)
                    {
                        webCamTexture.Stop();
                        UnityEngine.Object.Destroy(webCamTexture);
                        webCamTexture = null;
                    }
                }

                isAdapting = false;
                return;
            }

            isAdapting = true;

            // The shared texture may belong to the other camera direction, so it is always dropped
            // and recreated for this view's device.
            if(webCamTexture != null)
            {
                webCamTexture.Stop();
                WebCamTexture.Destroy(webCamTexture);
                webCamTexture = null;
            }

            PrepareWebCamTexture();

            // Null when no matching device was found, which leaves the image without a camera
            // texture.
            if(webCamTexture != null)
            {
                selfImage.texture = webCamTexture;
                webCamTexture.Play();
            }
        }

        /// <summary>
        /// Runs every frame until the canvas rect has been applied; after that the flag makes each
        /// call return at once.
        /// </summary>
        private void InitImageScale()
        {
            if(initImageScale)
            {
                return;
            }

            var cs = GetComponentInParent<CanvasScaler>();
            imageWidth = cs.GetComponent<RectTransform>().GetWidth();
            imageHeight = cs.GetComponent<RectTransform>().GetHeight();

            var v0 = imageHeight / imageWidth;
            var v1 = Screen.height / (float)Screen.width;

            // Canvas and screen aspect still differ by more than 0.001, so the canvas size is not
            // used yet and the check repeats next frame.
            if(Mathf.Abs(v0 - v1) > 0.001f)
            {
                return;
            }

            initImageScale = true;

            // Sizes the rect to the canvas plus 2 units on every side, centred on its anchors, so
            // no edge shows a gap.
            GetComponent<RectTransform>().offsetMin = new Vector2(-imageWidth / 2 - 2f, -imageHeight / 2 - 2f);
            GetComponent<RectTransform>().offsetMax = new Vector2(imageWidth / 2 + 2f, imageHeight / 2 + 2f);

            // Setting the offsets moves the rect, so the on-screen or off-screen y chosen by
            // InitBgImageEvent is applied again.
            var tempPos = transform.localPosition;
            tempPos.y = (isSelfType) ? 0 : 1000;
            transform.localPosition = tempPos;
        }
        
        private void Update()
        {
            InitImageScale();

            if(isAdapting == false)
            {
                return;
            }

            if(webCamTexture != null)
            {
                // A changed size is only recorded on this frame. The crop is computed on a later
                // frame when the size is unchanged, so it always uses a size seen twice in a row.
                if((tempWebCamSize.x != webCamTexture.width) || (tempWebCamSize.y != webCamTexture.height))
                {
                    tempWebCamSize.x = webCamTexture.width;
                    tempWebCamSize.y = webCamTexture.height;
                    webCamScaled = false;
                }
                else if(webCamScaled == false)
                {
                    // Crops like an aspect fill, cutting the relatively longer axis evenly on both
                    // sides. Example: a 1366x768 canvas (ratio 0.562) and a 640x480 camera (ratio
                    // 0.75) give a scaled height of 1366/640*480 = 1024.5. The visible height is
                    // then 768/1024.5 ≈ 0.75 of the texture with y ≈ 0.125, which shows the middle
                    // rows.
                    var dimRect = new Rect(0, 0, 1, 1);
                    var v0Scale = (float)webCamTexture.height / webCamTexture.width;
                    var v1Scale = imageHeight / imageWidth;

                    if(v0Scale > v1Scale)
                    {
                        var v = (imageWidth / webCamTexture.width) * webCamTexture.height;
                        dimRect.height = imageHeight / v;
                        dimRect.y = (Mathf.Abs(1 - dimRect.height) / 2);
                    }
                    else
                    {
                        var v = (imageHeight / webCamTexture.height) * webCamTexture.width;
                        dimRect.width = imageWidth / v;
                        dimRect.x = (Mathf.Abs(1 - dimRect.width) / 2);
                    }

                    selfImage.uvRect = dimRect;
                    webCamScaled = true;
                }
            }

            // Only the check method matching this view's type updates selfOrientation; for any
            // other type both methods return at once.
            if(selfOrientation != Screen.orientation){
                CheckFrontCamOritentation();
				CheckoutBackCamOrientation();
            }
        }

        /// <summary>
        /// Front camera: LandscapeLeft uses the plugin's X and Y factors as they are, and
        /// LandscapeRight negates both, a half turn of the image. Other orientations keep the
        /// current scale.
        /// </summary>
        private void CheckFrontCamOritentation()
        {
            if(selfBgType != PhotoBgType.RealBg_FrontCamera){
                return;
            }

            selfOrientation = Screen.orientation;
            var tempScale = transform.localScale;

            switch(selfOrientation)
            {
                case ScreenOrientation.LandscapeLeft:
                    tempScale.x = 1 * (float)pluginManager.FrontCamScaleXReverse;
                    tempScale.y = 1 * (float)pluginManager.FrontCamScaleYReverse;
                    break;
                case ScreenOrientation.LandscapeRight:
                    tempScale.x = -1 * (float)pluginManager.FrontCamScaleXReverse;
                    tempScale.y = -1* (float)pluginManager.FrontCamScaleYReverse;
                    break;
            }

            transform.localScale = tempScale;
        }

        /// <summary>
        /// Back camera: LandscapeLeft flips only Y and LandscapeRight flips only X, each multiplied
        /// by the plugin's factors. Other orientations keep the current scale.
        /// </summary>
        private void CheckoutBackCamOrientation(){
            if(selfBgType != PhotoBgType.RealBg_BackCamera){
                return;
            }

            selfOrientation = Screen.orientation;
            var tempScale = transform.localScale;

            switch(selfOrientation)
            {
                case ScreenOrientation.LandscapeLeft:
                    tempScale.x = 1 * (float)pluginManager.BackCamScaleXReverse;
                    tempScale.y = -1 * (float)pluginManager.BackCamScaleYReverse;
                    break;
                case ScreenOrientation.LandscapeRight:
                    tempScale.x = -1 * (float)pluginManager.BackCamScaleXReverse;
                    tempScale.y = 1* (float)pluginManager.BackCamScaleYReverse;
                    break;
            }
            
            transform.localScale = tempScale;
        }

        #endregion
    }
}
