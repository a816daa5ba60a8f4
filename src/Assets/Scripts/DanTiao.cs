/*
 * Drives a daily one-on-one duel screen. Enabling it fetches the remaining fights, win points,
 * today's race and the registered creature id, and initP draws that creature on the shared
 * PaiWeiModel. The player picks a creature in a selection dialog whose confirm callback,
 * enterSelect, registers it with the server. Fight then requests a duel and passes the response to
 * the global PK controller, whose completion callback refreshes the screen through init.
 * currentUserMid holds the picked creature id, with "-1" meaning nothing is picked.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DanTiao : MonoBehaviour
{

    public GameObject firstLayer;
    public Text shengyuTxt;
    public Text zhongzuTxt;
    /// <summary>
    /// Kept so the selection dialog can be notified after the server accepts a registration.
    /// </summary>
    private CoMonSelectUI comSelectUI;
    public PaiWeiModel modelInfo;
    public Sprite wenhaoIcon;
    private string currentUserMid = "-1";
    private void OnEnable()
    {
        init();
    }
    private void init()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(getDanTiaoZhiWangInfo_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getDanTiaoZhiWangInfo, w);
    }
    void getDanTiaoZhiWangInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding(); if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络"); exit(); return;
        }
        if (jd == null)
        {
            Debug.Log("json空的"); exit();
            return;
        }
        // On any non-success state the screen is torn down first, and the server message is then
        // shown through the global UI manager.
        if (jd["state"].ToString() != "1")
        {
            exit();
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        shengyuTxt.text = "今日剩余:" + jd["pkCt"] + "(胜点:" + jd["shenliCt"] + ")";
        initP(jd["mid"].ToString(),modelInfo);
        zhongzuTxt.text = "今日种族:" + jd["zhongzu"].ToString();
        // The race icon is loaded from Resources under zhongzu/ by race name. If no sprite is
        // found, overrideSprite becomes null and the Image falls back to its normal sprite.
        zhongzuTxt.transform.Find("icon").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("zhongzu/"+jd["zhongzu"].ToString());
    }
    public void openShop()
    {
        JiFenShop jifenshipPrefab = Resources.Load<JiFenShop>("dialog/jiFenShop");
        JiFenShop ji = Instantiate(jifenshipPrefab);
        ji.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        ji.initShop();
    }

    public void ExitDanTiao()
    {
        Destroy(gameObject);
    }
    public void modelClick()
    {
        currentUserMid = null;  
        showChoose();
    }
    
    public void showChoose()
    {
        // Every pick starts from the "-1" sentinel, so closing the dialog leaves no stale id.
        currentUserMid = "-1";
        comSelectUI =  Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        comSelectUI.showComSelectUI(enterSelect, modelSelectClose, "请选择生物");
    }
    public void modelSelectClose()
    {
        currentUserMid = "-1";
    }

    public void enterSelect(string id)
    {
        currentUserMid = id;
        // The id from the dialog is checked before any request, so confirming without a choice
        // only shows a warning.
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！"); return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        w.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(topMonsterForDanTiao_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.topMonsterForDanTiao, w);
    }
    void topMonsterForDanTiao_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding(); if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络"); return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // The model is redrawn from the id that enterSelect stored, read from the field when the
        // response arrives.
        initP(currentUserMid,modelInfo);
        comSelectUI.noClick();
    }

    void initP(string mid, PaiWeiModel pai)
    {
        // Ids missing from the local creature collection, including "-1", are drawn as the
        // question-mark icon.
        if (UserInfoJH.userMonsters.ContainsKey(mid))
        {
            Monsters m = UserInfoJH.userMonsters[mid];
            pai.moName.text = m.name;
            pai.model.overrideSprite = JhUtils.getMonseterModel(m.mid);
            pai.model.SetNativeSize();
            if (m.isBY == "1")
            {
                JhDataInfo.setByColor(m.byColor, pai.model);
            }
            else
            {
                // Clearing the material removes any colour tint left by a previously shown
                // creature that used setByColor.
                pai.model.material = null;
            }
            pai.lv.text = "性格:" + UserInfoJH.XingGes[m.xingGeId]["xname"] + " 评分:" + m.pingJia;
        }
        else
        {
            pai.model.overrideSprite = wenhaoIcon;
            pai.model.SetNativeSize();
        }
        #region 新手引导
        // The guide step runs only when the level text reads exactly "30".
        if (AppGlobal.UM.level.text == "30")
        {
            AppGlobal.UM.newPlayerGuide.DantiaoClick_Click1(pai);
        }
        #endregion
    }

    public void Fight()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(danTiaoPk_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.danTiaoPk, w);
    }
    void danTiaoPk_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding(); if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络"); return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // The PK controller receives the player's name first and the opponent's second.
        string[] names = { AppGlobal.UM.nickName.text, jd["tnickName"].ToString() };
        AppGlobal.UM.PC.currentMaoXianLv = -1;
        string isOK = jd["shengli"].ToString();
        AppGlobal.UM.PC.JL.gameObject.SetActive(true);
        // Duels give no experience; the reward panel shows only the points from jf.
        AppGlobal.UM.PC.JL.expTxt.text = "经验+0";
        AppGlobal.UM.PC.JL.jinbiTxt.text = "积分+" + jd["jf"].ToString();
        // Items are handled only on a win. A null wpData hides the item row; otherwise the item
        // goes into the inventory and is shown with the server's count.
        if (isOK == "1")
        {
            JsonData wpData = jd["wpData"];
            if (wpData == null)
            {
                AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else if (wpData != null)
            {
                JHDataTools.addUserWuPin(wpData);
                AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
            }
        }
        // The remaining count is read now and captured by the completion callback, which updates
        // the label and then reloads everything from the server.
        string ct = jd["pkct"].ToString();
        AppGlobal.UM.PC.startPK(jd, names, () =>
        {
            shengyuTxt.text = "今日剩余:" + ct + "(胜点:" + jd["shenliCt"] + ")";
            init();
        });
    }

    public void exit()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }
}
