/*
 * Shows the player's equipment, gene and 盘古石 items that no creature is wearing in a paged grid of
 * eight slots. It also shows the three items worn by the selected creature and sends equip,
 * unequip and skill-learning requests to the server. OnEnable rebuilds zhuangbeiList from
 * UserInfoJH.userWupinList, and MakeUIUpdate pages it into mosList while recording each slot's
 * uWpId in wupinIds. A click on a grid slot or on a worn slot opens showWuPinDialog, which stores
 * the action kind in DialogZbType; zhuangbeiZb then posts the matching request for currentWuPinId.
 * Each success handler replaces the creature in UserInfoJH.userMonsters, updates the local item
 * data and redraws both the grid and the worn slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 物品选择
/// </summary>
public class WupinSelect : MonoBehaviour
{
    public Text pageTxt;//页数
    public Image zb1;//装备1
    public Image zb2;//装备2
    public Image zbjy;//装备基因
    public Sprite defaultWupinSp;//空装备
    public MonsterSelect monsterSelect;
    public UIUtilManager UM;
    public Transform wupinParent;
    public GameObject zhuangBeiDialog;//装备弹框
    public Text zbname;  //装备名称
    public Text zbType;  //类型
    public Text zbDes;   //描述
    public Text zbShuxing;//属性字符串
    public Text zbPinZhiTxt;//品质描述
    public Text dialogSuTxt;
    public Image Zbicon;

    /// <summary>
    /// Index into zhuangbeiList of the last clicked grid item. zhuangBeiClickItem sets it and
    /// hu_resultHandler removes that entry after a successful equip.
    /// </summary>
    int currentListId;//在装备表中的id
    /// <summary>
    /// Number of pages, rounded up from zhuangbeiList.Count / 8 in MakeUIUpdate. It becomes 0 when
    /// the list is empty, which nextPage and upPage treat as nothing to page.
    /// </summary>
    private int allPage = 1;//总数 
    private int currentPage = 1;
    /// <summary>
    /// Filled in Awake from wupinParent's children in sibling order. MakeUIUpdate indexes slots 0
    /// to 7, so wupinParent needs at least eight Button children.
    /// </summary>
    private List<Button> mosList = new List<Button>();//物品按钮栏
    /// <summary>
    /// uWpId shown in each of the eight visible slots, or an empty string for an empty slot.
    /// zhuangBeiClickItem uses the empty value to ignore clicks.
    /// </summary>
    private string[] wupinIds = new string[8];
    private List<WupinData> zhuangbeiList = new List<WupinData>();//装备展示列表
    /// <summary>
    /// wpId of the worn gene at 0, the first equipment at 1 and the second at 2. Each entry is an
    /// empty string when nothing is worn there. The order differs from zbOverIds.
    /// </summary>
    public string[] zbnums=new string[3];
    /// <summary>
    /// uWpId of the item the next request acts on. Clicking a grid slot or a worn slot sets it.
    /// </summary>
    private string currentWuPinId = "0"; //当前物品在包包的id
    /// <summary>
    /// Action chosen in the dialog: 1 equip, 2 unequip, 3 learn a skill. showWuPinDialog writes it
    /// and zhuangbeiZb reads it.
    /// </summary>
    private int DialogZbType = 1;
    /// <summary>
    /// uWpId of the worn first equipment, second equipment and gene, in that order, or null for an
    /// empty slot; zhuangbeiUP relies on the null.
    /// </summary>
    private string[] zbOverIds = new string[3];


    private void Awake()
    {
        for (int i = 0; i < wupinParent.childCount; i++)
        {
            mosList.Add(wupinParent.GetChild(i).GetComponent<Button>());
        }
    }
    /// <summary>
    /// Keeps only items with guaiWuId "0" whose type is 装备, 基因 or 盘古石, in the dictionary's
    /// enumeration order. It does not reset currentPage.
    /// </summary>
    private void initZhuangbeiWupin()
    {
        zhuangbeiList.Clear();//装备展示列表
        foreach (WupinData wpd in UserInfoJH.userWupinList.Values)//找到装备或者基因
        {
            if (wpd.guaiWuId == "0")
            {
                if (wpd.type == "装备" || wpd.type == "基因" || wpd.type == "盘古石")
                {
                    zhuangbeiList.Add(wpd);
                }
            }
        }
        MakeUIUpdate();
    } 

    private void OnEnable()
    {
        initZhuangbeiWupin();
    }
    private void OnDisable()
    {
        zhuangbeiList.Clear();
    }
    /// <summary>
    /// 切换生物时刷新其装备显示
    /// </summary>
    public void selectMonsterToZBChange(string guaiwuId)
    {
        zb1.overrideSprite = null;
        zb2.overrideSprite = null;
        zbjy.overrideSprite = null;
        // zbcount routes the first equipment found to zb1 and every later one to zb2. With three
        // worn equipments, the last one enumerated ends up in zb2, and a later gene likewise
        // overwrites an earlier one.
        int zbcount = 1;
        zbOverIds[0] = null;
        zbOverIds[1] = null;
        zbOverIds[2] = null;
        zbnums[0] = string.Empty;
        zbnums[1] = string.Empty;
        zbnums[2] = string.Empty; ;
        foreach (WupinData wpd in UserInfoJH.userWupinList.Values)//默认装备
        {
            // The "0" check stops items lying in the bag from being drawn as worn when no creature
            // is selected.
            if (wpd.guaiWuId == guaiwuId && guaiwuId!="0")
            {
                Sprite sp =JhUtils.getWuPiIcon(wpd.wpId, false);
                if (wpd.type == "基因")
                {
                    zbnums[0] = wpd.wpId;
                    zbjy.overrideSprite = sp;
                    zbOverIds[2] = wpd.uWpId;
                }
                if (zbcount == 1)
                {
                    if (wpd.type == "装备")
                    {
                        zbnums[1] = wpd.wpId;
                        zb1.overrideSprite = sp;
                        zbcount++;
                        zbOverIds[0] = wpd.uWpId;
                    }
                }
                else
                {
                    if (wpd.type == "装备")
                    {
                        zbnums[2] = wpd.wpId;
                        zbOverIds[1] = wpd.uWpId;
                        zb2.overrideSprite = sp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 刷新可选物品icon
    /// </summary>
    void MakeUIUpdate()
    {
        // Rounds up: 17 items give 17 / 8 = 2 with remainder 1, so 3 pages. An empty list gives 0
        // and the label reads "1/0".
        allPage = zhuangbeiList.Count / 8;
        if (zhuangbeiList.Count % 8 != 0)
        {
            allPage++;
        }

        pageTxt.text = currentPage + "/" + allPage;//页面数
        //开始取出 8 个装备
        //创建列表
        int staticCurList = (currentPage - 1) * 8;//页数

        int startIndex = 0;//当前UI指引
        // Page 2 covers list indices 8 to 15 while startIndex walks slots 0 to 7. Indices past the
        // list end leave their slot empty.
        for (int i = staticCurList; i < staticCurList + 8; i++, startIndex++)
        {
            // Each slot is reset before it is filled so that items from the previous page do not
            // stay in slots this page leaves empty.
            mosList[startIndex].image.sprite = defaultWupinSp;
            mosList[startIndex].transform.Find("name").GetComponent<Text>().text = string.Empty;
            Text num = mosList[startIndex].transform.Find("num").GetComponent<Text>();
            num.gameObject.SetActive(false);
            wupinIds[startIndex] = string.Empty;
            if (i < zhuangbeiList.Count)
            {
                wupinIds[startIndex] = zhuangbeiList[i].uWpId;
                Sprite sp = JhUtils.getWuPiIcon(zhuangbeiList[i].wpId, false);
                mosList[startIndex].image.sprite = sp;
                mosList[startIndex].transform.Find("name").GetComponent<Text>().text =zhuangbeiList[i].name;
                    
                // The count badge appears only for stacks larger than one.
                if (zhuangbeiList[i].count > 1)
                {
                    num.gameObject.SetActive(true);
                    num.text = zhuangbeiList[i].count.ToString();//数量为1个时不显示
                }
            }
        }
    }

    /// <summary>
    /// 待装备表 下一页
    /// </summary>
    public void nextPage()
    {
        if (allPage == 0)
        {
            return;
        }
        currentPage++;
        // Clamps at the last page: with allPage 3, pressing next on page 3 stays on page 3 and
        // just redraws.
        if (currentPage > allPage)
        {
            currentPage = allPage;
        }
        pageTxt.text = currentPage + "/" + allPage;
        //开始取出 8 个装备
        MakeUIUpdate();
     

    }
    /// <summary>
    /// 待装备表 上一页
    /// </summary>
    public void upPage()
    {
        if (allPage == 0)
        {
            return;
        }
        currentPage--;
        // Clamps at the first page, so pressing back on page 1 redraws page 1.
        if (currentPage == 0)
        {
            currentPage = 1;
        }
        pageTxt.text = currentPage + "/" + allPage;
        MakeUIUpdate();

    }
        
    /// <summary>
    /// 列表-点击切换装备
    /// </summary>
    /// <param name="index"></param>
    public void zhuangBeiClickItem(int index)
    {
        Debug.Log(index);
        //判断是否空了
        if (wupinIds[index] == null || wupinIds[index] == string.Empty)
        {
            Debug.Log("空");
            return;
        }
        int staticCurList = (currentPage - 1) * 8;//页数
        // Converts the visible slot back to a list index: slot 3 on page 2 gives 8 + 3 = 11.
        currentListId = staticCurList + index;
        WupinData wdd = zhuangbeiList[currentListId];
        currentWuPinId = wdd.uWpId;

        Sprite sp = mosList[index].image.sprite;
        // 盘古石 items open the dialog in learn mode (3); every other type opens it in equip mode
        // (1).
        if(wdd.type == "盘古石")
        {
            showWuPinDialog(wdd, sp, 3);
        }
        else
        {
            showWuPinDialog(wdd, sp, 1);
        }
       
    }
    /// <summary>
    /// 显示选中弹框
    /// </summary>
    private void showWuPinDialog(WupinData wdd, Sprite sp, int type)
    {
        //装备 基因
        DialogZbType = type;
        zbShuxing.gameObject.SetActive(true);
        if (type == 1)
        {
            dialogSuTxt.text = "装备";
        }
        if (type == 2)
        {
            dialogSuTxt.text = "卸下";
        }
        if (type == 3)
        {
            dialogSuTxt.text = "学习";
        }

        zbname.text = wdd.name;
        zbType.text = "类型:" + wdd.type;
        zbPinZhiTxt.text = JhDataInfo.getZhuangBeiPinJi(wdd.wpLevel);//品级
        zbDes.text = wdd.description;
        Zbicon.sprite = sp;
        string str = JHDataTools.getZhuangBeiShuXing(wdd);
        zbShuxing.text = str;

        // skils is split on '|' and its second field is used as a key into UserInfoJH.Skills. A
        // value of "-1" adds no skill text.
        if (wdd.type == "盘古石") //目前只有学习技能
        {
          string[] strs =  wdd.skils.Split('|');
            if (strs[1] != "-1")
            {
                zbShuxing.text += "<color=#CCF6FFFF>(" + UserInfoJH.Skills[strs[1]].zhongzu + ")</color>\n" + UserInfoJH.Skills[strs[1]].description;
            }
        }
        zhuangBeiDialog.SetActive(true);
    }

   /// <summary>
   /// 卸下
   /// </summary>
   /// <param name="index"></param>
    public void zhuangbeiUP(int index)
    {
        // index follows zbOverIds: 0 is the first equipment, 1 the second and 2 the gene. A null
        // entry means that slot is empty.
        if(zbOverIds[index] == null)
        {
            Debug.Log("没有装备");
            return;
        }
        string uwpId = zbOverIds[index];
        currentWuPinId = uwpId;
        WupinData wdd = UserInfoJH.userWupinList[uwpId];
        Sprite sp = null;
        // The dialog icon is taken from the worn slot's override sprite rather than looked up
        // again.
        switch (index)
        {
            case 0:
                sp = zb1.overrideSprite;                           
                break;
            case 1:
                sp = zb2.overrideSprite;                           
                break;
            case 2:
                sp = zbjy.overrideSprite;
                break;
            default:
                break;
        }
        showWuPinDialog(wdd, sp, 2);
      
    }

    /// <summary>
    /// Runs the action stored in DialogZbType for currentWuPinId. A creature must be selected
    /// first; MonsterSelect.currentUserMosId being empty aborts with a message.
    /// </summary>
    public void zhuangbeiZb()
    {
        
        zhuangBeiDialog.SetActive(false);
        if (MonsterSelect.currentUserMosId == string.Empty)
        {
            UM.messageRect.showMessage("你还没有选择左边的生物噢");
            return;
        }

        if (DialogZbType == 1)
        {
            UM.loding.showLoding();
            HtppUtil htu = new HtppUtil();
            WWWForm www = new WWWForm();
            // Both ids are encrypted with AppGlobal.MMKey before posting, as in the other requests
            // here.
            www.AddField("guaiId", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
            www.AddField("zbId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
            htu.resultHandler += hu_resultHandler;
            htu.post(AppGlobal.SERVER_IP + ServerAction.zhuangbei, www);
        }
        if (DialogZbType == 2)
        {
            UM.loding.showLoding();
            HtppUtil htu = new HtppUtil();
            WWWForm www = new WWWForm();
            www.AddField("zbId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
            htu.resultHandler += hu_resultHandlerOut;
            htu.post(AppGlobal.SERVER_IP + ServerAction.zhuangBeiUp, www);
        }
        if(DialogZbType == 3) 
        {
            // Learning asks for confirmation first; studySkill runs only when the player confirms.
            UM.dialogisOK.openDialog("学习技能有可能替换其他技能,最高可以学习到4个,是否确定学习该技能",  "确定", "取消", studySkill, null);
        }     
    }

    private void studySkill() 
    {
        UM.loding.showLoding();
        HtppUtil htu = new HtppUtil();
        WWWForm www = new WWWForm();
        www.AddField("uwpId", JHCodeUtil.Encrypt(currentWuPinId, AppGlobal.MMKey));
        www.AddField("gwId", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
        htu.resultHandler += studySk_result;
        htu.post(AppGlobal.SERVER_IP + ServerAction.studySk, www);
    }

    /// <summary>
    /// On success the server returns the learned skill in stId and the forgotten one in ywId. The
    /// creature is replaced from newMos, one unit of the 盘古石 is removed and the grid is rebuilt.
    /// </summary>
    private void studySk_result(WWW www, LitJson.JsonData jd)
    {
        UM.loding.closeLoding();
        //网络链接失败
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
        //	状态 状态 -1 服务器异常 1 成功 2 失败
        if (jd["state"].ToString() == "2")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        string sid = jd["stId"].ToString();
        string wangiId = jd["ywId"].ToString();//忘却的技能
        if (jd["state"].ToString() == "1")
        {
            string name = UserInfoJH.userMonsters[MonsterSelect.currentUserMosId].name;
            // A ywId of "0" means no existing skill was replaced.
            if (wangiId == "0")
            {
                UM.messageRect.showMessage("恭喜你,你的"+ name+"聪慧的学会了" + UserInfoJH.Skills[sid].name);
            }
            else
            {
                UM.messageRect.showMessage("恭喜你,你的" + name + "学会了" + UserInfoJH.Skills[sid].name + ",但却遗忘了" + UserInfoJH.Skills[wangiId].name);
            }          

            Monsters m = JHDataTools.getMonster(jd["newMos"][0]);
            UserInfoJH.userMonsters[MonsterSelect.currentUserMosId] = m;
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);
            JHDataTools.removeUserWuPin(currentWuPinId, 1);
            initZhuangbeiWupin();
            monsterSelect.lockGm.SetActive(false);
        }
    }
    //卸载
    private void hu_resultHandlerOut(WWW www, LitJson.JsonData jd)
    {
        UM.loding.closeLoding();
        //网络链接失败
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
        // On success the removed item is marked as unworn and appended to zhuangbeiList without a
        // full rebuild, so it shows at the end of the grid.
        if (jd["state"].ToString() == "1")
        {
            UM.messageRect.showMessage("操作成功");

          Monsters  m = JHDataTools.getMonster(jd["mos"][0]);
            // The creature is stored under the userMoId the server returned.
            UserInfoJH.userMonsters[m.userMoId] = m;
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);

            WupinData wd = UserInfoJH.userWupinList[currentWuPinId];
            wd.guaiWuId = "0";
            zhuangbeiList.Add(wd);

            MakeUIUpdate();//状态改变
            selectMonsterToZBChange(MonsterSelect.currentUserMosId);//更改装备显示界面
        }
        else
        {
            UM.messageRect.showMessage("卸下失败");
        }
    }
    void hu_resultHandler(WWW www, LitJson.JsonData jd)
    {
        UM.loding.closeLoding();
        //网络链接失败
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
        // The server's msg is shown whatever the state.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if(jd["state"].ToString()== "1")
        {
            //新装备
            Monsters m = JHDataTools.getMonster(jd["mos"][0]);
            UserInfoJH.userMonsters[m.userMoId] = m;
            monsterSelect.moSelect(MonsterSelect.currentUserMosId);//状态改变

            // Once the item carries the creature's id, initZhuangbeiWupin leaves it out of the
            // rebuilt list.
            UserInfoJH.userWupinList[currentWuPinId].guaiWuId = MonsterSelect.currentUserMosId;
            //删除列表
            zhuangbeiList.RemoveAt(currentListId);
            initZhuangbeiWupin();//刷新
            MakeUIUpdate();//状态改变
            selectMonsterToZBChange(MonsterSelect.currentUserMosId);//更改装备显示界面
        }
    }

    public void CloseZBDialog()
    {
        zhuangBeiDialog.SetActive(false);
    }
}
