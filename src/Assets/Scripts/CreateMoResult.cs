/*
 * Plays a sound while the panel is shown and, once the player confirms, posts the encrypted id of
 * the creature last created by CreateMoester to the server. On a successful reply it updates the
 * local collections and hides itself. It then calls CM.closing, then FZ.Closeing followed by
 * FZ.init.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CreateMoResult : MonoBehaviour
{
    public UIUtilManager UM;
    public AudioClip createAudio;
    /// <summary>
    /// Set by CreateMoester after each successful creation; while it is null, confirming only shows
    /// an error message.
    /// </summary>
    public static string currentUserMosId;
    public CreateMoester CM;
    public FanZhi FZ;

    private void OnEnable()
    {
        UM.playAudio(createAudio, false);
    }

    private void OnDisable()
    {
        UM.audioSource.Stop();
    }

    public void xianjiMos()
    {
        AppGlobal.UM.dialogisOK.openDialog("确定献祭生物？", "献祭", "取消", goXianJi, null);
    }

    private void goXianJi()
    {
        if (currentUserMosId == null)
        {
            UM.messageRect.showMessage("错误");
        }
        else
        {
            UM.loding.showLoding();
            HtppUtil xinjiHttp = new HtppUtil();

            WWWForm wf = new WWWForm();
            wf.AddField("userMid", JHCodeUtil.Encrypt((currentUserMosId), AppGlobal.MMKey));

            xinjiHttp.resultHandler += xinjiHttp_resultHandler;
            xinjiHttp.post(AppGlobal.SERVER_IP + ServerAction.xianjiMos, wf);
        }
    }

    private void xinjiHttp_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
            UserInfoJH.ShuLianDus = jd["shulianArr"];
            // Removes by the id the server returns, not by currentUserMosId, which keeps its old
            // value here.
            UserInfoJH.userMonsters.Remove(jd["userMid"].ToString());

            gameObject.SetActive(false);
            CM.closing();
            FZ.Closeing();
            FZ.init();
        }
    }
}
