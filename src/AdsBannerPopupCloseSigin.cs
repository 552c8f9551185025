/*
 * Parameterless StrangeIoC signal class with no members of its own.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;

public class AdsBannerPopupCloseSigin : strange.extensions.signal.impl.Signal
{
}
