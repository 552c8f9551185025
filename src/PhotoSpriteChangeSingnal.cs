/*
 * Carries a photo slot index and the new sprite to show in that slot.
 */
using strange.extensions.signal.impl;
using TabTale.Zenmenia;
using UnityEngine;

public class PhotoSpriteChangeSingnal : Signal<PhotoIndex, Sprite>
{
}
