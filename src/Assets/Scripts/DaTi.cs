/*
 * Runs a daily quiz panel. Enabling it asks the server for today's current question and shows the
 * question text, three options and an "n/10" counter. huida then sends the chosen option together
 * with the question id that initTimu stored in currentTid, both encrypted. Each successful answer
 * response carries rewards and the next question. The panel keeps advancing until the server's
 * count passes 10, when the finished panel is shown instead; OnDisable clears the id and hides
 * that panel.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DaTi : MonoBehaviour {

    public UIUtilManager UM;
    public Text timu;
    public Text d1;
    public Text d2;
    public Text d3;
    public Text tiCount;
    public string currentTid;
    public GameObject datiOver;
    public JiangLi jiangLiPreFab;
    void OnEnable()
    {
        getTiMu();
    }

    void OnDisable()
    {
        // With the id cleared, huida refuses to answer until a question has been loaded again
        // after the next enable.
        currentTid = null;
        datiOver.SetActive(false);
    }


    void getTiMu()
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        hu.post(AppGlobal.SERVER_IP + ServerAction.getToDayTiMus, w);
        hu.resultHandler += new HtppUtil.ResultEvent(sendHu_resultHandler);
    }
    void sendHu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding(); if (www.error != null)
        {
            // Hiding the panel here also runs OnDisable, so the question id and finished panel are
            // reset as well.
            gameObject.SetActive(false); return;
        }
        if (jd == null)
        {
            gameObject.SetActive(false);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            int num = int.Parse(jd["num"].ToString());
            // num is the question number: for example 3 shows "3/10", while 11 means all ten are
            // done and only the finished panel appears.
            if (num > 10)
            {
                datiOver.SetActive(true);
                return;
            }
            initTimu(jd["data"], jd["num"].ToString());
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            gameObject.SetActive(false);
        }
    }
    void initTimu(JsonData jd,string currentTi)
    {
        timu.text = jd["content"].ToString();
        d1.text = jd["d1"].ToString();
        d2.text = jd["d2"].ToString();
        d3.text = jd["d3"].ToString();
        currentTid = jd["id"].ToString();
        tiCount.text = currentTi + "/10";
    }

    public void huida(string selectItem)
    {
        if (currentTid == null)
        {
            UM.messageRect.showMessage("请重新进入答题界面");
            gameObject.SetActive(false);
            return;
        }
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        w.AddField("tid", JHCodeUtil.Encrypt(currentTid,AppGlobal.MMKey));
        w.AddField("daan", JHCodeUtil.Encrypt(selectItem, AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.daTiMu, w);
        hu.resultHandler += new HtppUtil.ResultEvent(dati_resultHandler);
    }
    void dati_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding(); if (www.error != null)
        {
            gameObject.SetActive(false); return;
        }
        if(jd == null)
        {
            gameObject.SetActive(false);
            Debug.Log("json空的");
            return;
        }
        // The server message is shown whether or not the answer was accepted.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // The gold label is updated by parsing its own text and adding the reward, e.g. "500"
            // plus "20" gives "520"; int.Parse throws if either text is not an integer.
            int jb = int.Parse(UM.jinBi.text) + int.Parse(jd["jinbi"].ToString());
            UM.jinBi.text =  jb.ToString();
            JiangLi jl = Instantiate(jiangLiPreFab);
            jl.transform.SetParent(transform, false);
            int exp = int.Parse(jd["exp"].ToString());
            jl.setExp(exp.ToString());
            jl.setJinBi(jd["jinbi"].ToString());
            // The item block is optional; only a non-null result is added to the inventory and
            // shown in the popup with a count of 1.
            JsonData wupin = JHJsonUtils.optionJson(jd, "wpData");
            if (wupin != null)
            {
                JHDataTools.addUserWuPin(wupin);
                jl.setWp(wupin["wupinId"].ToString(), wupin["name"].ToString(), "1");
            }
            int mw = JHJsonUtils.optionInt(jd, "mingWang");
            if (mw > 0)
            {
                jl.setMingWang(mw.ToString());
            }
            JHDataTools.updateMonExp(jd["newMos"]);
            // The reward popup removes itself two seconds after it appears.
            Destroy(jl.gameObject, 2);
            int num = int.Parse(jd["num"].ToString());
            // This is the same limit as the first load: below 11 the next question replaces the
            // current one, otherwise the quiz ends.
            if (num < 11)
            {
                initTimu(jd["data"], jd["num"].ToString());
            }
            else
            {
                datiOver.SetActive(true);
            }
            if (jd["isOk"].ToString() == "1")
            {
            }
        }
        
    }
}
