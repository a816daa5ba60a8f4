/*
 * Starts adventure levels and the stranger encounters that can stand in their way. goLevel applies
 * the unlock rules, can play a talk first, and then startMaoXian posts the level and the chosen
 * difficulty. hu_resultHandler either opens the envoy list (state 5) or starts the PK fight and
 * its rewards. pkOver runs when the fight ends: it applies the unlocked level that the server
 * returned and moves the selection marker. In the envoy path, ShowYiYueList builds the list, each
 * entry calls pkYiYUShiZhe, and yiYuPK_resultHandler starts the fight, refreshes the list or
 * closes the panel.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Windows;

public class LevelControl : MonoBehaviour    {
    private MaoXianControl MXC;
    private UIUtilManager UM;
    private PKControl PC;
    private Talk TK;
    private Adventure AD;


    //显示异域使者组件
    private GameObject yiYuPanel;
    private Transform yiYuParent;
    public GameObject shiZheItem;
    int currentLv;
    JiangLi JL;
    private bool isShouCi = false;
    int maoxianLevel;
    public GameObject createMoGm;
    public InitScenceWindowMain ISWM;
    public RectTransform selectEffGm;
	void Start ()
	{
        UM = AppGlobal.UM;
        PC = UM.PC;
        TK = UM.TK;
        JL = PC.JL;
	    AD = GetComponent<Adventure>();
        MXC = GetComponent<MaoXianControl>();
        yiYuPanel = transform.Find("ChoiceYiYu").gameObject;
        yiYuParent = yiYuPanel.transform.Find("Bg/scrollRect/content");
    }
    /// <summary>
    /// Levels above UM.maoxianLevel, the highest unlocked level, are refused.
    /// </summary>
    public void goLevel(int lev)
    {
        if (lev > UM.maoxianLevel)
        {
            UM.messageRect.showMessage("年轻人，您前面关卡还未通过考验噢。");
            return;
        }


        // This check looks at the unlocked level, not at lev. While that level is 3, any entry is
        // refused until the level text reads at least 2.
        if (UM.maoxianLevel == 3)
        {
            if (int.Parse(UM.level.text) < 2)
            {
                UM.messageRect.showMessage("年轻人，你需要先通过食物链1噢");
                return;
            }
        }
        int lv = lev;
        List<TalkContentModel>  talks = MaoXianTalkInit.getTak(lev);
        // The talk is played only when entering the newest unlocked level. lv is captured so the
        // talk's callback starts the right level.
        if (talks != null&&UM.maoxianLevel==lev)
        {


            TK.startTk(talks,()=> {
                this.startMaoXian(lv);
            });
        }
        else
        {
            this.startMaoXian(lv);
        }
    }
    /// <summary>
    /// 开始冒险
    /// </summary>
    private void startMaoXian(int lev)
    {
        // Kept so that the response handler knows which level the reply belongs to.
        currentLv = lev;
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("level", JHCodeUtil.Encrypt(lev.ToString(), AppGlobal.MMKey));
        //冒险难度
        wf.AddField("st", JHCodeUtil.Encrypt(AD.levelDifficulty.GetDifficulty().ToString(), AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.maoxian, wf);
    }

    /// <summary>
    /// 异域使者战斗
    /// </summary>
    /// <param name="jd">json</param>
    private void yiyuShiZhe(JsonData jd)
    {
        // Marks this fight with -1 instead of an adventure level number.
        PC.currentMaoXianLv = -1;
        string sl = jd["shengli"].ToString();
        if (sl == "1")
        {
            JL.gameObject.SetActive(true);
            PC.updateMonExp(jd["newMos"]);
            UM.jinBi.text = jd["usJinBi"].ToString();
            JL.expTxt.text = "经验+" + jd["exp"].ToString();
            JL.jinbiTxt.text = "金币+" + jd["jinbi"].ToString();
        }
        string[] nms = new string[] { UM.nickName.text, "异域使者" };

        // The captured sl lets the end-of-fight callback show the treasure chest only after a win.
        // The map's exotic image is refreshed in both cases.
        PC.startPK(jd, nms, () =>
        {
            JL.gameObject.SetActive(false);
            if (sl == "1")
            {
                UM.baoXiang.showBaoXiang();
            }
            GameObject.Find("Window").transform.Find("maps").GetComponent<MapControl>().ShowExoticImage();
        });
    }
    /// <summary>
    /// 查看异域使者列表
    /// </summary>
    private void ShowYiYueList()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu=new HtppUtil();
        WWWForm wf=new WWWForm();
        hu.resultHandler += yiYu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getYiYuInfo, wf);
    }
    /// <summary>
    /// 会掉的服务
    /// </summary>
    private void yiYu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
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

        if (jd["state"].ToString() == "1")
        {
            UM.messageRect.showMessage("你正准备挑战冒险，异域使者突然出现挡住去路，请选择一个击败他们吧！");
            AppGlobal.UM.showGmScritp.showGM(yiYuPanel);
            JsonData result = jd["result"];
            RefreshYiYUList(result);
        }
    }

    private void RefreshYiYUList(JsonData data)
    {
        //清空
        for (int i = 0; i < yiYuParent.childCount; i++)
        {
            // Destroy takes effect only at the end of the frame, so childCount does not shrink
            // while this loop runs.
            Destroy(yiYuParent.GetChild(i).gameObject);
        }

            for (int i = 0; i < data.Count; i++)
        {
            GameObject go = Instantiate(shiZheItem);
            go.transform.SetParent(yiYuParent,false);
            go.transform.Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(JHJsonUtils.optionString(data[i], "mid"));
            go.transform.Find("Image/Text").GetComponent<Text>().text = JHJsonUtils.optionString(data[i], "name");
            Button bt = go.transform.Find("GetBt").GetComponent<Button>();
            // A per-iteration copy: a lambda that captured i itself would see data.Count after the
            // loop and point every button at the wrong entry.
            int index = i;
            bt.onClick.AddListener(() => {
                pkYiYUShiZhe(JHJsonUtils.optionString(data[index],"id"));
            });

        }
    }

    void pkYiYUShiZhe(string id)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu=new HtppUtil();
        WWWForm wf=new WWWForm();
        wf.AddField("yyid", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        hu.resultHandler += yiYuPK_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.pkWithYiYu, wf);

    }
    private void yiYuPK_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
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
        //发起挑战
        if (jd["state"].ToString() == "5")
        {

            AppGlobal.UM.TiLi = jd["tili"].ToString();
            //开始pk
            this.yiyuShiZhe(jd);
            UM.messageRect.showMessage("异域挑战者接受了你单挑的申请");
        }
        // State 5 also reaches the else branch, so the panel closes once the fight starts. State 2
        // keeps the panel open with a refreshed list, and any other state closes it.
        if (jd["state"].ToString() == "2")
        {
            JsonData result = jd["result"];
            RefreshYiYUList(result);
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
        else
        {
            this.CloseYiYu();
        }
    }

    //关闭异域使者对话框
    public void CloseYiYu()
    {
        //清空
        for (int i = 0; i < yiYuParent.childCount; i++)
        {
            Destroy(yiYuParent.GetChild(i).gameObject);
        }
        AppGlobal.UM.closeGmScritp.closeGM(yiYuPanel);
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        // Reset for every response so that only a first-clear win in this fight sets it.
        isShouCi = false;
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
        // State 5 means a stranger blocks the level: the list is shown and no fight starts.
        if (jd["state"].ToString() == "5")
        {
            ShowYiYueList();
            return;
        }
        if (currentLv == UM.maoxianLevel)
        {
            AppGlobal.UM.newPlayerGuide.BeginLev(currentLv);
        }

        // Any other state except 1 shows the server message and opens the exchange dialog with
        // "12".
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            UM.diamondExchangeUICtrl.openDialog("12");
            return;
        }

        UM.TiLi = jd["tili"].ToString();
        string[] nms = new string[] {  UM.nickName.text, "冒险:"+currentLv };
        // Parsed now but applied only in pkOver, so the map does not change until the fight is
        // over.
        maoxianLevel = int.Parse(jd["maoxianlevel"].ToString());
            int StarCount = 0;
        AppGlobal.UM.mingWang = jd["mingWang"].ToString();
        if (jd["shengli"].ToString() == "1")
        {
            JsonData starJd = jd["passStar"];
            StarCount = int.Parse(starJd.ToString());
            // Keeps the best star count for each level. For example, a stored 2 and a new 3 give
            // 3, while a new 1 leaves 2.
            if (UserInfoJH.userStarInfo.ContainsKey(currentLv.ToString()))
            {
                if (StarCount > UserInfoJH.userStarInfo[currentLv.ToString()])
                    UserInfoJH.userStarInfo[currentLv.ToString()] = StarCount;
            }else
                UserInfoJH.userStarInfo.Add(currentLv.ToString(), StarCount);

            UM.jinBi.text = jd["usJinBi"].ToString();

            UserInfoJH.ShuLianDus = jd["shuliandu"];

            PC.updateMonExp(jd["newMos"]);
            JL.gameObject.SetActive(true);

            JsonData shengliData = jd["shengliData"];

            JL.expTxt.text = "经验+" + shengliData["exp"].ToString();
            JL.jinbiTxt.text = "金币+" + shengliData["jinbi"].ToString();
            //isShouCi
            if (shengliData["isShouCi"].ToString() == "1")
            {
                isShouCi = true;
            }

            //发放物品
            JsonData wpDatas = shengliData["wpData"];
            // If there is no drop, the item slot of the reward panel is hidden. Otherwise the
            // items are added to the inventory and shown.
            if (wpDatas == null)
            {
                JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else if (wpDatas != null)
            {
                JHDataTools.addUserWuPin(wpDatas);
                JL.setWp(wpDatas["wupinId"].ToString(), wpDatas["name"].ToString(), wpDatas["wpCount"].ToString());
            }
            // Recomputes the star total, which can lower the chosen difficulty.
            AD.levelDifficulty.ReshLevelDifficlty();
        }
        else
        {
            JL.gameObject.SetActive(false);
        }
        PC.currentMaoXianLv = currentLv;
        PC.startPK(jd, nms, pkOver,-1, StarCount);


        // Levels are numbered from 1, so level n is maoxians[n-1].
        PC.maoxGuan = MXC.maoxians[currentLv-1].transform.Find("Grade");
    }


    public void pkOver()
    {


        UM.maoxianLevel = maoxianLevel;
        JL.gameObject.SetActive(false);
        // For example, an unlocked level of 5 with 10 buttons lights maoxians[4] and centres the
        // marker on it. A level past the last button skips this step.
        if (UM.maoxianLevel - 1 < MXC.maoxians.Count)
        {
            MXC.maoxians[UM.maoxianLevel - 1].image.color = new Color(1, 1, 1);
            selectEffGm.SetParent(MXC.maoxians[UM.maoxianLevel - 1].transform,false);
            selectEffGm.anchoredPosition = new Vector2(0, 0);
            MXC.updateMinGame();
        }
        if (isShouCi)
        {
            AppGlobal.UM.newPlayerGuide.maoXianOverTalk(maoxianLevel);
        }
    }
}
