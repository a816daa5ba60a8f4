/*
 * Drives the nine battle positions and the formation (阵法) list that sets a bonus for each
 * position. On enable, init redraws the positions from UserInfoJH.userMonsters, using each
 * monster's 1-based pkPostion as its slot. getZfInfo then fetches the formation list from the
 * server. Clicking an occupied position asks the server to remove that monster; on success the
 * slot, the local monster record and BuZhenSelectMonster are updated. Choosing a different
 * formation posts the change, and refreshPanUI rewrites each position's bonus text from that
 * formation's p1 to p9 fields. The list's buttons are destroyed on disable, so the next enable
 * does not add a second set.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PkPostion : MonoBehaviour
{

    /// <summary>
    /// 按键
    /// </summary>
    public Button[] pkMonsters = new Button[9];//9个上阵按钮
    public UIUtilManager UM;
    public Sprite defalutMosIcon;
    private Vector2 defaultSize = new Vector2(130, 130);
    public Text shangzhenTxt;
    public BuZhenSelectMonster BSM;
    /// <summary>
    /// Maps slot index 0 to 8 to a user monster id and is rebuilt by init; a slot responds to
    /// clicks only when it has an entry.
    /// </summary>
    public Dictionary<int, string> monsterIdList;
    /// <summary>
    /// Number of placed monsters, shown in shangzhenTxt against UM.maxShangZhen.
    /// </summary>
    private int shangzhenCount = 0;

    /// <summary>
    /// Slot whose removal request is in flight; the result handler reads it to know which slot to
    /// clear.
    /// </summary>
    public int currentIndex;
    public Talk TK;
    public Adventure AV;

    public GameObject buzhenGm;

    public InitScenceWindowMain ISWM;


    #region ==========阵法相关==========

    public Transform panParentTrs;
    public Transform zFContent;
    public Button zfBtn;

    /// <summary>
    /// Formation array from the last getZfInfo reply; refreshPanUI refuses to run while it is null.
    /// </summary>
    private JsonData zhenFaData;//当前阵法数据

    /// <summary>
    /// 0 stands for no formation, matching the empty first button.
    /// </summary>
    private int currentId;//玩家当前拥有阵法
    private int tempId;//玩家点击的阵法

    private List<Transform> zfBtns = new List<Transform>();//阵法按钮
    /// <summary>
    /// Maps zfid to a button index in zfBtns; index 0 is always the empty formation with id 0.
    /// </summary>
    private Dictionary<int, int> posDics = new Dictionary<int, int>();//阵法id=>阵法索引  用来管理显示
    #endregion


    private void Awake()
    {
        //初始化按键
        for (int i = 0; i < 9; i++)
        {
            // Copied per iteration because a for loop variable is shared by every lambda; without
            // the copy each button would call pkClickDown(9).
            int index = i;
            pkMonsters[i].onClick.AddListener(() =>
            {
                pkClickDown(index);
            });
        }
    }

    private void OnEnable()
    {
        // init runs first, so positions reflect local data before the formation request returns.
        init();
        getZfInfo();
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    public void init()
    {
        // All nine slots are reset to the default icon and size, with labels hidden and bar
        // entries shown, before placed monsters are drawn back in.
        shangzhenCount = 0;
        for (int i = 0; i < 9; i++)
        {
            pkMonsters[i].image.overrideSprite = defalutMosIcon;
            pkMonsters[i].image.rectTransform.sizeDelta = defaultSize;
            pkMonsters[i].transform.parent.GetChild(1).gameObject.SetActive(false);
            pkMonsters[i].transform.parent.Find("des").gameObject.SetActive(false);


            //出战栏
            panParentTrs.GetChild(i).GetChild(0).gameObject.SetActive(true);

        }
        monsterIdList = new Dictionary<int, string>();
        foreach (Monsters temp in UserInfoJH.userMonsters.Values)
        {
            if (temp.pkPostion > 0)
            {
                shangzhenCount++;
                // pkPostion is 1-based, so position 3 goes to slot index 2; two monsters with the
                // same position make Add throw, and a position above 9 is out of range for
                // pkMonsters.
                monsterIdList.Add(temp.pkPostion - 1, temp.userMoId);
                Button button = pkMonsters[temp.pkPostion - 1];
                button.image.overrideSprite = JhUtils.getMonseterModel(temp.mid);
                button.image.SetNativeSize();
                // Native size scaled by 0.8, the same scaling as the drag icon.
                button.image.rectTransform.sizeDelta = new Vector2(button.image.rectTransform.sizeDelta.x * 0.8f, button.image.rectTransform.sizeDelta.y * 0.8f);
                //出战栏
                panParentTrs.GetChild(temp.pkPostion - 1).GetChild(0).gameObject.SetActive(false);

                if (temp.isBY == "1")
                {
                    JhDataInfo.setByColor(temp.byColor, button.image);
                }
                else
                {
                    button.image.material = null;
                }

                Text monsterName = button.transform.parent.Find("name").GetComponent<Text>();
                monsterName.gameObject.SetActive(true);
                monsterName.text = temp.name;

                button.transform.parent.Find("des").gameObject.SetActive(true);



            }
        }
        // With no placed monsters, the counter text keeps its previous value.
        if (shangzhenCount > 0)
        {
            shangzhenTxt.text = shangzhenCount + "/" + UM.maxShangZhen;
        }
    }

    /// <summary>
    /// 点击出战怪物
    /// </summary>
    /// <param name="index"></param>
    public void pkClickDown(int index)
    {
        // Empty slots do nothing; only a slot holding a monster sends the removal request.
        if (!monsterIdList.ContainsKey(index))
        {
            return;
        }
        currentIndex = index;
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm www = new WWWForm();
        www.AddField("usGuaiWuId", JHCodeUtil.Encrypt(monsterIdList[index], AppGlobal.MMKey));
        hu.resultHandler += pkDwon_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.removePkPostion, www);


    }

    private void pkDwon_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
        }
        else
        {

            // Only state 1 clears the slot; any other state just shows the server message.
            if (jd["state"].ToString() == "1")
            {
                pkMonsters[currentIndex].image.overrideSprite = defalutMosIcon;
                pkMonsters[currentIndex].image.rectTransform.sizeDelta = defaultSize;
                pkMonsters[currentIndex].transform.parent.GetChild(1).gameObject.SetActive(false);

                //出战栏
                panParentTrs.GetChild(currentIndex).GetChild(0).gameObject.SetActive(true);

                pkMonsters[currentIndex].transform.parent.Find("des").gameObject.SetActive(false);
                // The monster's local pkPostion becomes 0 before its slot entry is removed, and
                // initSelectMos then redraws the selection page so its placed marker disappears.
                UserInfoJH.userMonsters[monsterIdList[currentIndex]].pkPostion = 0;
                monsterIdList.Remove(currentIndex);
                shangzhenCount--;
                shangzhenTxt.text = shangzhenCount + "/" + UM.maxShangZhen;
                BSM.initSelectMos();

            }
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }



    public void newPlayer()
    {
        AppGlobal.UM.newPlayerGuide.toFirstMaoLv3();

    }

    #region ==========阵法==========

    #region ====读取阵法信息====
    /// <summary>
    /// Posts an empty form; the reply goes to ZfInfo_resultHandler.
    /// </summary>
    private void getZfInfo()
    {
        AppGlobal.UM.loding.showLoding();
        var hu = new HtppUtil();
        var www = new WWWForm();
        hu.resultHandler += ZfInfo_resultHandler;

        hu.post(AppGlobal.SERVER_IP + ServerAction.getZfInfo, www);
    }

    private void ZfInfo_resultHandler(WWW www, JsonData jd)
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

        // State 0 is a failure: the message is shown and the list is left as it was.
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        updateZf(jd);

    }

    //清理阵法列表
    private void clearZf()
    {
        foreach (Transform child in zFContent)
        {
            Destroy(child.gameObject);
        }
    }

    //更新阵法列表
    private void updateZf(JsonData jd)
    {
        //清理
        zfBtns.Clear();
        // Only the bookkeeping collections are cleared here; the button objects themselves are
        // destroyed by clearZf on disable.
        posDics.Clear();

        //更新数据
        zhenFaData = jd["data"];
        // did is the formation the player is using, 0 when none.
        int did = JHJsonUtils.optionInt(jd, "did");//当前玩家阵法
        currentId = did;

        //这里第一个永远是0 就创建一个空的按钮
        for (int i = 0; i < zhenFaData.Count + 1; i++)
        {
            // There is one more button than data entries: button 0 is the empty formation with id
            // 0 and keeps the template text, and button i shows data[i - 1]. With zfids 5 and 7,
            // posDics becomes {0:0, 5:1, 7:2}; a repeated zfid makes Add throw.
            Button tempZfBtn = Instantiate(zfBtn);
            tempZfBtn.transform.SetParent(zFContent, false);
            zfBtns.Add(tempZfBtn.transform);

            int id = 0;
            if (i > 0)
            {
                id = JHJsonUtils.optionInt(zhenFaData[i - 1], "zfid");
                tempZfBtn.GetComponentInChildren<Text>().text = JHJsonUtils.optionString(zhenFaData[i - 1], "zName");
            }
            posDics.Add(id, i);
            tempZfBtn.onClick.AddListener(() =>
            {
                // id is declared inside the loop, so each button's lambda keeps its own value.
                tempId = id;

                // Picking the formation already in use shows a message and sends nothing.
                if (currentId == tempId)
                {
                    AppGlobal.UM.messageRect.showMessage("你已经切换为当前阵法了!");
                    return;
                }

                changeZf();
            });
        }

        //刷新面板UI
        refreshPanUI();

    }


    #endregion

    #region ====切换阵法====
    private void changeZf()
    {
        AppGlobal.UM.loding.showLoding();
        var hu = new HtppUtil();
        var www = new WWWForm();
        // The chosen id is encrypted with AppGlobal.MMKey, like the other requests.
        www.AddField("zfid", JHCodeUtil.Encrypt(tempId.ToString(), AppGlobal.MMKey));
        hu.resultHandler += useZf_resultHandler;

        hu.post(AppGlobal.SERVER_IP + ServerAction.userZf, www);
    }

    private void useZf_resultHandler(WWW www, JsonData jd)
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

        // The server message is shown whether or not the change succeeded.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "0")
        {
            return;
        }

        // currentId moves only after a state other than 0, so a failed change keeps the old
        // highlight.
        currentId = tempId;

        refreshPanUI();

    }
    #endregion

    #region ====刷新阵法面板====
    private void refreshPanUI()
    {
        if (zhenFaData == null)
        {
            AppGlobal.UM.messageRect.showMessage("数据异常");
            return;
        }

        foreach (Transform child in zFContent)
        {
            child.Find("show").gameObject.SetActive(false);
        }

        // The lookup throws if currentId is not among the ids added by updateZf.
        int index = posDics[currentId];
        if (currentId != 0)
        {
            zfBtns[index].Find("show").gameObject.SetActive(true);
            // Button index i maps to data[i - 1], since button 0 is the empty formation.
            JsonData zf = zhenFaData[index - 1];
            for (int i = 1; i <= 9; i++)
            {
                // Fields p1 to p9 give each position's bonus: "-1" means none; otherwise the field
                // is a key and a factor joined by '|'.
                string zpz = JHJsonUtils.optionString(zf, "p" + i);
                Button panBtn = pkMonsters[i - 1];
                Text pzDes = panBtn.transform.parent.Find("des").GetComponent<Text>();
                if (zpz.Equals("-1"))
                {
                    pzDes.text = "<size=20>(无加成)</size>";

                    panParentTrs.GetChild(i - 1).GetChild(0).GetComponent<Text>().text = i + "\n<color=#7EFDE2FF><size=20>(无加成)</size></color>";
                }
                else
                {
                    string pinYing = zpz.Split('|')[0];
                    // The factor becomes a whole percent, truncated toward zero. 0.25 gives 25 and
                    // "+25"; -0.5 gives -50, which the next branch writes as "-50" instead of
                    // "+-50".
                    int jiacheng = (int)(float.Parse(zpz.Split('|')[1]) * 100);
                    string fuhao = "+" + jiacheng;
                    if (jiacheng < 0)
                    {
                        fuhao = "-" + Mathf.Abs(jiacheng);
                    }
                    // The key is looked up in UserInfoJH.allSkillCanshu for the label shown before
                    // the percent.
                    pzDes.text = "<size=20>(" + UserInfoJH.allSkillCanshu[pinYing] + fuhao + "%)</size>";

                    // The bar label puts the position number on its first line and the same bonus
                    // below it in colored, smaller text.
                    panParentTrs.GetChild(i - 1).GetChild(0).GetComponent<Text>().text = i + "\n<color=#7EFDE2FF><size=20>(" + UserInfoJH.allSkillCanshu[pinYing] + fuhao + "%)</size></color>";

                }

            }

        }
        else
        {
            // With no formation, every position shows no bonus and only the empty button is
            // marked.
            zfBtns[index].Find("show").gameObject.SetActive(true);
            for (int i = 1; i <= 9; i++)
            {
                Button panBtn = pkMonsters[i - 1];
                Text pzDes = panBtn.transform.parent.Find("des").GetComponent<Text>();
                pzDes.text = "<size=20>(无加成)</size>";
                panParentTrs.GetChild(i - 1).GetChild(0).GetComponent<Text>().text = i + "\n<color=#7EFDE2FF><size=20>(无加成)</size></color>";

            }
        }

    }
    #endregion


    /// <summary>
    /// Pairs with OnEnable, which fetches and rebuilds the formation list each time the panel is
    /// shown.
    /// </summary>
    private void OnDisable()
    {
        clearZf();// 清理掉以防下次重复加载
    }

    #endregion


}
