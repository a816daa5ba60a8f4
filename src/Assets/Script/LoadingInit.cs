/*
 * Entry step of the loading scene. Start shows any pending AppGlobal.ErrorInfo, clears it and sets
 * a 2 second delay so the message can be read. It then starts one coroutine that requests the
 * server list from the main server. On success the coroutine stores the servers and notices in
 * LoginInit's static fields and loads "main" after the delay; on any failure it shows a network
 * message and stays on this scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using LitJson;

/// <summary>
/// loading场景：显示被退回时的错误信息，获取服务器列表和公告，然后进入main场景
/// </summary>
public class LoadingInit : MonoBehaviour
{
    public Text errorTxt;

    void Start()
    {
        float wait = 0;
        if (!string.IsNullOrEmpty(AppGlobal.ErrorInfo))
        {
            errorTxt.text = AppGlobal.ErrorInfo;
            Debug.Log(AppGlobal.ErrorInfo);
            // Clearing the message means it is shown only once, not again on the next visit to
            // this scene.
            AppGlobal.ErrorInfo = null;
            wait = 2;
        }
        StartCoroutine(getServers(wait));
    }

    IEnumerator getServers(float wait)
    {
        WWW www = new WWW(AppGlobal.MAIN_SERVER_IP + ServerAction.getServers);
        yield return www;
        JsonData jd = JHJsonUtils.getJson(www.text);
        // The null test on jd comes before indexing it, so a response that does not parse ends
        // here instead of throwing. Any state other than "1" counts as failure too.
        if (www.error != null || jd == null || jd["state"].ToString() != "1")
        {
            errorTxt.text = "服务器连接失败,请检查网络";
            yield break;
        }
        // These fields are set before the scene changes, so the main scene can read them as soon
        // as it loads.
        LoginInit.serversJd = jd["servers"];
        LoginInit.notices = jd["notices"];
        // The wait is 0 when there was no error to show, so the scene changes right away.
        yield return new WaitForSeconds(wait);
        SceneManager.LoadScene("main");
    }
}
