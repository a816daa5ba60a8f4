/*
 * click raises Time.timeScale by 0.2 on each call, and close hides the loading overlay.
 * hu_resultHandler closes the overlay, then shows a network message on error, stops on null JSON,
 * and otherwise logs the response body.
 */
using LitJson;
using UnityEngine;

public class TestHttp : MonoBehaviour
{
    public void click()
    {
        Time.timeScale += 0.2f;
    }

    public void close()
    {
        AppGlobal.UM.loding.closeLoding();
    }


    private void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        Debug.Log(www.text);
    }
}
