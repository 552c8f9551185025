/*
 * Shows a popup that renders the main camera at half the screen's resolution, displays the result
 * and writes it as a PNG to a path from the plugin manager. A save button then dispatches that
 * same path for saving to the album. Awake sizes the background and photo to the screen's aspect
 * ratio before Start captures and subscribes to the shared button signal, which OnUnRegister
 * removes again. Closing plays a sound and shrinks the popup to zero over half a second before its
 * modal is closed.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal;
using strange.extensions.mediation;
using TabTale;
using TabTale.Zenmenia;

public class PhotoStudioPhotoPrefabView : GameView 
{
	public Image mCloseBtnImage;
	public Image mPhotoImageBG;
	public RawImage mPhotoImage;

    [Inject]
    public GameCommonIdButtonSignal commonIdButtonSignal { get; set; }

    [Inject]
    public PhotoAlbumSaveImageSignal photoAlbumSaveImageSignal { get; set; }

    [Inject]
    public GamePluginManager gamePluginManager { get; set; }

	[Inject]
	public SoundManager soundManager { get; set; }

	public PhotoStudioPhotoPrefabView()
	{
	}

	protected override void Awake()
	{
		base.Awake ();
		
		// Width that keeps the screen's aspect ratio at the background's current height; e.g. a
		// 1920x1080 screen and a 600-high background give 1920*(600/1080) ≈ 1066.7.
		float tWidth = Screen.width * (mPhotoImageBG.rectTransform.GetHeight() / Screen.height);
		mPhotoImageBG.rectTransform.SetWidth( tWidth );

		float tSWidth = Screen.width * (mPhotoImage.rectTransform.GetHeight() / Screen.height);
		// The photo gets the aspect-matched width plus 34 scaled by the ratio of that width to its
		// current width, so the extra margin grows in proportion to the resize.
		mPhotoImage.rectTransform.SetWidth( tSWidth + ( ( (tSWidth/mPhotoImage.rectTransform.GetWidth()) * 34 ) ) );

		// x is half the new background width minus 16, and y is kept, so the button follows the
		// background's right half-width.
		mCloseBtnImage.rectTransform.localPosition = new Vector3(tWidth/2 - 16 , mCloseBtnImage.rectTransform.localPosition.y , 0);
	}

	protected override void Start()
	{
		base.Start ();

		soundManager.PlaySound (CustomSoundMapping.Map.CommonScreenShot, SoundLayer.Main, false);

		// Captured at half the screen's width and height; the same texture is shown on the
		// RawImage and encoded to PNG for the file below.
		Texture2D ss = CaptureScreen( Camera.main, (int)(Screen.width * 0.5f) , (int)(Screen.height * 0.5f) );
        mPhotoImage.texture = ss;
		byte[] bytes = ss.EncodeToPNG(); 
		// The save button later dispatches this same path, so the file is written here before any
		// save click can be handled.
		File.WriteAllBytes(gamePluginManager.ScreenshotPath("ZenmeNia_SuperModel_PhotoStudio_ZenmeNia.png"), bytes);

        commonIdButtonSignal.AddListener(ProcessButtonClicks);

		prefabViewAppear ();
	}

	protected override void OnRegister()
	{
		base.OnRegister ();
	}

	protected override void OnUnRegister()
	{
		commonIdButtonSignal.RemoveListener(ProcessButtonClicks);
		Resources.UnloadUnusedAssets ();
		base.OnUnRegister ();

	}

	private void prefabViewAppear()
	{
		Debug.LogWarning ("Photo_ScreenShot_Appear " + Time.unscaledTime);

		// Starting from zero scale lets the tween grow the popup to full size with an overshooting
		// ease; ignoring time scale keeps it running while game time is scaled down.
		gameObject.transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject , Vector3.one , 0.5f)
		.setIgnoreTimeScale(true)
		.setEase (LeanTweenType.easeOutBack);
	}


	public void prefabViewDisAppear()
	{
		soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);

		StartCoroutine (showDisAppear ());
	}

	private IEnumerator showDisAppear()
	{		
		LeanTween.scale(gameObject , Vector3.zero , 0.5f)
		.setIgnoreTimeScale(true);
		
		// Waits the tween's length before closing the modal.
		yield return new WaitForSeconds (0.5f);

		GetComponent <AppModalView>().Close ();
	}

	
    private Texture2D CaptureScreen(Camera pCamera , int pWidth, int pHeight) 
	{
        // Renders the camera into a temporary target with a 24-bit depth buffer and makes it
        // active so ReadPixels copies from it. Then it detaches the camera, clears the active
        // target and releases and destroys the temporary texture. The caller owns the returned
        // Texture2D.
        RenderTexture rendTex = new RenderTexture(pWidth, pHeight, 24);
        pCamera.targetTexture = rendTex;
        pCamera.Render();
        RenderTexture.active = rendTex;
        Texture2D ss = new Texture2D(pWidth, pHeight, TextureFormat.RGB24, false);
        ss.ReadPixels(new Rect(0, 0, pWidth, pHeight), 0, 0);
        ss.Apply();
        pCamera.targetTexture = null;
        RenderTexture.active = null;
        rendTex.Release();
        Destroy(rendTex);
        return ss;
    }


    private void ProcessButtonClicks(GameButtonID pTargetId)
    {
        
		// Only the save-photo id is handled; other ids on the shared signal are ignored.
		switch (pTargetId)
        {

			case GameButtonID.Photo_SavePhoto:

				soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);

				photoAlbumSaveImageSignal.Dispatch(gamePluginManager.ScreenshotPath("ZenmeNia_SuperModel_PhotoStudio_ZenmeNia.png"));

			break;
		}
    }

}
