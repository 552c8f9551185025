/*
 * One photo slot of the cover shoot: the photo taken for it and the file it was saved to.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class CoverPhotoAttribute
    {
        public CoverPhotoAttribute(PhotoIndex pPhotoIndex)
        {
            PhotoIndex = pPhotoIndex;
        }

        public PhotoIndex PhotoIndex { get; private set; }

        public Sprite PhotoSprite { get; private set; }

        public string PhotoPath { get; private set; }

        public void setAttribute(PhotoIndex pPhotoIndex, Sprite pPhotoSprite, string pPhotoPath)
        {
            PhotoIndex = pPhotoIndex;
            PhotoSprite = pPhotoSprite;
            PhotoPath = pPhotoPath;
        }

        public void resetAttribute()
        {
            PhotoSprite = null;
            PhotoPath = null;
        }
    }
}
