/*
 * Receives single-string handler calls. loginCall reads uid and token from JSON and posts them,
 * each encrypted with AppGlobal.RegAndLoginKey, to the vivo SDK login path, with the reply handled
 * by JhSDKUtils.lg. loginOutCall reloads the "main" scene, and exitGameCall quits the application.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class JHAndroidCallBack : MonoBehaviour
{
    public void showMeg(string msg)
    {
        AppGlobal.UM.messageRect.showMessage(msg);
    }
    private void loginCall(string result)
    {
        JsonData jsonData = JHJsonUtils.getJson(result);
        string uid = JHJsonUtils.optionString(jsonData, "uid");
        string token = JHJsonUtils.optionString(jsonData, "token");
        login(uid, token);
    }

    private void login(string uid, string token)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("token", JHCodeUtil.Encrypt(token, AppGlobal.RegAndLoginKey));
        wwwForm.AddField("cid", JHCodeUtil.Encrypt(uid, AppGlobal.RegAndLoginKey));
        // The literal prefix is joined to the device identifier before encryption, so the server
        // receives both in one encrypted field.
        wwwForm.AddField("deviceUnique", JHCodeUtil.Encrypt("Su|" + SystemInfo.deviceUniqueIdentifier, AppGlobal.RegAndLoginKey));
        // The handler is attached before post so the reply reaches it; JhSDKUtils.lg must already
        // be set when this runs.
        hu.resultHandler += JhSDKUtils.lg.login_resultHandler;
        hu.post(AppGlobal.SERVER_IP + JhSDKUtils.loginUrl, wwwForm);
    }

    public void loginOutCall(string s)
    {
        SceneManager.LoadScene("main");
    }
    public void exitGameCall(string s)
    {
        Application.Quit();
    }
}
