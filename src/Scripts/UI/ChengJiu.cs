/*
 * Fetches the achievement list for one category from the server and rebuilds the scrollable list
 * each time the panel is enabled or a reward is claimed. init clears the tip markers on the
 * category tabs and the old rows, then posts the encrypted category. hu_resultHandler fills one
 * row per entry, re-marks the tabs listed in notGetData, and orders the rows so claimable ones
 * come first and isLwu "1" rows come last. A row's claim button calls lingQi, whose handler shows
 * the reward and calls init again with currentType, so the same category reloads.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
public class ChengJiu : MonoBehaviour {
    public Transform item;
    public Transform itemParent;
    public Text cvalTxt;
    public Transform parentLv;
    /// <summary>
    /// Category last requested; OnEnable and the post-claim refresh both pass it to init, so
    /// reopening the panel shows the last chosen tab.
    /// </summary>
    private string currentType = "liCheng";
    private void OnEnable() {
        init(currentType);
    }
    /// <summary>
    /// 成就类型 liCheng /battle   /siege
    /// </summary>
    /// <param name="type"></param>
    public void init(string type) {
        currentType = type;
        // Tip markers come off every child of parentLv first; the response handler adds them back
        // only for categories named in notGetData.
        for (int i = 0; i < parentLv.childCount; i++) {
            AppGlobal.UM.DestoryTipsHas(parentLv.GetChild(i));
        }
        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // index loop.
        for (int i = 0; i < itemParent.childCount; i++) {
            Destroy(itemParent.GetChild(i).gameObject);
        }

        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getChengJiuInfo, wf);
    }

    /// <summary>
    /// Rows are dropped while hidden; OnEnable calls init, which rebuilds them from a fresh
    /// request.
    /// </summary>
    void OnDisable() {
        for (int i = 0; i < itemParent.childCount; i++) {
            Destroy(itemParent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// A network error or a null JSON reply hides the whole panel, while a state other than "1"
    /// only shows the server message and leaves the panel open.
    /// </summary>
    void hu_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            this.gameObject.SetActive(false);
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            this.gameObject.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        //------------正常返回数据----------------
        cvalTxt.text = "总成就点：" + jd["cval"].ToString();
        List<Transform> canIns = new List<Transform>();
        List<Transform> notIns = new List<Transform>();
        // Each entry's type must equal the name of a child of parentLv, because Find looks the tab
        // up by child name.
        JsonData NOtData = jd["notGetData"];//除成就奖励外的列表
        if (NOtData != null) {
            for (int i = 0; i < NOtData.Count; i++) {
                AppGlobal.UM.ShowTipsHas(parentLv.Find(NOtData[i]["type"].ToString()), new Vector3(-55, 0, 0), Vector3.one);
            }
        }
        JsonData data = jd["data"];
        for (int i = 0; i < data.Count; i++) {
            Transform item2 = Instantiate(item);
            item2.SetParent(itemParent, false);
            item2.Find("name").GetComponent<Text>().text = data[i]["name"].ToString();
            item2.Find("des").GetComponent<Text>().text = data[i]["des"].ToString();
            item2.Find("addCj").Find("addCj").GetComponent<Text>().text = data[i]["addCj"].ToString();
            Text dc = item2.Find("dc").GetComponent<Text>();

            // A present cTime replaces the dc text with a coloured rich-text block holding that
            // time.
            if (data[i]["cTime"] != null) {
                dc.text = "<color=#FFCE05FF>达成时间\n" + data[i]["cTime"].ToString() + "</color>";
                dc.fontSize = 20;
            }

            Image wp = item2.Find("wp").GetComponent<Image>();

            if (data[i]["wpId"] != null) {
                // wpId has the form "itemId|count", e.g. "1001|5" sets the icon for 1001 and the
                // label "×5"; a value without '|' leaves wpArry with one element.
                string[] wpArry = data[i]["wpId"].ToString().Split('|');
                wp.overrideSprite = JhUtils.getWuPiIcon(wpArry[0]);
                wp.GetComponentInChildren<Text>().text = "×" + wpArry[1];
            } else {
                wp.gameObject.SetActive(false);
            }

            Transform bt = item2.Find("bt");
            // The button is hidden when isLwu is missing, when isLwu is "1", or when there is no
            // reward item; only the isLwu "1" case is queued to sink to the end. Rows with a
            // reward and any other isLwu value are claimable.
            if (data[i]["isLwu"] == null || data[i]["isLwu"].ToString() == "1" || data[i]["wpId"] == null) {
                bt.gameObject.SetActive(false);
                if (data[i]["isLwu"] != null && data[i]["isLwu"].ToString() == "1") {
                    notIns.Add(item2);
                }
            } else {
                canIns.Add(item2);
                string cjId = data[i]["id"].ToString();
                // The click hides the button and icon before the request is sent, so the same row
                // cannot be claimed twice while waiting; a successful claim rebuilds the list
                // anyway.
                bt.GetComponent<Button>().onClick.AddListener(delegate() {
                    bt.gameObject.SetActive(false);
                    wp.gameObject.SetActive(false);
                    lingQi(cjId);
                });
            }
            // These loops run after every row is added and reapply the whole order. Because canIns
            // is walked in order with SetAsFirstSibling, claimable rows A then B end up as B, A at
            // the top. Rows in neither list stay in between.
            foreach (Transform tm in notIns) {
                tm.SetAsLastSibling();
            }
            foreach (Transform tm in canIns) {
                tm.SetAsFirstSibling();
            }
        }


    }

    /// <summary>
    /// Posts the encrypted achievement id; lingQuChengJiu_resultHandler handles the reply.
    /// </summary>
    void lingQi(string cjid) {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("id", JHCodeUtil.Encrypt(cjid, AppGlobal.MMKey));
        hu.resultHandler += lingQuChengJiu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.lingQuChengJiu, wf);

    }

    void lingQuChengJiu_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        // The server message is shown before the state check, so failures and successes both
        // display it.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1") {
            return;
        }
        //----------正常返回数据-----------------
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
        // The single reward is wrapped in a one-element JSON array before it is passed to
        // showWuPin.
        JsonData wpData = new JsonData();
        wpData.Add(jd["wupin"]);
        AppGlobal.UM.wuPinJLDig.showWuPin(wpData);
        // Reloading the same category refreshes the claimed row, its order and the tab markers.
        init(currentType);
    }
    /// <summary>
    /// Closes through closeGM, clears the tip on the main-scene achievement entry and sets the
    /// "cJResult" red-point value to "0". GameObject.Find only finds active objects at exactly
    /// these paths.
    /// </summary>
    public void CloseChengJiu() {
        AppGlobal.UM.closeGmScritp.closeGM(this.gameObject);
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/ScenceWinowMain/chengJiu").transform);
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("cJResult", "0");
    }
}
