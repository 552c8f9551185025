/*
 * Flipbook animation for a UI Image. ResetList loads the sprites named mPrefix plus each index
 * from initIndex to maxIndex out of Resources, makes copies of them, and destroys the copies from
 * any earlier load; it runs on Start and OnEnable. Update then cycles through the copies at
 * framesPerSecond and can snap the image to each sprite's native size.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    public class GameSpriteChangeView : MonoBehaviour
    {
        public int initIndex;
        public int maxIndex;
        public int framesPerSecond;
        public string mPrefix = string.Empty;
        public bool mSnap = true;
        /// <summary>
        /// The Image's original sprite, captured on the first ResetList and never destroyed.
        /// </summary>
        private Sprite mSprite;
        private ArrayList mList = new ArrayList();
        protected float mDelta;
        /// <summary>
        /// Overwritten with 0 by ResetList before any frame advances.
        /// </summary>
        private int mIndex = 4;

        private void Start()
        {
            this.ResetList();
        }

        private void Update()
        {
            // Stays still with fewer than two frames or a non-positive rate.
            if (this.mList.Count <= 1 || !Application.isPlaying || this.framesPerSecond <= 0)
                return;
            this.mDelta += Time.deltaTime;
            var frameTime = 1f / this.framesPerSecond;
            // At most one frame advances per Update, and the leftover time carries over. For
            // example, at 10 fps (0.1 s) with mDelta 0.13, the frame advances and mDelta becomes
            // 0.03.
            if (frameTime >= this.mDelta)
                return;
            this.mDelta = frameTime > 0f ? this.mDelta - frameTime : 0.0f;
            if (++this.mIndex >= this.mList.Count)
                this.mIndex = 0;
            this.GetComponent<Image>().sprite = this.mList[this.mIndex] as Sprite;
            if (!this.mSnap)
                return;
            this.GetComponent<Image>().SetNativeSize();
        }

        private void OnEnable()
        {
            this.ResetList();
        }

        private void ResetList()
        {
            if (this.mSprite == null)
                this.mSprite = this.GetComponent<Image>().sprite;
            this.mIndex = 0;
            var current = this.GetComponent<Image>().sprite;
            // Destroys a displayed copy that is neither the original nor in the list, such as the
            // separate copy set by the previous reset.
            if (current != null && current != this.mSprite && !this.mList.Contains(current))
                UnityEngine.Object.Destroy(current);
            foreach (var obj in this.mList)
            {
                if ((obj as UnityEngine.Object) != null)
                    UnityEngine.Object.Destroy(obj as UnityEngine.Object);
            }
            this.mList.Clear();
            // The displayed sprite is its own copy, separate from list entry 0.
            this.GetComponent<Image>().sprite = UnityEngine.Object.Instantiate(Resources.Load(this.mPrefix + this.initIndex.ToString(), typeof(Sprite))) as Sprite;
            for (var initIndex = this.initIndex; initIndex <= this.maxIndex; ++initIndex)
                this.mList.Add(UnityEngine.Object.Instantiate(Resources.Load(this.mPrefix + initIndex.ToString(), typeof(Sprite))) as Sprite);
        }
    }
}
