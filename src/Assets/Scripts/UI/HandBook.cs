/*
 * Shows a monster handbook for one race. Enabling the panel requests the list for "wangling" with
 * an encrypted raceId. The list handler rebuilds one item per monster, marks collected ones with
 * their score, and wires each item to request that monster's details with its encrypted id. The
 * detail handler hands the data to showMonInfo, which fills the info panel with the way to obtain
 * the monster, its stats when collected, and up to ten skill icons. Disabling or closing the panel
 * clears the item list.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using UnityEngine.EventSystems;
using System;

public class HandBook : MonoBehaviour {
    /// <summary>
    /// 图鉴评分text
    /// </summary>
    public Text sumPfTxt;
    /// <summary>
    /// 是否为第一次进来图鉴测试
    /// </summary>
    public bool isFirstBook;
    public GameObject monInfoGm;
    public Transform skPrentGm;
    public Image infoModel;
    public Text infoDes;
    public Text infoAtt;
    public Text sumCountTxt;
    public Transform monItem, monParent;
    public void getMonTuJian(string raceId) {
        AppGlobal.UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("raceId", JHCodeUtil.Encrypt(raceId, AppGlobal.MMKey));
        htpp.resultHandler += getMonsterTuJian_resultHandler;
        htpp.post(AppGlobal.SERVER_IP + ServerAction.getMonsterTuJian, wf);
    }
    void getMonsterTuJian_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            // A network failure or an empty reply hides the whole panel; a state other than 1 only
            // shows the message and keeps the old list.
            gameObject.SetActive(false);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Destroy takes effect at the end of the frame, so the old items still count as monParent
        // children until then.
        clrearMon();
        var data = jd["data"];
        for (int i = 0;i < data.Count; i++) {
            Transform tf = Instantiate(monItem);
            tf.SetParent(monParent, false);
            Image head = tf.Find("head").GetComponent<Image>();
            // Captured as a local on each iteration, so each item's click sends its own id.
            string mid = data[i]["id"].ToString();
            head.overrideSprite = JhUtils.getMonseterIcon(mid);
            tf.Find("name").GetComponent<Text>().text = data[i]["name"].ToString();
            string pf = string.Empty;
            // An entry whose mid is not null counts as collected: its mask hides and its score
            // shows. Uncollected items keep an empty score text.
            if (data[i]["mid"] != null) {
                tf.Find("mk").gameObject.SetActive(false);
                tf.Find("pfbg").gameObject.SetActive(true);
                pf = data[i]["pf"].ToString();
            }
            tf.Find("pfbg/Text").GetComponent<Text>().text = pf;
            tf.GetComponent<Button>().onClick.AddListener(delegate () {
                AppGlobal.UM.loding.showLoding();
                HtppUtil htpp = new HtppUtil();
                WWWForm wf = new WWWForm();
                wf.AddField("mid", JHCodeUtil.Encrypt(mid,AppGlobal.MMKey));
                htpp.resultHandler += getMonsterInfo_resultHandler;
                htpp.post(AppGlobal.SERVER_IP+ServerAction.getMonsterInfo,wf);
            });
        }
        // Only a positive ct shows the total; zero or less shows the not-collected text.
        int ct = JHJsonUtils.optionInt(jd,"ct");
        if (ct > 0) {
            sumCountTxt.text = "总收集数量:" + jd["ct"];

        } else {
            sumCountTxt.text = "您还未收集任何图鉴";
        }
        if (jd["sumPf"] != null) {
            // The score is shown to one decimal, e.g. 12.34 as 12.3.
            sumPfTxt.text = "图鉴评分:" + float.Parse(jd["sumPf"].ToString()).ToString("f1");
        }else {
            sumPfTxt.text = "图鉴评分:0";
        }
        Debug.Log("---------");
        // Needs at least one entry, since data[0] is read; clearing isFirstBook makes the guide
        // run once.
        if (AppGlobal.UM.maoxianLevel == 8 && isFirstBook) {
            isFirstBook = false;
            AppGlobal.UM.newPlayerGuide.clickTuJian2(data[0]["id"].ToString(),this);
        }
    }
    /// <summary>
    /// 获取怪物详细信息
    /// </summary>
    public void getMonsterInfo_resultHandler(WWW www, JsonData jd) {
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
        showMonInfo(jd["data"]);
    }
    void showMonInfo(JsonData data) {
        bool haveInfo = false;
        if (data["mid"] != null) { haveInfo = true; }
        AppGlobal.UM.setActiveForAnim(monInfoGm, true);
        infoModel.overrideSprite = JhUtils.getMonseterModel(data["id"].ToString());
        infoModel.SetNativeSize();
        int pinzhi = int.Parse(data["pinzhi"].ToString());
        string getType;
        // maoxianLv picks the text for how the monster is obtained. 200 names a capture map from
        // Adventure.MAPS using the 1-based pinzhi, e.g. pinzhi 3 reads MAPS[2]. 2000 and 1000 use
        // fixed lines. Other values show the level text, plus the all-map capture line unless
        // RaceId is longzu.
        switch (data["maoxianLv"].ToString()) {
            case "200":
                getType = "\n野外捕捉(" + Adventure.MAPS[pinzhi - 1] + ")";
                break;
            case "2000":
                getType = "\n传奇信物合成\n";
                break;
            case "1000":
                getType = "\n你们需要多大的缘分\n";
                break;
            default:
                if (data["RaceId"].ToString() == "longzu") {
                    getType = "\n细胞合成(冒险关卡>" + data["maoxianLv"] + ")";
                } else {
                    getType = "\n细胞合成(冒险关卡>" + data["maoxianLv"] + ")\n野外捕捉(全地图)";
                }
                break;
        }
        getType = "<color=yellow>"+getType+"</color>";
        infoDes.text = data["desc"].ToString();
        if (haveInfo) {
            infoAtt.text = data["name"] + "\n获得方式：<color=#FFB383FF>"+getType+"</color>\n成长率：" + data["czLv"] + "\n力量：" + data["liliang"] + "(" + data["liliangAdd"] + ")\n敏捷：" + data["minjie"] + "(" + data["minjieAdd"] + ")\n魔力：" + data["moli"] + "(" + data["moliAdd"] + ")\n悟性："+ data["akJhValue"] + "\n生命：" + data["shengming"] + "\n魔法：" + data["mofa"] + "\n攻击：" + data["sAttack"] + "\n特攻：" + data["teGong"] + "\n护甲：" + data["sHujia"] + "\n法抗：" + data["sFakang"] + "\n速度：" + data["speed"] + "\n灵气：" + data["lingQi"];
        } else {
            infoAtt.text = data["name"] +"\n获得方式："+getType+"\n" + "还未收集该生物，无法显示";
        }
        var sks = data["Skills"].ToString().Split('|');
        // Every slot is first reset to the default icon with no biYou mark and no skid, so slots
        // the new monster leaves empty show nothing from the previous one.
        for(int i=0;i<skPrentGm.childCount;i++) {
            skPrentGm.GetChild(i).GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            skPrentGm.GetChild(i).Find("biYou").gameObject.SetActive(false);
            skPrentGm.GetChild(i).GetComponent<PKCanMoInfoDown>().skid = null;
        }
        // Entry 0 of the split is skipped, and entries 1 to 10 fill slots 0 to 9; e.g. "|12|-5"
        // puts skill 12 in slot 0 and skill 5, marked biYou, in slot 1.
        if (sks.Length > 1) {
            for(int i = 1;i<sks.Length;i++) {
                if (i > 10)
                    break;
                int skid = int.Parse(sks[i]);
                Image temp = skPrentGm.GetChild(i - 1).GetComponent<Image>();
                // A negative id turns on the biYou mark and is negated before the skill lookup.
                if (skid < 0) {
                    sks[i] = (skid *= -1).ToString();
                    temp.transform.Find("biYou").gameObject.SetActive(true);
                }
                temp.overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[sks[i]].id);
                skPrentGm.GetChild(i - 1).GetComponent<PKCanMoInfoDown>().skid = UserInfoJH.Skills[sks[i]].id;
            }
        }
    }
    /// <summary>
    /// 销毁怪物列表
    /// </summary>
    void clrearMon() {
        for (int i = 0; i < monParent.childCount; i++) {
            Destroy(monParent.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    public void close() {
        AppGlobal.UM.setActiveForAnim(gameObject, false);
        clrearMon();
    }
    void OnEnable () {
        getMonTuJian("wangling");
    }
    void OnDisable() {
        clrearMon();
    }
}
