/*
 * Runs a scripted walkthrough as chains of small steps. A typical step queues lines of talk
 * through AppGlobal.UM.TK.startTk, and the callback it hands over finds one on-screen Button by
 * its hierarchy path and highlights it, so the player's click on that button runs the next step.
 * addEvent lays a clone of the target over AppGlobal.UM.newPlayerView, while addEvent2 and
 * addEvent3 lift the real button under that view; clearClick or clearClick3 undoes the highlight.
 * tempButton, tempParent and HierarchyNum hold a single highlight, so each new highlight replaces
 * the references of the last one. maoXianOverTalk, BeginLev and the public resume methods start or
 * continue chains, and goHuoDong, goToNormalToolBtn, goitemScrollBtn, goitemScenceWinowMainBtn,
 * NormalOverShiWuLian and CloseLuoSenDe are shared routes that many chains reuse.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Several kinds of state are shared by every chain below through the helpers at the end of the
/// class: the highlight slot (tempButton, tempParent, HierarchyNum), the hand markers in
/// handGoInScence, a few one-shot flags, and the pending activity route in huodong_name, m_talk and
/// m_action.
/// </summary>
public class NewPlayerGuide : MonoBehaviour {
    /// <summary>
    /// 手型
    /// </summary>
    public Sprite handImage;
    /// <summary>
    /// 当前场景里的手
    /// </summary>
    private List<GameObject> handGoInScence=new List<GameObject>();
    /// <summary>
    /// 第一次进行挖掘操作
    /// </summary>
    public bool firstJiYin=false;
    /// <summary>
    ///关闭遮罩事件 
    /// </summary>
    private UnityAction normalCloseMapEvent;
    /// <summary>
    /// 布阵防止出错的 变量计数器
    /// </summary>
	private int count2 =0;
    /// <summary>
    /// Only its parent is used. overSecendCreateMoester hides createMoesterGo.parent through
    /// setActiveForAnim once the second creation talk ends.
    /// </summary>
    public Transform createMoesterGo;
    
    /// <summary>
    /// 新手在布阵（一号位加生物）
    /// </summary>
    private bool isNewPlayerInBuZhen;

    /// <summary>
    /// 活动名称
    /// </summary>
    private string huodong_name;
    /// <summary>
    /// 对话消息
    /// </summary>
    private List<TalkContentModel> m_talk;
    /// <summary>
    /// 活动结束后
    /// </summary>
    private UnityAction m_action;
    /// <summary>
    /// Set in CloseSWLToBuLuo and cleared in shenQingBuLuo, so the join-request talk plays at most
    /// once after that chain has started.
    /// </summary>
    private bool isFirstBuLuoYinDao;
    
    /// <summary>
    /// 是不是新的单挑任务
    /// </summary>
    private bool isNewDanTiao;

    /// <summary>
    /// Shown through setActiveForAnim whenever ShowBuZhenNewPlayer runs, even when the monster
    /// count check then stops the chain. buzhenGm further down is a separate field.
    /// </summary>
    public GameObject buZhenGm;
    /// <summary>
    /// Overlay that ShowBuZhenNewPlayer activates only when the player owns at least two monsters.
    /// Every call to CloseBuZhenNewPlayer hides it, whether or not the guide is running.
    /// </summary>
    public GameObject buZhenNewPlayer;
    public GameObject shiWuLianGo;
    /// <summary>
    /// Parent that clearClick and clearClick3 return the highlighted button to. addEvent2 and
    /// addEvent3 store the button's real parent here. addEvent stores newPlayerView instead,
    /// because its button is a clone that already lives there.
    /// </summary>
    private Transform tempParent;
    public Button shiwulian;
    /// <summary>
    /// The button currently highlighted: either a clone made by addEvent or the real button moved
    /// by addEvent2 or addEvent3. clearClick with destroy true destroys it and nulls it. With
    /// destroy false the button is put back but the reference stays, which is why several steps
    /// call tempButton.transform.SetAsFirstSibling or SetSiblingIndex right after clearing.
    /// maoXianOverTalk cases 11, 21 and 31 also assign it directly for FirstIntoSmallGame.
    /// </summary>
    public Button tempButton;
    public Adventure AV;
    /// <summary>
    /// Deactivated by toFirstMaoLv3 after the formation talk, just before the map route restarts
    /// through mapClick.
    /// </summary>
    public GameObject buzhenGm;
    /// <summary>
    /// Only its parent is read. The xibao and pangushi tabs are found as its siblings, and
    /// shop/content, two levels up, holds the item grid used by ChoiceNormalXiBao and BuyXiBao1.
    /// </summary>
    public Button shopItemBt;
    /// <summary>
    /// First button that goHuoDong highlights. Its click leads to the activity entry inside
    /// riChang.
    /// </summary>
    public Button huodongBt;
    public Button monsterItemBt;
    /// <summary>
    /// goHuoDong, goitemScrollBtn and goitemScenceWinowMainBtn deactivate every panel listed here
    /// before they highlight their button. An empty array skips that loop.
    /// </summary>
    public GameObject[] shiwulianNeedCloses;
    /// <summary>
    /// addEvent2 reads this sibling index at call time, before its delay and before reparenting, so
    /// that clearClick can put the button back in the same slot. addEvent and addEvent3 leave it
    /// unchanged.
    /// </summary>
    private int HierarchyNum;
    public bool isKaoGuGoing;


    /// <summary>
    /// 获取第一张技能卡都
    /// </summary>
	public void firstPk(Talk.mHandle fun){
		// Two fixed lines of talk, one on each side (isLeft false, then true), are handed to
		// startTk together with the caller's fun callback. This method does nothing else with fun.
		List<TalkContentModel> content = new List<TalkContentModel> ();
		content.Add (new TalkContentModel(){ nickName = "无面龙人" ,content = "就凭你们，还想爬升到我们的食物链之上？！！",headId="93",isLeft = false});
		content.Add (new TalkContentModel(){ nickName = "荒野巨狼" ,content = "没有什么是不可能的，我已经掌握了进化的奥秘！！",headId="103",isLeft = true});
		AppGlobal.UM.TK.startTk (content,fun);
	}

    /// <summary>
    /// 第一次
    /// </summary>
    public void firstGuideTalk(){
        // First step of the first chain. After two lines, the callback lifts the tiqu button with
        // addEvent2 and a 0.13 s delay and raises firstJiYin. The listener jiyinInOver only
        // releases the button, so the chain continues at jiyinChouQuOver.
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel(){nickName = "指引者", content = "欢迎来到《达尔文进化岛》，要在这片岛上生存，最基础的就是获得<color=yellow>细胞</color>和<color=yellow>基因</color>",headId = "2",isLeft = false});
        content.Add(new TalkContentModel(){nickName = "指引者", content = "那么先获取你第一颗基因吧！",headId = "2",isLeft = false});
        AppGlobal.UM.TK.startTk(content,() =>{
            // GameObject.Find only sees active objects, so the itemScroll/tiqu button must be
            // active when the talk ends; otherwise GetComponent is called on null.
            addEvent2(GameObject.Find("Window/ScenceWinowMain/itemScroll/tiqu").GetComponent<Button>(),jiyinInOver,0.13f);
            firstJiYin = true;
        });
    }
    /// 吸取 第二位完成
    public void jiyinChouQuOver(){
        // Lifts fightBtn inside the jiYinTiQu(Clone) dialog. That dialog must be open and active
        // when this runs, because the path goes through GameObject.Find.
        addEvent2(GameObject.Find("Window/dialog/jiYinTiQu(Clone)/firstLayer/jiYin/fightBtn").GetComponent<Button>(), jiyinChouBtOver,0.13f);
    }
    /// <summary>
    /// Listener for the fightBtn highlight. It puts the lifted button back and hides selectTf and
    /// newPlayerView; the chain resumes at jiyinChouBtOver2.
    /// </summary>
    private void jiyinChouBtOver(){
        clearClick(jiyinChouBtOver,false);
    }

    /// <summary>
    /// Listener for the tiqu highlight from firstGuideTalk. It passes destroy false because
    /// addEvent2 moved the real button rather than a clone, and destroying it would remove the real
    /// button.
    /// </summary>
    private void jiyinInOver(){
        clearClick(jiyinInOver,false);
    } 
    /// <summary>
    /// Releases the current highlight, then lifts the close button of the same extraction dialog.
    /// jiyinChouBtOver3 follows with the equipment talk.
    /// </summary>
    public void jiyinChouBtOver2(){
        clearClick(jiyinChouBtOver2,false);
        addEvent2(GameObject.Find("Window/dialog/jiYinTiQu(Clone)/firstLayer/close").GetComponent<Button>(), jiyinChouBtOver3,0.13f);
    }
    /// <summary>
    /// After the close button is released, two lines play and the callback lifts the Monster tool
    /// button, which leads to monWpClick2.
    /// </summary>
    private void jiyinChouBtOver3(){
        this.clearClick(jiyinChouBtOver3,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel(){nickName = "指引者", content = "恭喜，你已经获得了一颗<color=yellow>基因</color>，你可以为生物装备上合适的<color=yellow>基因</color>",headId = "2",isLeft = false});
        content.Add(new TalkContentModel(){nickName = "指引者", content = "装备<color=yellow>基因</color>后在战斗中能<color=yellow>进化</color>为该基因生物并获得其<color=yellow>能力</color>",headId = "2",isLeft = false});
        AppGlobal.UM.TK.startTk(content,() =>{
            this.addEvent2(GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>(),monWpClick2,0.13f);
        });
    }
    /// <summary>
    /// The slot selectWupin/0 is stored in tempButton first, but addEvent overwrites tempButton
    /// with its clone once the 0.13 s wait ends. After that, clearClick only touches the clone and
    /// leaves the slot itself alone.
    /// </summary>
    public void monWpClick2(){
        this.clearClick(monWpClick2,false);
        this.tempButton = GameObject.Find("Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/0").GetComponent<Button>();
        this.addEvent(tempButton, monWpClick3,0.13f);
    }
    /// <summary>
    /// clearClick with the default destroy true removes the slot clone. The yes button of
    /// OkOrNoDialog is then cloned the same way.
    /// </summary>
    public void monWpClick3(){
        this.clearClick(monWpClick3);
        this.addEvent(GameObject.Find("Window/dialog/Monsters/bg/OkOrNoDialog/yes").GetComponent<Button>(), monWpClick3Over,0.13f);
    }
    /// <summary>
    /// Destroys the yes clone and lifts the real close button of the Monsters dialog, with mapClick
    /// as the next step.
    /// </summary>
    public void monWpClick3Over(){
        this.clearClick(monWpClick3Over);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/close").GetComponent<Button>(), mapClick);
    }
     /// 打开地图
    public void mapClick(){
        // Map route entry, also reused by toFirstMaoLv3 and OverFirstChengJiu. The chain is
        // mapClick, luoSenDeClick, luoSenDePointClick, luoSenDePoint1Over; each step releases the
        // previous button with destroy false.
        clearClick(mapClick, false);
        // Transform.Find also reaches inactive children, unlike GameObject.Find, so Adventure can
        // be tested with activeSelf. If Adventure is already open, the chain skips straight to the
        // level button; otherwise the maps button on the item scroll is lifted first.
        if(GameObject.Find("Window").transform.Find("Adventure").gameObject.activeSelf){
            luoSenDePointClick();
        }else{
            /// 第一个教学模块，第一次遍历完成，开始打开 地图了,打开地图书籍按钮，
            addEvent2(GameObject.Find("Window/ScenceWinowMain/itemScroll/maps").GetComponent<Button>(), luoSenDeClick);
        }
    }
     /// <summary>
    /// 第二位（打开地图）完成
    /// </summary>
    public void luoSenDeClick(){
        // Lifts the luoSenDe entry on the opened map with a 0.16 s delay instead of the default
        // 0.13 s.
        clearClick(luoSenDeClick,false);
        addEvent2(GameObject.Find("Window/maps/luoSenDe").GetComponent<Button>(), luoSenDePointClick,0.16f);
    }
     /// 罗森得莫名其妙地图打开,点击冒险等级好选择
    public void luoSenDePointClick(){
        // The level button is found by the number in maoxianLevel. With maoxianLevel 3, the path
        // is Window/Adventure/luosende/3, so the children of luosende must be named by level
        // number.
        clearClick(luoSenDePointClick,false);
        /// 面1，等级选择 
        addEvent2(GameObject.Find("Window/Adventure/luosende/" + AppGlobal.UM.maoxianLevel).GetComponent<Button>(), luoSenDePoint1Over,0.16f);
    }
    /// 点击区域1而过
    public void luoSenDePoint1Over(){
        // Last link of the map route. It only releases the level button; because addEvent2 lifted
        // the real button, that button's own listeners also run on the same click.
        clearClick(luoSenDePoint1Over,false);
    }
    //进化值开始讲解
    public void ShowJinHuaZhi()
    {
        
        // BeginLev(1) starts this through Invoke after 11 s. isGoPkAnim is set false before the
        // talk and set back to true in BeginPK, which JinHuaOver calls.
        List<TalkContentModel> content = new List<TalkContentModel>();
        AppGlobal.UM.PC.isGoPkAnim = false;
        content.Add(new TalkContentModel() { nickName = "指引者", content = "你的生物每一次行动，都会增加与<color=yellow>【悟性】</color>等量的<color=yellow>进化值</color>（悟性可以在战斗中，点击你的生物查看）", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "每杀死一只怪物进化值增加50。当进化值达到<color=yellow>100</color>，怪物就会<color=yellow>进化</color>", headId = "2", isLeft = false });
        Transform temp;
        // GameObject.Find returns null for a missing or inactive object. So the jh marker is taken
        // from left/2 when that path exists, and otherwise from the animView copy.
        if (GameObject.Find("Window/PK/left/2/gw/shengming/jh") == null)
        {
            temp = GameObject.Find("Window/PK/animView/gw/shengming/jh").transform;
        }
        else
        {
            temp = GameObject.Find("Window/PK/left/2/gw/shengming/jh").transform;
        }
        
        // The hand is placed 80 units above jh. JinHuaOver later destroys handGoInScence[0], so no
        // other hand should be alive at this point.
        ShowHand(temp,80);
       
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            // Invoke calls by method name, so renaming JinHuaOver breaks this without any compile
            // error. The 1 s delay starts when the talk callback runs.
            Invoke("JinHuaOver", 1);
        });
    }
    /// <summary>
    /// Destroys the single hand marker, then empties the list so that the next ShowHand lands at
    /// index 0 again, and resumes the battle through BeginPK.
    /// </summary>
    public void JinHuaOver()
    {
        Destroy(handGoInScence[0]);
        handGoInScence.Clear();
        BeginPK();
    }
    /// <summary>
    /// Stores evt in normalCloseMapEvent and clones the Adventure maps button; CloseMaps then lifts
    /// the real map close button with evt as its listener. Every evt passed here in this class
    /// begins with clearClick(itself, false), which puts that close button back.
    /// </summary>
    public void CloseLuoSenDe(UnityAction evt)
    {
        normalCloseMapEvent = evt;
        addEvent(GameObject.Find("Window/Adventure/maps").GetComponent<Button>(), CloseMaps);
    }
    /// <summary>
    /// Reached through CloseLuoSenDe from maoXianOverTalk case 23. After one line, goitemScrollBtn
    /// highlights createMonster, and createMonsterToXunLian moves on to the jiaoPei tab.
    /// </summary>
    private void FirstToXunLian()
    {
        clearClick(FirstToXunLian,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "你解锁了生物【训练】功能，去看看吧", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            goitemScrollBtn("createMonster", null, createMonsterToXunLian);
        });
    }
    private void createMonsterToXunLian()
    {
        // Lifts jiaoPei in place. TalkInXunLian, its listener, releases it and plays five lines
        // with no callback, which ends this chain.
        addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/jiaoPei").GetComponent<Button>(), TalkInXunLian);
    }
     private void TalkInXunLian()
    {
        clearClick(TalkInXunLian,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "如果你觉得你的生物不够强大，你可以对它进行训练", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "在这里发布需要训练的生物，寻找相同的生物进行配对训练", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "或者等待其他支配者主动配对训练", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "训练结束后的生物会获得各主属性<color=yellow>0.1~0.5成长值</color>提升，有概率学习到对方自己所没有的技能", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "每只生物一共可以训练3次，这是重要的生物强化途径！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content);
    }
    public void CloseMaps()
    {
        // Destroys the maps-button clone from CloseLuoSenDe, then lifts the real map close button
        // with normalCloseMapEvent as its listener. The field is never cleared here, so the next
        // CloseLuoSenDe simply overwrites it.
        clearClick(CloseMaps);
        addEvent2(GameObject.Find("Window/maps/close").GetComponent<Button>(), normalCloseMapEvent);
    }

    #region 商店相关
    #region 引导部分
    /// <summary>
    /// 打开商店面板
    /// </summary>
    private void OpenShop()
    {
        // Releases the current highlight and lifts the jiaoyi tool button. Its listener
        // shopItemClick1 starts the shop talk.
        clearClick(OpenShop);

        addEvent2(GameObject.Find("Window/NamalTools/Tools/jiaoyi").GetComponent<Button>(), shopItemClick1);
    }
    private void shopItemClick1()
    {
        // Shared by OpenShop and FirstToShopOverMaoXian9. After one line, the xibao tab beside
        // shopItemBt is lifted, and OverXiBaoClick only releases it; the chain resumes at
        // ChoiceNormalXiBao.
        clearClick(shopItemClick1,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "这里是进化岛的商店，道具购买，生物交易等操作都在这里完成", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content,delegate() {
            addEvent2(shopItemBt.transform.parent.Find("xibao").GetComponent<Button>(), OverXiBaoClick);
        });
    }
    private void OverXiBaoClick()
    {
        clearClick(OverXiBaoClick,false);
    }
    /// <summary>
    /// 点击商店里面的细胞
    /// </summary>
    public void ChoiceNormalXiBao()
    {
        // Resume point inside the xibao page. In the callback, the content grid's GridLayoutGroup
        // is disabled so the layout does not rearrange the other items while the first one is
        // lifted out. BuyXiBao1 enables the grid again.
        clearClick(ChoiceNormalXiBao,false);

        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "<color=yellow>【细胞】</color>：这里出售八大种族的细胞，是你们支配者最常来的地方。", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "<color=yellow>【细胞】</color>：想要拥有更多的生物搭配，那就购买细胞去研究出更为强大的生物吧！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
            shopItemBt.transform.parent.parent.Find("shop/content").GetComponent<GridLayoutGroup>().enabled = false;
            // Invoke by name with a 0.1 s delay, so ShopBtDelay must keep that exact name.
            // newPlayerView, activated just above, stays on across the delay.
            Invoke("ShopBtDelay", 0.1f);
        });
    }

    /// <summary>
    /// 延迟调用
    /// </summary>
    void ShopBtDelay()
    {
        // Lifts the first child of shop/content with a 0.2 s wait. The item is picked by index 0,
        // so the grid's order decides which item the player is led to.
        addEvent2(shopItemBt.transform.parent.parent.Find("shop/content").GetChild(0).GetComponent<Button>(), BuyXiBao1, 0.2f);
    }

    /// <summary>
    /// 购买小孢子
    /// </summary>
    private void BuyXiBao1()
    {
        // The grid is re-enabled before clearClick returns the item, so the layout takes the item
        // back and positions it at sibling index HierarchyNum.
        shopItemBt.transform.parent.parent.Find("shop/content").GetComponent<GridLayoutGroup>().enabled = true;
        clearClick(BuyXiBao1,false);

        // The gold count is parsed from the on-screen jinbi label, and int.Parse throws a
        // FormatException for text that is not a plain integer. With 4199, a shortage message
        // appears and the chain stops there. With 4200 or more, the buy dialog's submit button is
        // lifted.
        int money = int.Parse(GameObject.Find("Window/ScenceWinowMain/info/jinbi/jinbi").GetComponent<Text>().text);
        if (money < 4200)
        {
            AppGlobal.UM.messageRect.showMessage("你的金币数量不足");
        }
        else
        {//购买
            addEvent2(GameObject.Find("Window/dialog/shops/infoPage/bg/submit").GetComponent<Button>(), CloseXiBaoShop);
            // tempButton still points at the shop item released above, because addEvent2's
            // coroutine only replaces it after its delay. So this line moves that item to the
            // front of the grid.
            tempButton.transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// 关闭商店
    /// </summary>
    private void CloseXiBaoShop()
    {
        // Besides lifting the shop close button, this sets isNewPlayer10 on the CreateMoester
        // component at xibaoMons. That object must be active for GameObject.Find to reach it.
        clearClick(CloseXiBaoShop,false);
        addEvent2(GameObject.Find("Window/dialog/shops/close").GetComponent<Button>(), SecondToCreateMonster);
        GameObject.Find("Window/dialog/createMoester/xibaoMons").GetComponent<CreateMoester>().isNewPlayer10 = true;
    }

    /// <summary>
    /// 第一次打开创造界面
    /// </summary>
    private void FirstOpenChuangZhao()
    {
        // Stored event for CloseLuoSenDe from maoXianOverTalk case 2. It opens createMonster from
        // the item scroll and continues at UpXiBao.
        clearClick(FirstOpenChuangZhao,false);
        goitemScrollBtn("createMonster", null, UpXiBao);
    }

    /// <summary>
    /// 第二次去创造生物
    /// </summary>
    private void SecondToCreateMonster()
    {
        // After the shop closes, the chain goes through the map close route (CloseLuoSenDe) before
        // ToCreateMonster2 opens creation again at UpXiBao.
        clearClick(SecondToCreateMonster,false);
        CloseLuoSenDe(ToCreateMonster2);
    }

    /// <summary>
    /// 第二次去创造生物2
    /// </summary>
    private void ToCreateMonster2()
    {
        clearClick(ToCreateMonster2,false);
        goitemScrollBtn("createMonster", null, UpXiBao);
    }

    /// <summary>
    /// 第一次创造生物
    /// </summary>
    private void UpXiBao()
    {
        // Reads the count of cell 0 from its label. Fewer than 3 (for example 2) shows a message
        // and ends the chain. With 3 or more, that cell is lifted, and it must then be clicked
        // three times.
        clearClick(UpXiBao,false);

        int xibaoNumber = int.Parse(GameObject.Find("Window/dialog/createMoester/xibaoMons/source/0/Text").GetComponent<Text>().text);
        if (xibaoNumber < 3) {
            AppGlobal.UM.messageRect.showMessage("你的细胞数量不足，请去购买细胞后进行创造操作");
        }
        else
        {
            addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/source/0").GetComponent<Button>(), Up3XiBao);
        }
    }

    private void Up3XiBao()
    {
        // count2 counts clicks on the lifted cell. The first and second clicks return at once
        // (count2 is 1, then 2). The third click releases the cell, resets count2 to 0 for any
        // later run, and clones the submit button.
        count2++;
        if (count2 < 3)
        {
            return;
        }
        clearClick(Up3XiBao,false);
        count2 = 0;
        this.addEvent(GameObject.Find("Window/dialog/createMoester/xibaoMons/submit").GetComponent<Button>(), ChuangZhaoNormalShengWu);
        
    }

    private void ChuangZhaoNormalShengWu()
    {
        // Destroys the submit clone and hides selectTf. The chain continues when
        // OverFirstChuangZhao is called.
        clearClick(ChuangZhaoNormalShengWu);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
       
    }


    /// <summary>
    /// 创造结束了
    /// </summary>
    public void OverFirstChuangZhao()
    {
        // Clones the ok button of the creation result. overFirstCreateMoester destroys that clone
        // and starts the five-line talk.
        this.addEvent(GameObject.Find("Window/dialog/createMoester/result/ok/ok").GetComponent<Button>(), overFirstCreateMoester);
    }
    private void ToRedLoong()
    {
        // The talk and the shouChong dialog both depend on vipLevel being exactly 0; any other
        // level skips this method entirely.
        if (AppGlobal.UM.vipLevel == 0)
        {
            List<TalkContentModel> content = new List<TalkContentModel>();
            content.Add(new TalkContentModel() {nickName="炎龙",content="我仿佛听到了智慧者的召唤，年轻的冒险者，我只属于充满智慧的强者",headId="40",isLeft = false });
            AppGlobal.UM.TK.startTk(content,delegate() {
                AppGlobal.UM.showGmScritp.showGM(GameObject.Find("Window/dialog/shouChong").gameObject);
            });
        }
    }

    public void overFirstCreateMoester()
    {
        // The clone is destroyed here, so when ReadyToShiWuLian later calls clearClick with
        // destroy false, it finds tempButton null (unless another highlight was added meanwhile)
        // and only hides the overlays.
        clearClick(overFirstCreateMoester);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel() { nickName = "指引者", content = "恭喜你成功创造出了你第一只生物！除了使用细胞创造，在野外还有可能捕抓到稀有生物噢。有许多野生的生物，是无法使用细胞创造的！", headId = "2", isLeft = false });
        talk.Add(new TalkContentModel() { nickName = "指引者", content = "但是现在你还不能上阵你的新生物", headId = "2", isLeft = false });
        talk.Add(new TalkContentModel() { content = "为什么呢？", isLeft = true });
        talk.Add(new TalkContentModel() { nickName = "指引者", content = "因为必须达到指定的<color=yellow>食物链等级</color>才能同时召唤2只生物上场", headId = "2", isLeft = false });
        talk.Add(new TalkContentModel() { nickName = "指引者", content = "为了出战你的第二个伙伴，我们要先去挑战<color=yellow>食物链</color>增加自己的出战数量！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(talk, delegate()
        {
            ReadyToShiWuLian();
        });
    }
    /// <summary>
    /// Shared with ShiWuLian2Talk. It lifts close (1) of the creation dialog, and FirstToShiWuLian
    /// then opens shiwulian from the item scroll.
    /// </summary>
    private void ReadyToShiWuLian()
    {
        clearClick(ReadyToShiWuLian,false);
        addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/close (1)").GetComponent<Button>(), FirstToShiWuLian);
    }
    /// <summary>
    /// 第一次去食物链
    /// </summary>
    private void FirstToShiWuLian()
    {
        clearClick(FirstToShiWuLian,false);

        // The goitemScrollBtn listener destroys its clone before calling OpenShiWuLian. So
        // OpenShiWuLian's own clearClick finds nothing to destroy and only hides the overlays.
        goitemScrollBtn("shiwulian",null, OpenShiWuLian);
    }

    /// <summary>
    /// 打开食物链界面
    /// </summary>
    private void OpenShiWuLian()
    {
        clearClick(OpenShiWuLian);
        // Clones tiaozhan. OpenShiWuLianEnd destroys that clone and hides selectTf, which leaves
        // this chain idle until firstOverShiWuLian is called.
        addEvent(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), OpenShiWuLianEnd);
    }

    /// <summary>
    /// 挑战食物链结束
    /// </summary>
    private void OpenShiWuLianEnd()
    {
        clearClick(OpenShiWuLianEnd);

        AppGlobal.UM.selectTf.gameObject.SetActive(false);
    }

    /// <summary>
    /// 打进化链第一场胜利
    /// </summary>
    public void firstOverShiWuLian()
    {
        // After one line, the chain goes through the shiWuLian close button (NormalOverShiWuLian),
        // then the buZhen tool button, then ShowBuZhenNewPlayer.
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() {nickName="指引者",content="你已经达到了食物链2级，可以同时上阵2只生物了，赶紧试一试吧",headId="2",isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            NormalOverShiWuLian(CloseSWLToBuZhen);
        });
	}

    /// <summary>
    /// 关闭食物链去布阵
    /// </summary>
    private void CloseSWLToBuZhen()
    {
        clearClick(CloseSWLToBuZhen,false);
        //打开布阵系统
        addEvent2(GameObject.Find("Window/NamalTools/Tools/buZhen").GetComponent<Button>(), ShowBuZhenNewPlayer);
    }
    
    /// <summary>
    /// 显示布阵操作
    /// </summary>
    public void ShowBuZhenNewPlayer()
    {
        clearClick(ShowBuZhenNewPlayer,false);

        // buZhenGm is opened before the count check, so the formation panel is shown even when the
        // chain stops.
        AppGlobal.UM.setActiveForAnim(buZhenGm, true,0,true);


        // Needs at least two entries in UserInfoJH.userMonsters. With one entry, a message appears
        // and the chain ends. With two or more, the button at selectMonsters/0 (1)/1 is lifted and
        // isNewPlayerInBuZhen is raised.
        if (UserInfoJH.userMonsters.Values.Count < 2)
        {
            AppGlobal.UM.messageRect.showMessage("你的生物数量不足，请去创造生物后再来进行布阵操作");
        }
        else
        {
            addEvent2(GameObject.Find("Window/dialog/buZhens/bg/leftSelect/selectMonsters/0 (1)/1").GetComponent<Button>(), CloseBuZhenNewPlayer);

            buZhenNewPlayer.SetActive(true);
            isNewPlayerInBuZhen = true;
        }
    }
    
    /// <summary>
    /// Public, and it can be called when no guide step is running. The overlay is hidden every
    /// time, but clearing and reordering happen only while isNewPlayerInBuZhen is set. The flag is
    /// then dropped, so a second call does nothing beyond hiding the overlay.
    /// </summary>
    public void CloseBuZhenNewPlayer()
    {
        buZhenNewPlayer.SetActive(false);
        if (isNewPlayerInBuZhen)
        {
            clearClick(CloseBuZhenNewPlayer,false);
            // tempButton is the monster slot just returned to its parent. This line places it
            // first among its siblings instead of at HierarchyNum.
            tempButton.transform.SetAsFirstSibling();
            this.isNewPlayerInBuZhen = false;
        }
    }

    /// <summary>
    /// Five lines on formation, then buzhenGm is hidden and the map route restarts through
    /// mapClick.
    /// </summary>
    public void toFirstMaoLv3()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "非常聪明，不过布阵也是十分注重策略的！", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "如果你仔细观察，敌人的攻击顺序，你会发现，敌人是优先攻击你前排的。", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "所以一般情况下，支配者们都会把力量成长比较高的生物放在第一列", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "这样普通攻击都不会伤害到你后排的小伙伴了！你记住了吗？", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "当然，这个岛上也有很多神奇的生物可以无视这个规矩", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate() {
            buzhenGm.SetActive(false);
            mapClick();
        });
    }
	/// <summary>
    /// 步骤3
    /// </summary>
    private void IntoMaoXian3()
    {
    
        // BeginLev(3) starts this through Invoke after 3 s. The battle is held (isGoPkAnim false)
        // while IntoMaoXian3Talk2, Talk3 and Talk4 each place one hand on an enemy slot and remove
        // it when their line ends.
        AppGlobal.UM.PC.isGoPkAnim = false;
       List<TalkContentModel> content = new List<TalkContentModel>();
		content.Add(new TalkContentModel() { nickName = "指引者", content = "现在给你说明进化岛的<color=yellow>攻击机制</color>还有如何观察敌人<color=yellow>生物信息</color>", headId = "2", isLeft = false });
		AppGlobal.UM.TK.startTk(content, delegate()
		{
            IntoMaoXian3Talk2();
		});
	}
 private void IntoMaoXian3Talk2()
    {
     
        List<TalkContentModel> content = new List<TalkContentModel>();
        // The hand goes 200 units above enemy slot right/2. Talk3 uses right/1 at 150 and Talk4
        // uses right/5 at 200. Each callback destroys handGoInScence[0] before the next ShowHand,
        // so index 0 is always the current hand.
        Transform temp = GameObject.Find("Window/PK/right/2").transform;
        ShowHand(temp, 200);
        content.Add(new TalkContentModel() { nickName = "指引者", content = "生物的普通攻击会优先针对位于<color=yellow>前排</color>，<color=yellow>同一行</color>的敌人", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            IntoMaoXian3Talk3();
        });
    }

	private void IntoMaoXian3Talk3()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        Transform temp = GameObject.Find("Window/PK/right/1").transform;
        ShowHand(temp, 150);
      
		content.Add(new TalkContentModel() { nickName = "指引者", content = "当敌人死亡或者前排同一行没有敌人时会优先攻击<color=yellow>前排</color>，<color=yellow>相近一行</color>的敌人", headId = "2", isLeft = false });
		AppGlobal.UM.TK.startTk(content, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            IntoMaoXian3Talk4();
		});
	}
	private void IntoMaoXian3Talk4()
	{
    
		List<TalkContentModel> content = new List<TalkContentModel>();
        Transform temp = GameObject.Find("Window/PK/right/5").transform;
        ShowHand(temp, 200);
        content.Add(new TalkContentModel() { nickName = "指引者", content = "只有敌方前排没有生物存在时，才会对<color=yellow>下一排</color>的敌人进行普通攻击。有一些技能可以直接对后排敌人进行输出", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            InMaoXian3Talk();
        });
    }
    /// <summary>
    /// Two enemy lines with their own headId values; then InMaoXian3Click waits for a click on the
    /// gw object in right/2.
    /// </summary>
    private void InMaoXian3Talk()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "怪娃", content = " <color=yellow>魔法攻击</color>对我来说就是挠痒痒~", headId = "47", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "恶犬", content = "<color=yellow>护甲</color>低可是会被我消灭的哟~", headId = "6", isLeft = false});
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            InMaoXian3Click();
        });
    }

    private void InMaoXian3Click()
    {
        // The gw button is cloned by addEvent. Its listener first runs IntoMaoXian3Massage, whose
        // clearClick destroys the clone, and then reactivates the original gw object.
        Transform temp = GameObject.Find("Window/PK/right/2/gw").transform;
        Button bt = temp.GetComponent<Button>();
        addEvent(bt, delegate() {
            IntoMaoXian3Massage();
            temp.gameObject.SetActive(true);
        });
    }
    private void IntoMaoXian3Massage()
    {
        clearClick(IntoMaoXian3Massage,true);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "你可以在战斗中查看生物的战斗属性、技能。如果战斗吃力，可以根据敌人的属性进行<color=yellow>克制</color>布阵", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "<color=yellow>魔法伤害</color>克制<color=red>护甲</color>高的敌人，良好的<color=yellow>魔抗</color>阵容能克制<color=red>特攻</color>高(魔法伤害)的敌人。还有更多克制方式需要你自己寻找发现", headId = "2", isLeft = false });

        // skills/1 gets a Button at runtime so that it can be highlighted. Its listener calls
        // skillClick on PKCanMoInfoDown and shows the parent of the description panel.
        // MaoXian3LookSkill destroys this Button again once the talk is done.
        Button a = GameObject.Find("Window/PK/info/skills/1").AddComponent<Button>();
        PKCanMoInfoDown skillInfo = a.GetComponent<PKCanMoInfoDown>();
        a.onClick.AddListener(delegate ()
        {
            skillInfo.skillClick();

            skillInfo.descriptionGm.transform.parent.gameObject.SetActive(true);
        });
        AppGlobal.UM.TK.startTk(content, delegate()
        {   
            // addEvent2 lifts the real skills/1, so the listener added above keeps working
            // alongside MaoXian3LookSkill on the same click.
            addEvent2(GameObject.Find("Window/PK/info/skills/1").GetComponent<Button>(), MaoXian3LookSkill);
        });
    }
    private void MaoXian3LookSkill()
    {
        // clearClick with destroy false returns skills/1 to its place before its runtime Button is
        // destroyed in the callback below.
        clearClick(MaoXian3LookSkill,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "这是生物所拥有的技能，每次使用技能都消耗对应的<color=yellow>魔法值</color>，当魔法值不足时将无法触发技能", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "技能也能相互<color=yellow>克制</color>，当然，这需要你在此生存一段时间之后才能学会", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate() {
            // Order inside the callback: the battle resumes first, then the description panel is
            // hidden, the runtime Button is destroyed, and closeMosInfoGm on PKControl is called.
            BeginPK();
            
            GameObject.Find("Window/PK/info/skills/1").GetComponent<PKCanMoInfoDown>().descriptionGm.transform.parent.gameObject.SetActive(false);

            Destroy(GameObject.Find("Window/PK/info/skills/1").GetComponent<Button>());
            GameObject.Find("Window/PkEvent").GetComponent<PKControl>().closeMosInfoGm();
        });
	}

#endregion


    #region  魔兽图鉴界面
    //打开妖兽详情界面
    private void ReadyToAddQianLi()
    {
        // Entry from maoXianOverTalk case 4. It lifts the Monster tool button in place, then
        // openMonsterAddQIanLi moves on to the huigen tab.
        Button testButton = GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>();
        addEvent2(testButton,openMonsterAddQIanLi);
    }
    private void openMonsterAddQIanLi()
    {
        clearClick(openMonsterAddQIanLi,false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/infoData/huigen").GetComponent<Button>(),openMonsterAddQIanLiClick);
        // The huigenDia Animator is switched off and the panel's scale is forced to one, so the
        // panel shows at full size without its animation while the guide works inside it.
        // OverShengWu turns the Animator back on. Transform.Find is used for the scale because it
        // also reaches an inactive panel.
        GameObject.Find("Window/dialog/Monsters/bg/huigenDia").GetComponent<Animator>().enabled = false;
        GameObject.Find("Window").transform.Find("dialog/Monsters/bg/huigenDia").localScale = Vector3.one;
    }
    private void openMonsterAddQIanLiClick()
    {
        clearClick(openMonsterAddQIanLiClick,false);
        // tempButton is still the huigen button released just above. It is placed at the fixed
        // sibling index 12 of its parent.
        tempButton.transform.SetSiblingIndex(12);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "你可以在这里使用<color=yellow>慧根</color>为生物的主属性加点。生物的主属性有三种，分别是<color=yellow>力量</color>、<color=yellow>敏捷</color>、<color=yellow>魔力</color>", headId = "2", isLeft = false });
        // maxadd has no Button of its own, so one is added for the highlight, and clicking it
        // shows OnDownScript.needGm. OpenMonsterCaption later hides needGm and destroys this
        // Button.
        Button captionBt = GameObject.Find("Window/dialog/Monsters/bg/huigenDia/maxadd").AddComponent<Button>();
        captionBt.onClick.AddListener(delegate() {
            captionBt.GetComponent<OnDownScript>().needGm.SetActive(true);
        });

        AppGlobal.UM.TK.startTk(content, delegate()
        {
            addEvent2(captionBt, OpenMonsterCaption);
        });
    }
    private void OpenMonsterCaption()
    {
        clearClick(OpenMonsterCaption,false);
        
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "<color=yellow>力量</color>影响生命值、护甲\n<color=yellow>魔力</color>影响魔法值、法抗、特攻、生命值\n<color=yellow>敏捷</color>影响护甲、速度、攻击、生命值", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            GameObject.Find("Window/dialog/Monsters/bg/huigenDia/maxadd").GetComponent<OnDownScript>().needGm.SetActive(false);
            Destroy(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/maxadd").GetComponent<Button>());
            TuiJianClick();
        });
    }
    private void TuiJianClick()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "如果你不清楚该如何分配点数，可以选择<color=yellow>推荐加点</color>", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate () {
            addEvent2(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/huiGenbg/tuiJian").GetComponent<Button>(),JiaDianOk);
        });
    }
    /// <summary>
    /// Chain inside huigenDia: tuiJian, then ok. Each is lifted in place by addEvent2 and released
    /// by the next step with destroy false.
    /// </summary>
    private void JiaDianOk()
    {
        clearClick(JiaDianOk,false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/huiGenbg/ok").GetComponent<Button>(),ShuXingShuoMing);
    }
    private void ShuXingShuoMing()
    {
        clearClick(ShuXingShuoMing,false);
        // shuoMing also gets a runtime Button. huigenDia is closed through closeGmScritp, and
        // keepUp on OnDownScript stays raised while the highlight is up.
        Button shuoMingBt = GameObject.Find("Window/dialog/Monsters/bg/shuoMing").AddComponent<Button>();
        AppGlobal.UM.closeGmScritp.closeGM(GameObject.Find("Window/dialog/Monsters/bg/huigenDia"));
        shuoMingBt.GetComponent<OnDownScript>().keepUp = true;
        addEvent2(shuoMingBt, delegate() {
            // Destroy is deferred to the end of the frame, so the GetComponent call on shuoMingBt
            // in the next line still reaches the object and can reset keepUp before OverShengWu
            // runs.
            Destroy(shuoMingBt);
            shuoMingBt.GetComponent<OnDownScript>().keepUp = false;
            OverShengWu();
        });
    }
    private void OverShengWu()
    {
        // Ends the attribute chain. After the talk, needGm on shuoMing is hidden, the Monsters
        // close button is lifted with luoSenDePointClick as the next step, and the huigenDia
        // Animator is re-enabled.
        clearClick(OverShengWu,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "这里有各项属性的<color=yellow>详细说明</color>，如果仍然有疑惑的话可以点击这里", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content,delegate() {
            GameObject.Find("Window/dialog/Monsters/bg/shuoMing").GetComponent<OnDownScript>().needGm.SetActive(false);
            addEvent2(GameObject.Find("Window/dialog/Monsters/bg/close").GetComponent<Button>(), luoSenDePointClick);
            GameObject.Find("Window/dialog/Monsters/bg/huigenDia").GetComponent<Animator>().enabled = true;
        });
    }
    #endregion



    private void MonsterOpenForFirstZhuangBei()
    {
        // Entry from maoXianOverTalk case 5. The Monster tool button is looked up before the talk
        // starts, so it must be active now, not only when the talk ends.
        Button biologicalBtn = GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>();
		List<TalkContentModel> content = new List<TalkContentModel>();
		content.Add(new TalkContentModel() { nickName = "指引者", content = "你竟然获得了一个装备，现在去使用它吧", headId = "2", isLeft = false });
		AppGlobal.UM.TK.startTk(content, delegate ()
		{
            addEvent2(biologicalBtn, FirstZhuangBei);
        });
	}
    /// <summary>
    /// 第一次装备了
    /// </summary>
    private void FirstZhuangBei()
    {
        // Lifts equipment slot 0 in place. ZhuangBeiOkClick returns it, forces it to sibling index
        // 0, and clones the confirm yes button.
        clearClick(FirstZhuangBei, false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/0").GetComponent<Button>(), ZhuangBeiOkClick);
    }

    private void ZhuangBeiOkClick()
    {
        clearClick(ZhuangBeiOkClick, false);
        tempButton.transform.SetSiblingIndex(0);

        addEvent(GameObject.Find("Window/dialog/Monsters/bg/OkOrNoDialog/yes").GetComponent<Button>(), WatchMonGrade);
    }

    /// <summary>
    /// 查看等级
    /// </summary>
    private void WatchMonGrade()
    {
        // Destroys the yes clone, then shows a hand 60 units above the leve label during the four
        // lines and removes it in the callback. Nothing follows in this chain.
        clearClick(WatchMonGrade);

        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "请注意你生物的<color=yellow>生物等级</color>，生物等级到达等级上限后将<color=yellow>不再获得经验</color>，需要提升食物链等级", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "生物的等级<color=yellow>上限</color>是你食物链等级的<color=yellow>2倍</color>  ", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "最基础的生存方式你已经知道了，现在你尝试自己去<color=yellow>挑战食物链</color>吧", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "<color=yellow>食物链</color>没有提高，生物无法提升等级的哟！", headId = "2", isLeft = false });
        Transform temp = GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/infoData/leve").transform;
        ShowHand(temp, 60);
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
        });
    }

    #region 食物链第二关
    /// <summary>
    /// 到食物链2的对话
    /// </summary>
    private void ShiWuLian2Talk()
    {
        // clearClick with destroy true removes the current clone. The talk then hands over to
        // ReadyToShiWuLian, the same close-and-reopen path used after the first creation.
        clearClick(ShiWuLian2Talk,true);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "(该关卡为剧情关卡)\n想要通过更高等级的食物链需要一定技巧。接下来的战斗将会为你展示，战斗中布阵<color=yellow>站位</color>的重要性", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            ReadyToShiWuLian();
        });
    }

    public void TalkInShiWuLian2Begin()
    {
        // Holds the battle with isGoPkAnim false, plays three lines, and resumes it through
        // BeginPK.
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "兽人战士", content = "屠夫你死定了！我带了两个小弟来围殴你", headId = "1", isLeft = true });

        content.Add(new TalkContentModel() { nickName = "憎恶屠夫", content = "哈哈哈，看你们这群蠢货的<color=yellow>站位</color>，我用技能<color=yellow>【横扫】</color>两下就能把你们干掉！！", headId = "36", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "兽人战士", content = "小的们，上！", headId = "1", isLeft = true });
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            BeginPK();
        });
    }
    public void Over2ToShiWuLian3()
    {
        // Two closing lines with an empty callback; no further step is chained here.
        List<TalkContentModel> content = new List<TalkContentModel>();


        content.Add(new TalkContentModel() { nickName = "憎恶屠夫", content = "弱者，<color=yellow>站位</color>都不会是没办法在进化岛生存下去的", headId = "36", isLeft = false});
        content.Add(new TalkContentModel() { nickName = "兽人战士", content = "你给我等着，我们还会回来的！ ", headId = "1", isLeft = true});
        AppGlobal.UM.TK.startTk(content, delegate() {

        });
    }
    #endregion
    #region 食物链第三关
    /// <summary>
    /// 进入食物链第三关
    /// </summary>
    private void IntoShiWuLian3()
    {
        // Only destroys the current clone and hides selectTf and newPlayerView.
        clearClick(IntoShiWuLian3,true);
    }

    public void TalkInShiWuLian3Begin()
    {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "憎恶屠夫", content = "又是你们，看来上次给你们的教训不够深刻啊", headId = "36", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "兽人战士", content = "没发现我们已经调整好<color=yellow>站位</color>了吗，小屠夫~我们要蹂躏你了哟，嘻嘻嘻嘻", headId = "1", isLeft = true });
        content.Add(new TalkContentModel() { nickName = "憎恶屠夫", content = "啊啊啊啊啊！", headId = "36", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            BeginPK();
        });
    }
    public void Over3ToShiWuLian4()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "根据敌人的属性技能来进行<color=yellow>站位调整</color>，可以获得更好的战斗效果", headId = "2", isLeft = false});
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            
        });
    }
    #endregion
    #region 食物链4关 
    /// <summary>
    /// Listener for tiaozhan, lifted by ToShiWuLian5. It returns the button and moves it to the
    /// first sibling slot. The stage-five battle talk is started separately by InShiWuLian5Begin.
    /// </summary>
    private void IntoShiWuLian4()
    {
        clearClick(IntoShiWuLian4,false);
        tempButton.transform.SetAsFirstSibling();
    }
    public void TalkInShiWuLian4Begin()
    {
        
        // Delayed by 1.2 s through Invoke by name, so ShiWuLian4YanShi must keep that exact name.
        Invoke("ShiWuLian4YanShi",1.2f);
    }
    
   private void ShiWuLian4YanShi()
    {
        
        // The battle is held, and a hand marks right/2 for the first line. ShiWuLian4YanShi2 moves
        // the hand to right/8 and plays three lines before BeginPK resumes the battle.
        AppGlobal.UM.PC.isGoPkAnim = false;

        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "一般前排的敌人会是肉盾型生物，我方生物的普通攻击也只会优先攻击前排的敌人", headId = "2", isLeft = false });
        Transform temp = GameObject.Find("Window/PK/right/2").transform;
        ShowHand(temp, 200);
        
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            ShiWuLian4YanShi2();

        });
    }
    private void ShiWuLian4YanShi2()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "如果敌方<color=yellow>后排</color>生物拥有<color=yellow>高伤害</color>或者<color=yellow>群体攻击</color>的技能，敌方前排生物会给后排生物争取到大量输出时间，给我方造成大量伤害", headId = "2", isLeft = false });
        // ShowHand runs before the remaining lines are added, but those lines still play, because
        // startTk only receives the list further down.
        Transform temp = GameObject.Find("Window/PK/right/8").transform;
        ShowHand(temp, 200);


        content.Add(new TalkContentModel() { nickName = "指引者", content = "因此需要把<color=yellow>后排</color>敌人作为首要打击<color=yellow>目标</color>", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "此时，我方生物是否拥有<color=yellow>暗杀</color>或者对<color=yellow>后排</color>生物进行打击效果的技能，对战斗有决定<color=yellow>胜负</color>的影响", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            BeginPK();

        });
    }
    /// <summary>
    /// 完成4场食物链逗你学技能
    /// </summary>
    public void OverShiWuLian4()
    {
        // The shiWuLian close button is cloned with addEvent rather than lifted, which fits the
        // destroying clearClick in OpenMonsterForSkill. The chain then walks through the Monster
        // tool, the Skills tab and the first skill entry.
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "掌握好生物与技能之间的搭配是支配者的基本素质",headId = "2",isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "现在想了解你怪物的<color=yellow>技能</color>了吗？跟我来吧", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            addEvent(GameObject.Find("Window/dialog/shiWuLian/close").GetComponent<Button>(),OpenMonsterForSkill);
        });
    }
    private void OpenMonsterForSkill()
    {
        clearClick(OpenMonsterForSkill,true);
        addEvent(GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>(), LookSkillInMonster);
    }
    private void LookSkillInMonster()
    {
        clearClick(LookSkillInMonster, true);
        // The Skills tab and the first skill entry are real buttons moved by addEvent2, so each
        // following step releases them with destroy false.
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/Skills/Text (1)").GetComponent<Button>(), SkillClick);
    }
    private void SkillClick()
    {
        clearClick(SkillClick, false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/jiNengInfo/0").GetComponent<Button>(), SkillClickTalk);
    }
    private void SkillClickTalk()
    {
        clearClick(SkillClickTalk,false);
        // The returned skill entry is placed at sibling index 1 before the closing lines, which
        // end this chain.
        tempButton.transform.SetSiblingIndex(1);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "在这里可以查看你生物的技能信息，对生物技能的充分认识是成为进化岛强者的重要一步", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "当你无法击败敌人时，不一定是你的生物不够强大，而是你需要选择能<color=yellow>反制</color>对方技能的生物上阵", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "该如何选择？这就需要你从战斗中探索学习了", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate(){ });
    }
    #endregion
    #endregion



    /// <summary>
    /// 点击成就查看是不是第一次查看
    /// </summary>
    private void ShowChengJiu()
    {
        // Destroys the current clone and clones the chengJiu button. ChengJiuIsFirstShow only
        // destroys that clone; the reward step runs from GetFirstChengJiu.
        clearClick(ShowChengJiu,true);
        addEvent(GameObject.Find("Window/ScenceWinowMain/chengJiu").GetComponent<Button>(), ChengJiuIsFirstShow);
    }

    /// <summary>
    /// 成就是不是第一次领取
    /// </summary>
    private void ChengJiuIsFirstShow()
    {
        clearClick(ChengJiuIsFirstShow,true);
    }
    /// <summary>
    /// 成就第一次奖励
    /// </summary>
    /// <returns>The first chen gjiu.</returns>
    public IEnumerator GetFirstChengJiu()
    {
        // Coroutine that waits one frame before reading the list. It stops if the first item's bt
        // is inactive; otherwise that bt is lifted, and OverFirstChengJiu leads on to the close
        // button and then mapClick.
        yield return 0;
        if (!GameObject.Find("Window/dialog/chengJiu/bg/mask (1)/content").transform.GetChild(0).Find("bt").gameObject.activeSelf)
        {
            yield break;
        }
        addEvent2(GameObject.Find("Window/dialog/chengJiu/bg/mask (1)/content").transform.GetChild(0).Find("bt").GetComponent<Button>(),OverFirstChengJiu);
    }
    private void OverFirstChengJiu()
    {
        clearClick (OverFirstChengJiu,false);
        addEvent2(GameObject.Find("Window/dialog/chengJiu/bg/close").GetComponent<Button>(),mapClick);
    }


	/// <summary>
    /// 直接开始新手进程,delay之后这个未知
    /// </summary>
	public void BeginLev(int lev)
    {
        // With lev 1, ShowJinHuaZhi is called after 11 s; with lev 3, IntoMaoXian3 is called after
        // 3 s. Both calls go by name through Invoke. Any other value, 2 included, does nothing.
        switch (lev)
        {

            case 1:
                Invoke("ShowJinHuaZhi", 11);
                break;
            case 3:
                Invoke("IntoMaoXian3", 3);
                break;
            default:break;
        }
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
	private void BeginPK()
    {
        // Counterpart of the isGoPkAnim = false lines placed before each battle talk. It sets the
        // flag to true, and only when pkStop is set does it clear pkStop and call animOver. With
        // pkStop false, it only sets the flag.
        AppGlobal.UM.PC.isGoPkAnim = true;
        if (AppGlobal.UM.PC.pkStop)
        {
            AppGlobal.UM.PC.pkStop = false;
            AppGlobal.UM.PC.animOver();
        }
    }
    /// <summary>
    /// 指引图标生成
    /// </summary>
    /// <param name="TF">Tf.要加手的地方.</param>
    /// <param name="place">距离TF多高</param>
	/// 需要手型的时候可以参考该方法
    private void ShowHand(Transform TF,float place)
    {
        // Builds a new hand marker each call: an Image showing handImage at native size, parented
        // to TF with its local values kept, placed place units above TF's pivot, and flipped
        // vertically by the -1 y scale.
        GameObject handgo = new GameObject();
        handgo.name = "HandShow";
        Image img = handgo.AddComponent<Image>();
        img.overrideSprite = handImage;
        img.SetNativeSize();
        handgo.transform.SetParent(TF, false);
        handgo.transform.localPosition = new Vector3(0, place, 0);
        handgo.transform.localScale = new Vector3(1, -1, 1); 
        // Endless yoyo tween (SetLoops -1) that moves the hand up 30 units over 0.5 s and back
        // again; with place 80, it swings between local y 80 and 110. Each caller in this class
        // later destroys handGoInScence[0] and clears the list.
        handgo.transform.DOLocalMoveY(handgo.transform.localPosition.y + 30, 0.5f).SetLoops(-1,LoopType.Yoyo);
        handGoInScence.Add(handgo);

    }


    #region 图鉴教学
    /// <summary>
    /// Entry from maoXianOverTalk case 8. isFirstBook on HandBook is raised before the talk;
    /// goToNormalToolBtn then highlights tujian with no follow-up event, and clickTuJian2 continues
    /// later.
    /// </summary>
    private void ReadyToOpenHandBook()
    {
		List<TalkContentModel> content = new List<TalkContentModel>();
		content.Add(new TalkContentModel() { content = "挑战冒险关卡除了获得生物经验还有其他什么重要的作用吗？",isLeft=true });
		content.Add (new  TalkContentModel(){ nickName="指引者",content="进化岛中很多稀有的<color=yellow>高级生物</color>需要在一定的<color=yellow>冒险等级</color>以后才能遇到或者创造",headId="2",isLeft=false});
		content.Add (new  TalkContentModel(){ nickName="指引者",content="想要获得强大的生物,可以打开<color=yellow>【图鉴】</color>查看，里面拥有进化岛生物的详细信息",headId="2",isLeft=false});

        GameObject.Find("Window/dialog/handbook").GetComponent<HandBook>().isFirstBook = true;
		StartCoroutine (goToNormalToolBtn ("tujian", content, null));
        
	}

    /// <summary>
    /// newPlayerView is shown at once. A DOTween sequence made of a single 0.22 s interval hides it
    /// again in OnComplete, takes the first monster item, disables that grid so the layout holds
    /// still, and lifts the item with a 0.3 s wait.
    /// </summary>
    public void clickTuJian2(string mid,HandBook hd)
    {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        Sequence seq2 = DOTween.Sequence();
        seq2.AppendInterval(0.22f);
        seq2.OnComplete(delegate() {
            AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
            Button tempbt = GameObject.Find("Window/dialog/handbook/monstersMask/monsters").transform.GetChild(0).GetComponent<Button>();
            tempbt.transform.parent.GetComponent<GridLayoutGroup>().enabled = false;

            addEvent2(tempbt, removeClickTujian2, 0.3f);
        });
    }
    private void TuJianImage()
    {
        // Copies the head sprite from the item(Clone) entry onto tempButton's head child, so
        // tempButton must be an object that has a child named head.
        tempButton.transform.Find("head").GetComponent<Image>().overrideSprite = GameObject.Find("Window/dialog/handbook/monstersMask/monsters/item(Clone)/head").GetComponent<Image>().overrideSprite;
    }
    private void removeClickTujian2()
    {
        // The grid is re-enabled before clearClick returns the item, so the layout takes the item
        // back in.
        GameObject.Find("Window/dialog/handbook/monstersMask/monsters").GetComponent<GridLayoutGroup>().enabled = true;
        clearClick(removeClickTujian2,false);
        ShowHand(GameObject.Find("Window/dialog/handbook/monsterInfo/monsterInofo/att/Text").transform,70);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "图鉴上显示怪物的<color=yellow>获得方式</color>，一些强大的生物需要你达到一定冒险等级才能<color=yellow>解锁</color>获取，凭借它你能寻找到你想要的强大生物", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content,delegate(){

            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            removeClickTujian3();
           });
        // Runs right after startTk is called, not after the talk. tempButton is still the monster
        // item released above, and it goes to the first sibling slot.
        tempButton.transform.SetAsFirstSibling();
        
    }
    private void removeClickTujian3()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
		content.Add (new  TalkContentModel(){ nickName="指引者",content="当你收集到生物并把它转成图鉴后，你能更加详细的看到怪物的<color=yellow>技能</color>和<color=yellow>成长潜力</color>",headId="2",isLeft=false});
		content.Add (new  TalkContentModel(){ content="有趣，我要收集满这个图鉴，成为独一无二的存在",isLeft=true});
		content.Add (new  TalkContentModel(){ nickName="指引者",content="你尽可试试...",headId="2",isLeft=false});

        AppGlobal.UM.TK.startTk(content, delegate()
        {
            GameObject tempHanBook = GameObject.Find("Window/dialog/handbook");
            // After the last line, the handbook is closed with setActiveForAnim, which ends this
            // chain.
            AppGlobal.UM.setActiveForAnim(tempHanBook, false, 0, true);
       });
    }


	#endregion
	#region 引导第五步（食物链）

    private void ToShiWuLian5()
    {
		// After one line, tiaozhan is lifted with IntoShiWuLian4 as its listener, reusing the
		// stage-four release step.
		List<TalkContentModel> content = new List<TalkContentModel> ();
		content.Add (new TalkContentModel(){ nickName = "指引者" ,content = "(该关卡为剧情关卡)\n接下来的战斗会为你展示如何克制拥有<color=yellow>复活效果</color>技能的生物",headId="2",isLeft = false});
		AppGlobal.UM.TK.startTk (content, delegate() {
            //新手引导挑战食物链第五关
            addEvent2(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), IntoShiWuLian4);
        });
	}
    public void InShiWuLian5Begin()
    {
        // Invoke by name after 2 s. TalkInShiWuLian5Begin holds the battle, plays two lines, and
        // resumes the battle through BeginPK.
        Invoke("TalkInShiWuLian5Begin", 2);
    }
    
	private void TalkInShiWuLian5Begin()
	{
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() {nickName="指引者",content="敌方前排皆为拥有<color=yellow>【不死尸魂】</color>主动复活技能的亡灵生物。在魔法消耗完以前，敌人可以<color=yellow>无限复活</color>",headId="2",isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "克制复活技能的方法是使用<color=yellow>毒系技能</color>(中毒毒死后无法主动复活)、<color=yellow>【追魂】</color>(被该技能击杀无法主动复活)、<color=yellow>反击技能</color>(被反击类技能杀死无法主动复活)", headId = "2", isLeft = false });
       
       AppGlobal.UM.TK.startTk(content, delegate ()
		{
			BeginPK();
            
		});
	}
    public void OverShiWuLian5()
    {
    }

	#endregion
	#region 引导第七步（小游戏和地图继续打开）
	private void FirstIntoSmallGame()
	{
		// Lifts whatever tempButton holds. maoXianOverTalk cases 11, 21 and 31 set it to a level's
		// gm button just before opening the confirm dialog whose yes action is this method.
		addEvent2 (tempButton, game_smallGame);
	}
    public void OverLuoSenDeGround()
    {
        // Cancel action of case 11's dialog. One line plays, then the Adventure maps button is
        // lifted with ToBaiYangGuGround as the next step.
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "新的冒险场景《白杨谷》已经解锁，赶快去战斗吧！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content,delegate() {
            addEvent2(GameObject.Find("Window/Adventure/maps").GetComponent<Button>(),ToBaiYangGuGround);
       });
    }
    private void ToBaiYangGuGround()
    {
        clearClick(ToBaiYangGuGround,false);
        addEvent2(GameObject.Find("Window/maps/baiYangGu").GetComponent<Button>(), ToBaiYangGuToint);
        // The baiYangGu Animator is switched off and its scale set to one, so the panel shows at
        // full size at once; maoXianOverTalk case 12 turns the Animator back on. The maps button
        // is also placed at sibling index 7.
        GameObject.Find("Window/Adventure/baiYangGu").GetComponent<Animator>().enabled = false;
        GameObject.Find("Window").transform.Find("Adventure/baiYangGu").localScale = Vector3.one;
        GameObject.Find("Window/Adventure/maps").transform.SetSiblingIndex(7);
    }
    private void ToBaiYangGuToint()
    {
        clearClick(ToBaiYangGuToint,false);
        // baiYangGu level buttons are named from maoxianLevel minus 10. With maoxianLevel 12 the
        // path ends in /2; with 10 it ends in /0.
        addEvent2(GameObject.Find("Window/Adventure/baiYangGu/" + (AppGlobal.UM.maoxianLevel - 10)).GetComponent<Button>(), OverBaiYangGuToint,0.25f);
    }
    private void OverBaiYangGuToint()
    {
        clearClick(OverBaiYangGuToint,false);
    }
	#endregion
    #region 小助手引导
    private void ToSmallAssistant()
    {
        // Entry from case 13. The map close route runs first, then MapToSmallAssistant lifts
        // zhuShou on the main window with one line of talk.
        CloseLuoSenDe(MapToSmallAssistant);
    }
    private void MapToSmallAssistant()
    {
        clearClick(MapToSmallAssistant, false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "如果在游戏中迷失了方向，可以求助主菜单的<color=yellow>小助手</color>", headId = "2", isLeft = false });
        goitemScenceWinowMainBtn("zhuShou", content, FirstInSmallAssistant);
    }
    private void FirstInSmallAssistant()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "小助手会告诉你怎么去提升能力，获取资源，为你指明前进的方向", headId = "2", isLeft = false });
        // select under all4 gets a runtime Button whose click turns the all4 Toggle on.
        // SmallAssistantTalkShengWu destroys that Button after the last line.
        Button glSBt = GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4/select").AddComponent<Button>();
        glSBt.onClick.AddListener(delegate() {
            GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4").GetComponent<Toggle>().isOn = true;
        });
        AppGlobal.UM.TK.startTk(content,delegate() {
            addEvent2(glSBt, SmallAssistantTalkShengWu);
        });
    }
    private void SmallAssistantTalkShengWu()
    {
        clearClick(SmallAssistantTalkShengWu, false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "例如你想获得生物，这里会推荐你获得生物的<color=yellow>途径</color>，并且可以让你马上前往目的地，这样你就再也不会迷茫了", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "年轻的支配者，在这片广阔的土地上自由的翱翔吧！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            Destroy(GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4/select").GetComponent<Button>());
            
        });
    }
#endregion
    #region 孢子教学
    private void FirstToBaoZi()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "你获得了一个新孢子，现在去装备它吧", headId = "2", isLeft = false });
        // Entry from case 20. One line plays, then goToNormalToolBtn highlights the Monster tool
        // button, and BaoZiChaoZuoClick lifts the zhongzu button.
        StartCoroutine(goToNormalToolBtn("Monster", content, BaoZiChaoZuoClick));
    }
    private void BaoZiChaoZuoClick()
    {
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/zhongzu/Button").GetComponent<Button>(),BaoZiInChaoZuoClick);
    }
    private void BaoZiInChaoZuoClick()
    {
        clearClick(BaoZiInChaoZuoClick,false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/item/gaiMing/baozi").GetComponent<Button>(), OverBaoZiClick);
        // isFirstBaoZi on the BaoZi component is raised while the baozi item is lifted. The
        // component is found at Monsters/baozi with GameObject.Find, so that object must be
        // active.
        GameObject.Find("Window/dialog/Monsters/baozi").GetComponent<BaoZi>().isFirstBaoZi = true;
    }
    private void OverBaoZiClick()
    {
        clearClick(OverBaoZiClick,false);
        // The returned baozi item is placed at sibling index 5.
        GameObject.Find("Window/dialog/Monsters/item/gaiMing/baozi").transform.SetSiblingIndex(5);
    }
    public void FirstOpenBaoZi()
    {
        // Resume point once the baozi page is open. It lifts zb2 with a 0.2 s wait;
        // TalkInFirstBaoZi returns it to the front and passes SetFirstBaoZi directly to startTk as
        // its callback.
        addEvent2(GameObject.Find("Window/dialog/Monsters/baozi/gaiMing/2/zb2").GetComponent<Button>(), TalkInFirstBaoZi, 0.2f);
    }
    private void TalkInFirstBaoZi()
    {
        clearClick(TalkInFirstBaoZi,false);
        tempButton.transform.SetAsFirstSibling();
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "在这里你可以为你的生物装备你所拥有的<color=yellow>孢子</color>，可以对生物直接增加孢子的属性", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "孢子是增强生物的重要手段，装备后<color=yellow>不能取下</color>，只能<color=yellow>销毁</color>。所以使用前需要慎重考虑", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "<color=yellow>相同属性</color>的孢子同时只能装备<color=yellow>两个</color>，若要继续加强同一属性，只能在已装备的孢子上进行<color=yellow>升级</color>", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "现在装上你的第一个孢子吧", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, SetFirstBaoZi);
    }
    private void SetFirstBaoZi()
    {
        // Slot 0 is cloned. SetFirstBaoZiOk destroys the clone and lifts the real ok button, which
        // OverFirstBaoZi releases.
        addEvent(GameObject.Find("Window/dialog/Monsters/baozi/gaiMing/selectBaoZi/model/0").GetComponent<Button>(), SetFirstBaoZiOk);
    }
    private void SetFirstBaoZiOk()
    {
        clearClick(SetFirstBaoZiOk);
        addEvent2(GameObject.Find("Window/dialog/Monsters/baozi/gaiMing/selectBaoZi/ok").GetComponent<Button>(), OverFirstBaoZi);
    }
    private void OverFirstBaoZi()
    {
        clearClick(OverFirstBaoZi,false);
    }
    #endregion
    #region 福利界面教学
    private void FirstFuLi()
    {
        // Entry from case 22 after the map close route. It highlights fuLi on the main window with
        // one line and no follow-up; TalkInFistFuLi plays the next line with a null callback.
        clearClick(FirstFuLi, false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "如果你觉得体力不够，可以到<color=yellow>福利界面</color>领取<color=yellow>免费大餐</color>的40体力", headId = "2", isLeft = false });
        goitemScenceWinowMainBtn("fuLi", content, null);
    }
    public void TalkInFistFuLi()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "在这里你不但可以<color=yellow>免费</color>获取体力，还能领取丰富的资源奖励哦！福利多多，现在由你来体验吧", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content,null);
    }
    #endregion
    #region 打开皓月契约
    private void FirstToShopOverMaoXian9()
    {

        // Entry from case 10. It reuses shopItemClick1 for the second shop visit and raises
        // isSecendXiBao on ShopManager right after starting the coroutine.
        StartCoroutine(goToNormalToolBtn("jiaoyi", null, shopItemClick1));
       GameObject.Find("Window/dialog/shops").GetComponent<ShopManager>().isSecendXiBao = true;
    }
    public void OverSecendChuangZhao()
    {
        // Lifts the result's ok button. overSecendCreateMoester releases it, plays one line, hides
        // the creation dialog root, and then calls ToRedLoong.
        addEvent2(GameObject.Find("Window/dialog/createMoester/result/ok/ok").GetComponent<Button>(), overSecendCreateMoester);
    }

    private void overSecendCreateMoester()
    {
        clearClick(overSecendCreateMoester,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "还有许多神秘生物，需要特殊的途径或者条件才能遇到！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content,delegate() {
            AppGlobal.UM.setActiveForAnim(createMoesterGo.parent.gameObject, false, 0, true);
            ToRedLoong(); 
       });
    }


    #endregion
    #region 签到系统开放
    private void FirstSign()
    {
        // Entry from case 18. It loads the prefab at dialog/SignSystem from Resources,
        // instantiates it, and parents it under Window/dialog with worldPositionStays false so its
        // local layout values apply inside the dialog layer. If no prefab exists at that path,
        // Resources.Load returns null and Instantiate throws.
        SignSystem sysSign = Instantiate(Resources.Load<SignSystem>("dialog/SignSystem"));
        sysSign.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
        sysSign.openSign(true);
    }

    #endregion
    #region 给世界说话
    public void WordTalk()
    {
        // After one line, the shiWuLian close button leads to the chat button. FirstOpenChat then
        // fills the InputField with a fixed greeting ending in the text of AppGlobal.UM.nickName,
        // and lifts send.
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "去给这个世界打声招呼吧！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            NormalOverShiWuLian(CloseSWLToWordTalk);
        });
    }
    private void CloseSWLToWordTalk()
    {
        this.clearClick(CloseSWLToWordTalk,false);
        this.addEvent2(GameObject.Find("Window/NamalTools/chatBtn/chats/chatBt").GetComponent<Button>(),FirstOpenChat);
    }
    private void FirstOpenChat()
    {
        clearClick(FirstOpenChat,false);
        GameObject.Find("Window/Chat/Winodow/bg/InputField").GetComponent<InputField>().text = "在下刚入岛，不服的可以加好友挑战我！我叫【" + AppGlobal.UM.nickName.text + "】";
       
        addEvent2(GameObject.Find("Window/Chat/Winodow/bg/send").GetComponent<Button>(), OpenChatReturn);
    }
    private void OpenChatReturn()
    {
        clearClick(OpenChatReturn,false);
    }
    #endregion
    #region 活动引导
    /// <summary>
    /// 点击食物链关闭按钮后执行指定事件
    /// </summary>
    /// <param name="evt">关闭后的事件</param>
    private void NormalOverShiWuLian(UnityAction evt)
    {
        // Shared first step for most unlocks: it lifts the real shiWuLian close button with evt as
        // its listener. Every evt passed here in this class starts with clearClick(itself, false),
        // which puts that button back.
        addEvent2(GameObject.Find("Window/dialog/shiWuLian/close").GetComponent<Button>(), evt);
        
    }   
    /// <summary>
    /// 跳转活动模块
    /// </summary>
    /// <param name="huoDongName">活动的预设体名字</param>
    /// <param name="talk">对话内容</param>
    /// <param name="evt">活动结束后</param>
    public void goHuoDong(string huoDongName, List<TalkContentModel> talk = null, UnityAction evt = null) {
        // Stores the activity name, the optional talk and the follow-up in fields that
        // goHuoDongClick and removeHuodongClick read later. A second goHuoDong before the first
        // one finishes replaces all three.
        huodong_name = huoDongName;
        m_talk = talk;
        m_action = evt;
        for (int i = 0; i < shiwulianNeedCloses.Length; i++) {//关闭食物链关闭的面板
            shiwulianNeedCloses[i].SetActive(false);
        }
        // huodongBt is lifted first. Its listener plays m_talk if there is one, then lifts the
        // entry named huodong_name under riChang/bg/content.
        addEvent2(huodongBt, goHuoDongClick);
    }
    private void goHuoDongClick() {
        clearClick(goHuoDongClick,false);
       
        if(m_talk!=null){
            AppGlobal.UM.TK.startTk(m_talk, delegate ()
            {
                // The entry path is built from huodong_name; with daomu, the path is
                // Window/dialog/riChang/bg/content/daomu, so the child must carry exactly that
                // name.
                Button temp = GameObject.Find("Window/dialog/riChang/bg/content/" + huodong_name).GetComponent<Button>();
                addEvent2(temp, removeHuodongClick);
            });
        }
        else{
            Button temp = GameObject.Find("Window/dialog/riChang/bg/content/" + huodong_name).GetComponent<Button>();
            addEvent2(temp, removeHuodongClick);
        }
    }
    private void removeHuodongClick() {
        clearClick(removeHuodongClick,false);
        // m_action may be null (FirstKaoGu and OverSWLToDanTiao pass none); in that case the chain
        // ends after the release.
        if (m_action != null) {
            m_action.Invoke();
        }
    }
    /// <summary>
    ///mainToolsBtn下面各个大区块
    /// </summary>
    /// <param name="btnName">物体的名称.</param>
    /// <param name="talk">指引还是教学信息.</param>
    /// <param name="evt">最后的反应事件.</param>
    private IEnumerator goToNormalToolBtn(string btnName , List<TalkContentModel> talk = null, UnityAction evt = null)
    {
        //判定是不是展开图标，容器是否了。
        Animator ani = GameObject.Find("Window/NamalTools/Tools").GetComponent<Animator>();
        // Coroutine for buttons under NamalTools/Tools. If layer 0 of the Animator is in the state
        // named Tools_open, it fires the open trigger, shows newPlayerView and waits 0.6 s; in any
        // other state it goes on in the same frame.
        if (ani != null)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("Tools_open"))
            {
                //主类别展开
                ani.SetTrigger("open");
                AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.6f);
            }
        }
        if(talk!=null){
            AppGlobal.UM.TK.startTk(talk, delegate()
            {
                // The button is found as a direct child named btnName of the Tools object and
                // cloned by addEvent. Its listener destroys the clone with clearClick(null) before
                // running evt, so evt starts with nothing highlighted.
                Button temp = ani.transform.Find(btnName).GetComponent<Button>();
                addEvent(temp, delegate()
                {
                    clearClick(null);
                    if (evt != null)
                    {
                        evt.Invoke(); 
                    }
                });
            });
        }
        else{
            // Same as the talk branch above, without the talk.
            Button temp = ani.transform.Find(btnName).GetComponent<Button>();
            addEvent(temp, delegate()
            {
                clearClick(null);
                if (evt != null)
                {
                    evt.Invoke();
                }
            });
 
        }
    }
    /// <summary>
    /// Like goToNormalToolBtn, but for buttons under ScenceWinowMain/itemScroll and without the
    /// animation wait. The panels in shiwulianNeedCloses are deactivated first.
    /// </summary>
    public void goitemScrollBtn(string itemName, List<TalkContentModel> talk = null, UnityAction evt = null) {
        
        for (int i = 0; i < shiwulianNeedCloses.Length; i++) {//关闭食物链关闭的面板
            shiwulianNeedCloses[i].SetActive(false);
        }
        if(talk!=null){
            AppGlobal.UM.TK.startTk(talk, delegate()
            {
                Button temp = GameObject.Find("Window/ScenceWinowMain/itemScroll/" + itemName).GetComponent<Button>();
                // Listener on the clone: it destroys the clone, then runs evt when one was given.
                addEvent(temp, delegate()
                {
                    clearClick(null);
                    if (evt != null)
                    {
                        evt.Invoke();
                    }
                });
            });
        }
        else{
            Button temp = GameObject.Find("Window/ScenceWinowMain/itemScroll/" + itemName).GetComponent<Button>();
            addEvent(temp, delegate()
            {
                clearClick(null);
                if (evt != null)
                {
                    evt.Invoke();
                }
            });
 
        }
    }
    /// <summary>
    /// goto btn going on
    /// </summary>
    public void goitemScenceWinowMainBtn(string itemName,List<TalkContentModel> talk = null, UnityAction evt = null)
    {
        // Variant for buttons directly under ScenceWinowMain that lifts the real button with
        // addEvent2 instead of cloning it.
        for (int i = 0; i < shiwulianNeedCloses.Length; i++)
        {//关闭食物链关闭的面板
            shiwulianNeedCloses[i].SetActive(false);
        }
        if (talk != null)
        {
            AppGlobal.UM.TK.startTk(talk, delegate ()
            {
                Button temp = GameObject.Find("Window/ScenceWinowMain/" + itemName).GetComponent<Button>();
                // temp_ect is declared before it is assigned so the lambda can name itself.
                // clearClick(temp_ect, false) then removes exactly this listener from the lifted
                // button before evt runs.
                UnityAction temp_ect = null;
                temp_ect = new UnityAction(delegate () {
                    clearClick(temp_ect,false);
                    if (evt != null)
                    {
                        evt.Invoke();
                    }
                });
                addEvent2(temp, temp_ect);
            });
        }
        else
        {
            Button temp = GameObject.Find("Window/ScenceWinowMain/" + itemName).GetComponent<Button>();
            UnityAction temp_ect = null;
            temp_ect = new UnityAction(delegate () {
                clearClick(temp_ect,false);
                if (evt != null)
                {
                    evt.Invoke();
                }
            });
            addEvent2(temp, temp_ect);

        }
    }


    #endregion
    #region 考古新手引导
    /// <summary>
    /// 第一次考古
    /// </summary>
    private void FirstKaoGu()
    {
        // Stored event for CloseLuoSenDe from case 9. It starts the daomu activity route with no
        // talk and no follow-up, then raises isKaoGuGoing. KaoGuClick continues from inside the
        // kaoGu dialog.
        clearClick(FirstKaoGu, false);
        goHuoDong("daomu");
        isKaoGuGoing = true;
    }
    /// <summary>
	///这是开启考古勾已经答到题目的判定 
	/// </summary>
	public void KaoGuClick()
    {
        // Destroys the current clone and clones kaoGu's close button. KaoGuCloseClick destroys
        // that clone, hides pingBi, raises isFirstToTalent and opens tianfu through
        // goToNormalToolBtn.
        clearClick(KaoGuClick, true);
        Button closeBt11 = GameObject.Find("Window/dialog/kaoGu/bg/close").GetComponent<Button>();
        addEvent(closeBt11, KaoGuCloseClick);

    }
    /// <summary>
	/// 这是关闭然后开始对话是神的触发事件
	/// </summary>
	private void KaoGuCloseClick()
    {
        clearClick(KaoGuCloseClick, true);
        AppGlobal.UM.pingBi.SetActive(false);
        tianfuClick();
    }
    private void tianfuClick()
    {
        GameObject.Find("Window/dialog/TalentSystem").GetComponent<TalentSystem>().isFirstToTalent = true;
        StartCoroutine(goToNormalToolBtn("tianfu", null,null));
    }
    public void clickAtkTF1()
    {
        // primaryBt keeps the clone that was highlighted before this call. addEvent only replaces
        // tempButton after its 0.1 s wait, so the old clone is destroyed right away while the new
        // highlight is still pending.
        Button primaryBt = tempButton;

        // A click on the AttackTal button's clone destroys that clone and clones TalentSystem's
        // close button, whose listener in turn destroys that clone.
        addEvent(GameObject.Find("Window/dialog/TalentSystem/bg/Viewport/Content/AttackTal/Button").GetComponent<Button>(), delegate () {
            clearClick(null,true);
            Button closeBt = GameObject.Find("Window/dialog/TalentSystem/close").GetComponent<Button>();
            addEvent(closeBt, delegate ()
            {
                clearClick(null, true);
            });
            
            
        }, 0.1f);
        Destroy(primaryBt.gameObject);
    }
    private void game_smallGame()
    {
        
        // Listener for the gm button lifted by FirstIntoSmallGame. It returns the button with
        // destroy false.
        clearClick(game_smallGame,false);

    }
    #endregion
    /// <summary>
    /// 引导任务
    /// </summary>
    private void GoRenWu()
    {
        // Entry from case 14. haveYinDao on HuoYue is raised before the talk, and Transform.Find
        // lets it reach the huoyue dialog even while inactive. Then huoyue is highlighted from the
        // tools with no follow-up.
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者" ,content = "完成主线与每日任务，能获得大量的资源奖励",headId = "2",isLeft = false});
        content.Add(new TalkContentModel() { nickName = "指引者", content = "快速获得资源成长是进化岛中的生存之道", headId = "2", isLeft = false });
        
        GameObject.Find("Window").transform.Find("dialog/huoyue").GetComponent<HuoYue>().haveYinDao = true;
     
        AppGlobal.UM.TK.startTk(content, delegate ()
        {
            
            StartCoroutine(goToNormalToolBtn("huoyue", null, null));
        });
    }

    private void FinishRenWu()
    {
        // Entry from case 15. It follows the same route as GoRenWu with a different line.
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "你完成了第一个主线任务，去领取你的奖励吧", headId = "2", isLeft = false });

        GameObject.Find("Window").transform.Find("dialog/huoyue").GetComponent<HuoYue>().haveYinDao = true;

        AppGlobal.UM.TK.startTk(content, delegate ()
        {

            StartCoroutine(goToNormalToolBtn("huoyue", null, null));
        });


    }
    public void RenWu2Nd()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "每日任务会于零点更新，而主线任务只能完成一次", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "主线任务的奖励极为丰富，要努力完成哟!", headId = "2", isLeft = false });
        // RenWu2Nd and RenWu3rd differ only in their lines. Both end in zhuXianRenWu, which lifts
        // the bt of the first item under itemParent.
        AppGlobal.UM.TK.startTk(content, zhuXianRenWu);
    }

    public void RenWu3rd()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "完成主线任务的奖励比每日任务要丰厚", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "但是需要领取奖励后才能继续下一步任务", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "所以要经常留意你的任务完成情况哟", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, zhuXianRenWu);
    }
    private void zhuXianRenWu()
    {
        // GetChild(0) needs at least one item under itemParent, so the task list must be filled by
        // the time the talk ends.
        Button btn = GameObject.Find("Window/dialog/huoyue/mask/itemParent").transform.GetChild(0).Find("bt").GetComponent<Button>();
        addEvent2(btn, 
           () => {
                clearRenWu();
            });
    }
    private void clearRenWu()
    {
        this.clearClick(clearRenWu,false);
    }
    private void goToHuoYue()
    {
        // Entry from case 12. It highlights the huoyue tool with no talk; the default arguments
        // give goToNormalToolBtn a null talk and a null event.
        GameObject.Find("Window").transform.Find("dialog/huoyue").GetComponent<HuoYue>().haveYinDao = true;
        StartCoroutine(this.goToNormalToolBtn("huoyue"));
        
    }
    public void huoYueStart()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "活动这么多，如果不清楚哪些活动<color=yellow>奖励丰厚</color>，就打开任务面板，里面都是不容错过的高回报任务", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "完成任务能增加<color=yellow>活跃度</color>，活跃度达到一定数值可以领取<color=yellow>宝箱奖励</color>。", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "除了宝箱奖励外，每日活跃度到达<color=yellow>120</color>可以在<color=yellow>福利面板</color>中孵化<color=yellow>宠物蛋</color>，获得一只<color=yellow>随机宠物</color>", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate(){ });
    }
    private void clickBox1()
    {
        // Lifts the heshuo box image with a 0.3 s wait. The BoxRewardShow Animator is switched off
        // and the panel scaled to one for the reward view; CloseHuoYue turns the Animator back on.
        Button box1 = GameObject.Find("Window/dialog/huoyue/heshuo/Image").GetComponent<Button>();
        addEvent2(box1, GetBox1Reward,0.3f);
        GameObject.Find("Window/dialog/huoyue/BoxRewardShow").GetComponent<Animator>().enabled = false;
        GameObject.Find("Window").transform.Find("dialog/huoyue/BoxRewardShow").localScale = Vector3.one;
    }
    private void GetBox1Reward()
    {
        clearClick(GetBox1Reward,false);
        addEvent2(GameObject.Find("Window/dialog/huoyue/BoxRewardShow/bg/close").GetComponent<Button>(), CloseHuoYue,0.2f);
    }
    private void CloseHuoYue()
    {
        // After the reward close button is released, the huoyue close button is cloned. Its click
        // destroys the clone and opens shiwulian from the item scroll, where ShiWuLian6 lifts
        // tiaozhan.
        clearClick(CloseHuoYue,false);
        GameObject.Find("Window/dialog/huoyue/BoxRewardShow").GetComponent<Animator>().enabled = true;
        addEvent(GameObject.Find("Window/dialog/huoyue/close").GetComponent<Button>(),delegate () {
            clearClick(null, true);
            goitemScrollBtn("shiwulian", null, ShiWuLian6);
        });
    }

    private void ShiWuLian6()
    {
        
        addEvent2(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(),OverShiWuLian6);
    }
    private void OverShiWuLian6()
    {
        clearClick(OverShiWuLian6,false);
        // tempButton is tiaozhan, just returned to its parent; it goes to the first sibling slot.
        tempButton.transform.SetAsFirstSibling();
    }

    public void ReadyToBuLuo()
    {
        NormalOverShiWuLian(CloseSWLToBuLuo);
    }

    private void CloseSWLToBuLuo()
    {
        clearClick(CloseSWLToBuLuo,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "现在可以加入部落，加入部落后可以获得<color=yellow>部落属性加成</color>", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "完成部落任务更能获得部落<color=yellow>贡献度</color>，贡献度可以在帮派商店换取珍贵物品", headId = "2", isLeft = false });
        // The flag is raised before the talk, so that shenQingBuLuo can play its two lines once
        // after the buluo button has been highlighted.
        isFirstBuLuoYinDao = true;
        AppGlobal.UM.TK.startTk(content,delegate() {
            goitemScrollBtn("buluo", null, null);
       });
    }

    public void shenQingBuLuo()
    {
        // The flag is cleared before the talk starts, so repeated calls play nothing.
        if (isFirstBuLuoYinDao) {
            isFirstBuLuoYinDao = false;
            List<TalkContentModel> content = new List<TalkContentModel>();
            content.Add(new TalkContentModel() { nickName = "指引者", content = "<color=yellow>点击申请</color>就可以申请进入该部落了，等待部落酋长同意你的申请，你就是部落其中一员。", headId = "2", isLeft = false });
            content.Add(new TalkContentModel() { nickName = "指引者", content = "如果想快速加入部落，可以<color=yellow>一键申请</color>加入最多十个未满员的部落", headId = "2", isLeft = false });

            AppGlobal.UM.TK.startTk(content);
        }
    }

    /// <summary>
    /// 进入排行榜
    /// </summary>
    private void goToPaiHang()
    {
        // Entry from case 16 after the map close route. It highlights paihang on the main window,
        // and paihangClick plays one line.
        clearClick(goToPaiHang, false);
        goitemScenceWinowMainBtn("paihang", null, paihangClick);
    }

    /// <summary>
    /// 进入商店
    /// </summary>
    private void goShop3()
    {
        // Entry from case 17. It clones jiaoyi and raises isSecendXiBao on ShopManager. inShop3
        // destroys the clone and lifts the pangushi tab beside shopItemBt.
        addEvent(GameObject.Find("Window/NamalTools/Tools/jiaoyi").GetComponent<Button>(), inShop3);
        GameObject.Find("Window/dialog/shops").GetComponent<ShopManager>().isSecendXiBao = true;
    }
    private void inShop3()
    {
        clearClick(inShop3);
        addEvent2(shopItemBt.transform.parent.Find("pangushi").GetComponent<Button>(), OverPanGuClick);
    }
    private void OverPanGuClick()
    {
        clearClick(OverPanGuClick,false);
    }
    /// <summary>
    /// 盘古石界面开了以后教学
    /// </summary>
    public void ShowPanGuPanel()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "这里出售的是一些比较常用的技能盘古石，可以让生物学习新的技能", headId = "2", isLeft = false });
                   content.Add(new TalkContentModel() { nickName = "指引者", content = "传闻还有80%左右的神秘技能无法通过盘古石学习！", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "这些神秘技能都是各种神秘生物的专属技能噢！怎么样，激情澎湃了吧 ?！ ", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content);
    }

    /// <summary>
    /// 排行榜
    /// </summary>
    private void paihangClick()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "在排行榜，你可以看见<color=yellow>玩家的数据排行</color>。比如食物链等级、异域击杀数、宝宝评分等级等排行，可以不出门而知天下事", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content);

    }

    /// <summary>
    /// 竞技场
    /// </summary>
    private void goToJingJiChang()
    {
        // Entry from case 19 after the map close route. haveYinDao on JinJiChang is set at once,
        // before the talk ends, and jingjichang is then highlighted from the item scroll.
        this.clearClick(goToJingJiChang, false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "现在差不多可以去挑战竞技场了，与不同的玩家战斗，参考对手的阵容和技能搭配，从中找出适合自己的生物搭配。游戏中最长的路，就是深不可测的套路。", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content,delegate() {
            goitemScrollBtn("jingjichang", null);
       });
        GameObject.Find("Window").transform.Find("dialog/jingjichang").GetComponent<JinJiChang>().haveYinDao = true;
    }

    public void huSongCaiBao()
    {
        // Same shape as qianCengTa, ShangGuMoShou, zhanDouDaoDi, lingdiZhiZheng, DaTi, paiWei,
        // tongLing and ranShaoJunTuan: close shiWuLian, go through goHuoDong with the activity's
        // entry name, then run a talk method as m_action.
        NormalOverShiWuLian(CloseSWLToCaiBao);
    }

    //关闭食物链去护送财宝;
    private void CloseSWLToCaiBao()
    {
        this.clearClick(CloseSWLToCaiBao,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "你解锁了日常活动<color=yellow>【护送财宝】</color>，是你在进化岛中重要的经济来源", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "过去看看吧", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            /// 地海护送财宝
            goHuoDong("husong", null, husonClick);
        });
    }
    private void husonClick()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "<color=yellow>【护送财宝】</color>中，护送分为3个等级，等级越高，奖励越多", headId = "2", isLeft = false });

        content.Add(new TalkContentModel() { nickName = "指引者", content = "以你现在的实力，可以选择护送1级的财宝。护送1小时后就可以来领取奖励！如果被其他玩家<color=yellow>打劫</color>，那么护送奖励会相应减少", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "当然你也可以去打劫其他的支配者，点击地图中生物即可发起挑战", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "打劫成功将获得金币奖励，被打劫者会损失金币", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate() {
            // After the escort lines, husong1 is cloned, and its click only destroys the clone.
            addEvent(GameObject.Find("Window/dialog/escort/husong1").GetComponent<Button>(),delegate() {
                clearClick(null, true);
            });
        });
    }


    public void qianCengTa()
    {
        NormalOverShiWuLian(CloseSWLToQianCeng);
    }
    private void CloseSWLToQianCeng()
    {
        this.clearClick(CloseSWLToQianCeng,false);
        goHuoDong("qianCengTa", null, qianCengTa_Click);
    }

    public void qianCengTa_Click()

    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "现在你可以去挑战令人畏惧的千层塔了！", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "每次胜利都会获得<color=yellow>大量的奖金</color>，你可以选择领奖走人，也可以选择继续挑战。当你被打败的时候，奖励会<color=yellow>减半</color>，所以别太贪心噢！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(content);
    }

    public void ShangGuMoShou()
    {
        NormalOverShiWuLian(OverSWLToMoShou);
    }

    private void OverSWLToMoShou()
    {
        this.clearClick(OverSWLToMoShou,false);
        goHuoDong("moShou", null, shangGuMoShou_Click);
    }

    public void shangGuMoShou_Click()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "相信你已经能够在进化岛独当一面了，传闻有人在这里挖掘出了上古遗迹，还发现了上古魔兽的踪迹", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "现在可以叫上你的伙伴们，一起寻觅那传说中魔兽，听说打败他们就能获得他们守护至今的宝物", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content);
    }

    public void zhanDouDaoDi()
    {
        NormalOverShiWuLian(OverSWLTo3v3);
    }

    private void OverSWLTo3v3()
    {
        this.clearClick(OverSWLTo3v3,false);
        goHuoDong("pk3v3", null, zhanDouDaoDi_Click);
    }

    /// <summary>
    /// 3v3指引
    /// </summary>
    public void zhanDouDaoDi_Click()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "现在你可以去挑战《战斗到底》了！", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "《战斗到底》活动中需要你上阵3只生物与敌人进行车轮战，每次战斗双方一轮只上阵一只生物", headId = "2", isLeft = false });
       
        content.Add(new TalkContentModel() { nickName = "指引者", content = "一方生物战死后，由后一位迎战，直到其中一方生物全部战败", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "每次最终胜利都会获得<color=yellow>积分奖励</color>，能在积分商店中换取珍贵道具哟！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content);
    }

    public void lingdiZhiZheng()
    {
        NormalOverShiWuLian(OverSWLToLingDi);
    }
    private void OverSWLToLingDi()
    {
        this.clearClick(OverSWLToLingDi,false);
        goHuoDong("lingDi", null, lingdiZhiZheng_Click);
    }

    /// <summary>
    /// 领地指引
    /// </summary>
    public void lingdiZhiZheng_Click()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "恭喜你，你已经达到了食物链15级，现在开始可以占领你的<color=yellow>领地</color>了。占领满180分钟，必定获得一个随机<color=yellow>【孢子】</color>。装备<color=yellow>【孢子】</color>可以大幅度提升生物战斗力", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "每5级食物链分配为一个领地区域，你现在处于的是最低级的领地区域。所以不用担心其他高级的支配者来骚扰你噢！", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "成功占领其他支配者的领地，还可以获得额外的奖励！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content);
    }

    public void DaTi()
    {
        NormalOverShiWuLian(OverSWLToDaTi);
    }

    private void OverSWLToDaTi()
    {
        this.clearClick(OverSWLToDaTi,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "你解锁了<color=yellow>【麦迪文考验】</color>，只要通过考验就能获得丰厚的奖品噢", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            goHuoDong("dati", null, daTiClick);
        });
    }

    /// <summary>
    /// 答题指引
    /// </summary>
    private void daTiClick()
    {

        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "答对题目可以快速获得经验和装备等稀有物品", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "完成所有题目更会赠送<color=yellow>麦迪文的礼物</color>，打开礼物将随机获得珍宝！", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "每日零点和12点刷新答题机会，不要错过哟！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content);
    }


    public void paiWei()
    {
        NormalOverShiWuLian(OverSWLToPaiWei);
    }

    private void OverSWLToPaiWei()
    {
        this.clearClick(OverSWLToPaiWei,false);
        goHuoDong("paiwei", null, paiWei_Click);
    }

    public void paiWei_Click()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "在这里，你可以匹配到各地的支配者，派遣两只生物去争夺王者宝座！！", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "每个赛季都会有大量的奖励噢，千万不要错过！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content);
    }

    public void tongLing()
    {
        NormalOverShiWuLian(OverSWLToTongLing);
    }

    private void OverSWLToTongLing()
    {
        this.clearClick(OverSWLToTongLing,false);
        goHuoDong("tongling", null, tongLing_Click);
    }

    /// <summary>
    /// 通灵指引
    /// </summary>
    public void tongLing_Click()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "哇，你已经达到食物链15级，可以去参加<color=yellow>【通灵神殿】</color>多人副本了！", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "要进入'通灵神殿'你可以选择创建房间，也可以加入其他人的房间。", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "每一名玩家只可以上阵<color=yellow>一只生物</color>，一个房间最多5名玩家同时上阵！", headId = "2", isLeft = false });

        content.Add(new TalkContentModel() { nickName = "指引者", content = "每成功通过一关，都会有丰厚的宝箱奖励，据说里面全是极稀有的道具噢！当你通关时候，还会奖励一个<color=yellow>额外</color>的宝箱，里面的道具更加珍贵！赶紧叫上小伙伴去试一试吧！！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(content);
    }

    public void ranShaoJunTuan()
    {
        NormalOverShiWuLian(OverSWLToRanShao);
    }

    private void OverSWLToRanShao()
    {
        clearClick(OverSWLToRanShao,false);
        goHuoDong("ransaojuntuan", null, ranShaoJunTuan_Click);
    }

    public void ranShaoJunTuan_Click()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "炎魔之王，很多人听到这个名字都已经畏惧三尺！然而还是有无数的勇士去挑战他！", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "他会把无尽的宝藏赠送给他所欣赏的支配者！", headId = "2", isLeft = false });


        AppGlobal.UM.TK.startTk(content);
    }

    /// <summary>
    /// 食物链15到生物融合
    /// </summary>
    public void FirstToRongHe()
    {
        // After the close button, createMonster opens with one line, and CMToRongHe lifts fanzhi.
        // InRongHe releases it and plays three lines.
        NormalOverShiWuLian(OverSWLToRongHe);
    }
    private void OverSWLToRongHe()
    {
        this.clearClick(OverSWLToRongHe,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "你解锁了生物融合功能，去看看吧", headId = "2", isLeft = false });
        goitemScrollBtn("createMonster", content, CMToRongHe);
    }
    private void CMToRongHe()
    {
        addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/fanzhi").GetComponent<Button>(), InRongHe);
    }
    void InRongHe()
    {
        clearClick(InRongHe,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "在这里你能使用<color=yellow>【上古魔环】</color>把两只生物融合成一只新生物，有概率<color=yellow>继承</color>两者的<color=yellow>属性与技能</color>", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "新的生物物种必然是继承对象的其中一种", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "有许多不可思议的生物都是从这里诞生！！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content);
    }

    public void DanTiaoZhiWang()
    {
        NormalOverShiWuLian(OverSWLToDanTiao);
    }

    private void OverSWLToDanTiao()
    {
        clearClick(OverSWLToDanTiao, false);
        // Starts the danTiao activity with no follow-up and raises isNewDanTiao, so that
        // DantiaoClick_Click1 acts on its next call.
        goHuoDong("danTiao");
        isNewDanTiao = true;
    }

    public void DantiaoClick_Click1(PaiWeiModel pai)
    {
        // Returns at once unless isNewDanTiao is set. The flag is cleared at the end without
        // waiting for the talk, so any later call returns even while the talk is still running.
        if (!isNewDanTiao)
        {
            return;
        }

        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "<color=yellow>【单挑之王】</color>需要选取一只宝宝与其他支配者的生物进行一对一战斗，上阵的宝宝至少<color=yellow>拥有4个技能</color>", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "双方生物属性一致，比拼的是生物拥有的技能组合效果。<color=yellow>每天单挑次数最大为10次</color>", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "上阵的宝宝种族受限于当天的要求种族。单挑胜利后获得可以兑换<color=yellow>强力道具</color>的<color=yellow>积分</color>，积分会在每日<color=yellow>早上6点</color>清空，请及时使用", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content, delegate()
        {
            // Goes through AppGlobal.UM.newPlayerGuide rather than this instance. imagePath model
            // with pai.model makes addEvent copy pai.model's sprite onto the clone's model child
            // instead of its root Image.
            AppGlobal.UM.newPlayerGuide.addEvent(pai.GetComponent<Button>(), delegate()
            {
                AppGlobal.UM.newPlayerGuide.clearClick(null);
                AppGlobal.UM.newPlayerGuide.DantiaoClick_Click();
            }, 0.13f, "model", pai.model);
        });
        isNewDanTiao = false;
    }

    private void DantiaoClick_Click()
    {
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "现在可以选择符合活动当天要求的宝宝上阵了，去体检技能组合碾压的快感吧！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(content);
    }
    /// <summary>
    /// 挑战好友
    /// </summary>
    public void ChallengeGoodFreind()
    {
        NormalOverShiWuLian(OverSWLToFriend);
    }
    private void OverSWLToFriend()
    {
        this.clearClick(OverSWLToFriend,false);
        List<TalkContentModel> content = new List<TalkContentModel>();
        content.Add(new TalkContentModel() { nickName = "指引者", content = "果然是不凡的冒险者，食物链已经达到19级了。现在你可以去尝试挑战好友，每日前10次挑战可是有<color=yellow>金币</color>和<color=yellow>经验</color>奖励的哟！", headId = "2", isLeft = false });
        content.Add(new TalkContentModel() { nickName = "指引者", content = "那现在跟着我的指引，我来教你怎么<color=yellow>挑战好友</color>吧！", headId = "2", isLeft = false });
        // Highlights the firends tools button with two lines and no follow-up. haveYinDao is set
        // on FirendsControls and AddFriend, found with Transform.Find so the firents panel may be
        // inactive.
        StartCoroutine(goToNormalToolBtn("firends", content, null));
        GameObject.Find("Window/").transform.Find("firents").GetComponent<FirendsControls>().haveYinDao = true;
        GameObject.Find("Window/").transform.Find("firents/bg/selectFirendWindow").GetComponent<AddFriend>().haveYinDao = true;
    }

    public void goTochallengeClick(FirendsControls fc)
    {
        // Self-referencing listener as in goitemScenceWinowMainBtn, but routed through addEvent3
        // with a 0.2 s wait. clearClick3 moves the pk button back and restores the sorting orders.
        UnityAction ev = null;
        ev = new UnityAction(delegate () {
            clearClick3(ev);
        });//点击好友的挑战
        addEvent3(fc.transform.Find("item/content/pk").GetComponent<Button>(),ev, 0.2f);
    }

    /// <summary>
    /// 冒险完成指引
    /// </summary>
	public void maoXianOverTalk(int Lv){
		
		// The talk for the finished level comes from MaoXianTalkInit.getOverTak with maoxianLevel
		// minus 1; with maoxianLevel 5, it asks for 4. The switch on Lv runs only inside the
		// callback, after that talk.
		List<TalkContentModel> talk = MaoXianTalkInit.getOverTak (AppGlobal.UM.maoxianLevel - 1);
		AppGlobal.UM.TK.startTk (talk, delegate() {
			// Case 1, values with no case (6, 7, 24 to 30, above 31) and values of zero or below
			// start no chain.
			switch (Lv) {
		    //开始进行遍历生物
			case 1:
				break;
            //刚开始引导号了以后来打开创造生物的
            case 2:
                // First creation, reached through the map close route.
                CloseLuoSenDe(FirstOpenChuangZhao);
                break;

            case 3:
					//第二位熊了
					luoSenDePointClick();
					break;

			case 4:
				//讲解怎么读取属性战场
				ReadyToAddQianLi();
				break;
			case 5:
				//装备 道具教学
				MonsterOpenForFirstZhuangBei();
				break;
			case 8:
                //进入图鉴教学（默认了图鉴不改操作）
                ReadyToOpenHandBook();
			break;
			case 9:
			    //打开考古教学
				//神殿信封打开时候的说明 
				List<TalkContentModel> content = new List<TalkContentModel> ();
				content.Add(new TalkContentModel() {nickName="指引者",content="刚刚竟然得到一张藏宝图，藏宝图需要在<color=yellow>【考古】</color>活动中使用。",headId="2",isLeft = false });
				content.Add(new TalkContentModel() {nickName="指引者",content="考古活动中藏有各种宝藏，更有传说中SS装备。当挖宝产生的幸运值达到一定程度，还会大大增加极品宝藏的出现率！",headId="2",isLeft = false});
				content.Add(new TalkContentModel() { nickName = "指引者", content = "我们赶快去用藏宝图挖宝藏吧！", headId = "2", isLeft = false });
                AppGlobal.UM.TK.startTk(content, delegate()
                {
                    CloseLuoSenDe(FirstKaoGu);
                });
				break;
			case 10:
				//打开神殿商店教学
				FirstToShopOverMaoXian9();
				break;
			// tempButton is set to the gm button of levelList[0] and activated. Confirming the
			// dialog calls FirstIntoSmallGame, which lifts it; cancelling goes to
			// OverLuoSenDeGround.
			case 11:
			    //冒险等级10  开启小游戏
                 tempButton = AV.levelList[0].transform.Find("gm").GetComponent<Button>();
                (tempButton).gameObject.SetActive(true);
                List<TalkContentModel> smallGameTalk = new List<TalkContentModel> ();
				smallGameTalk.Add(new TalkContentModel() {nickName="指引者",content="您刚刚获得的游戏币，可以开启额外小游戏玩法。",headId="2",isLeft = false });
				smallGameTalk.Add(new TalkContentModel() {nickName="指引者",content="每通关10个冒险关卡会解锁新的冒险场景和十分有趣的小游戏副本",headId="2",isLeft = false});
				smallGameTalk.Add(new TalkContentModel() { nickName = "指引者", content = "那么，您刚刚已经解锁了诺森德额外小游戏，要不要现在立即体验呢？", headId = "2", isLeft = false });
				AppGlobal.UM.TK.startTk (smallGameTalk,delegate() {
					AppGlobal.UM.dialogisOK.openDialog ("要进入小游戏吗","确定","取消",FirstIntoSmallGame,OverLuoSenDeGround);
				});
				break;
			// Turns on the baiYangGu Animator that ToBaiYangGuGround switched off, then goes to
			// the huoyue tool.
			case 12:
                //地海教学
                //过关后半自动开始教学
                GameObject.Find("Window/Adventure/baiYangGu").GetComponent<Animator>().enabled = true;
                    goToHuoYue();
					break;
			case 13:
				//小助手教学
				ToSmallAssistant ();
				break;
			case 14:
				//闯关7后去响应的任务
				GoRenWu();
				break;
			case 15:
				//教学完成玩家的第一个第二副本任务（任务任务类型都打开，然后领取任务）
				FinishRenWu();
				break;
			case 16:
				//闯关8后去响应的界面
				CloseLuoSenDe(goToPaiHang);
				break;
			case 17:
				goShop3();
				break;
			case 18:
				FirstSign();
				break;
			case 19:
				CloseLuoSenDe(goToJingJiChang);
				break;
			case 20:
				FirstToBaoZi();
				break;

			// Cases 21 and 31 repeat case 11 after openLevel, using levelList[1] and levelList[2],
			// with no cancel action.
			case 21:
				//开启二号游戏提示开启界面
				AV.openLevel (2);
                tempButton = AV.levelList[1].transform.Find("gm").GetComponent<Button>();
                (tempButton).gameObject.SetActive(true);
                List<TalkContentModel> smallGameTalk2 = new List<TalkContentModel> ();
				smallGameTalk2.Add(new TalkContentModel() {nickName="指引者",content="恭喜你，已经解锁了白杨谷额外小游戏",headId="2",isLeft = false });
				AppGlobal.UM.TK.startTk (smallGameTalk2,
					delegate() {
					AppGlobal.UM.dialogisOK.openDialog ("要进入小游戏吗","确定","取消",FirstIntoSmallGame,null);
				});
				break;
			case 22:
				//闯关22后去响应的界面
				CloseLuoSenDe(FirstFuLi);
				break;
                                         
   			case 23:
				CloseLuoSenDe(FirstToXunLian);
      				break;
			case 31:
				//开启三号游戏提示开启界面
				AV.openLevel (3);
                tempButton = AV.levelList[2].transform.Find("gm").GetComponent<Button>();
                (tempButton).gameObject.SetActive(true);
                List<TalkContentModel> smallGameTalk3 = new List<TalkContentModel> ();
				smallGameTalk3.Add(new TalkContentModel() {nickName="指引者",content="恭喜你，已经解锁了达拉然额外小游戏",headId="2",isLeft = false });
				AppGlobal.UM.TK.startTk (smallGameTalk3,delegate() {
					AppGlobal.UM.dialogisOK.openDialog ("要进入小游戏吗","确定","取消",FirstIntoSmallGame,null);
				});
				break;
			}
		});
    }
    /// <summary>
    /// Undoes a highlight. With destroy true, a non-null tempButton is destroyed and nulled, which
    /// matches clones from addEvent. Otherwise, when both tempButton and tempParent are set, the
    /// button goes back under tempParent, loses ea as a listener and returns to sibling index
    /// HierarchyNum, which matches addEvent2. In every case selectTf and newPlayerView are hidden,
    /// even when tempButton is null.
    /// </summary>
    public void clearClick(UnityAction ea = null, bool destroy = true)
    {
		if (tempButton != null&&destroy == true) {
			Destroy (tempButton.gameObject);
            tempButton = null;
        }
		else if (tempButton != null&&tempParent != null) {
            // SetParent runs before SetSiblingIndex because the index only has a meaning inside
            // the restored parent. ea must be the same method that was added for RemoveListener to
            // find it.
            tempButton.transform.SetParent(tempParent);
            tempButton.onClick.RemoveListener(ea);
            tempButton.transform.SetSiblingIndex(HierarchyNum);
        }
		AppGlobal.UM.selectTf.gameObject.SetActive(false);
		AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }
    
    public void addEvent(Button bt,UnityAction evt,float waitTime = 0.13f,string imagePath= "", Image img = null)
    {
        // Clone highlight. newPlayerView is shown now, and the clone is built after waitTime in
        // AddEventTime1, so tempButton still holds the previous button until that wait ends.
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        StartCoroutine(AddEventTime1(bt, evt, waitTime, imagePath, img));
    }
    IEnumerator AddEventTime1(Button bt, UnityAction evt, float waitTime, string imagePath, Image img)
    {
        yield return new WaitForSeconds(waitTime);
        // Instantiate with worldPositionStays true keeps the clone's world placement under
        // newPlayerView, and the position is copied from bt once more. The original stays where it
        // is and receives no listener.
        GameObject newbt = Instantiate(bt.gameObject, AppGlobal.UM.newPlayerView, true);
        newbt.transform.position = bt.transform.position; 
        tempButton = newbt.GetComponent<Button>();
        // With the default empty imagePath, the clone's root Image gets bt's overrideSprite. A
        // non-empty path also needs img, whose overrideSprite goes onto that child of the clone.
        if (imagePath != string.Empty) {
            tempButton.transform.Find(imagePath).GetComponent<Image>().overrideSprite = img.overrideSprite;
        }    
        else {
            tempButton.GetComponent<Image>().overrideSprite = bt.GetComponent<Image>().overrideSprite;
        }
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        // tempParent is newPlayerView here, because the clone already sits there; destroy true is
        // the release that matches this highlight.
        tempParent = AppGlobal.UM.newPlayerView;
        AppGlobal.UM.selectTf.position = bt.transform.position;
        tempButton.onClick.AddListener(evt);

    }
    /// <summary>可以在一个普通界面打开的引导。</summary>
    /// <param name="bt">Bt.</param>
    /// <param name="evt">Evt.</param>
    public void addEvent2(Button bt, UnityAction evt, float waitTime = 0.13f)
    {
        // In-place highlight. HierarchyNum is read now, while bt still sits in its parent. After
        // waitTime, AddEventTime2 moves the real bt under newPlayerView and keeps its old parent
        // in tempParent.
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        HierarchyNum = bt.transform.GetSiblingIndex();
        StartCoroutine(AddEventTime2(bt, evt, waitTime));
    }
    IEnumerator AddEventTime2(Button bt, UnityAction evt, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        tempButton = bt;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        tempParent = bt.transform.parent;
        // SetParent keeps the world position by default, so selectTf, placed at bt's position just
        // below, lines up with the moved button.
        bt.transform.SetParent(AppGlobal.UM.newPlayerView);
        AppGlobal.UM.selectTf.position = bt.transform.position;
        // The real button keeps its existing listeners, so its normal action also runs on the
        // guided click.
        bt.onClick.AddListener(evt);
        
    }
    public void addEvent3(Button bt, UnityAction evt, float time = 0f)
    {
        // Variant of addEvent2 that raises the overlay canvas's sortingOrder to 11 and the
        // selectTf renderer to 12 after the wait; clearClick3 sets them back to 0 and 1. It
        // records tempParent but not HierarchyNum.
        Debug.Log("1111111111111111");
        StartCoroutine(addEvent3Go(bt, evt, time));
    }
    IEnumerator addEvent3Go(Button bt, UnityAction evt, float time)
    {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        Debug.Log("2222222222222222222");
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        // sortingOrder 11 on the overlay canvas and 12 on the selectTf renderer keep the marker
        // drawn above the overlay.
        AppGlobal.UM.newPlayerView.GetComponent<Canvas>().sortingOrder = 11;
        tempButton = bt;
        tempParent = bt.transform.parent;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.selectTf.position = tempButton.transform.position;
        AppGlobal.UM.selectTf.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 12;
        tempButton.onClick.AddListener(evt);
        tempButton.transform.SetParent(AppGlobal.UM.newPlayerView);
    }
    public void clearClick3(UnityAction evt)
    {
        // Pairs only with addEvent3. It returns the button to tempParent and removes evt, but it
        // leaves tempButton set and does not restore the sibling index. The sorting orders go back
        // to 0 and 1.
        tempButton.transform.SetParent(tempParent);
        tempButton.onClick.RemoveListener(evt);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.GetComponent<Canvas>().sortingOrder = 0;
        AppGlobal.UM.selectTf.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 1;
    }
}
