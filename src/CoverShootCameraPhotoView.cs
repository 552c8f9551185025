/*
 * Holds injected game services for the cover-shoot photo screen, plus a helper that renders a
 * camera offscreen and copies the result into a new texture.
 */
using LitJson;
using System;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class CoverShootCameraPhotoView : GameView
{
	[Inject]
	public GameMainController gameMainController
	{
		get;
		set;
	}

	[Inject]
	public GamePluginManager gamePluginManager
	{
		get;
		set;
	}

	[Inject]
	public GameData gameData
	{
		get;
		set;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnRegister()
	{
		base.OnRegister();
	}

	protected override void OnUnRegister()
	{
		base.OnUnRegister();
	}

	/// <summary>
	/// Points the camera at a temporary render texture with a 24-bit depth buffer and renders it.
	/// It then makes that texture active so ReadPixels copies it into an RGB24 texture, clears both
	/// targets again and frees the render texture. The caller owns the returned texture.
	/// </summary>
	private Texture2D CaptureScreen(Camera pCamera, int pWidth, int pHeight)
	{
		Texture2D texture2D = new Texture2D(pWidth, pHeight, TextureFormat.RGB24, false);
		RenderTexture renderTexture = new RenderTexture(pWidth, pHeight, 24);
		pCamera.targetTexture = renderTexture;
		pCamera.Render();
		RenderTexture.active = renderTexture;
		texture2D.ReadPixels(new Rect(0f, 0f, (float)pWidth, (float)pHeight), 0, 0);
		pCamera.targetTexture = null;
		RenderTexture.active = null;
		renderTexture.Release();
		UnityEngine.Object.Destroy(renderTexture);
		return texture2D;
	}
}
