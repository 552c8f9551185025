/*
 * Serializable holder of three strings, each defaulting to empty.
 */
using UnityEngine;

[System.Serializable]
public class GameAdsBannerData
{
    public string linkUrl = string.Empty;
    public string appId = string.Empty;
    public string storeId = string.Empty;
}
