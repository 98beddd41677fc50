/*
 * Shows an Android toast by calling ShowToast on the current UnityPlayer activity through the Java
 * bridge.
 */
using UnityEngine;

public class AndroidMgr
{
    //安卓吐司提示
    public static void ShowAndroidMessage(string message)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ShowToast", message);
    }
}
