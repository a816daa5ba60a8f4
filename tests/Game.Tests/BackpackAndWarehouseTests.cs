/*
 * Runs the game's backpack, warehouse, tower, legion, market, catalog, title and rename panels end
 * to end under xUnit. Each test starts from Game.NewPlayer and drives panels by name through Host:
 * it opens them, clicks objects, calls handlers with string arguments and sets input text. It lets
 * time pass with Engine.Run, Game.Settle or Game.Until, then checks shown text, Game.Message and
 * the player data in UserInfoJH and AppGlobal.UM. Paths read object.child/grandchild, with (Clone)
 * for spawned items and [1], [2] for further clones of the same name. Tests that need bag items
 * first take them out of the warehouse and close it with StoreHouse.exitCK before opening
 * Backpacks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Tower, Burning Legion, backpack, warehouse, market monster, item info, catalog,
/// rename, fusion, the monster picker and titles.
public class BackpackAndWarehouseTests
{


    /// A warehouse or bag slot clicked, its dialog's button checked and pressed, and the answer's message checked.
    static void MoveThrough(string slot, string button, string said)
    {
        Host.Click(slot);
        Engine.Run(0.3f);
        Assert.Equal(button, Game.Text("StoreDialog.bt1Txt"));
        // The same okClick either withdraws or deposits. Checking the button text first makes a
        // wrong dialog fail before anything moves.
        Host.Call("StoreDialog.okClick");
        Game.Settle();
        Assert.Equal(said, Game.Message);
    }

    [Fact]
    public void TowerShowsTheFloorSetsTheMonsterFightsAndPaysThePrize()
    {
        Game.NewPlayer(level: 26);
        Host.Call("RiChang.openQianCeng", "QianChengTa");
        Game.Settle();
        Assert.Equal("当前关卡:5\n当前奖金:1200\n最高记录:12", Game.Text("QianChengTa.infoTxt"));
        Assert.Equal("今日剩余次数:3", Game.Text("QianChengTa.shengyuTxt"));
        Assert.Equal("兽族幼体", Game.Text("QianChengTa.modelInfo/moName"));

        Host.Call("QianChengTa.modelClick");
        Engine.Run(0.5f);
        Assert.Equal("兽族幼体\n(评分:1.2)", Game.Text("CoMonSelectUI.seleParent/seleItem(Clone)/moName"));
        Host.Call("CoMonSelectUI.okClick");
        Assert.Equal("您还未选择出战生物！", Game.Message);
        Host.Click("CoMonSelectUI.seleParent/seleItem(Clone)/modelButtn");
        Host.Call("CoMonSelectUI.okClick");
        Game.Settle();
        Assert.Null(Host.Instance("CoMonSelectUI"));

        // Argument true asks for the quick challenge, which is refused below VIP1; false starts a
        // real battle.
        Host.Call("QianChengTa.pkGo", "true");
        Assert.Equal("Vip1及以上才可以使用快速挑战功能噢！", Game.Message);
        Host.Call("QianChengTa.pkGo", "false");
        Game.Settle();
        // The won floor adds 300 to the 1200 prize shown above, which is why the claim below pays
        // 1500 gold (1200 + 300).
        Assert.Equal("奖金+300", AppGlobal.UM.PC.JL.jinbiTxt.text);
        Assert.Contains(UserInfoJH.userWupinList.Values, w => w.name == "金币袋");
        // The result dialog only appears once the battle has played out, so this polls for it.
        // nameTxts[1] then holds the tower foe with floor 5.
        Assert.True(Game.Until(() => Game.Shown("PKControl.PkResultDialog")));
        Assert.StartsWith("千层塔Lv5", AppGlobal.UM.PC.nameTxts[1].text);
        Host.Call("PKControl.ClosePk", "true");
        Game.Settle();

        Host.Call("QianChengTa.jiangliClick");
        // jiangliClick only asks; the claim happens on the confirm dialog's okClick.
        Host.Call("DialogisOK.okClick");
        Game.Settle();
        Assert.Equal("领取成功,金币+1500", Game.Message);
        // A fresh player's gold reads 10000 in these tests: 11500 after this 1500 reward, and
        // 10800 after the 800 sale further down.
        Assert.Equal("11500", AppGlobal.UM.jinBi.text);

        Game.NewPlayer(level: 26, vipLevel: 1);   // VIP1: the quick challenge, no battle
        Host.Call("RiChang.openQianCeng", "QianChengTa");
        Game.Settle();
        Host.Call("QianChengTa.pkGo", "true");
        Game.Settle();
        Assert.Equal("挑战成功！奖金+300;金币袋×1", Game.Text("DialogisOK.titleTxt"));
        // The quick win pays the same 300 and gold bag without entering a battle, so isPking stays
        // false.
        Assert.False(AppGlobal.UM.PC.isPking);
        Assert.Contains(UserInfoJH.userWupinList.Values, w => w.name == "金币袋");
    }

    [Fact]
    public void BurningLegionShowsTheBossAndRankingThenFightsIt()
    {
        Game.NewPlayer(level: 27);
        Host.Call("RiChang.opeRanShao", "RanShaoJunTuan");
        Game.Settle();
        Assert.Equal("挑战次数:3", Game.Text("RanShaoJunTuan.gjCount"));
        Assert.Equal("炎魔剩余生命值:8800000", Game.Text("RanShaoJunTuan.shengMing"));
        Assert.Contains("远古巨龙  <color=red>152000</color>", Game.Text("RanShaoJunTuan.itemParent/p1"));
        // The tenth ranking row has no entry and ends with '-'.
        Assert.EndsWith("10.</color></size></b>  -", Game.Text("RanShaoJunTuan.itemParent/p10"));

        // One challenge gives 12000 damage, 500 gold (10000 to 10500) and 60 exp. The exp shows
        // both as text and on the deployed monster under key 1.
        Host.Call("RanShaoJunTuan.tzYanMo");
        Game.Settle();
        Assert.Equal("10500", AppGlobal.UM.jinBi.text);
        Assert.Equal("经验+60", AppGlobal.UM.PC.JL.expTxt.text);
        Assert.Equal("你对炎魔造成了12000点伤害", AppGlobal.UM.PC.JL.msgTxt.text);
        Assert.Equal(60, UserInfoJH.userMonsters["1"].exp);
        Assert.True(Game.Until(() => Game.Shown("PKControl.PkResultDialog")));
        Assert.StartsWith("燃烧军团", AppGlobal.UM.PC.nameTxts[1].text);
        Host.Call("PKControl.ClosePk", "true");
    }

    [Fact]
    public void WarehouseListsItemsAndMonstersAndPagesTheBag()
    {
        Game.NewPlayer();
        Host.Open("StoreHouse");
        Game.Settle();
        Assert.Equal("物品仓库", Game.Text("StoreHouse.ckTitle"));
        Assert.Equal("上古魔环", Game.Text("StoreHouse.cangKuParent/wupinItemGm(Clone)/wpName"));
        // The grid keeps 16 slot objects whether they are filled or not. After a withdraw the
        // first slot stays in place with an empty name.
        Assert.Equal(16, Host.Target("StoreHouse.cangKuParent").transform.childCount);
        Assert.Equal("1/1", Game.Text("StoreHouse.pageText"));
        // With a single bag page (1/1), paging in either direction is refused with a message.
        Host.Call("StoreHouse.nextBackPack");
        Assert.Equal("已经是背包最后一页了!", Game.Message);
        Host.Call("StoreHouse.lastBackPack");
        Assert.Equal("已经是背包第一页了!", Game.Message);

        Host.Call("StoreHouse.clickMon");
        Game.Settle();
        Assert.Equal("生物仓库", Game.Text("StoreHouse.ckTitle"));
        Assert.Equal("娜迦守卫", Game.Text("StoreHouse.cangKuParent/model(Clone)/moName"));
        Assert.Equal("Lv12", Game.Text("StoreHouse.cangKuParent/model(Clone)/lv"));
        Assert.Equal("", Game.Text("StoreHouse.backPackParent/model(Clone)/moName"));   // the deployed monster stays out
    }

    [Fact]
    public void WarehouseGivesItemsBackAndStoresOne()
    {
        Game.NewPlayer();
        Host.Open("StoreHouse");
        Game.Settle();
        // Storing with nothing selected is refused by message.
        Host.Call("StoreHouse.readyToStore");
        Assert.Equal("对不起,请先选择要存储的物品!", Game.Message);

        Host.Click("StoreHouse.cangKuParent/wupinItemGm(Clone)");
        Engine.Run(0.3f);
        Assert.Equal("取出", Game.Text("StoreDialog.bt1Txt"));
        Assert.Equal("购价:500", Game.Text("StoreDialog.wpGold"));
        Host.Call("StoreDialog.okClick");
        Game.Settle();
        Assert.Equal("取出成功", Game.Message);
        // The ring joins the bag as its fifth entry. Its warehouse slot is left blank, not
        // removed.
        Assert.Equal(5, UserInfoJH.userWupinList.Count);
        Assert.Equal("", Game.Text("StoreHouse.cangKuParent/wupinItemGm(Clone)/wpName"));
        Assert.Equal("上古魔环", Game.Text("StoreHouse.backPackParent/wupinItemGm(Clone)/wpName"));

        MoveThrough("StoreHouse.backPackParent/wupinItemGm(Clone)", "存入", "存入成功");
        // Depositing takes the ring (key 501) out of the bag, so the bag's first slot now shows
        // the next item.
        Assert.False(UserInfoJH.userWupinList.ContainsKey("501"));
        Assert.Equal("上古魔环", Game.Text("StoreHouse.cangKuParent/wupinItemGm(Clone)/wpName"));
        Assert.Equal("生物忘情石", Game.Text("StoreHouse.backPackParent/wupinItemGm(Clone)/wpName"));

        // the monster tab's list names the monster answers of the next withdraw and deposit
        Host.Call("StoreHouse.clickMon");
        Game.Settle();
        MoveThrough("StoreHouse.cangKuParent/model(Clone)/modelButtn", "取出", "取出成功");
        // The withdrawn monster takes key 2 beside the deployed monster 1, and the warehouse's
        // next monster moves into the first slot.
        Assert.Equal("娜迦守卫", UserInfoJH.userMonsters["2"].name);
        Assert.Equal("精灵射手", Game.Text("StoreHouse.cangKuParent/model(Clone)/moName"));
        Assert.Equal("娜迦守卫", Game.Text("StoreHouse.backPackParent/model(Clone)/moName"));

        MoveThrough("StoreHouse.backPackParent/model(Clone)/modelButtn", "存入", "存入成功");
        // The deposit removes key 2 again. The bag's monster list is then empty, because the
        // deployed monster is never listed.
        Assert.False(UserInfoJH.userMonsters.ContainsKey("2"));
        Assert.Equal("娜迦守卫", Game.Text("StoreHouse.cangKuParent/model(Clone)/moName"));
        Assert.Equal("", Game.Text("StoreHouse.backPackParent/model(Clone)/moName"));
    }

    [Fact]
    public void WarehouseUnlocksTheNextPageForDiamonds()
    {
        Game.NewPlayer();
        Host.Open("StoreHouse");
        Game.Settle();
        // nextCK takes the page number. Page 2 costs 100 diamonds, all this player has, so
        // diamonds read 0 afterwards and page 3's 200 is refused.
        Host.Call("StoreHouse.nextCK", "2");
        Assert.Equal("是否花费100钻石解锁下一个<color=yellow>物品</color>仓库", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        Game.Settle();
        Assert.Equal("解锁成功", Game.Message);
        Assert.Equal("0", AppGlobal.UM.zuanShi.text);
        Host.Call("StoreHouse.nextCK", "3");
        Assert.Equal("对不起，解锁仓库需要200钻石！", Game.Message);
    }

    [Fact]
    public void BackpackShowsPropsAndEquipmentWithTheirDetails()
    {
        Game.NewPlayer();
        Game.TakeItemsFromTheWarehouse();
        Host.Call("StoreHouse.exitCK");
        Host.Open("Backpacks");
        Engine.Run(0.5f);
        Assert.Equal("使用", Game.Text("Backpacks.desTxtbt"));
        Assert.Equal("上古魔环", Game.Text("Backpacks.backPackParent/wupinItemGm(Clone)/wpName"));
        // wuPinClick takes an index in the current tab's list: 3 is the gold bag among props, and
        // 0 is the bronze sword after openZhuangbei switches the tab.
        Host.Call("Backpacks.wuPinClick", "3");
        Assert.Equal("金币袋", Game.Text("Backpacks.desName"));
        Assert.Equal("购价:100", Game.Text("Backpacks.desGod"));
        Assert.Equal("类型:道具", Game.Text("Backpacks.desTypt"));

        Host.Call("Backpacks.openZhuangbei");
        Assert.Equal("装备", Game.Text("Backpacks.desTxtbt"));
        Assert.Equal("青铜剑", Game.Text("Backpacks.backPackParent/wupinItemGm(Clone)/wpName"));
        Host.Call("Backpacks.wuPinClick", "0");
        Assert.Contains("攻击力+25", Game.Text("Backpacks.desDescript"));
        // The quality line must match whatever getZhuangBeiPinJi(4) returns.
        Assert.Equal(JhDataInfo.getZhuangBeiPinJi(4), Game.Text("Backpacks.zbPinZhiTxt"));
    }

    [Fact]
    public void BackpackUsesAnItemAndChecksTheCount()
    {
        Game.NewPlayer();
        Game.TakeItemsFromTheWarehouse();
        Host.Call("StoreHouse.exitCK");
        Host.Open("Backpacks");
        Engine.Run(0.5f);
        Host.Call("Backpacks.wuPinClick", "3");
        // For a countable prop, dialogOkClick opens the quantity box instead of using the item.
        Host.Call("Backpacks.dialogOkClick");
        Assert.Equal("请设置要使用<color=yellow>金币袋</color>的数量", Game.Text("Backpacks.useCtTitle"));
        Host.Set("Backpacks.useCtNumTxt", "5");
        Host.Call("Backpacks.dialogOkClickOk");
        Assert.Equal("你没有这么多道具噢！", Game.Message);
        // Asking for 5 when only 3 are held is refused, and the field is reset to 3, the count
        // held.
        Assert.Equal("3", Host.Target("Backpacks.useCtNumTxt").GetComponent<InputField>().text);
        Host.Set("Backpacks.useCtNumTxt", "2");
        Host.Call("Backpacks.dialogOkClickOk");
        Game.Settle();
        // Using two bags raises gold from 10000 to 12000, 1000 per bag, and the stack under 505
        // drops from 3 to 1.
        Assert.Equal("12000", AppGlobal.UM.jinBi.text);
        Assert.Equal(1, UserInfoJH.userWupinList["505"].count);

        // Index 2 (key 503) hatches at once with no count box. The new monster takes key 2 and the
        // item is gone.
        Host.Call("Backpacks.wuPinClick", "2");
        Host.Call("Backpacks.dialogOkClick");
        Game.Settle();
        Assert.Equal("使用成功,孵化出了一只新生物！", Game.Message);
        Assert.Equal("亡灵幼体", UserInfoJH.userMonsters["2"].name);
        Assert.False(UserInfoJH.userWupinList.ContainsKey("503"));

        Host.Call("Backpacks.wuPinClick", "1");   // 生物忘情石: used on the monster panel
        Host.Call("Backpacks.dialogOkClick");
        // Polls until the switch is complete: MonsterSelect shown and Backpacks closed.
        Assert.True(Game.Until(() => Game.Shown("MonsterSelect") && !Game.Shown("Backpacks")));
    }

    [Fact]
    public void BackpackSellsAPreciousItemAfterAsking()
    {
        Game.NewPlayer();
        Game.TakeItemsFromTheWarehouse();
        Host.Call("StoreHouse.exitCK");
        Host.Open("Backpacks");
        Engine.Run(0.5f);
        Host.Call("Backpacks.openZhuangbei");
        Host.Call("Backpacks.wuPinClick", "0");
        // For an item marked precious, chushou only asks; the sale happens on okClick.
        Host.Call("Backpacks.chushou");
        Assert.Equal("该物品极其珍贵，确定卖出？", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        Game.Settle();
        // The 800 gold from the sale takes 10000 to 10800. Item 504 is removed and its slot is
        // kept but blank.
        Assert.Equal("出售成功,获得金币800", Game.Message);
        Assert.Equal("10800", AppGlobal.UM.jinBi.text);
        Assert.False(UserInfoJH.userWupinList.ContainsKey("504"));
        Assert.Equal("", Game.Text("Backpacks.backPackParent/wupinItemGm(Clone)/wpName"));
    }

    [Fact]
    public void FusionOpensFromTheRingAndChecksTheChosenMonsters()
    {
        // The account name is kept for logging back in at the end.
        string user = Game.NewPlayer();
        // two monsters that are not in the line-up: one bought on the market, one won at auction
        Host.Open("ShopManager");
        Game.Settle();   // the item shop's answer, which would fill the list after the market's
        Host.Call("ShopManager.monsterItemClick");
        ShopManager shop = Object.FindObjectOfType<ShopManager>();
        // Polls until both market entries and the auction-claim control are present before buying
        // the second entry (shopItem2).
        Assert.True(Game.Until(() => shop.itemContent.childCount == 2 && shop.canPaiMaiLqGm.activeSelf));
        Host.Click("ShopManager.itemContent/shopItem2(Clone)/bt");
        Game.Settle();
        Host.Call("ShopManager.goumaiMon");
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Until(() => Game.Message == "购买成功"));
        Game.Settle();   // the market's list, which the purchase asks for again
        Host.Call("ShopManager.lingQuPaiMaiMonsters");
        Assert.True(Game.Until(() => Game.Message == "领取成功,获得1只生物"));
        Game.TakeItemsFromTheWarehouse();
        Host.Call("StoreHouse.exitCK");
        Host.Open("Backpacks");
        Engine.Run(0.5f);
        // The ring is bag index 0, and using it opens the FanZhi fusion panel.
        Host.Call("Backpacks.wuPinClick", "0");
        Host.Call("Backpacks.dialogOkClick");
        Engine.Run(0.5f);
        Assert.True(Game.Shown("FanZhi"));
        Assert.Equal("兽族幼体", Game.Text("FanZhi.monParent/monItem(Clone)/nameTxt"));
        // The first listed monster is the deployed 兽族幼体, which cannot be picked. Submitting with
        // nothing picked asks for two.
        Host.Click("FanZhi.monParent/monItem(Clone)");
        Assert.Equal("参战的生物不能进行融合", Game.Message);
        Host.Call("FanZhi.fsubmit");
        Assert.Equal("融合需要2只生物噢", Game.Message);
        Host.Click("FanZhi.monParent/monItem(Clone)[1]");
        // Picking the same monster twice is refused. Picking [1] then [2] fills fz.names in pick
        // order.
        Host.Click("FanZhi.monParent/monItem(Clone)[1]");
        Assert.Equal("这只生物已经选择,请选择其他生物", Game.Message);
        Host.Click("FanZhi.monParent/monItem(Clone)[2]");
        FanZhi fz = (FanZhi)Host.Instance("FanZhi");
        Assert.Equal("深海娜迦", fz.names[0].text);
        Assert.Equal("岩石巨人", fz.names[1].text);
        // fsubmit only asks; okClick starts the fusion.
        Host.Call("FanZhi.fsubmit");
        Assert.StartsWith("融合是娱乐之用", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Until(() => fz.resultTitle.text.Contains("岩甲娜迦"), 8));   // the merge animation has played
        Assert.Equal("岩甲娜迦", UserInfoJH.userMonsters["2"].name);   // in the first picked's place; the second picked is gone
        Assert.False(UserInfoJH.userMonsters.ContainsKey("3"));
        // The fusion used up item 15.
        Assert.False(JHDataTools.checkWuPin("15"));
        // the account holds what the client lists
        JhSDKUtils.loginOut();
        Assert.True(Game.Until(() => Object.FindObjectOfType<Login>() != null && Game.Shown("SelectServer.loginGm")));
        Game.Login(user, "secret123");
        // After the relog the list holds exactly the deployed 兽族幼体 and the fused 岩甲娜迦. Ordering by
        // name keeps the check independent of load order.
        Assert.Equal(new[] { "兽族幼体", "岩甲娜迦" }, UserInfoJH.userMonsters.Values.Select(m => m.name).OrderBy(n => n));
    }

    [Fact]
    public void MarketMonsterShowsItsStatsAndFollowsTheBids()
    {
        Game.NewPlayer();
        Host.Call("ShopMonsterInfo.getMonsterInfo", "900");
        Game.Settle();
        Assert.Equal("深海娜迦", Game.Text("ShopMonsterInfo.nameJh"));
        Assert.Equal("等级:20(<size=20>40/100</size>)", Game.Text("ShopMonsterInfo.level"));
        Assert.Equal("性格:勇敢", Game.Text("ShopMonsterInfo.xinggeTxt"));
        Assert.Equal("出价", Game.Text("ShopMonsterInfo.monsterGouMaiBt"));
        Assert.Equal("剩余时间:1小时\n出价次数:4", Game.Text("ShopMonsterInfo.lostTimeTxt"));
        Assert.Equal("350", Host.Target("ShopMonsterInfo.currentPriceTxt").GetComponent<InputField>().text);
        // The price field starts at 350. Waiting for the diamond text to reach 380 lets another
        // bid come in, after which the bid count reads 5 instead of 4.
        Game.Until(() => Game.Text("ShopMonsterInfo.moInfoZuanshiTxt") == "380", 8);
        Assert.Equal("剩余时间:1小时\n出价次数:5", Game.Text("ShopMonsterInfo.lostTimeTxt"));
    }

    [Fact]
    public void EquipmentCatalogListsAGradeAndOpensAnItemsInfo()
    {
        Game.NewPlayer();
        Host.Open("dialog/EquipsHandBook");
        Game.Settle();
        Assert.Equal("C 装备图鉴", Game.Text("EquipsHandBook/Bg/PanelName"));
        // The catalog opens on grade C with 3 entries. GetEquipsInfo("4") switches to the grade
        // titled S, which lists the bronze sword.
        Assert.Equal(3, Host.Target("EquipsHandBook/Bg/scollView/content").transform.childCount);
        Host.Call("EquipsHandBook.GetEquipsInfo", "4");
        Game.Settle();
        Assert.Equal("S 装备图鉴", Game.Text("EquipsHandBook/Bg/PanelName"));
        Assert.Equal("青铜剑", Game.Text("EquipsHandBook/Bg/scollView/content/equipItem(Clone)/nameAndLevel"));

        // Clicking an entry opens ZhuangBeiDes with the same quality text as in the backpack test.
        Host.Click("EquipsHandBook/Bg/scollView/content/equipItem(Clone)");
        Game.Settle();
        Assert.True(Game.Shown("ZhuangBeiDes"));
        Assert.Equal("青铜剑", Game.Text("ZhuangBeiDes.wpName"));
        Assert.Equal("装备", Game.Text("ZhuangBeiDes.wpType"));
        Assert.Equal(JhDataInfo.getZhuangBeiPinJi(4), Game.Text("ZhuangBeiDes.wpPingJia"));
        Assert.Contains("攻击力+25", Game.Text("ZhuangBeiDes.wpDes"));
    }

    [Fact]
    public void TitlesListUseAndCancel()
    {
        Game.NewPlayer();
        Host.Open("UserChenHao");
        Game.Settle();
        Transform list = Host.Target("UserChenHao.leftChItemParent").transform;
        Assert.Equal(3, list.childCount);
        // Of the three titles, the first is in use and the third is greyed as not obtained. Using
        // the one already in use only gives a message.
        Assert.Equal("初出茅庐<color=yellow>(使用中)</color>", list.GetChild(0).Find("select").GetComponent<Text>().text);
        Assert.Equal("<color=#949494FF>进化岛主(未获得)</color>", list.GetChild(2).Find("select").GetComponent<Text>().text);
        Assert.Equal("初出茅庐", AppGlobal.UM._selfChenHao);
        Assert.StartsWith("踏上进化岛的第一步", Game.Text("UserChenHao.explaintext"));
        Host.Call("UserChenHao.useCh");
        Assert.Equal("你正在使用该称号!", Game.Message);

        // Setting isOn directly works because the Toggle stub fires onValueChanged on a change.
        // That event is what switches the explanation to the second title's text.
        list.GetChild(1).GetComponent<Toggle>().isOn = true;
        Assert.Equal("全属性+1%\n\n<size=25>(有效日期至2030-01-01)</size>", Game.Text("UserChenHao.explaintext"));
        Host.Call("UserChenHao.useCh");
        Game.Settle();
        Assert.Equal("称号使用成功", Game.Message);
        Assert.Equal("屠龙勇士", AppGlobal.UM._selfChenHao);
        Assert.Equal("屠龙勇士", Game.Text("UserChenHao.currentChtext"));

        // Cancelling leaves _selfChenHao as an empty string, not null.
        Host.Call("UserChenHao.cancelCh");
        Game.Settle();
        Assert.Equal("已取消使用称号", Game.Message);
        Assert.Equal("", AppGlobal.UM._selfChenHao);
        Assert.Equal("未使用称号", Game.Text("UserChenHao.currentChtext"));
    }

    [Fact]
    public void MonsterRenameChecksTheNameThenUsesTheStone()
    {
        Game.NewPlayer();
        Game.TakeItemsFromTheWarehouse();
        Host.Call("StoreHouse.exitCK");
        Host.Open("MonsterSelect");
        Assert.True(Game.Until(() => Game.Answered("Monster/checkMonSkilIsBd")));   // the panel's skill check, which closes the overlay when it comes back
        Host.Call("MonsterSelect.gaiMingClick");
        Engine.Run(0.3f);
        Assert.Equal("兽族幼体", Game.Text("MonGaiMing.title"));
        // A single character fails the length rule. The padded three-character name below is
        // accepted and stored trimmed.
        Host.Set("MonGaiMing.newNickName", "王");
        Host.Call("MonGaiMing.submit");
        Assert.Equal("名字应该大于2个字符小于6位", Game.Message);
        Host.Set("MonGaiMing.newNickName", " 小黑龙 ");
        Host.Call("MonGaiMing.submit");
        Game.Settle();
        Assert.Equal("改名成功", Game.Message);
        Assert.Equal("小黑龙", UserInfoJH.userMonsters["1"].name);
        Assert.Equal("小黑龙", Game.Text("MonsterSelect.currentNameTxt"));
        // One rename stone (key 502) is left after the rename.
        Assert.Equal(1, UserInfoJH.userWupinList["502"].count);
    }
}
