/*
 * Singleton, created when the class is first used, that calls methods on the current Unity Android
 * activity through the JNI wrapper classes. Each call fetches the activity again and passes its
 * arguments as an object array whose order must match the Java method, so these calls only work on
 * Android.
 */
using UnityEngine;

public class WebViewManager
{
    private static WebViewManager myself = new WebViewManager();

    public static WebViewManager Instance
    {
        get { return myself; }
    }

    /// <summary>
    /// Sent as an int, so landscape is 0 and portrait is 1.
    /// </summary>
    public enum Orientation
    {
        ORIENTATION_LANDSCAPE,  //横向
        ORIENTATION_PORTRAIT
    }

    public void OpenRewardView(string rewardUrl,string myOrdersUrl,string myOrdersPrefix,int uid,string gameObjectName)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Always portrait here; the order is orientation, both urls, prefix, uid, then object
        // name.
        jo.Call("openRewardView", new object[] { (int)Orientation.ORIENTATION_PORTRAIT, rewardUrl, myOrdersUrl, myOrdersPrefix, uid, gameObjectName});
    }

    public void OpenUrl(string url,string gameObject,string title)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("openUrl", new object[] { url,(int)Orientation.ORIENTATION_PORTRAIT, title});
    }
}
