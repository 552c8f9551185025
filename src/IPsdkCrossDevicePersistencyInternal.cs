/*
 * Declares a single hook for persistency code, run on Play Services sign-in.
 */
using UnityEngine;

public interface IPsdkCrossDevicePersistencyInternal
{
    void OnSignedInToGooglePlayServices();
}
