/*
 * A music toggle button. On register it reads the stored music setting; each OnClick flips it,
 * stores it back, updates the image and logs a Sound_On or Sound_Off click. The image's starting
 * sprite stands for on and switchSprite for off, and turning off stops the main sound layer and
 * mutes every layer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class GameMusicSettingButtonView : GameUIButtonView
	{
		public Sprite switchSprite;

		private Sprite recordSprite;
		private Image targetImage;
		public bool isOn = true;

		[Inject]
		public SoundManager soundManager { get; set; }
        [Inject]
        public GamePluginManager pluginMgr { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			targetImage = transform.GetComponent<Image> ();
			recordSprite = targetImage.sprite;

            isOn = pluginMgr.MusicIsOn;

            SetImageStatus();
		}

		protected override void OnUnRegister()
		{
			base.OnUnRegister();
		}

		public void OnClick()
		{
			isOn = !isOn;
            pluginMgr.MusicIsOn = isOn;
            SetImageStatus ();

            string name = isOn ? "Sound_On" : "Sound_Off";
            pluginMgr.LogEvent("Cover_Page", "Clicks", name);
		}

		private void SetImageStatus()
		{
			targetImage.sprite = isOn ? recordSprite : switchSprite;
			targetImage.SetNativeSize ();
			if (isOn)
			{
				soundManager.UnMuteAllLayers();
			}
			else
			{
                soundManager.StopSoundLayer(SoundLayer.Main);
				soundManager.MuteAllLayers();
			}
		}
	}
}
