/*
 * Runs the tribe warehouse. On enable it loads the tribe's stored items into a fixed set of slot
 * buttons, and clicking a slot fetches that item's details and shows them in bInfo. From there the
 * player can open the member list and gift the selected item to a member, or destroy the item,
 * each after a confirm dialog. currentWpId, currentCkId, currentUid and currentWpName carry the
 * selection between these steps; "-1" marks nothing selected, and resertId restores that state
 * after a successful gift or destroy. Gift and destroy replies are passed to updateUI, which
 * redraws the slots from that reply's result field.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 部落仓库
/// </summary>
public class BlStore : MonoBehaviour
{
    public Transform ckParent;
    /// <summary>
    /// Filled in Awake from ckParent's direct children in hierarchy order, and the slot count caps
    /// how many stored items can be shown.
    /// </summary>
    public List<blckItem> items = new List<blckItem>();

    public BlwpInfo bInfo;

    /// <summary>
    /// "-1" means no item is chosen; zengSong and destroy both check currentWpId against it.
    /// </summary>
    private string currentWpId = "-1";
    private string currentCkId = "-1";
    private string currentUid = "-1";
    private string currentWpName = string.Empty;
    /// <summary>
    /// 成员
    /// </summary>
    public GameObject chengYuanUI;

    public Transform itemParent;
    public GameObject item;
    private void Awake()
    {
        foreach (Transform t in ckParent)
        {
            items.Add(t.GetComponent<blckItem>());
        }
    }

    private void OnEnable()
    {
        getData();
    }

    private void RecovoryItem()
    {
        foreach (var t in items)
        {
            // Every slot goes back to the default icon and loses its listeners, so a redraw never
            // stacks a second click handler on the same slot.
            t.icon.overrideSprite = AppGlobal.UM.defaultSkIcon;
            t.btn.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// 获取仓库数据
    /// </summary>
    private void getData()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        mwf.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));
        zch.resultHandler += data_resultHandler;
        zch.post(AppGlobal.SERVER_IP + ServerAction.getBlCkInfo, mwf);
    }
    void data_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        updateUI(jd);
    }
    private void updateUI(JsonData jd)
    {
        RecovoryItem();
        JsonData data = jd["result"];

        // Only the smaller of the item count and the slot count is drawn: with 12 items and 10
        // slots, the first 10 items are shown, and slots past the data stay empty.
        int maxCnt = Mathf.Min(data.Count, items.Count);
        for (int i = 0; i < maxCnt; i++)
        {
            // wpid and ckid are captured per iteration, so each slot's click uses its own item.
            string wpid = JHJsonUtils.optionString(data[i], "wpid");
            string ckid = JHJsonUtils.optionString(data[i], "ckid");
            items[i].icon.overrideSprite = JhUtils.getWuPiIcon(wpid);
            items[i].btn.onClick.AddListener(delegate ()
            {
                // The click records both ids before asking for details, so a later gift or destroy
                // acts on the last slot clicked.
                currentWpId = wpid;
                currentCkId = ckid;
                openZbInfo(currentWpId);
            });
        }
    }

    public void exit()
    {
        Destroy(gameObject);
    }

    //显示物品信息
    public void openZbInfo(string wpId)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        mwf.AddField("wpId", JHCodeUtil.Encrypt(wpId, AppGlobal.MMKey));
        zch.resultHandler += canUsInfo_resultHandler;
        zch.post(AppGlobal.SERVER_IP + ServerAction.getZhuangBeiInfo, mwf);
    }
    void canUsInfo_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "1")
        {
            JsonData data = jd["data"];

            WupinData obj = JHDataTools.getWuPinObj(data);
            // id is passed to bInfo, which loads the item's icon from it.
            string id = data["id"].ToString();
            string desc = string.Empty; ;
            string pz = JhDataInfo.getZhuangBeiPinJi(obj.wpLevel);
            Debug.LogError("d.type=" + obj.type);
            string ty = "类型:" + obj.type;
            string gj = string.Empty;

            // A buy price of 0 is shown as a dash.
            if (obj.gouMaiGod == 0)
            {
                gj = "购价:-";
            }
            else
            {
                gj = "购价:" + obj.gouMaiGod.ToString();
            }

            desc = obj.description + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing(obj) + "</color>";

            if (obj.type == "盘古石")
            {
                // For the 盘古石 type, skils must contain at least one '|', and its second part is a
                // skill key; "-1" means no skill, and any other key has its race and description
                // appended from UserInfoJH.Skills.
                string skillKey = obj.skils.Split(new char[] { '|' })[1];
                if (skillKey != "-1")
                {
                    desc += "(" + UserInfoJH.Skills[skillKey].race + ")\n" + UserInfoJH.Skills[skillKey].description;
                }
            }
            // currentWpName is kept for the gift confirmation text.
            currentWpName = data["name"].ToString();
            bInfo.show(id, desc, currentWpName, pz, ty, gj);

        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    public void showJlUI()
    {
        // Closes the item panel and loads the member list that gifting picks from.
        bInfo.close();
        getBuLuoChengYuan();
    }

    private void getBuLuoChengYuan()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        mwf.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));
        zch.resultHandler += buLuoChengYuan_resultHandler;
        zch.post(AppGlobal.SERVER_IP + ServerAction.hGChengYuan, mwf);
    }
    void buLuoChengYuan_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // The member panel is shown before its rows are rebuilt, and the deferred Destroy below
        // clears every old row.
        AppGlobal.UM.showGmScritp.showGM(chengYuanUI);
        //先删除所有子类
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }

        if (jd["state"].ToString() == "1")
        {
            JsonData items = jd["data"];

            for (int i = 0; i < items.Count; i++)
            {
                GameObject go = Instantiate(item);
                go.transform.SetParent(itemParent, false);

                Text mingci = go.transform.Find("mingci").GetComponent<Text>();
                mingci.text = items[i]["level"].ToString();

                Text val1 = go.transform.Find("val1").GetComponent<Text>();
                string ncName = items[i]["nickName"].ToString();
                val1.text = ncName;

                // zhiweiLv is parsed as an int and used as an index into InBuLuo.zhiweiLevel to
                // get the rank text.
                string level = InBuLuo.zhiweiLevel[int.Parse(items[i]["zhiweiLv"].ToString())];
                Text val2 = go.transform.Find("val2").GetComponent<Text>();
                val2.text = level;

                Text val3 = go.transform.Find("val3").GetComponent<Text>();
                val3.text = items[i]["gongxian"].ToString();

                Text val4 = go.transform.Find("val4").GetComponent<Text>();
                val4.text = items[i]["zhouGongXian"].ToString();

                Text val5 = go.transform.Find("val5").GetComponent<Text>();
                val5.text = items[i]["lastTime"].ToString();

                string crurruid = items[i]["uid"].ToString();
                Button btn = go.GetComponent<Button>();
                // Clicking a row stores that member's uid and only asks for confirmation; zengSong
                // runs only from the dialog's confirm button.
                btn.onClick.AddListener(delegate ()
                {
                    currentUid = crurruid;
                    AppGlobal.UM.dialogisOK.openDialog("确定将<color=red>【" + currentWpName + "】</color>赠予<color=Yellow>" + ncName + "</color>?", "确定", "取消", zengSong, null);
                });
            }
        }
    }

    /// <summary>
    /// 赠送物品给别人
    /// </summary>
    private void zengSong()
    {
        if (currentWpId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要赠送的物品!");
            return;
        }
        // currentUid must be numeric, and a uid of 0 or less, which includes the "-1" default, is
        // refused.
        int chUid = int.Parse(currentUid);
        if (chUid <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要赠送的人!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        // All four ids are encrypted with AppGlobal.MMKey before they are sent.
        mwf.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));
        mwf.AddField("zuid", JHCodeUtil.Encrypt(currentUid, AppGlobal.MMKey));
        mwf.AddField("zwpid", JHCodeUtil.Encrypt(currentWpId, AppGlobal.MMKey));
        mwf.AddField("ckid", JHCodeUtil.Encrypt(currentCkId, AppGlobal.MMKey));
        zch.resultHandler += zengSong_resultHandler;
        zch.post(AppGlobal.SERVER_IP + ServerAction.zengSongTCY, mwf);
    }
    void zengSong_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            resertId();
            AppGlobal.UM.closeGmScritp.closeGM(chengYuanUI);
            // On success the selection is reset and the member panel closed; updateUI then reads
            // result from this same reply to redraw the warehouse.
            updateUI(jd);
        }
    }

    private void resertId()
    {
        currentWpId = "-1";
        currentCkId = "-1";
        currentUid = "-1";
    }

    public void destroy()
    {
        if (currentWpId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要销毁的物品!");
            return;
        }
        // Only asks for confirmation here; sureDestroy sends the actual request from the dialog.
        AppGlobal.UM.dialogisOK.openDialog("确定要摧毁该物品吗?", "确定", "取消", sureDestroy, null);
    }

    private void sureDestroy()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        mwf.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));
        mwf.AddField("zwpid", JHCodeUtil.Encrypt(currentWpId, AppGlobal.MMKey));
        mwf.AddField("ckid", JHCodeUtil.Encrypt(currentCkId, AppGlobal.MMKey));
        zch.resultHandler += destroy_resultHandler;
        zch.post(AppGlobal.SERVER_IP + ServerAction.destroyCkwp, mwf);
    }
    void destroy_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // Besides the steps a gift also takes, a successful destroy closes the item panel,
            // since the item it shows is gone.
            bInfo.close();
            resertId();
            AppGlobal.UM.closeGmScritp.closeGM(chengYuanUI);
            updateUI(jd);
        }
    }
}

/// <summary>
/// Slot component placed on each child of ckParent; BlStore swaps its icon sprite and btn listeners
/// but never adds or removes slots.
/// </summary>
public class blckItem : MonoBehaviour
{
    public Button btn;
    public Image icon;
}
