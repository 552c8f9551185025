/*
 * Signal with a background type and a flag that makes listeners recompute their image index.
 */
using UnityEngine;
using TabTale;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    public class PhotoInitBgImageByTypeSignal : Signal<PhotoBgType,bool>
    {
    }
}
