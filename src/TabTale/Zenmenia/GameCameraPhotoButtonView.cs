/*
 * Takes the three cover-shoot photos. Each tap flashes the screen white and draws the chosen cover
 * frame over the scene. It then renders the main camera into a portrait crop, saves it as a PNG
 * and hands the sprite and file path to gameData under the current photo index. The shot counter
 * drives CameraResetSignal, which is sent with 0 on register and with 1 and 2 after the first two
 * shots to set the next viewpoint. After the third shot the button hides and opens the target
 * modal, and isCameraing blocks new taps while a capture runs.
 */
using System.Collections;
using System.IO;
using TabTale.Plugins.Ads;
using strange.extensions.signal.impl;
using TabTale.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace TabTale.Zenmenia
{
    public class GameCameraPhotoButtonView : GameView,
                                             IPointerClickHandler, IPointerDownHandler,IPointerUpHandler
    {
		public GameObject mPhotoBG ;
		public Sprite[] mCoverSprs;

        private Vector3 recordScale;

        /// <summary>
        /// The counter runs 0, 1, 2 and doubles as the PhotoIndex and the file name suffix; it
        /// returns to 0 after the third shot.
        /// </summary>
        private const int ClickTimeLimit = 3;//截圖張數限制
        private int mClickTime = 0;//截圖次數
        private bool isCameraing = false;//鏡頭動畫播放中禁止再次截圖
        public bool useScale = true;
        public Vector3 scaleTo = Vector3.one*1.1f;

        public string targetPrefabStr;

		#region Inject

		[Inject]
        public SoundManager soundManager { get; set;}
		[Inject]
		public IModalityManager modalityManager { get; set;}
		[Inject]
		public GamePluginManager gamePluginManager { get; set;}
		[Inject]
		public GameData gameData { get; set;}

		[Inject]
        public ShowUISplashScreenSignal showUISplashScreenSignal { get; set; }//显示截圖动画
        [Inject]
        public HideUISplashScreenSignal hideUISplashScreenSignal { get; set; }//隐藏截圖动画
        [Inject]
        public CameraResetSignal cameraResetSignal { get; set; }//設定拍照視角
        #endregion

        protected override void OnRegister ()
        {
            base.OnRegister ();
	
			mClickTime = 0;
            cameraResetSignal.Dispatch(mClickTime);
            // Kept so OnPointerUp can restore the size set in the scene after the press scale.
            recordScale = transform.localScale;
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
			if (isCameraing) return ;//鏡頭動畫播放中禁止再次截圖

			soundManager.PlaySound (CustomSoundMapping.Map.CommonScreenShot, SoundLayer.Main, false); 
			StartCoroutine (CaptureScreenshot());
        }
        
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!useScale) return;
            transform.localScale = scaleTo ;
        }
        
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!useScale) return;
            transform.localScale = recordScale ;
        }

		

        //背景截圖
        private IEnumerator CaptureScreenshot()
        {
            isCameraing = true;
            // Stops the main camera's cover-shoot animation before the capture.
            Camera.main.gameObject.GetComponent<CoverShootCameraAni>().CanShowCameraAni = false;
            showUISplashScreenSignal.Dispatch(Color.white, 0.1f);//显示截圖动画
            yield return new WaitForSeconds(0.1f);
			// The cover frame is shown before rendering so it becomes part of the photo, and it is
			// hidden again right after.
			mPhotoBG.SetActive(true);
			mPhotoBG.GetComponentInChildren<Image>().sprite = mCoverSprs[(int)gameData.CurSelectCoverIndex];
            //做截圖-開始
            Texture2D screenshot = CaptureScreen(Camera.main, Screen.width, Screen.height);
            Sprite tSpr = Sprite.Create(screenshot, new Rect(0, 0, screenshot.width, screenshot.height), Vector2.zero);
            var bytes = screenshot.EncodeToPNG();
            File.WriteAllBytes(gamePluginManager.ScreenshotPath("ZenmeNia_SuperModel_CoverShoot_" + mClickTime), bytes);
            Debug.Log("GameScreenshotCapture->CaptureScreenshot: save screenshot to "+ gamePluginManager.ScreenshotPath("ZenmeNia_SuperModel_CoverShoot_" + mClickTime)) ;
			// With mClickTime at 1, the photo is stored under PhotoIndex value 1, and the same
			// number names the saved file.
			PhotoIndex tPhotoIndex = (PhotoIndex)(int)System.Enum.ToObject(typeof (PhotoIndex), mClickTime);
			gameData.CurSelectPhotoIndex = tPhotoIndex;
			gameData.setCoverPhotoAttribute(tPhotoIndex,tSpr,gamePluginManager.ScreenshotPath("ZenmeNia_SuperModel_CoverShoot_" + mClickTime));

			mPhotoBG.SetActive(false);
			mClickTime += 1;
			hideUISplashScreenSignal.Dispatch(0.1f);//隐藏截圖动画
			yield return new WaitForSeconds(0.1f);
			// Together with the 0.1 s wait, taps stay blocked for 1.1 s after the splash starts
			// hiding.
			yield return new WaitForSeconds(1f);
			if(mClickTime >= ClickTimeLimit) //截完三張跳轉
			{
				mClickTime = 0;
				gameObject.SetActive(false);
				modalityManager.Add(new AppModalHandle(targetPrefabStr), true, false);
			}else{
				cameraResetSignal.Dispatch(mClickTime); //移動參考點
			}
            isCameraing = false;
        }

        //Camera執行截圖
        Texture2D CaptureScreen(Camera pCamera, int pWidth, int pHeight)
        {
            RenderTexture pRenderTexture = new RenderTexture(pWidth, pHeight, 24);
            pCamera.targetTexture = pRenderTexture;
            pCamera.Render();
            RenderTexture.active = pRenderTexture;

            // The crop is a centred strip with a 562:768 aspect at full height. On a 1024×768
            // screen it is 562 pixels wide and starts at x = 231. The offset stays non-negative
            // only when the screen is at least that wide for its height.
            Texture2D pTexture = new Texture2D((int)((562f) * (pHeight / 768f)), pHeight, TextureFormat.RGB24, false);
            pTexture.ReadPixels(new Rect((pWidth - (562f) * (pHeight / 768f)) / 2f, 0f, (562f) * (pHeight / 768f), pHeight), 0, 0);

            pTexture.Apply();

            // The camera target and the active render texture are cleared before the temporary
            // texture is released and destroyed, so later frames render to the screen again.
            pCamera.targetTexture = null;
            RenderTexture.active = null;
            pRenderTexture.Release();
            UnityEngine.Object.Destroy(pRenderTexture);
            return pTexture;
        }
    }
    //拍照視角設定
	public class CameraResetSignal : Signal<int>
	{
	}
}
