// Stand-in for the device plugins that src/ calls: AndroidPermissionsWrapper (Android runtime
// permissions) and RenreRiaAndroid (the studio's own Android plugin). Each call is logged; they
// answer as a device on which every permission is granted, no other app is installed and no URL
// can be opened, in English.
using System;
using UnityEngine;

public class AndroidPermissionsWrapper
{
    private static AndroidPermissionsWrapper instance;

    public static AndroidPermissionsWrapper Instance
    {
        get
        {
            if (instance == null) instance = new AndroidPermissionsWrapper();
            return instance;
        }
    }

    public event Action<string[], bool[]> OnRequestPermissionsResultEvent;

    public bool CheckSelfPermission(string permission)
    {
        Debug.Log("AndroidPermissionsWrapper.CheckSelfPermission " + permission + " -> true");
        return true;
    }

    public bool ShouldShowRequestPermissionRationale(string permission)
    {
        Debug.Log("AndroidPermissionsWrapper.ShouldShowRequestPermissionRationale " + permission + " -> false");
        return false;
    }

    public void RequestPermissions(string[] permissions)
    {
        Debug.Log("AndroidPermissionsWrapper.RequestPermissions " + string.Join(",", permissions) + " -> granted");
        bool[] grants = new bool[permissions.Length];
        for (int i = 0; i < grants.Length; i++) grants[i] = true;
        if (OnRequestPermissionsResultEvent != null) OnRequestPermissionsResultEvent(permissions, grants);
    }
}

public class RenreRiaAndroid
{
    public static string GetCurrentLanguage()
    {
        Debug.Log("RenreRiaAndroid.GetCurrentLanguage -> en_US");
        return "en_US";
    }

    public static bool IsAppInstalled(string packageName)
    {
        Debug.Log("RenreRiaAndroid.IsAppInstalled " + packageName + " -> false");
        return false;
    }

    public static bool CanOpenUrl(string url)
    {
        Debug.Log("RenreRiaAndroid.CanOpenUrl " + url + " -> false");
        return false;
    }
}
