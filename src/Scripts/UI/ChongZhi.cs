/*
 * Runs the top-up panel. On enable it fills the VIP progress display from UIUtilManager and asks
 * the server for year-card and purchase-lock info. Its buttons either claim the daily year-card
 * diamonds or start a purchase. A purchase goes through chongzhi, which asks VIP 0 players to
 * confirm, then goChongZhi, which throttles with isPlay and posts an order. pkDwon_resultHandler
 * then checks identity verification and either passes the order to the payment SDK or opens a web
 * payment page. numIndex carries the chosen tier from the order request to the Android SDK call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

public class ChongZhi : MonoBehaviour {
    public Text vipText;
    public Text nextVipText;
    public Text titleTxt;
    public Text ttTitleTxt;
    public Slider jdSlider;
    public UIUtilManager UM;
    public bool isPlay = true;
    public GameObject[] czLockGms;
    public Text yuekaTxt;
    public Text yuekaDesTxt;
    public Text yuekaBtTxt;
    /// <summary>
    /// Set in goChongZhi and read by pkDwon_resultHandler for the Android in-app payment call.
    /// </summary>
    private int numIndex;
    void OnEnable() {
        JhSDKUtils.budan();
        // All lock objects start hidden; getYueKaInfo_resultHandler decides which ones to show.
        for (int i = 0; i < czLockGms.Length; i++) {
            czLockGms[i].gameObject.SetActive(false);
        }



        HtppUtil hu = new HtppUtil();
        float bendiVer = float.Parse(Application.version);
        WWWForm wf = new WWWForm();
        wf.AddField("bendiVer", JHCodeUtil.Encrypt(bendiVer.ToString(), AppGlobal.MMKey));
        wf.AddField("chanel", JHCodeUtil.Encrypt(JhSDKUtils.channel, AppGlobal.MMKey));
        hu.resultHandler += getYueKaInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getYueKaInfo, wf);

        // The title text is changed only for VIP 1 and up, so VIP 0 keeps the scene's own text.
        if (UM.vipLevel > 0)
        {
            ttTitleTxt.text = "充值";
        }
        vipText.text = UM.vipText.text;
        // At the last listed level the slider max is 1, so any recharge total fills it, because
        // Slider clamps its value. Otherwise the max is the next level's needRmb, e.g. vipLevel 2
        // reads vipLvInfos[3].
        if (UM.vipLevel >= UserInfoJH.vipLvInfos.Count - 1)
        {
            jdSlider.maxValue = 1;
        }
        else
        {
            VipLvInfo nextVipLv = UserInfoJH.vipLvInfos[UM.vipLevel + 1];
            jdSlider.maxValue = nextVipLv.needRmb;
        }
        jdSlider.value = UM.chongzhiRMB;
        // The top-level text uses the fixed level 15, separately from the vipLvInfos bound used
        // for the slider.
        if (UM.vipLevel >= 15) {
            titleTxt.text = "您已经是尊贵的VIP顶级玩家";
            nextVipText.text = "VIPMAX";
        }
        else {
            titleTxt.text = "再充值" + JhDataInfo.getNextVipNum(UM.vipLevel, UM.chongzhiRMB) + "元就可以到达";
            nextVipText.text = "VIP" + (UM.vipLevel + 1);
        }
    }

    /// <summary>
    /// No loading indicator is shown for this request, so this handler does not close one.
    /// </summary>
    void getYueKaInfo_resultHandler(WWW www, JsonData jd)
    {

        if (www.error != null)
        {
            UM.messageRect.showMessage("年卡信息获取失败,请重新进入该界面");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            JsonData czLock = jd["czLock"];
            // czLock entries match czLockGms by index, so the reply must not list more entries
            // than the array holds.
            for (int i = 0; i < czLock.Count; i++) {
                if (czLock[i]["isOpen"].ToString() == "1") {
                    czLockGms[i].gameObject.SetActive(true);
                }
            }
            // shenHe then sets every lock object again: "1" hides all of them and any other value
            // shows all, so the final visibility comes from shenHe.
            string shenHe = jd["shenHe"].ToString();
            for (int i = 0; i < czLockGms.Length; i++) {
                if (shenHe == "1") {
                    czLockGms[i].gameObject.SetActive(false);
                }
                else {
                    czLockGms[i].gameObject.SetActive(true);
                }
            }
            // A null data means no year card. Otherwise lastTime gives the expiry shown as
            // yyyy-MM-dd, and isLq "1" selects the already-claimed-today text.
            if (jd["data"] == null)
            {
                yuekaTxt.text = "领取年卡100钻<size=24>\n您暂不是尊贵的年卡用户</size>";
            }
            else
            {
                yuekaBtTxt.text = "增加一个月";
                yuekaDesTxt.text = "您已经是年卡用户，再次购买可续费年卡。购买时，可立即获得3880钻石，年卡持续天数+365天";
                // DateTime.Parse reads lastTime with the current culture's rules.
                DateTime lasttime = DateTime.Parse(jd["data"]["lastTime"].ToString());
                if (jd["data"]["isLq"].ToString() == "1")
                {
                    yuekaTxt.text = "今日已领取<size=24>\n到期时间:" + lasttime.ToString("yyyy-MM-dd")+"</size>";
                }
                else
                {
                    yuekaTxt.text = "领取年卡100钻<size=24>\n到期时间:" + lasttime.ToString("yyyy-MM-dd")+"</size>";
                }
            }

        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }

    }
    /// <summary>
    /// 领取年卡
    /// </summary>
    public void lingQuYueKa()
    {
        // The form is posted with no fields.
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += lingQuYueKa_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.lingQuYueKa, wf);
    }

    void lingQuYueKa_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("年卡信息获取失败,请重新进入该界面");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The message is shown for every reply; on success the expiry text and the diamond counter
        // are updated from lastTime and zuan.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1") {
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
            DateTime lasttime = DateTime.Parse(jd["lastTime"].ToString());
            yuekaTxt.text = "今日已领取<size=24>\n到期时间:" + lasttime.ToString("yyyy-MM-dd")+"</size>";
            UM.zuanShi.text = jd["zuan"].ToString();

        }


    }
    /// <summary>
    /// num is the tier string from the clicked button; VIP 0 players must confirm in a dialog whose
    /// cancel action is null, and everyone else goes straight to goChongZhi.
    /// </summary>
    public void chongzhi(string num)
    {
        if (UM.vipLevel < 1) {
            UM.dialogisOK.openDialog("首次充值除了附赠的钻石，可以获得<color=yellow>额外20%钻石</color>噢！你确定要充值该金额吗？", "充值", "换个档次", delegate() {
                goChongZhi(num);
            }, null);
        }
        else {
            goChongZhi(num);
        }
    }

    void goChongZhi(string num) {
        // isPlay stays false for three seconds after each order attempt, whatever the server
        // answers, because only the Invoke of waitTime resets it.
        if (!isPlay)
        {
            UM.messageRect.showMessage("正在处理，稍等3秒");
            return;
        }

        string type = "0";

        // "200" maps to type "1" and tier "4"; any other value keeps type "0" and its own tier,
        // e.g. "3" sends pTId 3 with type 0.
        if (num == "200")
        {
            type = "1";
            num = "4";
        }

        // int.Parse runs after the mapping, so num must be numeric text by this point or it
        // throws.
        numIndex = int.Parse(num);
        isPlay = false;
        Invoke("waitTime", 3.0f);

        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("pTId", JHCodeUtil.Encrypt(num, AppGlobal.MMKey));
        wf.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        wf.AddField("pt", JHCodeUtil.Encrypt(JhSDKUtils.channel, AppGlobal.MMKey));
        hu.resultHandler += pkDwon_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.createOrder, wf);
    }

    /// <summary>
    /// Invoke calls this method by its name as a string, so renaming it would leave the throttle
    /// set to false.
    /// </summary>
    public void waitTime() {
        isPlay = true;
    }

    void pkDwon_resultHandler(WWW www, JsonData jd)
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
        // Only state "0" stops here; "1" and "2" go on to verification and payment.
        if (jd["state"].ToString() == "0")
        {
            return;
        }
        #region 实名认证
        // PlayerPrefs.GetInt returns 0 for a missing key, so a player never marked as verified
        // gets the checkIdCard prefab, loaded from Resources and placed beside this panel, and the
        // payment stops.
        if (PlayerPrefs.GetInt("idCard" + AppGlobal.USER_ID) != 1)
        {
            CheckIdCard card = Instantiate(Resources.Load<CheckIdCard>("dialog/checkIdCard"));
            card.transform.SetParent(transform.parent, false);
            UM.messageRect.showMessage("实名认证后才可以充值/未成年充值额度受限");
            return;
        }
        #endregion

        JsonData orderInfo = jd["orderInfo"];
        float momey = float.Parse(orderInfo["amount"].ToString());
        // The diamond count for the subject text is amount × 10, truncated, e.g. 6 gives 60 and
        // 0.99 gives 9.
        int zy = (int)(momey * 10);
        // State "2" opens the web payment page here, and execution still continues into the
        // platform checks below.
        if (jd["state"].ToString() == "2") {
            string wwwUrl = AppGlobal.SERVER_IP + "jhd/index.php/AlipayJh/webAliPay?WIDout_trade_no=" + WWW.EscapeURL(orderInfo["order_id"].ToString())
         + "&WIDsubject=" + WWW.EscapeURL("进化岛钻石" + zy + "装,附赠大量钻石") + "&WIDtotal_fee=" + WWW.EscapeURL(momey.ToString()) + "&WIDbody=" + WWW.EscapeURL("进化岛钻石" + momey + "元")
                + "&serverIp=" + WWW.EscapeURL(AppGlobal.SERVER_IP);
            Application.OpenURL(wwwUrl);
            Debug.Log(wwwUrl);
            UM.messageRect.showMessage("请在稍后弹出的网页进行支付");
        }
        // On iPhone or the named iOS channel, the SDK gets the order id, the amount and both
        // description texts.
        if (Application.platform == RuntimePlatform.IPhonePlayer || JhSDKUtils.channel == "易接IOS")
        {
            JhSDKUtils.payOrder(orderInfo["order_id"].ToString(), momey.ToString(), "进化岛钻石"+zy+"装,附赠大量钻石", "进化岛钻石" + momey + "元");

        }
        else if (Application.platform == RuntimePlatform.Android&&JhSDKUtils.openAppPay)
        {

            // On Android with openAppPay, the SDK gets the tier number instead of the amount, and
            // the loading indicator is shown again and left open by this class.
            AppGlobal.UM.loding.showLoding();
            JhSDKUtils.payOrder(orderInfo["order_id"].ToString(), numIndex.ToString(), string.Empty, string.Empty);
            return;
        }
        else
        {
            // All other platforms get a web payment URL built from the escaped order id, texts,
            // amount and server address.
            string wwwUrl = AppGlobal.SERVER_IP + "jhd/index.php/AlipayJh/webAliPay?WIDout_trade_no=" + WWW.EscapeURL(orderInfo["order_id"].ToString())
                + "&WIDsubject=" + WWW.EscapeURL("进化岛钻石"+zy+"装,附赠大量钻石") + "&WIDtotal_fee=" + WWW.EscapeURL(momey.ToString()) + "&WIDbody=" + WWW.EscapeURL("进化岛钻石" + momey + "元")
                + "&serverIp=" + WWW.EscapeURL(AppGlobal.SERVER_IP);
            Application.OpenURL(wwwUrl);
            Debug.Log(wwwUrl);
            UM.messageRect.showMessage("请在稍后弹出的网页进行支付");
        }
    }

}
