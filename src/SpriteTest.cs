/*
 * Flips a UI Image through a list of sprites at a set frame rate, timed by smoothed frame time or
 * by real time, and can resize the Image to each sprite's native size.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SpriteTest : MonoBehaviour
{
	public List<Sprite> spriteList ;
	private Sprite mSprite;//精靈圖

	private int initIndex;//初始化索引值 = 0
	private int maxIndex;//索引最大值

	/// <summary>
	/// Animation framerate.
	/// </summary>

	public int framesPerSecond;
	public bool IsRealTime = false;
	/// <summary>
	/// Delta time since last update.
	/// </summary>

	protected float mDelta = 0f;

	/// <summary>
	/// Current frame index.
	/// </summary>

	private int mIndex = 0;
	
	/// <summary>
	/// Should the sprite's dimensions be made pixel-perfect when animated?
	/// </summary>

	public bool mSnap = true;

	private float mStartTime;

	void Start ()
	{
		if( mSprite == null )
		{
			mSprite = this.GetComponent<Image>().sprite;
		}
		initIndex = 0;
		maxIndex = spriteList.Count;
		if (IsRealTime)
		{
			mStartTime = Time.realtimeSinceStartup;
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			// Restarting the clock on resume keeps the paused span from landing in the real-time
			// delta in one jump.
			mStartTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Update the animation.
	/// </summary>

	void Update() {

		if (spriteList.Count > 1 && Application.isPlaying && framesPerSecond > 0)
		{
			if (IsRealTime)
			{
				mDelta = mDelta + (Time.realtimeSinceStartup - mStartTime);
				mStartTime = Time.realtimeSinceStartup;
			}
			else
			{
				mDelta += Time.smoothDeltaTime;
			}
			
			float rate = 1f / framesPerSecond;
			
			// Only one frame advances per Update and the surplus is kept: at 10 fps the rate is
			// 0.1, so a delta of 0.25 advances once and leaves 0.15 for the next frame.
			if (rate < mDelta)
			{
				mDelta = (rate > 0f) ? mDelta - rate : 0f;

				// The first switch shows spriteList[1]; index 0 appears only after a wrap.
				if (++mIndex >= spriteList.Count)
					mIndex = 0;
				GetComponent<Image>().sprite = spriteList[mIndex] ;
				if (mSnap)
				{
					GetComponent<Image>().SetNativeSize() ;
				}
			}
		}
	}
}
