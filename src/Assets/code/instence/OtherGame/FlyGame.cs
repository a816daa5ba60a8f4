/*
 * Shows the featured mini-game with its leaderboard, lets the player spend an entry item to play
 * it, and submits scores back. Enabling fetches info from getYXInfo. That reply, the play reply
 * and the score reply all feed updatePaiHang, which stores the game id used by goGame and redraws
 * the title, icon, remaining count and top ten. A successful play reply consumes one item and
 * dispatches through OtherGameManager by id. tjScore keeps a callback to run once the server
 * accepts the score.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class RiskGame : MonoBehaviour {
    public Transform itemParent;
    /// <summary>
    /// Filled in Awake from every Text under itemParent, in hierarchy order. updatePaiHang writes
    /// indexes 0 to 9, so at least ten are needed.
    /// </summary>
    Text[] paiItems;

    public Text title;
    public Sprite[] gameIcons;
    public Image showIconImage;
    public OtherGameManager managerBtn;
    public Text leftTxt;

    OtherGameManager.needCloseFun fun;
    static Dictionary<string, int> uu;

    /// <summary>
    /// "-1" matches no case in goGame, so nothing launches until a server reply has set the id.
    /// </summary>
    string currentGameId = "-1";

    void Awake () {
        paiItems = itemParent.GetComponentsInChildren<Text>();
    }

    void OnEnable() {
        getYXInfo();
    }

    void getYXInfo() {
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();      
        hu.resultHandler += getYXInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getYXInfo, form);
        AppGlobal.UM.loding.showLoding();
    }

    void getYXInfo_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        updatePaiHang(jd);
    }

    void updatePaiHang(JsonData jd) {
        // Only the first entry of data1 is used: its id drives goGame and its name picks the icon.
        currentGameId = jd["data1"][0]["id"].ToString();
        title.text = jd["data1"][0]["name"].ToString();
        // A name with no case leaves the previous overrideSprite in place; gameIcons needs at
        // least six sprites for the cases below.
        switch (title.text)
        {
            case "守护战争":
                showIconImage.overrideSprite = gameIcons[0];
                break;
            case "穿越丛林":
                showIconImage.overrideSprite = gameIcons[1];
                break;
            case "适者生存":
                showIconImage.overrideSprite = gameIcons[2];
                break;
            case "兵器之争":
                showIconImage.overrideSprite = gameIcons[3];
                break;
            case "贪吃蛇":
                showIconImage.overrideSprite = gameIcons[4];
                break;
            case "进化消除":
                showIconImage.overrideSprite = gameIcons[5];
                break;
        }

        leftTxt.text = "次数:"+ jd["leftCount"].ToString()+"次";
        JsonData pais = jd["data2"];
        // Always ten rows. With 3 ranked entries, rows 1–3 show name and maxScore in rich-text
        // colours, and rows 4–10 show only the rank and "-".
        for (int i=0;i<10;i++) {
            if (i < pais.Count) {
                paiItems[i].text = "<size=30><color=#FFEB7FFF>" + (i + 1) + "." + pais[i]["nickName"] + "</color></size>  <color=red>" + pais[i]["maxScore"] + "</color>";
            } else {
                paiItems[i].text = "<size=30><color=#FFEB7FFF>" + (i + 1) + ".</color></size>  -";
            }
        }
    }

    public void risk() {
        AppGlobal.UM.loding.showLoding();

        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += risk_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.riskGame, form);
    }

    /// <summary>
    /// The server message is shown for every parsed reply. State "0" stops there, any other state
    /// refreshes the board, and only "1" spends an item and starts the game.
    /// </summary>
    void risk_resultHandler(WWW www,JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString()=="0") {
            return;
        }

        updatePaiHang(jd);

        if (jd["state"].ToString()=="1") {
            // Removes one unit of the item id returned in usWpId through JHDataTools before the
            // game launches.
            JHDataTools.removeUserWuPin(jd["usWpId"].ToString(),1);
            goGame();
        }
    }

    public void openShop() {
        JiFenShop fs = Resources.Load<JiFenShop>("dialog/jiFenShop");
        JiFenShop fsObj = Instantiate<JiFenShop>(fs);
        fsObj.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        fsObj.initShop();
    }

    /// <summary>
    /// Ids "1" to "7" each map to one manager open method; any other id does nothing.
    /// </summary>
    void goGame() {
        switch (currentGameId) {
            case "1":
                managerBtn.openShouHuGame1();
                break;
            case "2":
                managerBtn.openShiZheShengCun1();
                break;
            case "3":
                managerBtn.openFlyGame1();
                break;
            case "4":
                managerBtn.openYingXiongWuDi1();
                break;
            case "5":
                managerBtn.openSanXiao1();
                break;
            case "6":
                managerBtn.openTanChiShe1();
                break;
            case "7":
                managerBtn.openBom1();
                break;
        }
    }

    /// <summary>
    /// Score and type are encrypted with AppGlobal.MMKey before posting. f is stored in fun and
    /// replaces any earlier callback.
    /// </summary>
    public void tjScore(string score,string type,OtherGameManager.needCloseFun f) {
        fun = f;
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("gameScore", JHCodeUtil.Encrypt(score, AppGlobal.MMKey));
        form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.postYXScore, form);
    }

    void hu_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        // A network error returns without a message and leaves fun stored.
        if (www.error != null) {
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString()=="1") {
            // fun is cleared after running, so a later reply cannot run it a second time.
            if (fun!=null) {
                fun();
                fun = null;
            }
            updatePaiHang(jd);
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        }
    }

    /// <summary>
    /// Clears the richang tip and resets xyxResult to "0" in the HttpGetMsg at
    /// Window/dialog/getMsg, so RiChang.OnEnable removes the mini-game tip. The object is then
    /// destroyed rather than deactivated.
    /// </summary>
    public void exit() {
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/richang").transform);
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("xyxResult", "0");
        Destroy(gameObject);
    }

}
