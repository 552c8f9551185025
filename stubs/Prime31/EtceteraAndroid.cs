// Stand-in for Prime31's Etcetera plugin for Android (EtceteraAndroid; namespace P31). A device
// without the plugin: each call is logged and does nothing.
using UnityEngine;

public class EtceteraAndroid
{
    public static void showWebView(string url)
    {
        Debug.Log("EtceteraAndroid.showWebView " + url);
    }
}

namespace P31
{
    // src/ imports the namespace P31 and calls nothing in it; this type makes the namespace exist.
    public static class P31Namespace
    {
    }
}
