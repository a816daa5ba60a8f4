/*
 * Shows a grid of occupiable slots and lets the player take one, fight for it and collect the
 * reward. init loads the list when the panel is shown, after a failed occupy request and after a
 * reward request. A list load that fails hides the panel, which runs OnDisable. A successful
 * occupy fills the reward panel first, plays the fight, and then updates gold and reloads the list
 * from the fight's end callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class LingDi : MonoBehaviour
{
    public Transform parentTf;
    public Text infoTxt;

    public void occupyLingDi(int index)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        // The slot index is sent encrypted with AppGlobal.MMKey.
        form.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.occupyLingDi, form);
    }

    void hu_resultHandler(WWW www, LitJson.JsonData jd)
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
        // Any state other than "1" reloads the list, so the grid shows who holds each slot now.
        if (jd["state"].ToString() != "1")
        {
            init();
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        AppGlobal.UM.PC.currentMaoXianLv = -1;
        string[] names = new string[]
        {
            AppGlobal.UM.nickName.text,jd["ppnickName"].ToString()
        };
        AppGlobal.UM.PC.JL.gameObject.SetActive(true);
        AppGlobal.UM.PC.JL.expTxt.text = "经验+0";
        AppGlobal.UM.PC.JL.jinbiTxt.text = "金币+" + jd["jinbi"];
        // The new gold total is kept and applied only in the fight's end callback, so the
        // displayed gold changes after the fight. Any item is added to the inventory right away.
        string usJinBi = jd["usJinBi"].ToString();
        LitJson.JsonData wpData = jd["wpData"];
        if (wpData == null)
        {
            AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
        }
        else if (wpData != null)
        {
            JHDataTools.addUserWuPin(wpData);
            AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
        }
        AppGlobal.UM.PC.startPK(jd, names, delegate
        {
            AppGlobal.UM.jinBi.text = usJinBi;
            init();
            
        }, -1,0);
    }

    void OnEnable()
    {
        init();
    }
     void OnDisable()
    {
        // On hide, clears tips under the richang node and sets the zlldResult red-point value to
        // "0".
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/richang").transform);
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("zlldResult", "0");
    }

    void init()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += getLingDiList_resultHandler; 
        hu.post(AppGlobal.SERVER_IP + ServerAction.getLingDiList, form);
    }

    void getLingDiList_resultHandler(WWW www, LitJson.JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        // Any failure hides the whole panel instead of showing a stale grid.
        if (jd["state"].ToString() != "1")
        {
            gameObject.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Every slot is reset first: label, the second child's icon, and the shiwulian badge.
        // Slots missing from data then stay unoccupied.
        for (int i = 0; i < parentTf.childCount; i++)
        {
            parentTf.GetChild(i).GetComponentInChildren<Text>().text = "【点击占领】";
            parentTf.GetChild(i).GetChild(1).GetComponent<Image>().gameObject.SetActive(false);
            parentTf.GetChild(i).Find("shiwulian").gameObject.SetActive(false);
        }
        LitJson.JsonData tsData = jd["data"];
        for (int i = 0; i < tsData.Count; i++)
        {
            LitJson.JsonData itemData = tsData[i];
            // Server indexes are 1-based, so index "3" updates child 2.
            int index = int.Parse(itemData["index"].ToString()) - 1;
            parentTf.GetChild(index).GetComponentInChildren<Text>().text = itemData["nickName"].ToString();
            parentTf.GetChild(index).Find("shiwulian").GetComponentInChildren<Text>().text = itemData["level"].ToString();
            parentTf.GetChild(index).Find("shiwulian").gameObject.SetActive(true);
            Image iconImg = parentTf.GetChild(index).GetChild(1).GetComponent<Image>();
            iconImg.gameObject.SetActive(true);
            iconImg.overrideSprite = JhUtils.getMonseterIcon(itemData["headGid"].ToString());
        }
        string tname = string.Empty;
        // A t value of "-1" means the player holds no slot; otherwise t is the number of minutes
        // held.
        if (jd["t"].ToString() != "-1")
        {
            tname = "\n已经占领:" + jd["t"] + "分钟";
        }
        else
        {
            tname = "\n你还未占领领地";
        }
        infoTxt.text = "区域:" + jd["zcLv"] + "区\n今日剩余占领次数：" + jd["lindiCount"] +tname;
    }


    public void getRewardClick()
    {
        // getReward runs only after the player confirms.
        AppGlobal.UM.dialogisOK.openDialog("确定领取奖励，结束本次占领？", "确定", "取消", getReward, null);
    }

    void getReward()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(getLingDiReword_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getLingDiReword, form);
    }

    void getLingDiReword_resultHandler(WWW www, LitJson.JsonData jd)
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
        // The list reloads and the message is shown whether the claim succeeds or fails. The
        // sound, item and gold update follow only for state "1".
        init();
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
        if (jd["wpData"] != null)
        {
            JHDataTools.addUserWuPin(jd["wpData"]);
        }
        AppGlobal.UM.jinBi.text = jd["jinBi"].ToString();
    }
}
