/*
 * Signal carrying a show flag and a spa category, used to swap the tool plate.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace TabTale.Zenmenia
{
    public class ShowOrHideSpaPlateSignal : strange.extensions.signal.impl.Signal<bool, AssetCategoryType>
    {
    }
}
