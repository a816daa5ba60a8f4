using UnityEngine;
using UnityEngine.SceneManagement;
using System.Globalization;

/// <summary>
/// Static bridge to the Android activity for the vivo channel. init stores
/// UnityPlayer.currentActivity in mJo, and the other methods invoke activity methods on it by name.
/// Each method that calls into the activity first returns with a log line when not on Android. On
/// Android each of them needs init to have run, because mJo is null until then. doSDKInit and
/// doSetData do nothing past that check, and budan always returns false.
/// </summary>
public class JhSDKUtils
{

    public readonly static string loginUrl = "jhd/index.php/sdk/vivo/ViVo/login";
    public readonly static string payResultUrl = "jhd/index.php/sdk/vivo/ViVo/notifyViVo";

    private static AndroidJavaClass mJc;
    public static string channel = "vivo";
    public readonly static string pakage = "com.peltenix.jh.vivo";
    public static bool openAppPay;

    private static AndroidJavaObject mJo;
    public static Login lg;

    public static void init()
    {

        if (Application.platform == RuntimePlatform.Android)
        {
            // UnityPlayer's static currentActivity field is how Unity exposes the running Android
            // Activity; mJc is used only to read it.
            mJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mJo = mJc.GetStatic<AndroidJavaObject>("currentActivity");
            doSDKInit();
        }
    }
    private static void doSDKInit()
    {

        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
    }

    public static void payOrder(string orderId, string price, string goodsName, string goodsDesc)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
        // The price text is converted into hundredths: "6.5" becomes 650, and "12.345" gives
        // 1234.5, which decimal.Round (banker's rounding) turns into 1234. Invariant culture keeps
        // '.' as the separator whatever the device locale, and non-numeric text throws
        // FormatException.
        price = decimal.Round(decimal.Parse(price, CultureInfo.InvariantCulture) * 100).ToString(CultureInfo.InvariantCulture);
        mJo.Call("payOrder", orderId, price, goodsName, goodsDesc, AppGlobal.SERVER_IP + payResultUrl,
         AppGlobal.UM.vipLevel + "", AppGlobal.UM.level.text, AppGlobal.UM.blId, AppGlobal.USER_ID, AppGlobal.UM.nickName.text,
         AppGlobal.serverName);
    }

    public static bool budan()
    {
        return false;
    }

    public static void doSetData(string type)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
    }

    public static void doSetRoleData()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
        mJo.Call("updateUserInfo", AppGlobal.USER_ID, AppGlobal.UM.level.text, AppGlobal.serverId, AppGlobal.UM.nickName.text,
        AppGlobal.serverName);
    }

    public static void showlogin()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
        mJo.Call("doLogin");
    }
    public static void loginOut()
    {
        SceneManager.LoadScene("main");
    }

    public static void exit()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }

        mJo.Call("doExitGame");
    }

}
