/*
 * Signal carrying a drag delta and whether the drag has ended.
 */
using UnityEngine;

using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    public  class PhotoStudioBgImageMoveSignal : Signal<Vector3,bool>
    {
    }
}
