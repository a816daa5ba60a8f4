/*
 * Drives a panel of tabbed sub-views: click switches which one is visible, and most tabs fetch
 * their data with an HTTP POST through HtppUtil and render the JSON reply in a matching
 * *_resultHandler. Every request field is passed through JHCodeUtil.Encrypt with AppGlobal.MMKey.
 * Every handler first closes the loading indicator, then stops on a transport error or a null JSON
 * body; most also stop on a state other than "1" and show the server's msg. currentGm tracks the
 * one visible sub-view so the next click can hide it, and Awake must run before OnEnable because
 * it resolves UM, HGM and the notice widgets that later calls use. Row buttons in the lists
 * capture ids into fields (currentBlUid, currentShenQinUid, currentBlId) that action methods such
 * as tiChuBuLuo, renMing and optShenQing read later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class InBuLuo : MonoBehaviour
{
    public Image zhongZuIcon;
    /// <summary>
    /// Button under dg/buLuoInfo/Button; it is shown when the info reply has isLq "0" and hidden
    /// again only after lqxs_resultHandler succeeds.
    /// </summary>
    private GameObject lqgzGameObj;
    /// <summary>
    /// Notice editor found under noticeText; it is active only while bianJiNotice has put the panel
    /// into edit mode.
    /// </summary>
    private InputField inputField;    
    private Text noticeText;
    private HttpGetMsg HGM;
    private GameObject noticeUI;
    /// <summary>
    /// Buttons under noticeUI; buLuoInfo_resultHandler shows them only when zhiweiLv is 1 or 2.
    /// </summary>
    private GameObject btns;
    /// <summary>
    /// Raw notice as last loaded or submitted, possibly containing a ∮ marker followed by an author
    /// suffix; bianJiNotice edits only the part before the first ∮.
    /// </summary>
    private string ggTxt = string.Empty;
    /// <summary>
    /// Indexed directly by the zhiweiLv number of each member row, so valid values are 0 to 4; a
    /// larger value throws IndexOutOfRangeException in buLuoChengYuan_resultHandler.
    /// </summary>
    public static readonly string[] zhiweiLevel = { "无", "酋长", "小酋长", "勇者", "村民" };
    void Awake()
    {

        // UM is cached here because every request method and handler below reads it.
        UM = AppGlobal.UM;

        HGM = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();

        // Each child of the content node gets an icon by position from elementsIds; with more than
        // eight children the index would run past the array.
        var elementsTs = currentGongXianTxt.transform.parent.Find("content");
        string[] elementsIds = { "2003", "21", "25", "28", "12", "1004", "7100", "2001" };
        int irc = 0;
        foreach (Transform t in elementsTs)
        {
            t.Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(elementsIds[irc], false);
            irc++;
        }

        // These lookups must be done before OnEnable, which calls startShowNotice and click(0),
        // and the handlers touch noticeUI, btns and lqgzGameObj.
        lqgzGameObj = transform.Find("dg/buLuoInfo/Button").gameObject;
        noticeUI = transform.parent.Find("nociteUI").gameObject;
        noticeText = noticeUI.transform.Find("notice").GetComponent<Text>();
        inputField = noticeText.transform.Find("InputField").GetComponent<InputField>();
        btns = noticeUI.transform.Find("btns").gameObject;

    }
    public void showWZCK(Transform t)
    {
        AppGlobal.UM.setParent(t);
        AppGlobal.UM.instenceGm("dialog/blck");
    }

    void OnEnable()
    {
        // click hides currentGm before replacing it, so it must be non-null first; seeding it with
        // the info view makes click(0) hide and re-show the same object.
        currentGm = buLuoInfoTxt.transform.parent.parent.gameObject;
        click(0);
        startShowNotice();
        // Each red-point count from HGM above zero adds a tip to the matching child, otherwise the
        // tip is removed, so reopening the panel reflects the latest counts.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blzzResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(transform.Find("blPk"), new Vector3(78, 0, 1), new Vector3(0.9f, 0.9f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.Find("blPk"));
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blbsResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(transform.Find("blBoss"), new Vector3(78, 0, 1), new Vector3(0.9f, 0.9f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.Find("blBoss"));
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blgzResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(transform.Find("dg/buLuoInfo/Button"), new Vector3(70, 16, 1), new Vector3(0.9f, 0.9f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.Find("dg/buLuoInfo/Button"));
        }
    }

    public Text buLuoInfoTxt;
    public Text blNameTxt;

    public Transform itemParent;
    public GameObject item;

    //主厨
    private String currentBlUid;
    public GameObject zhuChuGM;
    public Text zhuChuText;

    //建设
    public GameObject shuLianDuGm;

    //申请
    public Transform addItemParent;
    public GameObject shenQingItem;
    public GameObject shenQingDig;
    public Text shenQingItemTitle;
    private string currentShenQinUid;
    private string currentBlId;

    private int currentJianSheType;
    /// <summary>
    /// typeId 0 to 5 swap the visible sub-view and, except for 2, request that view's data; 6 opens
    /// a fight dialog and destroys the panel; 7 adds a boss prefab as a child without touching
    /// currentGm; any other value does nothing.
    /// </summary>
    public void click(int typeId)
    {
        switch (typeId)
        {
            case 0:
                currentGm.SetActive(false);
                currentGm = buLuoInfoTxt.transform.parent.parent.gameObject;
                currentGm.SetActive(true);
                getBuLuoInFo();
                break;
            case 1:
                currentGm.SetActive(false);
                currentGm = chengyuanGm;
                currentGm.SetActive(true);
                getBuLuoChengYuan();
                break;
            case 2:
                currentGm.SetActive(false);
                currentGm = jianSheGm;
                currentGm.SetActive(true);
                break;
            case 3:
                currentGm.SetActive(false);
                currentGm = shopGm;
                currentGm.SetActive(true);
                selectCanGongXian();
                break;
            case 4:
                currentGm.SetActive(false);
                currentGm = shenQingGm;
                currentGm.SetActive(true);
                getShenQing(); 
                break;
            case 5:
                currentGm.SetActive(false);
                currentGm = ziyuanQiangDuo;
                currentGm.SetActive(true);
                getQiangDuoList(); 
                break;
            case 6:
                GameObject banpai = GameObject.Instantiate(Resources.Load<GameObject>("dialog/banpaiFight"));
                banpai.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                FightOfFaction fightOFF = banpai.GetComponent<FightOfFaction>();
                // The dialog is filled before the panel is destroyed, while blNameTxt can still be
                // read.
                fightOFF.buluoId = UM.blId;
                fightOFF.buluoName = blNameTxt.text;
                // Destroying transform.parent.parent also destroys this component, so the panel
                // does not stay open behind the fight dialog.
                Destroy(transform.parent.parent.gameObject);
                break;
            case 7:
                GameObject bossG = GameObject.Instantiate(Resources.Load<GameObject>("dialog/buluoboss"));
                bossG.transform.SetParent(transform, false);

                break;
        }
    }
    /// <summary>
    /// Hides the current sub-view while the panel is closed; OnEnable resets currentGm to the info
    /// view on the next open.
    /// </summary>
    void OnDisable()
    {
        currentGm.SetActive(false);
    }
    /// <summary>
    /// Requests the info for UM.blId; the reply fills the summary text in buLuoInfo_resultHandler.
    /// </summary>
    void getBuLuoInFo()
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpobj.resultHandler += buLuoInfo_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.buLuoInfo, wf);
    }
    void buLuoInfo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // jiachengArr is read before jd is reassigned to its data node, since after that line jd
        // no longer reaches it.
        JsonData jc = jd["jiachengArr"];
        jd = jd["data"];
        string zz = JhDataInfo.getZhongzu(jd["zhongzu"].ToString());
        zhongZuIcon.overrideSprite = Resources.Load<Sprite>("zhongzu/" + zz);

        blNameTxt.text = jd["blName"].ToString();
        int lv = int.Parse(jd["lv"].ToString());
        // Member cap grows by 10 per level from 40, e.g. lv 1 gives 40 and lv 5 gives 40 + 4*10 =
        // 80.
        int ctLimit = 40 + (lv - 1) * 10;
        float jiaCheng = float.Parse(jc["vals"].ToString());
        int zhiweiLv = int.Parse(jd["zhiweiLv"].ToString());
        // Bonus is lv times vals, plus one more vals for zhiweiLv 1 or 2; e.g. vals 0.5, lv 4,
        // zhiweiLv 2 gives 2.0 + 0.5 = 2.5.
        float jiaChengAll = lv * jiaCheng;
        if (zhiweiLv == 1 || zhiweiLv == 2)
        {
            jiaChengAll += jiaCheng;
            btns.SetActive(true);
        }
        else
        {
            btns.SetActive(false);
        }
        // Only shows the button; it is never hidden here, so it stays visible until
        // lqxs_resultHandler hides it.
        if (jd["isLq"].ToString() == "0")
        {
            lqgzGameObj.SetActive(true);
        }
        // JsonData values are concatenated through their string conversion; ctLimit and
        // jiaChengAll are the derived values above.
        buLuoInfoTxt.text = "部落：" + jd["blName"] + "\n酋长:" + jd["nickName"] + "\n种族:" + zz + "\n等级:" + lv + "(" + jd["exp"] + "/" + jd["needExp"] + ")\n成员数量:" + jd["ct"] + "/" + ctLimit + "\n当前加成：" + jc["name"] + "+" + jiaChengAll +"\n资源:"+jd["ziyuan"];
    }

    void getBuLuoChengYuan()
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpobj.resultHandler += buLuoChengYuan_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.buLuoChengYuan, wf);
    }
    void buLuoChengYuan_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Destroy takes effect at the end of the frame, so childCount stays unchanged and
        // GetChild(j) reaches every old row during this loop.
        for (int j = 0; j < itemParent.childCount; j++)
        {
            Destroy(itemParent.GetChild(j).gameObject);
        }

        if (jd["state"].ToString() == "1")
        {
            JsonData arr = jd["data"];
            for (int i = 0; i < arr.Count; i++)
            {
                GameObject chen = Instantiate(item);
                chen.transform.SetParent(itemParent, false);

                Text t0 = chen.transform.Find("mingci").GetComponent<Text>();
                t0.text = arr[i]["level"].ToString();

                Text t1 = chen.transform.Find("val1").GetComponent<Text>();
                string ncName = arr[i]["nickName"].ToString();
                t1.text = ncName;


                string zw = zhiweiLevel[int.Parse(arr[i]["zhiweiLv"].ToString())];
                Text t2 = chen.transform.Find("val2").GetComponent<Text>();
                t2.text = zw;
                Text t3 = chen.transform.Find("val3").GetComponent<Text>();
                t3.text = arr[i]["gongxian"].ToString();
                Text t4 = chen.transform.Find("val4").GetComponent<Text>();
                t4.text = arr[i]["zhouGongXian"].ToString();
                Text t5 = chen.transform.Find("val5").GetComponent<Text>();
                t5.text = arr[i]["lastTime"].ToString();
                // crurruid and ncName are new locals on each pass, so every row's listener
                // captures its own values instead of the last row's.
                string crurruid = arr[i]["uid"].ToString();
                chen.GetComponent<Button>().onClick.AddListener(() =>
                {
                    currentBlUid = crurruid;
                    zhuChuText.text = ncName;
                    // The selection stored here is what tiChuBuLuo, renMing and chengyuanInfoClcik
                    // act on.
                    UM.setActiveForAnim(zhuChuGM, true, 0f, true);
                });
            }
        }
    }

    /// <summary>
    /// Shows noticeUI through showGmScritp, then loads its text with getNotice.
    /// </summary>
    public void startShowNotice()
    {
        AppGlobal.UM.showGmScritp.showGM(noticeUI);
        getNotice();
    }

    /// <summary>
    /// The dialog closes first, then a member must have been picked from the list; currentBlUid
    /// keeps the last pick after the request.
    /// </summary>
    public void tiChuBuLuo()
    {
        UM.setActiveForAnim(zhuChuGM, false, 0f, true);
        if (currentBlUid == null)
        {
            UM.messageRect.showMessage("你还未选择");
            return;
        }
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("tiChuUid", JHCodeUtil.Encrypt(currentBlUid, AppGlobal.MMKey));
        httpobj.resultHandler += tiChuBuLuo_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.tiChuBuLuo, wf);
    }
    void tiChuBuLuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        // msg is shown whatever the state; only on success is the dialog closed and the member
        // list reloaded through click(1).
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            zhuChuGM.SetActive(false);
            click(1);
        }
    }
    /// <summary>
    /// Stores the type for goJianShe and opens shuLianDuGm, where the second argument for goJianShe
    /// is chosen.
    /// </summary>
    public void jianShe(int jianSheType)
    {
        currentJianSheType = jianSheType;
        UM.setActiveForAnim(shuLianDuGm, true, 0f, true);
    }

    public void goJianShe(string zhongzu)
    {
        // Only type 0 closes shuLianDuGm before sending; for other types it stays open.
        if (currentJianSheType == 0)
        {
            UM.setActiveForAnim(shuLianDuGm, false, 0f, true);
        }
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("jianSheType", JHCodeUtil.Encrypt(currentJianSheType.ToString(), AppGlobal.MMKey));
        wf.AddField("zhongzu", JHCodeUtil.Encrypt(zhongzu, AppGlobal.MMKey));
        httpobj.resultHandler += jianShe_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.jianShe, wf);
    }
    void jianShe_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // On success the currency labels and UserInfoJH.ShuLianDus are replaced with the
            // values from the reply.
            UM.jinBi.text = jd["jinbi"].ToString();
            UM.zuanShi.text = jd["zuanshi"].ToString();
            UserInfoJH.ShuLianDus = jd["shulianArr"];
        }
    }

    void getShenQing()
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpobj.resultHandler += buLuoShenQing_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.buLuoShenQing, wf);
    }
    void buLuoShenQing_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        if (jd["state"].ToString() == "1")
        {
            // Old rows are cleared only after a successful reply, so a failed refresh leaves the
            // previous list on screen.
            for (int j = 0; j < addItemParent.childCount; j++)
            {
                Destroy(addItemParent.GetChild(j).gameObject);
            }
            JsonData arr = jd["data"];
            for (int i = 0; i < arr.Count; i++)
            {
                GameObject chen = Instantiate(shenQingItem);
                chen.transform.SetParent(addItemParent, false);

                Text t0 = chen.transform.Find("mingci").GetComponent<Text>();
                t0.text = arr[i]["level"].ToString();

                Text t1 = chen.transform.Find("val1").GetComponent<Text>();
                string ncName = arr[i]["nickName"].ToString();
                t1.text = ncName;

                // In this list val2 shows the raw vipLevel value, not a title from zhiweiLevel.
                string zw = arr[i]["vipLevel"].ToString();
                Text t2 = chen.transform.Find("val2").GetComponent<Text>();
                t2.text = zw;
                Text t3 = chen.transform.Find("val3").GetComponent<Text>();
                t3.text = arr[i]["mingWang"].ToString();


                string crurruid = arr[i]["uid"].ToString();
                // Each row captures its own uid and blid; optShenQing sends both.
                string cbid = arr[i]["blid"].ToString();
                chen.GetComponent<Button>().onClick.AddListener(() =>
                {
                    currentShenQinUid = crurruid;
                    currentBlId = cbid;
                    shenQingItemTitle.text = ncName;
                    UM.setActiveForAnim(shenQingDig, true, 0f, true);
                });
            }
        }
    }


    /// <summary>
    /// The dialog closes first; a request row must have been picked, and opType is sent as given,
    /// encrypted as a string.
    /// </summary>
    public void optShenQing(int opType)
    {
        UM.setActiveForAnim(shenQingDig, false, 0f, true);
        if (currentShenQinUid == null || currentBlId == null)
        {
            UM.messageRect.showMessage("你还未选择");
            return;
        }
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("sqUid", JHCodeUtil.Encrypt(currentShenQinUid, AppGlobal.MMKey));
        wf.AddField("blId", JHCodeUtil.Encrypt(currentBlId, AppGlobal.MMKey));
        wf.AddField("opType", JHCodeUtil.Encrypt(opType.ToString(), AppGlobal.MMKey));
        httpobj.resultHandler += optShenQing_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.optShenQing, wf);
    }
    void optShenQing_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        UM.messageRect.showMessage(jd["msg"].ToString());
        // The request list is reloaded through click(4) whatever the state, so it always reflects
        // the server after an operation.
        click(4);
    }


    private void exitBuLuoClick()
    {
        // Asks for confirmation and only calls exitBuLuo from the OK button.
        UM.dialogisOK.openDialog("确定退出部落？", "确定", "取消", exitBuLuo, null);
    }

    /// <summary>
    /// No fields are added, so the form carries nothing from this panel.
    /// </summary>
    public void exitBuLuo()
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        httpobj.resultHandler += exitBuLuo_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.exitBuLuo, wf);
    }
    void exitBuLuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1"){return;}
        // On success UM.blId becomes "0" before the whole panel is destroyed.
        UM.blId = "0";
        Destroy(transform.parent.parent.gameObject);
    }

    /// <summary>
    /// Armed by the first type-1 call of renMing and cleared by wtime.
    /// </summary>
    private bool isZhuanQiuZHang;
    /// <summary>
    /// Clears the arming flag 1.2 seconds after it was set, closing the window for the confirming
    /// second call.
    /// </summary>
    IEnumerator wtime()
    {
        yield return new WaitForSeconds(1.2f);
        isZhuanQiuZHang = false;
    }
    /// <summary>
    /// Type 1 needs two calls: the first arms the flag, shows a prompt and returns; a second within
    /// 1.2 s sends. E.g. calls at 0 s and 0.8 s send; calls at 0 s and 1.5 s only arm twice. Other
    /// types send at once.
    /// </summary>
    public void renMing(int type)
    {
        if (type == 1 && !isZhuanQiuZHang)
        {
            isZhuanQiuZHang = true;
            StartCoroutine(wtime());
            UM.messageRect.showMessage("你确定要转让酋长之位？，在1秒内再次点击以确定");
            return;
        }
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        // taUid is the member last picked in the member list through currentBlUid.
        wf.AddField("taUid", JHCodeUtil.Encrypt(currentBlUid, AppGlobal.MMKey));
        httpobj.resultHandler += renMingBuLuo_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.renMingBuLuo, wf);
    }
    void renMingBuLuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1"){return;}

        // On success the dialog holding renMingP2 closes and its pages reset to P1, then the
        // member list is reloaded.
        renMingP2.transform.parent.gameObject.SetActive(false);
        renMingP1.SetActive(true);
        renMingP2.SetActive(false);

        click(1);
    }

    public GameObject renMingP1;
    public GameObject renMingP2;


    public Text currentGongXianTxt;

    /// <summary>
    /// Loads the usable contribution value shown above the shop items.
    /// </summary>
    public void selectCanGongXian()
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        httpobj.resultHandler += selectCanGongXian_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.selectCanGongXian, wf);
    }
    void selectCanGongXian_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}

        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Reads canGongXian, while buyGoods_resultHandler updates the same label from a different
        // key, gongxian.
        currentGongXianTxt.text = "当前可用贡献度：" + jd["canGongXian"].ToString();
    }
    /// <summary>
    /// The request runs only from the confirm button; the lambda captures type for ExchangeGood.
    /// </summary>
    public void buyGoods(int type)
    {
        AppGlobal.UM.dialogisOK.openDialog("是否确定兑换该物品?", "确定", "取消", () =>
        {
            ExchangeGood(type);
        }, null);

    }

    void ExchangeGood(int type)
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        httpobj.resultHandler += buyGoods_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.buyGoods, wf);
    }
    void buyGoods_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1"){return;}

        // The reply is handed to JHDataTools.addUserWuPin before the contribution label is
        // refreshed from gongxian.
        JHDataTools.addUserWuPin(jd);
        UM.playAudio(UM.audioManager.b_god, false);

        currentGongXianTxt.text = "当前可用贡献度：" + jd["gongxian"].ToString();

    }

    public GameObject shopGm;

    public GameObject ziyuanQiangDuo;
    public Transform qiangduoItemParent;
    public GameObject qiangduoItem;

    public Text blQiangTitleTxt;
    public void getQiangDuoList()
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpobj.resultHandler += getQiangDuoList_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.getQiangDuoList, wf);
    }
    void getQiangDuoList_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}

        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Rows are cleared only after a successful reply; Destroy is deferred, so the loop reaches
        // every old child.
        for (int j = 0; j < qiangduoItemParent.childCount; j++)
        {
            Destroy(qiangduoItemParent.GetChild(j).gameObject);
        }

        if (jd["state"].ToString() == "1")
        {
            // Shows this side's resource from the top-level ziyuan field of the reply.
            blQiangTitleTxt.text = "当前部落资源:" + jd["ziyuan"].ToString();
            JsonData arr = jd["data"];
            for (int i = 0; i < arr.Count; i++)
            {
                GameObject chen = Instantiate(qiangduoItem);
                chen.transform.SetParent(qiangduoItemParent, false);

                Text t1 = chen.transform.Find("nickName").GetComponent<Text>();
                t1.text = arr[i]["nickName"].ToString();
                Text t2 = chen.transform.Find("val1").GetComponent<Text>();
                t2.text = arr[i]["blName"].ToString();
                Text t3 = chen.transform.Find("val2").GetComponent<Text>();
                t3.text = arr[i]["level"].ToString();
                Button t4 = chen.transform.Find("val3").GetComponent<Button>();

                // Each row's val3 button captures its own id and starts blQiangDuo with it.
                string tuid = arr[i]["id"].ToString();
                t4.onClick.AddListener(() =>
                {
                    blQiangDuo(tuid);
                });
            }
        }
    }

    public void blQiangDuo(string tuid)
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("tuid", JHCodeUtil.Encrypt(tuid, AppGlobal.MMKey));
        httpobj.resultHandler += blQiangDuo_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.blQiangDuo, wf);
    }
    void blQiangDuo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}

        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // uname[0] is the local player's nickname and uname[1] the opponent's from the reply, both
        // handed to startPK.
        string[] uname = new string[2];
        uname[0] = UM.nickName.text;
        uname[1] = jd["nickName"].ToString();

        // currentMaoXianLv is set to -1 before startPK; the callback reloads the list after the
        // fight.
        UM.PC.currentMaoXianLv = -1;
        UM.PC.startPK(jd, uname, () =>
        {
            getQiangDuoList();
        }, -1, 0);

        // When shengli is "1" the reward panel is filled right after startPK returns, not inside
        // its callback.
        if (jd["shengli"].ToString() == "1")
        {
            UM.PC.JL.gameObject.SetActive(true);
            UM.PC.JL.expTxt.text = "贡献+" + jd["gongxian"].ToString();
            UM.PC.JL.jinbiTxt.text = "资源+" + jd["ziyuan"].ToString();
        }
    }

    public GameObject chengyuanGm;

    public GameObject jianSheGm;

    public GameObject shenQingGm;

    /// <summary>
    /// Shows the info of the member last picked in the member list.
    /// </summary>
    public void chengyuanInfoClcik()
    {
        UM.SUI.showUsInfo(currentBlUid);
    }

    #region 拒绝所有申请

    /// <summary>
    /// Posts an empty form; the handler reloads the request list through click(4) whatever the
    /// state.
    /// </summary>
    public void clearAllSq()
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        httpobj.resultHandler += clearsq_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.clearAllSq, wf);
    }
    void clearsq_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        UM.messageRect.showMessage(jd["msg"].ToString());
        click(4);
    }
    #endregion

    /// <summary>
    /// The one visible sub-view; click always deactivates it before assigning the next.
    /// </summary>
    GameObject currentGm;

    private UIUtilManager UM;

    /// <summary>
    /// Confirmation first; lqxsOk sends the request only from the OK button.
    /// </summary>
    public void lqxs()
    {
        UM.dialogisOK.openDialog("确定领取今日工资？(建议在21:00后领取,部落资源越多薪水越高噢！)", "领取", "取消", lqxsOk, null);
    }
    public void lqxsOk()
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        httpobj.resultHandler += lqxs_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.lqblgz, wf);

    }

    void lqxs_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        UM.messageRect.showMessage(jd["msg"].ToString());
        // On success the gold label is updated, the button and its tip are removed, and the
        // blgzResult red point is set to "0" so the next OnEnable shows no tip.
        if (jd["state"].ToString() == "1")
        {
            AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
            lqgzGameObj.SetActive(false);
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
            AppGlobal.UM.DestoryTipsHas(transform.Find("dg/buLuoInfo/Button"));
            var httpget = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();
            httpget.setRedPointData("blgzResult", "0");

        }
    }
    /// <summary>
    /// Loads the notice for UM.blId into noticeText.
    /// </summary>
    private void getNotice()
    {
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpobj.resultHandler += getNotice_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.getNotice, wf);
    }
    private void getNotice_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        if (jd["state"].ToString() == "1")
        {
            ggTxt = jd["notice"].ToString();
            // ∮ separates the body from the author suffix; for display only the marker is removed,
            // e.g. "Hi\n∮  -A" shows as "Hi\n  -A".
            noticeText.text = ggTxt.Replace("∮", string.Empty);
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    #region 发布公告
    /// <summary>
    /// Pre-fills the editor with the text before the first ∮, newlines removed; e.g. "Hi\n∮  -A"
    /// becomes "Hi".
    /// </summary>
    public void bianJiNotice()
    {
        noticeText.enabled = false;
        inputField.gameObject.SetActive(true);
        inputField.text = ggTxt.Split('∮')[0].Replace("\n", string.Empty);
    }
    public void tiJiaoNotice()
    {
        // A first press when not editing only enters edit mode, so nothing is sent until the user
        // has seen the editor.
        if (!inputField.gameObject.activeSelf)
        {
            bianJiNotice();
            AppGlobal.UM.messageRect.showMessage("请先编辑公告！");
            return;
        }
        // Lengths of 128 or more are rejected, so the body is at most 127 characters before the
        // suffix is added.
        if (inputField.text.Length >= 128)
        {
            AppGlobal.UM.messageRect.showMessage("不能超过128个字符");
            return;
        }
        // Any typed ∮ becomes *, so the only ∮ is the one placed before the author suffix, which
        // is what bianJiNotice and getNotice_resultHandler split on.
        string s = inputField.text.Replace("∮", "*");
        s += "\n∮             -" + AppGlobal.UM.nickName.text;
        UM.loding.showLoding();
        HtppUtil httpobj = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("notice", JHCodeUtil.Encrypt(s, AppGlobal.MMKey));
        wf.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        httpobj.resultHandler += tjnotice_resultHandler;
        httpobj.post(AppGlobal.SERVER_IP + ServerAction.tjBlNotice, wf);
    }

    private void tjnotice_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();

        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null){Debug.Log("json空的"); return;}
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // On success ggTxt holds the typed body without the suffix, and the display shows that
            // body until the next getNotice reloads it.
            ggTxt = inputField.text;
            noticeText.text = inputField.text.Split('∮')[0];
            noticeText.enabled = true;
            inputField.gameObject.SetActive(false);
        }
    }
    #endregion


}
