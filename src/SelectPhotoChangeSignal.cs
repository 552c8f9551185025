/*
 * Carries the newly selected photo index to the PhotoView and ShowPhotoView listeners.
 */
using strange.extensions.signal.impl;
using TabTale.Zenmenia;

public class SelectPhotoChangeSignal : Signal<PhotoIndex>
{
}
