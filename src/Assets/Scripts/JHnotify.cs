/*
 * Queues broadcast notices and shows them one at a time in a banner. addMes waits the given number
 * of seconds, queues the message and starts goMes if no display chain is running. A notice with a
 * red-packet id other than "0" jumps to the front of the queue. goMes shows the head item for 4 s,
 * then starts itself again on AppGlobal.UM until the queue is empty, when it hides the banner and
 * clears isGo. Clicking the red-packet button posts its id, and the handler shows a reward dialog
 * and updates the diamond count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class JHnotify : MonoBehaviour
{

    public Text notIfyTxt;

    /// <summary>
    /// Stays true while a goMes chain runs, so addMes never starts a second one.
    /// </summary>
    private bool isGo;
    public UIUtilManager UM;
    public Button hongBaoBt;

    
   
    
    private List<NotifyInfo> mess = new List<NotifyInfo>();//消息缓冲

    public IEnumerator addMes(string msg, string wait,string hongbaoId)
    {
        // wait must be an integer string; if Parse throws, the message is never queued.
        int wait2 = int.Parse(wait);
        yield return new WaitForSeconds(wait2);
        
        gameObject.SetActive(true);
        NotifyInfo nf = new NotifyInfo();
        nf.msgNf = msg;
        nf.hongBaoIdNf = hongbaoId;
        if (hongbaoId != "0")
        {
            Debug.Log("插队");
            // Each newer red packet goes ahead of older ones.
            mess.Insert(0, nf);
        }else
        {
            mess.Add(nf);
        }
        if (!isGo)
        {
            AppGlobal.UM.StartCoroutine(goMes());
        }
    }

    public IEnumerator goMes()
    {
        isGo = true;
        if (mess.Count > 0)
        {
            UM.setActiveForAnim(this.gameObject, true, 0, false);
            notIfyTxt.text = mess[0].msgNf;
            // Clears the previous notice's listener so a click claims only the packet now shown.
            hongBaoBt.onClick.RemoveAllListeners();
            // Read before RemoveAt so the listener still has the id after the item leaves the
            // queue.
            string hbId = mess[0].hongBaoIdNf;
            if (mess[0].hongBaoIdNf != "0")
            {
                hongBaoBt.gameObject.SetActive(true);
                hongBaoBt.onClick.AddListener(delegate
                {
                    // Hides the button on click, so each notice sends at most one claim.
                    hongBaoBt.gameObject.SetActive(false);
                    regHongBaoClick(hbId);
                   

                });
            }else
            {
                hongBaoBt.gameObject.SetActive(false);
            }
            
            mess.RemoveAt(0);
            yield return new WaitForSeconds(4);
            // Each step starts a new coroutine rather than looping, and isGo stays true through
            // the whole chain.
            AppGlobal.UM.StartCoroutine(goMes());
        }
        else
        {
            UM.setActiveForAnim(this.gameObject, false, 0, false);
            isGo = false;
            hongBaoBt.onClick.RemoveAllListeners();
        }
    }
    //抢红包
    void regHongBaoClick(string hbId)
    {
        UM.loding.showLoding();
        HtppUtil util = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("hbId", JHCodeUtil.Encrypt(hbId,AppGlobal.MMKey));
        util.resultHandler += new HtppUtil.ResultEvent(getHongBao_resultHandler);
        util.post(AppGlobal.SERVER_IP + ServerAction.getHongBao, form);
        
        
        
    }

    private void getHongBao_resultHandler(WWW www, JsonData jd)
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

        // Any state other than "1" only shows the server message.
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
        HongBaoJh hb = Instantiate<HongBaoJh>(Resources.Load<HongBaoJh>("dialog/hongBao"));
        hb.transform.SetParent(GameObject.Find("Window").transform, false);
        hb.textHb.text =jd["msg"].ToString();

        // adZuanShi is the amount gained, while zuanshi below replaces the total diamond text.
        hb.zuanShiTxt.text = "×" + jd["adZuanShi"].ToString();
        AppGlobal.UM.zuanShi.text = jd["zuanshi"].ToString();
    }

    private class NotifyInfo
    {
        public string msgNf { get; set; }
        public string hongBaoIdNf { get; set; }
    }
}
