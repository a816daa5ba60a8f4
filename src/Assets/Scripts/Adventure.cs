/*
 * Opens one map's stage panel from the map list, but only once the adventure has reached that map,
 * and lets the player claim that map's star rewards from the server. openLevel turns a 1-based map
 * number into a 0-based index and stores it in the openMap field. It then refreshes the star total
 * and the difficulty view and binds the reward button, while openMaps returns to the map list. The
 * reward request and the claim request both end in refreshUI, which rebuilds the reward tiers from
 * the server's "data". GetSumStar adds up the stars that UserInfoJH.userStarInfo holds for the ten
 * stages of one map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class Adventure : MonoBehaviour
{
    public GameObject maps;
    public Button RewardBt;
    public GameObject rewardPanel, getRewardItem;
    public LevelDifficulty levelDifficulty;
    /// <summary>
    /// 0-based index of the map last opened; openLevel sets it before ReshMapSumStar and
    /// ReshLevelDifficlty read it.
    /// </summary>
    private int openMap;
    /// <summary>
    /// Map names by 0-based index; only read to name the map that must be cleared first.
    /// </summary>
    public static string[] MAPS = new string[] { "诺森德", "白杨谷", "达拉然", "边缘之地", "黑色城堡", "寒域", "沉海遗迹" };

    [HideInInspector]
    public GameObject currentLevel;
    /// <summary>
    /// Stage panels by 0-based map index, the same index as MAPS.
    /// </summary>
    public List<GameObject> levelList;

    public void openLevel(int level)
    {
        // Callers pass a 1-based map number; from here on level is 0-based.
        level--;
        // Highest openable 0-based map, derived from the stage number maoxianLevel: 25 / 10 gives
        // 2, the third map.
        int openMap = AppGlobal.UM.maoxianLevel / 10;
        // A multiple of ten still belongs to the earlier map, so 20 gives 2 - 1 = 1; for positive
        // values this equals (maoxianLevel - 1) / 10.
        if(AppGlobal.UM.maoxianLevel>0&& AppGlobal.UM.maoxianLevel%10==0)
        {
            openMap--;
        }
        if (openMap < level)
        {
            // Here level is above a non-negative openMap, so level - 1 is a valid index and names
            // the map before the requested one.
            AppGlobal.UM.messageRect.showMessage("通关" + MAPS[level - 1] + "后开启");
            return;
        }
        if (currentLevel != null)
        {
            currentLevel.SetActive(false);
        }
        gameObject.SetActive(true);
        currentLevel = levelList[level];
        // Assigns the field, not the local of the same name, before the two refresh calls that
        // read it.
        this.openMap = level;
        ReshMapSumStar();
        ReshLevelDifficlty();
        AppGlobal.UM.setActiveForAnim(currentLevel, true);
        AppGlobal.UM.setActiveForAnim(maps, false);
        // Clearing first keeps repeated opens from stacking handlers, so one click sends one
        // request for the map now shown.
        RewardBt.onClick.RemoveAllListeners();
        RewardBt.onClick.AddListener(delegate
        {
            RewardForMap(level);
        });
    }
    public void openMaps()
    {
        maps.SetActive(true);
        if (currentLevel != null)
        {
            AppGlobal.UM.setActiveForAnim(currentLevel, false);
        }
    }

    private void RewardForMap(int mapNum)
    {
        WWWForm form = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        HtppUtil huJs = new HtppUtil();
        form.AddField("mapId", JHCodeUtil.Encrypt(mapNum.ToString(), AppGlobal.MMKey));
        huJs.resultHandler += new HtppUtil.ResultEvent(GetStarRewardResult);
        huJs.post(AppGlobal.SERVER_IP + ServerAction.getMapStarJlInfo, form);
    }

    private void GetStarRewardResult(WWW www, JsonData jd)
    {
        // Loading is closed before any check, so every outcome clears it.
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

        // Only a "state" of "1" counts as success; any other value shows the server's "msg".
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        refreshUI(jd);
        rewardPanel.SetActive(true);
    }
   
    private void refreshUI(JsonData jd)
    {
        JsonData data = jd["data"];
        Transform content = rewardPanel.transform.Find("GetRewardItem/content");
        // Old tier items are removed first, so a refresh, including the one after a claim,
        // replaces the tiers instead of adding to them.
        foreach (Transform vchild in content)
            GameObject.Destroy(vchild.gameObject);

        string mapID = JHJsonUtils.optionString(data, "mapId");
        rewardPanel.transform.Find("Bg/StarSum").GetComponent<Text>().text = GetSumStar(int.Parse(mapID)).ToString();
        // Three tiers at 10, 20 and 30 total stars; i is the threshold.
        for (int i = 10; i <= 30; i += 10)
        {
            GameObject vRe = GameObject.Instantiate(getRewardItem);
            vRe.transform.SetParent(content, false);
            Image[] image = new Image[4];
            for (int j = 0; j < vRe.transform.Find("RewardImagePanel").childCount; j++)
            {
                image[j] = vRe.transform.Find("RewardImagePanel").GetChild(j).GetComponent<Image>();
                image[j].gameObject.SetActive(false);
            }
            Button btn = vRe.transform.Find("GetBt").GetComponent<Button>();
            vRe.transform.Find("TipsBlack/tips").GetComponent<Text>().text = "总星级达到" + i + "可领取";
            // Each "starN" holds "id*count" entries split by '|'; "a*2|b*5" fills two slots
            // showing X2 and X5, while entries past the fourth or without a '*' are not shown.
            string wupin = JHJsonUtils.optionString(data, "star"+i);
            if (wupin !=null)
            {
                string[] vWps = wupin.Split('|');
                for (int j = 0, len = Mathf.Min(image.Length,vWps.Length); j < len; j++)
                {
                    string[] vtemp = vWps[j].Split('*');
                    if (vtemp.Length >= 2)
                    {
                        image[j].overrideSprite = JhUtils.getWuPiIcon(vtemp[0]);
                        image[j].GetComponent<Button>().onClick.AddListener(delegate
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(vtemp[0]);
                        });
                        image[j].transform.Find("Text").GetComponent<Text>().text = "X" + vtemp[1];
                        image[j].gameObject.SetActive(true);
                    }
                }
            }
            // An "lqN" of 0 means unclaimed and wires the claim button; any other value shows the
            // claimed state.
            int mLq= JHJsonUtils.optionInt(data, "lq"+i);
            if (mLq==0)
            {
                // A per-tier local (1, 2 or 3) gives each handler its own value; a closure over
                // the for variable i would only see its final value.
                int mStarCount = i / 10;
                btn.onClick.AddListener(delegate
                {
                    // Stars are recounted at click time, so tier 2 needs 20 in userStarInfo as it
                    // is then.
                    if (GetSumStar(int.Parse(mapID)) >= mStarCount*10)
                    {
                        WWWForm form = new WWWForm();
                        AppGlobal.UM.loding.showLoding();
                        HtppUtil huJs = new HtppUtil();
                        form.AddField("map", JHCodeUtil.Encrypt(mapID.ToString(), AppGlobal.MMKey));
                        form.AddField("hid", JHCodeUtil.Encrypt(mStarCount.ToString(), AppGlobal.MMKey));
                        huJs.resultHandler += new HtppUtil.ResultEvent(GetRewardOk);
                        huJs.post(AppGlobal.SERVER_IP + ServerAction.sureStarLq, form);
                    }
                    else
                    {
                        AppGlobal.UM.messageRect.showMessage("对不起，你的星级数不足"+ mStarCount * 10);
                    }
                });
            }
            else
            {
                btn.GetComponentInChildren<Text>().text = "已领取";
                btn.GetComponentInChildren<Image>().color = Color.gray; ;
            }
        }
    }

    private void GetRewardOk(WWW www, JsonData jd)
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
        // The claim reply goes back through refreshUI, so it must carry the same "data" fields; a
        // tier the server now marks as claimed turns gray.
        refreshUI(jd);
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wuPins"]);
    }

    public int GetSumStar(int map)
    {
        // Map n (1-based) covers stages (n-1)*10+1 to n*10, so map 2 sums stages 11 to 20; a stage
        // with no entry adds 0.
        int StartVp = (map - 1) * 10;
        int EndVp = map * 10;
        int currentStar = 0;
        for (int i = StartVp + 1; i <= EndVp; i++)
        {
            int vStar = 0;
            if (UserInfoJH.userStarInfo.ContainsKey(i.ToString()))
            {
                vStar = UserInfoJH.userStarInfo[i.ToString()];
            }
            currentStar += vStar;
        }
        return currentStar;
    }

    public void ReshMapSumStar()
    {
        // The +1 turns the 0-based openMap into the 1-based map that GetSumStar takes; this needs
        // currentLevel, which openLevel sets.
        currentLevel.transform.Find("AllStart").GetComponent<Text>().text = GetSumStar(openMap+1).ToString();
    }

    private void ReshLevelDifficlty() {
        levelDifficulty.currentMap = openMap;
        levelDifficulty.ReshLevelDifficlty();
    }
}
