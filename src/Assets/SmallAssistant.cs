/*
 * Builds an in-game assistant panel whose tabs list ways to obtain a resource or grow stronger,
 * each row opening the screen that provides it. At Start, FindAllRoad resolves scene panels under
 * Window, eleven Init methods fill one AssistantItemInfo list per tab, and Init binds each toggle
 * in TogList to the list at the same index. RefreshItem clears itemGrid and instantiates one row
 * per entry. It wires each row's button by path, by isEvent through AddEvent, or by OpenGm plus a
 * special code, and most button actions end in exit. The togZhongZu tab instead shows seven fixed
 * text rows from zhongZuInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects sprites, prefabs, toggles and itemGrid from the inspector; scene objects are looked up
/// by name in Awake and in Init.
/// </summary>
public class SmallAssistant : MonoBehaviour
{
    //图标
    public Sprite[] iconOriginal;

    /// <summary>
    /// Panel references filled by FindAllRoad. The Init methods store them in openGo so a row
    /// button can show them through OpenGm, and they stay null until FindAllRoad runs.
    /// </summary>
    private GameObject maoXianPanel;
    private GameObject qianCengTaPanel;
    private GameObject paiWeiPanel;
    private GameObject caiBaoPanel;
    private GameObject meiRiDaTiPanel;
    private GameObject wuPinPanel;
    private GameObject shopsPanel;
    private GameObject kaoGuPanel;
    private GameObject ranShaoPanel;
    private GameObject lingDiPanel;
    private GameObject shengWuPanel;
    private GameObject tianFuPanel;
    private GameObject chuangZhaoPanel;
    private GameObject friendPanel;
    private GameObject jingJiChangPanel;
    private GameObject buZhenPanel;
    private GameObject huoYuePanel;

    /// <summary>
    /// Init binds indexes 0 to 10 to the lists in its switch, special 8 sets TogList[6], and
    /// OnDisable turns index 0 on, so at least seven toggles are needed; any index past 10 gets an
    /// empty list.
    /// </summary>
    public Toggle[] TogList;
    /// <summary>
    /// Separate tab that shows the fixed rows from RefreshZhongZu rather than an AssistantItemInfo
    /// list.
    /// </summary>
    public Toggle togZhongZu;

    /// <summary>
    /// Row prefab for RefreshItem. It must contain children named icon, Name, Grade and Button, and
    /// Grade needs at least as many children as the highest grade used, which is 5.
    /// </summary>
    public GameObject itemPre;
    /// <summary>
    /// Row prefab for RefreshZhongZu, with children named icon and Info.
    /// </summary>
    public GameObject zhongZuItemPre;
    /// <summary>
    /// Parent of every generated row; CleanItem empties it before each rebuild.
    /// </summary>
    public Transform itemGrid;


    /// <summary>
    /// Set in Awake. The Init methods read its RiChang component for event entries, and AddEvent
    /// activates it before running an entry's handler.
    /// </summary>
    private Transform riChangHuoDong;
    /// <summary>
    /// Only shown by special code 3 in RefreshItem.
    /// </summary>
    private GameObject xianJiItem;

    /// <summary>
    /// Indexed 0 to 6 by RefreshZhongZu, so it needs at least seven sprites, in the same order as
    /// the zhongZuInfo cases.
    /// </summary>
    public Sprite[] zhongZuIcon;

    /// <summary>
    /// Resolves every panel reference from the object named Window. GameObject.Find only returns
    /// active objects, so Window must be active here, while Transform.Find also reaches inactive
    /// children, so hidden dialogs are still found. A wrong path makes Find return null and the
    /// .gameObject access throw.
    /// </summary>
    private void FindAllRoad()
    {
        Transform Window = GameObject.Find("Window").transform;
        maoXianPanel = Window.Find("maps").gameObject;
        qianCengTaPanel = Window.Find("dialog/qianCengTa").gameObject;
        paiWeiPanel = Window.Find("dialog/paiwei").gameObject;
        caiBaoPanel = Window.Find("dialog/escort").gameObject;
        wuPinPanel = Window.Find("dialog/backpacks").gameObject;
        meiRiDaTiPanel = Window.Find("dialog/dati").gameObject;
        shopsPanel = Window.Find("dialog/shops").gameObject;
        kaoGuPanel = Window.Find("dialog/kaoGu").gameObject;
        ranShaoPanel = Window.Find("dialog/ranShaoJunTuan").gameObject;
        lingDiPanel = Window.Find("dialog/lingDi").gameObject;
        shengWuPanel = Window.Find("dialog/Monsters").gameObject;
        tianFuPanel = Window.Find("dialog/TalentSystem").gameObject;
        chuangZhaoPanel = Window.Find("dialog/createMoester").gameObject;
        friendPanel = Window.Find("firents").gameObject;
        jingJiChangPanel = Window.Find("dialog/jingjichang").gameObject;
        buZhenPanel = Window.Find("dialog/buZhens").gameObject;
        huoYuePanel = Window.Find("dialog/huoyue").gameObject;
    }



    /// <summary>
    /// Entries for TogList[0]. Every Init method builds rows the same way: a new AssistantItemInfo
    /// with icon, Name, grade and one openGo element, plus optional path, isEvent with an
    /// openRiChange handler, special (with openDanTiaoEvt for code 4) or talkId.
    /// </summary>
    private List<AssistantItemInfo> StrongerList = new List<AssistantItemInfo>();
    #region 强化
    private void InitStronger()
    {
        // iconOriginal is indexed from 0 to 13 across these methods, so the inspector array needs
        // at least fourteen sprites.
        AssistantItemInfo tempInfo = new AssistantItemInfo();

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[0];
        tempInfo.Name = "挑战冒险关卡升级";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(maoXianPanel);
        StrongerList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[3];
        tempInfo.Name = "创造新生物";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(chuangZhaoPanel);
        StrongerList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[11];
        tempInfo.Name = "调整生物站位";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(buZhenPanel);
        StrongerList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[9];
        tempInfo.Name = "天赋加点";
        // A method-group delegate: GetComponent runs now, during Init, not on click, so
        // tianFuPanel must already hold a TalentSystem. The null openGo entry makes OpenGm do
        // nothing, leaving special 4 to call this handler.
        tempInfo.openDanTiaoEvt += tianFuPanel.GetComponent<TalentSystem>().OpenTalentSystem;
        tempInfo.grade = 5;
        tempInfo.openGo.Add(null);
        tempInfo.special = 4;
        StrongerList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[12];
        tempInfo.Name = "查看熟练度提高指引";
        tempInfo.grade = 5;
        // Special 8 opens no panel. The click switches the assistant to the list bound to
        // TogList[6] and skips exit, so the assistant stays open.
        tempInfo.special = 8;
        tempInfo.openGo.Add(null);
        StrongerList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[5];
        tempInfo.Name = "穿戴装备";
        tempInfo.grade = 5;
        // A non-zero talkId adds another listener in RefreshItem that starts the guide talk built
        // by TalkInfo(1), in addition to showing shengWuPanel.
        tempInfo.talkId = 1;
        tempInfo.openGo.Add(shengWuPanel);
        StrongerList.Add(tempInfo);
        
        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[13];
        tempInfo.Name = "完成每日任务";
        tempInfo.grade = 4;
        tempInfo.openGo.Add(huoYuePanel);
        StrongerList.Add(tempInfo);
    }

    #endregion

    private List<AssistantItemInfo> yuanBaoList = new List<AssistantItemInfo>();
    #region 元宝
    private void InitYuanBao()
    {
        AssistantItemInfo tempInfo = new AssistantItemInfo();

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[0];
        tempInfo.Name = "冒险关卡内小游戏";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(maoXianPanel);
        yuanBaoList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "千层塔";
        tempInfo.grade = 4;
        // isEvent entries skip OpenGm: AddEvent activates riChangHuoDong and passes the panel from
        // openGo to this RiChang method. As with the other method groups, the RiChang component is
        // looked up here, at Init time.
        tempInfo.openRiChange += riChangHuoDong.GetComponent<RiChang>().openQianCeng;
        tempInfo.openGo.Add(qianCengTaPanel);
        tempInfo.isEvent = true;
        yuanBaoList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "护送财宝";
        tempInfo.grade = 5;
        tempInfo.openRiChange += riChangHuoDong.GetComponent<RiChang>().openHuSongCaiBao;
        tempInfo.openGo.Add(caiBaoPanel);
        tempInfo.isEvent = true;
        yuanBaoList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[4];
        tempInfo.Name = "购买地精金币";
        tempInfo.grade = 5;
        // Special 5 shows a message and opens the exchange dialog with a fixed id; the null openGo
        // entry leaves OpenGm with nothing to show.
        tempInfo.special = 5;
        tempInfo.openGo.Add(null);
        yuanBaoList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[0];
        tempInfo.Name = "冒险关卡";
        tempInfo.grade = 4;
        tempInfo.openGo.Add(maoXianPanel);
        yuanBaoList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "每日答题";
        tempInfo.grade = 4;
        tempInfo.openRiChange += riChangHuoDong.GetComponent<RiChang>().openDaTi;
        tempInfo.isEvent = true;
        tempInfo.openGo.Add(meiRiDaTiPanel);
        yuanBaoList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "领地之争";
        tempInfo.grade = 3;
        tempInfo.openRiChange += riChangHuoDong.GetComponent<RiChang>().openLingDi;
        tempInfo.openGo.Add(lingDiPanel);
        tempInfo.isEvent = true;
        yuanBaoList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "单挑之王积分兑换地精金币";
        tempInfo.grade = 3;
        // A lambda, unlike the method groups above: RiChang is looked up only when the row is
        // clicked, then given this dialog path.
        tempInfo.openDanTiaoEvt += () => { riChangHuoDong.GetComponent<RiChang>().opeDanTiao("dialog/DanTiao"); };
        tempInfo.openGo.Add(null);
        tempInfo.special = 4;
        yuanBaoList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[6];
        tempInfo.Name = "出售物品";
        tempInfo.grade = 3;
        tempInfo.openGo.Add(wuPinPanel);
        yuanBaoList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[10];
        tempInfo.Name = "挑战好友";
        tempInfo.grade = 4;
        tempInfo.talkId = 8;
        // Special 6 clears overrideSorting on friendPanel's Canvas after the panel is shown, and
        // talkId 8 sets it back to true when the guide talk finishes.
        tempInfo.special = 6;
        tempInfo.openGo.Add(friendPanel);
        yuanBaoList.Add(tempInfo);

    }

    #endregion

    private List<AssistantItemInfo> jingYanList = new List<AssistantItemInfo>();
    #region 经验
    private void InitJingYan()
    {
        AssistantItemInfo tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[0];
        tempInfo.Name = "冒险关卡";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(maoXianPanel);
        jingYanList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[4];
        tempInfo.Name = "商店购买经验药水";
        tempInfo.grade = 4;
        tempInfo.openGo.Add(shopsPanel);
        // Special 1 shows shopsPanel and then calls ShopManager.select with zuanshi.
        tempInfo.special = 1;
        jingYanList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "单挑之王积分兑换经验药水";
        tempInfo.grade = 4;
        tempInfo.openDanTiaoEvt += () => { riChangHuoDong.GetComponent<RiChang>().opeDanTiao("dialog/DanTiao"); };
        tempInfo.special = 4;
        tempInfo.openGo.Add(null);
        jingYanList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[10];
        tempInfo.Name = "挑战好友";
        tempInfo.grade = 4;
        tempInfo.talkId = 8;
        tempInfo.special = 6;
        tempInfo.openGo.Add(friendPanel);
        jingYanList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[2];
        tempInfo.Name = "挑战竞技场";
        tempInfo.grade = 4;
        tempInfo.openGo.Add(jingJiChangPanel);
        jingYanList.Add(tempInfo);

    }

    #endregion

    private List<AssistantItemInfo> zhuangBeiList = new List<AssistantItemInfo>();
    #region 装备
    private void InitZhuangBei()
    {
        AssistantItemInfo tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "通灵神殿";
        tempInfo.openDanTiaoEvt += () => { riChangHuoDong.GetComponent<RiChang>().opeTongLing("dialog/tongling"); };
        tempInfo.special = 4;
        tempInfo.grade = 5;
        tempInfo.openGo.Add(null);
        zhuangBeiList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[1];
        tempInfo.Name = "装备提取";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(null);
        // A non-null path makes the row instantiate a prefab from this path under Window/dialog
        // instead of showing a panel. openGo must still hold an element, because the path listener
        // is added inside the loop over openGo.
        tempInfo.path = "dialog/jiYinTiQu";
        tempInfo.talkId = 5;
        zhuangBeiList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "考古";
        tempInfo.openRiChange += riChangHuoDong.GetComponent<RiChang>().openDaoMu;
        tempInfo.grade = 5;
        tempInfo.openGo.Add(kaoGuPanel);
        tempInfo.isEvent = true;
        zhuangBeiList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[0];
        tempInfo.Name = "冒险关卡";
        tempInfo.grade = 4;
        tempInfo.openGo.Add(maoXianPanel);
        zhuangBeiList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "燃烧军团";
        tempInfo.openRiChange += riChangHuoDong.GetComponent<RiChang>().opeRanShao;
        tempInfo.grade = 3;
        tempInfo.openGo.Add(ranShaoPanel);
        tempInfo.isEvent = true;
        zhuangBeiList.Add(tempInfo);
    }

    #endregion

    private List<AssistantItemInfo> baoZiList = new List<AssistantItemInfo>();
    #region 包子
    private void InitBaozi()
    {
        AssistantItemInfo tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "领地之争";
        tempInfo.grade = 5;
        tempInfo.openRiChange += riChangHuoDong.GetComponent<RiChang>().openLingDi;
        tempInfo.openGo.Add(lingDiPanel);
        tempInfo.isEvent = true;
        baoZiList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "千层塔";
        tempInfo.grade = 5;
        tempInfo.openRiChange += riChangHuoDong.GetComponent<RiChang>().openQianCeng;
        tempInfo.openGo.Add(qianCengTaPanel);
        tempInfo.isEvent = true;
        baoZiList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[7];
        tempInfo.Name = "部落商店";
        tempInfo.grade = 4;
        tempInfo.openGo.Add(null);
        tempInfo.path = "dialog/buluo";
        baoZiList.Add(tempInfo);
    }

    #endregion

    private List<AssistantItemInfo> shuXingList = new List<AssistantItemInfo>();
    #region 属性
    private void InitShuXing()
    {
        AssistantItemInfo tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[5];
        tempInfo.Name = "生物加点";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(shengWuPanel);
        shuXingList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[9];
        tempInfo.Name = "天赋加点";
        tempInfo.openDanTiaoEvt += tianFuPanel.GetComponent<TalentSystem>().OpenTalentSystem;
        tempInfo.grade = 4;
        tempInfo.openGo.Add(null);
        tempInfo.special = 4;
        shuXingList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[5];
        tempInfo.Name = "穿戴装备";
        tempInfo.grade = 4;
        tempInfo.talkId = 1;
        tempInfo.openGo.Add(shengWuPanel);
        shuXingList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[5];
        tempInfo.Name = "植入孢子";
        tempInfo.grade = 4;
        tempInfo.talkId = 2;
        tempInfo.openGo.Add(shengWuPanel);
        shuXingList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[5];
        tempInfo.Name = "学习技能";
        tempInfo.grade = 4;
        tempInfo.talkId = 4;
        tempInfo.openGo.Add(shengWuPanel);
        shuXingList.Add(tempInfo);


        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[0];
        tempInfo.Name = "提升等级";
        tempInfo.grade = 3;
        tempInfo.talkId = 3;
        tempInfo.openGo.Add(maoXianPanel);
        shuXingList.Add(tempInfo);
    }

    #endregion

    private List<AssistantItemInfo> shuLianDuList = new List<AssistantItemInfo>();
    #region 熟练度
    private void InitShuLianDu()
    {
        AssistantItemInfo tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[4];
        tempInfo.Name = "商店购买特训药水";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(shopsPanel);
        shuLianDuList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[7];
        tempInfo.Name = "部落贡献";
        tempInfo.grade = 5;
        tempInfo.talkId = 6;
        tempInfo.openGo.Add(null);
        tempInfo.path = "dialog/buluo";
        tempInfo.talkId = 7;
        shuLianDuList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[5];
        tempInfo.Name = "献祭生物";
        tempInfo.grade = 4;
        tempInfo.talkId = 6;
        tempInfo.openGo.Add(shengWuPanel);
        shuLianDuList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[0];
        tempInfo.Name = "冒险关卡";
        tempInfo.grade = 3;
        tempInfo.openGo.Add(maoXianPanel);
        shuLianDuList.Add(tempInfo);

    }

    #endregion

    private List<AssistantItemInfo> shengWuList = new List<AssistantItemInfo>();
    #region 生物
    private void InitShengWu()
    {
        AssistantItemInfo tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[3];
        tempInfo.Name = "创造生物";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(chuangZhaoPanel);
        shengWuList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[4];
        tempInfo.Name = "商店生物交易";
        tempInfo.grade = 4;
        // Special 2 calls ShopManager.monsterItemClick after shopsPanel is shown.
        tempInfo.special = 2;
        tempInfo.openGo.Add(shopsPanel);
        shengWuList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[0];
        tempInfo.Name = "冒险关卡捕抓";
        tempInfo.grade = 3;
        tempInfo.openGo.Add(maoXianPanel);
        shengWuList.Add(tempInfo);
    }

    #endregion

    private List<AssistantItemInfo> cangBaoTuList = new List<AssistantItemInfo>();
    #region 藏宝图
    private void InitCangBaoTu()
    {
        AssistantItemInfo tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "每日答题";
        tempInfo.grade = 5;
        tempInfo.openRiChange += riChangHuoDong.GetComponent<RiChang>().openDaTi;
        tempInfo.isEvent = true;
        tempInfo.openGo.Add(meiRiDaTiPanel);
        cangBaoTuList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[4];
        tempInfo.Name = "商店购买藏宝图";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(shopsPanel);
        tempInfo.special = 1;
        cangBaoTuList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[0];
        tempInfo.Name = "整点挑战异域使者";
        tempInfo.grade = 4;
        tempInfo.openGo.Add(maoXianPanel);
        cangBaoTuList.Add(tempInfo);
    }

    #endregion

    private List<AssistantItemInfo> mingWangList = new List<AssistantItemInfo>();
    #region 名望
    private void initMingWang()
    {
        AssistantItemInfo tempInfo = new AssistantItemInfo();

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[0];
        tempInfo.Name = "冒险关卡";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(maoXianPanel);
        mingWangList.Add(tempInfo);


        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "通灵神殿";
        tempInfo.openDanTiaoEvt += () => { riChangHuoDong.GetComponent<RiChang>().opeTongLing("dialog/tongling"); };
        tempInfo.special = 4;
        tempInfo.grade = 5;
        tempInfo.openGo.Add(null);
        mingWangList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[4];
        tempInfo.Name = "购买《名望录》";
        tempInfo.grade = 5;
        // Special 7 works like special 5, with its own message and exchange dialog id.
        tempInfo.special = 7;
        tempInfo.openGo.Add(null);
        mingWangList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[4];
        tempInfo.Name = "积分商店兑换《名望录》";
        tempInfo.grade = 5;
        // Special 9 shows shopsPanel and then calls ShopManager.openJFShop.
        tempInfo.special = 9;
        tempInfo.openGo.Add(shopsPanel);
        mingWangList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[13];
        tempInfo.Name = "完成每日任务";
        tempInfo.grade = 4;
        tempInfo.openGo.Add(huoYuePanel);
        mingWangList.Add(tempInfo);
    }

    #endregion

    private List<AssistantItemInfo> jiFenList = new List<AssistantItemInfo>();
    #region 积分
    private void InitJiFen()
    {
        AssistantItemInfo tempInfo = new AssistantItemInfo();

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "挑战单挑之王";
        tempInfo.grade = 5;
        tempInfo.openDanTiaoEvt += () => { riChangHuoDong.GetComponent<RiChang>().opeDanTiao("dialog/DanTiao"); };
        tempInfo.special = 4;
        tempInfo.openGo.Add(null);
        jiFenList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[2];
        tempInfo.Name = "挑战竞技场";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(jingJiChangPanel);
        jiFenList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[5];
        tempInfo.Name = "部落战争";
        tempInfo.grade = 5;
        tempInfo.openGo.Add(null);
        tempInfo.path = "dialog/buluo";
        jiFenList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "小游戏大挑战排名前十";
        tempInfo.grade = 4;
        tempInfo.special = 4;
        tempInfo.openDanTiaoEvt += () => { riChangHuoDong.GetComponent<RiChang>().opeMinGame("dialog/everyDayGame"); };
        tempInfo.openGo.Add(null);
        jiFenList.Add(tempInfo);

        tempInfo = new AssistantItemInfo();
        tempInfo.icon = iconOriginal[8];
        tempInfo.Name = "排位赛突破段位";
        tempInfo.grade = 4;
        tempInfo.openRiChange += riChangHuoDong.GetComponent<RiChang>().openPaiWei;
        tempInfo.openGo.Add(paiWeiPanel);
        tempInfo.isEvent = true;
        jiFenList.Add(tempInfo);
    }

    #endregion

    /// <summary>
    /// Runs before Start, so riChangHuoDong is ready when the Init methods read its RiChang
    /// component. Both lookups use GameObject.Find, which only finds objects that are active at
    /// this point.
    /// </summary>
    private void Awake()
    {
        riChangHuoDong = GameObject.Find("Window/dialog/riChang").transform;
        xianJiItem = GameObject.Find("Window/dialog/Monsters/items/gaiMing/xianji");
    }


    /// <summary>
    /// Start runs once per component, so reopening the assistant after OnDisable does not rebuild
    /// the lists or add listeners again.
    /// </summary>
    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Resets the tabs so TogList[0] is on and every other toggle is off whenever the assistant is
    /// disabled; the lists and listeners from Init are kept.
    /// </summary>
    private void OnDisable()
    {
        TogList[0].GetComponent<Toggle>().isOn = true;
        for (int i = 1; i < TogList.Length; i++)
        {
            TogList[i].GetComponent<Toggle>().isOn = false;
        }
    }

    /// <summary>
    /// FindAllRoad fills the panel fields that the Init methods copy into entries and call
    /// GetComponent on, so it must run first. Each Init method appends to its list, so running Init
    /// twice would duplicate rows and listeners.
    /// </summary>
    private void Init()
    {
        FindAllRoad();
        InitStronger();
        InitYuanBao();
        InitJingYan();
        InitZhuangBei();
        InitShuXing();
        InitShuLianDu();
        InitBaozi();
        InitShengWu();
        InitCangBaoTu();
        initMingWang();
        InitJiFen();

        // Binds each toggle to a list chosen by its index. For example, i = 6 gives shuLianDuList,
        // and special 8 in RefreshItem depends on that by setting TogList[6].
        for (int i = 0; i < TogList.Length; i++)
        {
            // Declared inside the loop so each toggle's lambda captures its own list. An index
            // with no case keeps this empty list, and its tab shows no rows.
            List<AssistantItemInfo> list = new List<AssistantItemInfo>();
            switch (i)
            {
                case 0:
                    list = StrongerList;
                    break;
                case 1:
                    list = yuanBaoList;
                    break;
                case 2:
                    list = jingYanList;
                    break;
                case 3:
                    list = zhuangBeiList;
                    break;
                case 4:
                    list = shengWuList;
                    break;
                case 5:
                    list = shuXingList;
                    break;
                case 6:
                    list = shuLianDuList;
                    break;
                case 7:
                    list = baoZiList;
                    break;
                case 8:
                    list = cangBaoTuList;
                    break;
                case 9:
                    list = mingWangList;
                    break;
                case 10:
                    list = jiFenList;
                    break;
            }
            // Copied per iteration for the same reason; the lambda uses it to find the toggle's
            // Image child.
            GameObject temp = TogList[i].gameObject;

            // When the value changes to true, the grid is rebuilt from this list; on false
            // RefreshItem does nothing. In both cases the toggle's Image child follows the new
            // state.
            TogList[i].onValueChanged.AddListener(sa =>
            {
                RefreshItem(sa, list);
                temp.transform.Find("Image").gameObject.SetActive(sa);
            });
        }

        togZhongZu.onValueChanged.AddListener((isOn) =>
        {
            RefreshZhongZu(isOn);
            togZhongZu.transform.Find("Image").gameObject.SetActive(isOn);
        });

        // Fills the grid for the first tab directly, since the listeners above only react to later
        // changes of a toggle's value.
        RefreshItem(true, StrongerList);
    }


    /// <summary>
    /// 打开gm
    /// </summary>
    /// <param name="Gm"></param>
    private void OpenGm(GameObject Gm)
    {
        // Null openGo entries are skipped here, so rows that rely only on a special code still go
        // through the shared listener.
        if (Gm != null)
        {
            AppGlobal.UM.showGmScritp.showGM(Gm);
        }
    }

    /// <summary>
    /// The parent is handed to AppGlobal.UM first, then the object is instantiated from the path
    /// alone, so these two calls must stay in this order.
    /// </summary>
    private void InstantiateGm(string path, Transform TF)
    {
        AppGlobal.UM.setParent(TF);
        AppGlobal.UM.instenceGm(path);
    }

    /// <summary>
    /// Rebuilds itemGrid from list only when isOn is true. Each row copies icon and Name, shows the
    /// first grade children of Grade (grade 4 shows children 0 to 3), and gets button listeners
    /// chosen by the entry's fields.
    /// </summary>
    public void RefreshItem(bool isOn, List<AssistantItemInfo> list)
    {
        if (isOn)
        {
            // Destroy takes effect at the end of the frame, so the old rows are still under
            // itemGrid while the new ones are added this frame.
            CleanItem();
            for (int i = 0; i < list.Count; i++)
            {
                GameObject temp = GameObject.Instantiate(itemPre);
                temp.transform.SetParent(itemGrid, false);
                temp.transform.Find("icon").GetComponent<Image>().overrideSprite = list[i].icon;
                temp.transform.Find("Name").GetComponent<Text>().text = list[i].Name;
                for (int j = 0; j < list[i].grade; j++)
                {
                    // GetChild fails if grade is larger than the number of children under Grade.
                    temp.transform.Find("Grade").GetChild(j).gameObject.SetActive(true);
                }
                Button tempButton = temp.transform.Find("Button").GetComponent<Button>();
                // Copies of the loop indexes. A for loop shares one variable across iterations, so
                // lambdas capturing i or j directly would all read its final value, one past the
                // end.
                int k = i;
                // Listeners are added once per openGo element. Every entry built by the Init
                // methods adds exactly one, so each branch below registers one listener per row.
                for (int j = 0; j < list[i].openGo.Count; j++)
                {
                    int temp2 = j;
                    // Path rows instantiate their prefab under Window/dialog and then close the
                    // assistant.
                    if (list[k].path != null)
                    {
                        tempButton.onClick.AddListener(() =>
                        {
                            // GameObject.Find runs at click time, so Window/dialog must be active
                            // then.
                            InstantiateGm(list[k].path, GameObject.Find("Window/dialog").transform);
                            exit();
                        });
                    }
                    // Default branch: show the entry's panel if it has one, then run the extra
                    // action chosen by special. Any special without a case, including 0, adds
                    // nothing more before exit.
                    if (list[k].path == null && !list[k].isEvent)
                    {
                        tempButton.onClick.AddListener(() =>
                        {
                            OpenGm(list[k].openGo[temp2]);

                            switch (list[k].special)
                            {
                                case 1:
                                    shopsPanel.GetComponent<ShopManager>().select("zuanshi");
                                    break;
                                case 2:
                                    shopsPanel.GetComponent<ShopManager>().monsterItemClick();
                                    break;
                                case 3:
                                    OpenGm(xianJiItem);
                                    break;
                                case 4:
                                    // Invoked without a null check, so every special 4 entry must
                                    // set openDanTiaoEvt.
                                    list[k].openDanTiaoEvt();
                                    break;
                                case 5:
                                    AppGlobal.UM.messageRect.showMessage("金币可以通过冒险，活动，任务获得。也可以在交易中心购买【地精的金币】直接获得金币噢！");
                                    AppGlobal.UM.diamondExchangeUICtrl.openDialog("13");
                                    break;
                                case 6:
                                    friendPanel.GetComponent<Canvas>().overrideSorting = false;
                                    break;
                                case 7:
                                    AppGlobal.UM.messageRect.showMessage("名望可以通过冒险，活动，任务获得。也可以在交易中心购买【名望录】直接获得名望噢！");
                                    AppGlobal.UM.diamondExchangeUICtrl.openDialog("1100");
                                    break;
                                case 8:
                                    // Rebuilds the grid with shuLianDuList and turns on
                                    // TogList[6], whose Init listener is bound to the same list.
                                    // The return skips exit, so the assistant stays open on that
                                    // tab.
                                    RefreshItem(true, shuLianDuList);
                                    TogList[6].isOn = true;
                                    return;
                                case 9:
                                    shopsPanel.GetComponent<ShopManager>().openJFShop();
                                    break;
                            }



                            exit();
                        });
                    }
                    // Event rows get their listener from AddEvent, which receives the entry's
                    // delegate and panel as they are at this moment.
                    if (list[k].isEvent)
                    {
                        AddEvent(tempButton, list[k].openRiChange, list[k].openGo[temp2]);
                    }
                }
                // Added after the listeners above, so a row with a talkId both runs its open
                // action and starts the guide talk from TalkInfo.
                if (list[k].talkId != 0)
                {
                    tempButton.onClick.AddListener(() =>
                    {
                        AppGlobal.UM.TK.startTk(TalkInfo(list[k].talkId), () =>
                        {
                            // Entries with talkId 8 also have special 6; this sets back the
                            // overrideSorting that special 6 cleared.
                            if (list[k].talkId == 8)
                            {
                                friendPanel.GetComponent<Canvas>().overrideSorting = true;
                            }
                        });
                    });
                }
            }
        }
    }

    /// <summary>
    /// Shows the seven fixed rows for togZhongZu, indexes 0 to 6, each with a sprite from
    /// zhongZuIcon and text from zhongZuInfo; nothing happens when isOn is false.
    /// </summary>
    private void RefreshZhongZu(bool isOn)
    {
        if (isOn)
        {
            CleanItem();
            for (int i = 0; i < 7; i++)
            {
                GameObject temp = GameObject.Instantiate(zhongZuItemPre);
                temp.transform.SetParent(itemGrid, false);
                temp.transform.Find("icon").GetComponent<Image>().overrideSprite = zhongZuIcon[i];
                temp.transform.Find("Info").GetComponent<Text>().text = zhongZuInfo(i);
            }
        }
    }

    /// <summary>
    /// Builds the one-line guide talk for a talkId from 1 to 8; any other value yields an empty
    /// list. All lines share the same speaker fields and differ only in content.
    /// </summary>
    private List<TalkContentModel> TalkInfo(int index)
    {
        List<TalkContentModel> tkContentStr = new List<TalkContentModel>();

        switch (index)
        {
            case 1:
                tkContentStr.Add(new TalkContentModel { nickName = "指引者", content = "在右侧物品栏选择一件装备，为你的生物装上合适的装备可以极大提升生物的战斗属性", headId = "2", isLeft = false });
                break;
            case 2:
                tkContentStr.Add(new TalkContentModel { nickName = "指引者", content = "点击生物<color=yellow>【操作】</color>按钮，选择<color=yellow>【孢子】</color>选项，可以使用你所拥有的孢子为你的生物增强属性", headId = "2", isLeft = false });
                break;
            case 3:
                tkContentStr.Add(new TalkContentModel { nickName = "指引者", content = "挑战冒险关卡获取经验，升级生物能稳步加强生物属性", headId = "2", isLeft = false });
                break;
            case 4:
                tkContentStr.Add(new TalkContentModel { nickName = "指引者", content = "在右侧物品栏选择盘古石，给你的生物学习盘古石上的技能可以极大提升生物的战斗能力", headId = "2", isLeft = false });
                break;
            case 5:
                tkContentStr.Add(new TalkContentModel { nickName = "指引者", content = "使用钻石进行装备提取，有大概率获得极品装备", headId = "2", isLeft = false });
                break;
            case 6:
                tkContentStr.Add(new TalkContentModel { nickName = "指引者", content = "选择你想要献祭的生物，点击<color=yellow>【操作】</color>按钮，选择<color=yellow>【献祭】</color>选项就可以为你对应种族增加熟练度", headId = "2", isLeft = false });
                break;
            case 7:
                tkContentStr.Add(new TalkContentModel { nickName = "指引者", content = "进入部落并为部落作出钻石或者金币贡献，可以获得不少熟练度", headId = "2", isLeft = false });
                break;
            case 8:
                tkContentStr.Add(new TalkContentModel { nickName = "指引者", content = "点击好友头像，从菜单中选择<color=yellow>【挑战】</color>按钮即可挑战好友，每日前10次挑战皆可获得奖励", headId = "2", isLeft = false });
                break;
            default:
                break;
        }
        return tkContentStr;
    }

    /// <summary>
    /// Returns the text for a row index from 0 to 6 and null for anything else; RefreshZhongZu only
    /// asks for 0 to 6.
    /// </summary>
    private string zhongZuInfo(int index)
    {
        string info;
        switch (index)
        {
            case 0:
                info = "亡灵偏会使用毒,切后排,魔法攻击,擅长各种减益BUFF，制造混乱，反间计等！强大的【不死尸魂】使得他们不会轻易的死亡。\n<color=#22D700FF>特点：额外魔法值+15;技能套路多，搭配需求高，脑子需求值极高</color>";
                break;
            case 1:
                info = "兽族战士技能偏重物理能力,有前排的肉也有攻击较高的物理输出,适合新人。\n<color=#22D700FF>特点：额外暴击+3%;简单，暴力，脑力需求值较低</color>";
                break;
            case 2:
                info = "娜迦种族偏重魔法输出,大部分魔法输出,面对高护甲的敌人物理输出打不动的时候，娜迦种族的魔法技能就是他们的克星。\n<color=#22D700FF>特点：额外特攻+5%极高的魔法伤害能力，但这往往需要冒险者们更强健的大脑去搭配她们！</color>";
                break;
            case 3:
                info = "巨岩偏重物理防守，属于肉盾类型,输出一般,前排的佼佼者，但是特别该种族大多的生物都惧怕魔法攻击。\n<color=#22D700FF>特点：额外生命值10%;简单，坚硬，脑力需求值较低</color>";
                break;
            case 4:
                info = "普通种族的技能全面，配合灵活，生物相对容易获得，是进化岛上最基础的种族。\n <color=#22D700FF>特点：额外攻击力+5%;容易入手，能力全面，适合游戏前期使用</color>";
                break;
            case 5:
                info = "精灵偏重辅助，大部分技能是辅助技能，加血,加攻击各种增益buff让他们非常强大的后排辅助。\n<color=#22D700FF>特点：额外触发率+5%;好的辅助在脑力值到120的玩家手里就是一个纵横天下，搭配需求高。智力过低的玩家请勿选择</color>";
                break;
            case 6:
                info = "龙族是进化岛上强大的种族，初始属性与成长总值都有着得天独厚的优势，无论输出能力还是生存能力都是进化岛上的佼佼者，强大同时意味着他们非常罕有。 \n<color=#22D700FF>特点：额外灵气+5%;属性强大，难以获得，是强大冒险者们的宠儿</color>";
                break;
            default:
                info = null;
                break;
        }
        return info;
    }

    /// <summary>
    /// Wires an event row. On click, riChangHuoDong is activated before re runs with go, and then
    /// the assistant closes. re is the value passed now, so later changes to the entry's
    /// openRiChange do not reach this button.
    /// </summary>
    private void AddEvent(Button Bt, ResultEvent re, GameObject go)
    {
        Bt.onClick.AddListener(() =>
        {
            riChangHuoDong.gameObject.SetActive(true);
            re(go);
            exit();
        });
    }

    /// <summary>
    /// Destroys every current row under itemGrid. Indexing up to childCount works because Destroy
    /// takes effect after the current frame, so no child is removed while the loop runs.
    /// </summary>
    private void CleanItem()
    {
        for (int i = 0; i < itemGrid.childCount; i++)
        {
            Destroy(itemGrid.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Hands this assistant's GameObject to AppGlobal.UM.destroyGm. Row buttons call it after
    /// opening their target, except special 8.
    /// </summary>
    public void exit()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }

}
