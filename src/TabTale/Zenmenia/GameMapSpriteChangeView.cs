/*
 * A UI Image cycles at framesPerSecond through sprite copies loaded from Resources as mPrefix plus
 * each number from initIndex to maxIndex. It plays ani once, time seconds after the first frame
 * change. ResetList runs on Start and on every OnEnable, destroying earlier copies before loading
 * fresh ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace TabTale.Zenmenia
{
	public class GameMapSpriteChangeView : MonoBehaviour
	{
		public string mPrefix = string.Empty;
		public int initIndex;
		public int maxIndex;
		
		public int framesPerSecond;
		public Animation ani;
		
		public bool mSnap = true;
		
		private ArrayList mList = new ArrayList();
		
		/// <summary>
		/// Holds the image's first sprite so ResetList never destroys it.
		/// </summary>
		private Sprite mSprite;
		protected float mDelta = 0.0f;
		public float time = 0;
		private int mIndex = 4;
		private bool isStart = false;
		
		void Start()
		{			
			ResetList();
		}
		
		void Update()
		{
			if (mList.Count > 1 && Application.isPlaying && framesPerSecond > 0)
			{
				mDelta += Time.deltaTime;
				float rate = 1f / framesPerSecond;
				
				// Each time mDelta passes rate, one frame advances and rate is subtracted; at 10
				// fps rate is 0.1 s, so a 0.25 s delta moves one sprite and leaves 0.15 s for the
				// next Update.
				if (rate < mDelta)
				{
					StartCoroutine("PlayAnimation");
					mDelta = (rate > 0f) ? mDelta - rate : 0f;

					if (++mIndex >= mList.Count)
						mIndex = 0;
					
					GetComponent<Image>().sprite = (Sprite)mList[mIndex];
					
					if (mSnap)
						GetComponent<Image>().SetNativeSize();
				}
			}
		}

		IEnumerator PlayAnimation()
		{
			yield return new WaitForSeconds(time);
			if(!isStart)
			{
				isStart = true;
				ani.Play();
			}
		}
		
		void OnEnable()
		{      
			ResetList();
		}
		void ResetList()
		{
			if (mSprite == null)
				mSprite = GetComponent<Image>().sprite;
			
			mIndex = 0;
			Sprite current = GetComponent<Image>().sprite;
			if (current != null && current != mSprite && !mList.Contains(current))
				Destroy(current);
			foreach (object obj in mList)
			{
				if ((obj as Object) != null)
					Destroy(obj as Object);
			}
			mList.Clear();



			GetComponent<Image>().sprite = (Instantiate(Resources.Load(mPrefix + initIndex.ToString(), typeof(Sprite))) as Sprite);
			for (int j = initIndex; j <= maxIndex; j++)
			{
				mList.Add(Instantiate(Resources.Load(mPrefix +((int)j).ToString(), typeof(Sprite))) as Sprite);
			}
		}

	}
}
