/*
 * Drives the shop, training, settings, adventure, sign-in, profile and ranking screens end to end
 * through Host calls on named UI members, then checks the texts, stored user data and messages
 * each one produces. Each test starts from Game.NewPlayer. Game.Until polls until a server answer
 * or UI change lands, so every assertion reads state only after it has arrived. ClickChild and
 * Rewards work on generated list rows: Rewards returns the names shown in the item-reward dialog.
 * EndBattle waits out a fight and closes its result dialog, and OpenAdventureMap opens chapter 1
 * before the level tests.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Notices and red packets, shops, training, settings, adventure, sign-in, profile.
public class ShopsAndAdventureTests
{

    [Fact]
    public void SystemNoticeTicksAndItsRedPacketCanBeGrabbed()
    {
        // The new player's notice shows the welcome text and a red-packet button. Grabbing the
        // packet adds 20 diamonds, taking the shown count from 100 to 120.
        Game.NewPlayer();
        Assert.True(Game.Until(() => Game.Shown("JHnotify.hongBaoBt")));
        Assert.Equal("欢迎来到达尔文进化岛！", Game.Text("JHnotify.notIfyTxt"));
        Host.Click("JHnotify.hongBaoBt");
        Assert.True(Game.Until(() => Object.FindObjectOfType<HongBaoJh>() != null));
        Assert.Equal("×20", Object.FindObjectOfType<HongBaoJh>().zuanShiTxt.text);
        Assert.Equal("120", AppGlobal.UM.zuanShi.text);
    }

    /// <summary>
    /// Invokes the button on child i of parent; this throws if that child has no Button.
    /// </summary>
    static void ClickChild(Transform parent, int i) { parent.GetChild(i).GetComponent<Button>().onClick.Invoke(); }

    /// <summary>
    /// Collects the name label of every row in the item-reward dialog, in row order. An empty array
    /// means the dialog currently has no rows.
    /// </summary>
    static string[] Rewards()
    {
        Transform p = AppGlobal.UM.wuPinJLDig.wpParent;
        return Enumerable.Range(0, p.childCount).Select(i => p.GetChild(i).Find("name").GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void PointsShopListsItemsAndExchangesOne()
    {
        Game.NewPlayer();
        // The points shop opens with 520 points. Picking row 0 shows a cost of 50 for one item,
        // and exchanging it leaves 520 − 50 = 470 points and item 501 in the bag.
        Host.Call("ShopManager.openJFShop");
        Assert.True(Game.Until(() => Game.Text("JiFenShop.keYonJiFenTxt") == "可用积分:520"));
        JiFenShop shop = Object.FindObjectOfType<JiFenShop>();
        Assert.Equal("烈焰之剑", shop.shopItemParent.GetChild(1).Find("name").GetComponent<Text>().text);
        ClickChild(shop.shopItemParent, 0);
        Assert.Equal("消耗50积分", shop.exchangeIntegral.text);
        Assert.Equal("1", shop.wpCtTxt.text);
        Host.Click("JiFenShop.exchangeBt");
        Assert.True(Game.Until(() => Game.Text("JiFenShop.keYonJiFenTxt") == "可用积分:470"));
        Assert.Equal(new[] { "进化石" }, Rewards());
        Assert.True(UserInfoJH.userWupinList.ContainsKey("501"));
    }

    [Fact]
    public void TrainingPublishesAMonsterPairsItAndTakesItBack()
    {
        Game.NewPlayer();
        // With nothing published, opening training asks for a monster through the yes/no dialog,
        // while the list's first row is already filled from the answer.
        Host.Open("dialog/jiaoPei");
        Assert.True(Game.Until(() => Game.Shown("DialogisOK") && Game.Text("DialogisOK.titleTxt").StartsWith("你暂未选择生物训练")));
        JiaoPei jp = Object.FindObjectOfType<JiaoPei>();
        Assert.Equal("远古巨龙", jp.jpParent.GetChild(0).Find("name").GetComponent<Text>().text);
        // Taking back before publishing is refused, and so is confirming the picker with no
        // monster chosen.
        Host.Call("JiaoPei.getBackSW");
        Assert.Equal("没有发布生物,无法取回生物!", Game.Message);
        Host.Call("JiaoPei.JPAndXZ");
        Host.Call("CoMonSelectUI.okClick");
        Assert.Equal("您还未选择训练生物！", Game.Message);
        // Choosing row 0 and confirming publishes monster 1, which removes it from the stored
        // monsters until it is taken back.
        Object.FindObjectOfType<CoMonSelectUI>().seleParent.GetChild(0).GetComponent<PaiWeiModel>().modelButtn.onClick.Invoke();
        Host.Call("CoMonSelectUI.okClick");
        Assert.True(Game.Until(() => Game.Message == "发布训练生物成功"));
        Assert.False(UserInfoJH.userMonsters.ContainsKey("1"));
        Assert.Equal("等待训练", jp.transform.Find("bg/jiaopeitu/title").GetComponent<Text>().text);
        // Pairing with the listed monster starts a timed training. The countdown text is polled
        // until it reads just under two hours.
        jp.jpParent.GetChild(0).Find("jiaoPei").GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => Game.Message == "训练开始,请耐心等待"));
        Assert.Equal("训练中", jp.transform.Find("bg/jiaopeitu/title").GetComponent<Text>().text);
        Assert.True(Game.Until(() => jp.transform.Find("bg/jiaopeitu/Text").GetComponent<Text>().text.StartsWith("剩余时间\n01时59分5")));
        // Taking back during training returns key 1 and marks the slot empty.
        Host.Call("JiaoPei.getBackSW");
        Assert.True(Game.Until(() => Game.Message == "取回生物成功"));
        Assert.True(UserInfoJH.userMonsters.ContainsKey("1"));
        Assert.Equal("空缺", jp.transform.Find("bg/jiaopeitu/title").GetComponent<Text>().text);
    }

    [Fact]
    public void TrainingCollectsTheNewMonsterAndComparesItsGrowth()
    {
        Game.NewPlayer();
        Host.Open("dialog/jiaoPei");
        Assert.True(Game.Until(() => Game.Answered("selectJiaoPeiInfo")));
        // Collecting before anything is published is refused.
        Host.Call("JiaoPei.lQSW");
        Assert.Equal("没有发布生物,无法领取生物!", Game.Message);
        Host.Call("JiaoPei.JPAndXZ");
        Host.Click("CoMonSelectUI.seleParent/seleItem(Clone)/modelButtn");
        Host.Call("CoMonSelectUI.okClick");
        Assert.True(Game.Until(() => Game.Message == "发布训练生物成功"));
        Host.Call("JiaoPei.lQSW");   // the publish answer names the "not ready yet" answer, which names the paid one
        Assert.True(Game.Until(() => Game.Shown("DialogisOK") && Game.Text("DialogisOK.titleTxt") == "还差1时30分才能领取新生物,是否花费50钻石立即领取生物!"));
        // Confirming pays 50 diamonds, so 100 becomes 50.
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Until(() => Game.Message == "恭喜你领取了新生物"));
        Assert.Equal("50", AppGlobal.UM.zuanShi.text);
        Assert.Equal(1.5f, UserInfoJH.userMonsters["1"].liliangAdd);   // the monster published comes back trained
        // The comparison shows the new strength growth of 1.5, a rise of 0.3 on strength and a
        // fall of 0.1 on quickInfo, and its skill row is visible.
        Transform sure = Object.FindObjectOfType<JiaoPei>().transform.Find("SureRefresh/bg");
        Assert.Contains(">1.5<", sure.Find("strengthInfo/strengthChange").GetComponent<Text>().text);
        Assert.Contains("↑0.3", sure.Find("strengthInfo/cg").GetComponent<Text>().text);
        Assert.Contains("↓0.1", sure.Find("quickInfo/cg").GetComponent<Text>().text);
        Assert.True(sure.Find("ski").gameObject.activeSelf);
    }

    [Fact]
    public void SettingsToggleTheSoundAndScreenSizeIsWindowsOnly()
    {
        Game.NewPlayer();
        // Toggling sound off updates the label, stores 0 under canAudio and disables the effects
        // source. Toggling again turns the background source back on.
        Host.Open("JhSetting");
        Assert.Equal("声音：开", Game.Text("JhSetting.audioText"));
        Host.Call("JhSetting.toggleAudio");
        Assert.Equal("声音：关", Game.Text("JhSetting.audioText"));
        Assert.Equal(0, PlayerPrefs.GetInt("canAudio"));
        Assert.False(AppGlobal.UM.audioSource.enabled);
        Host.Call("JhSetting.toggleAudio");
        Assert.True(AppGlobal.UM.bgAudioSource.enabled);
        // Screen size option 2 only answers that the setting works on Windows.
        Host.Call("JhSetting.setPx", "2");
        Assert.Equal("该设置只有在Windows上有效果", Game.Message);
    }

    [Fact]
    public void GiftCodeIsCheckedThenRedeemed()
    {
        Game.NewPlayer();
        Host.Open("JhSetting");
        // A one-character code is refused before any request. VIP888 returns five items, among
        // them 601 with a count of 5, and the input is then cleared.
        Host.Set("JhSetting.cdInputTxt", "a");
        Host.Call("JhSetting.exchangeCdKey");
        Assert.Equal("请输入正确的礼包码", Game.Message);
        Host.Set("JhSetting.cdInputTxt", "VIP888");
        Host.Call("JhSetting.exchangeCdKey");
        Assert.True(Game.Until(() => Rewards().Length == 5));
        Assert.Equal(new[] { "进化石", "体力药水", "兽族进化石", "熟练度卷轴", "部落改族令" }, Rewards());
        Assert.Equal(5, UserInfoJH.userWupinList["601"].count);
        Assert.Equal("", Host.Target("JhSetting.cdInputTxt").GetComponent<InputField>().text);
    }

    [Fact]
    public void FeedbackFormOpensBesideTheSettings()
    {
        Game.NewPlayer();
        Host.Open("JhSetting");
        // The feedback form is created under the same parent as the settings panel.
        Host.Call("JhSetting.openSubmit");
        SubmitJY form = Object.FindObjectOfType<SubmitJY>();
        Assert.NotNull(form);
        Assert.Same(Host.Target("JhSetting").transform.parent, form.transform.parent);
    }

    [Fact]
    public void ItemShopListsBuysForGoldAndChecksTheCount()
    {
        Game.NewPlayer();
        Host.Open("ShopManager");
        ShopManager shop = Object.FindObjectOfType<ShopManager>();
        // The item list has two rows once the answer arrives. Row 0 shows a buying price of 100
        // and a selling price of 80.
        Assert.True(Game.Until(() => shop.itemContent.childCount == 2));
        ShopItemData row = shop.itemContent.GetChild(0).GetComponent<ShopItemData>();
        Assert.Equal("体力药水", row.nameTxt.text);
        Assert.Equal("100", row.goumai.text);
        Assert.Equal("80", row.maichu.text);
        row.bt.onClick.Invoke();
        Assert.Equal("恢复20点体力", shop.itDesc.text);
        // A count of 101 is outside the allowed 1–100 and is refused. Buying 1 costs 100, so gold
        // goes from 10000 to 9900, the price rises to 102 and the change reads 2%.
        Host.Set("ShopManager.wpCountTxt", "101");
        Host.Call("ShopManager.goumai");
        Assert.Equal("数量错误，应该在1-100", Game.Message);
        Host.Set("ShopManager.wpCountTxt", "1");
        Host.Call("ShopManager.goumai");
        Assert.True(Game.Until(() => AppGlobal.UM.jinBi.text == "9900"));
        Assert.Equal("102", row.goumai.text);
        Assert.Equal("2%", row.zhangfu.text);
        Assert.True(UserInfoJH.userWupinList.ContainsKey("701"));
        // Row 1's description names the same group that filter 6 then shows as its tag.
        shop.itemContent.GetChild(1).GetComponent<ShopItemData>().bt.onClick.Invoke();
        Assert.Contains("【亡灵】", shop.itDesc.text);
        Host.Call("ShopManager.PGSaiXuan", "6");
        Assert.Equal("亡灵", shop.pgTagTxt.text);
    }

    [Fact]
    public void MarketMonsterIsBoughtThenADeployedOneCannotBeSoldButTheNewOneCan()
    {
        Game.NewPlayer(level: 22);
        Host.Open("ShopManager");
        Game.Settle();   // the item shop's answer, which would fill the list after the market's
        // The market is ready once getShopMonList has answered and two active rows exist. The
        // filter starts on all.
        Host.Call("ShopManager.monsterItemClick");
        ShopManager shop = Object.FindObjectOfType<ShopManager>();
        Assert.True(Game.Until(() => Game.Answered("Shop/getShopMonList") && shop.itemContent.childCount == 2 && shop.itemContent.gameObject.activeSelf));
        Assert.Equal("全部", shop.saiXuanTagTxt.text);
        Assert.Equal("深海娜迦(20)", shop.itemContent.GetChild(0).GetComponent<ShopItemData>().nameTxt.text);
        // Picking row 0 stores its monster id 900, and the info answer is awaited before buying.
        shop.itemContent.GetChild(0).GetComponent<ShopItemData>().bt.onClick.Invoke();
        Assert.Equal("900", shop.currentUserMid);
        Game.Until(() => Game.Answered("getShopMonsterInfo"));
        // Buying through the confirmation stores the monster as key 2 and takes the shown diamonds
        // from 100 to 60.
        Host.Call("ShopManager.goumaiMon");
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Until(() => Game.Message == "购买成功"));
        Assert.Equal("深海娜迦", UserInfoJH.userMonsters["2"].name);
        Assert.Equal("60", AppGlobal.UM.zuanShi.text);

        // On opening, the selected monster is deployed and cannot be sold. Submitting then fails
        // the 10-diamond minimum.
        Host.Open("ShopChuShouMon");
        Assert.Equal("上阵的怪物不能出售", Game.Message);
        Host.Call("ShopChuShouMon.submit");
        Assert.Equal("价格至少为10钻石", Game.Message);
        ShopChuShouMon sell = Object.FindObjectOfType<ShopChuShouMon>();
        // Row 1 is the bought monster, suggested at 300. A price of 5 is below the minimum of 10,
        // while 500 lists the monster, removes key 2 and closes the view.
        sell.monParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("深海娜迦", sell.nameTxt.text);
        Assert.Equal("300", sell.priceValueTxt.text);
        Host.Set("ShopChuShouMon.priceValueTxt", "5");
        Host.Call("ShopChuShouMon.submit");
        Assert.Equal("价格至少为10钻石", Game.Message);
        Host.Set("ShopChuShouMon.priceValueTxt", "500");
        Host.Call("ShopChuShouMon.submit");
        Assert.True(Game.Until(() => Game.Message == "出售成功,等待买家购买"));
        Assert.False(UserInfoJH.userMonsters.ContainsKey("2"));
        Assert.False(sell.gameObject.activeSelf);
    }

    [Fact]
    public void AuctionResultsAreClaimed()
    {
        Game.NewPlayer();
        Host.Open("ShopManager");
        Game.Settle();   // the item shop's answer, which would fill the list after the market's
        Host.Call("ShopManager.monsterItemClick");
        ShopManager shop = Object.FindObjectOfType<ShopManager>();
        // The claim button appears after the market answer. Claiming adds one monster as key 2 and
        // hides the button again.
        Assert.True(Game.Until(() => shop.canPaiMaiLqGm.activeSelf));
        Host.Call("ShopManager.lingQuPaiMaiMonsters");
        Assert.True(Game.Until(() => Game.Message == "领取成功,获得1只生物"));
        Assert.Equal("岩石巨人", UserInfoJH.userMonsters["2"].name);
        Assert.False(shop.canPaiMaiLqGm.activeSelf);
    }

    /// The battle plays to its result dialog, whose close button the player presses.
    static void EndBattle()
    {
        // Each wait has its own limit and failure text, so a fight that never starts is reported
        // apart from one that never ends. The half-second run after closing lets the map settle
        // before the caller reads it.
        PKControl pc = AppGlobal.UM.PC;
        Assert.True(Game.Until(() => pc.isPking, 10), "the battle did not start");
        Assert.True(Game.Until(() => pc.PkResultDialog.activeSelf, 30), "the battle did not end");
        Host.Call("PKControl.ClosePk", "true");
        Engine.Run(0.5f);
    }

    static void OpenAdventureMap()
    {
        // Opens the map on chapter 1, then runs half a second so the level buttons exist for
        // FindObjectOfType.
        Host.Open("MapControl");
        Host.Call("Adventure.openLevel", "1");
        Engine.Run(0.5f);
    }

    [Fact]
    public void AdventureLevelIsFoughtAndRewarded()
    {
        // At adventure level 6, level 7 is refused. Button 5 of chapter 1 is level 6, and pressing
        // it starts the fight with monster 1 in the left list at key 5.
        Game.NewPlayer(level: 3, maoxianLevel: 6, race: 3);
        OpenAdventureMap();
        Host.Call("LevelControl.goLevel", "7");
        Assert.Equal("年轻人，您前面关卡还未通过考验噢。", Game.Message);
        MaoXianControl map = Object.FindObjectOfType<MaoXianControl>();
        map.lv[0].GetChild(5).GetComponent<Button>().onClick.Invoke();
        PKControl pc = AppGlobal.UM.PC;
        Assert.True(Game.Until(() => pc.monsterLeftList.ContainsKey(5)));
        Assert.Equal("娜迦幼体", pc.monsterLeftList[5]["name"].ToString());   // his own monster fights
        // The rewards land before the fight is closed: 30 experience, 200 gold (10000 + 200 =
        // 10200), 35 stamina, 3 stars on level 6, 30 experience on monster 1, and item 801.
        Assert.True(Game.Until(() => pc.JL.expTxt.text == "经验+30"));
        Assert.Equal("金币+200", pc.JL.jinbiTxt.text);
        Assert.Equal("10200", AppGlobal.UM.jinBi.text);
        Assert.Equal("35", AppGlobal.UM.TiLi);
        Assert.Equal(3, UserInfoJH.userStarInfo["6"]);
        Assert.Equal("娜迦幼体", UserInfoJH.userMonsters["1"].name);
        Assert.Equal(30, UserInfoJH.userMonsters["1"].exp);
        Assert.True(UserInfoJH.userWupinList.ContainsKey("801"));
        // After closing, the chapter total reads 11, the adventure level moves to 7, and the
        // selection mark sits on button 6, the next level.
        EndBattle();
        Assert.False(pc.JL.gameObject.activeSelf);
        Assert.Equal("11", Host.Target("Adventure/levelList0/AllStart").GetComponent<Text>().text);   // 8 stars of levels 1-5, 3 of level 6
        Assert.Equal(7, AppGlobal.UM.maoxianLevel);
        Assert.Equal(map.lv[0].GetChild(6), Object.FindObjectOfType<LevelControl>().selectEffGm.parent);
    }

    [Fact]
    public void ExoticEnvoyIsChallengedAndTheChestGivesOneOfThree()
    {
        Game.NewPlayer(level: 3, maoxianLevel: 14);
        OpenAdventureMap();
        Host.Call("Adventure.openLevel", "2");
        Object.FindObjectOfType<MaoXianControl>().lv[1].GetChild(2).GetComponent<Button>().onClick.Invoke();   // level 13, where the map shows the envoy
        // The envoy interrupts the level with a list of challengers, and the first entry is
        // accepted.
        Assert.True(Game.Until(() => Game.Message.StartsWith("你正准备挑战冒险，异域使者突然出现挡住去路")));
        Transform list = Host.Target("LevelControl/ChoiceYiYu/Bg/scrollRect/content").transform;
        Assert.Equal("火焰巨龙", list.GetChild(0).Find("Image/Text").GetComponent<Text>().text);
        list.GetChild(0).Find("GetBt").GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => Game.Message == "异域挑战者接受了你单挑的申请"));
        Assert.Equal("10500", AppGlobal.UM.jinBi.text);
        EndBattle();
        // After the fight the chest opens with three picks. The first pick gives item 811 and
        // marks chest 0. The second pick makes no request, so the log holds exactly one
        // openBaoXiang request.
        BaoXiang chest = AppGlobal.UM.baoXiang;
        Assert.True(chest.gameObject.activeSelf);
        Host.Call("BaoXiang.openBaoXiang", "1");
        Assert.True(Game.Until(() => UserInfoJH.userWupinList.ContainsKey("811")));
        Assert.True(chest.baoxiangs[0].transform.Find("border").gameObject.activeSelf);
        Host.Call("BaoXiang.openBaoXiang", "2");
        Host.Call("BaoXiang.closeBaoXiang");
        Assert.Equal(1, Game.Log.Count(l => l.Contains("/openBaoXiang: ")));
    }

    [Fact]
    public void AdventureDifficultyNeedsStarsAndIsSaved()
    {
        Game.NewPlayer(level: 3, maoxianLevel: 5);
        OpenAdventureMap();
        // Hard and hell difficulty each need the level before them cleared. Normal is accepted,
        // and the saved string holds seven zero entries, each followed by a slash.
        Host.Call("LevelDifficulty.SetDifficulty", "1");
        Assert.Equal("普通难度通关后才能开启困难难度", Game.Message);
        Host.Call("LevelDifficulty.SetDifficulty", "2");
        Assert.Equal("困难难度通关后才能开启地狱难度", Game.Message);
        Host.Call("LevelDifficulty.SetDifficulty", "0");
        Assert.Equal("普通难度", Host.Target("LevelDifficulty/Label").GetComponent<Text>().text);
        Assert.Equal("0/0/0/0/0/0/0/", UserInfoJH.userLevelDiffculty);
        Assert.Equal(0, Object.FindObjectOfType<LevelDifficulty>().GetDifficulty());
    }

    [Fact]
    public void FirstRechargeGiftNeedsARechargeFirst()
    {
        // Without any recharge the gift is refused, the panel closes, and the recharge view is
        // shown.
        Game.NewPlayer();
        Host.Open("ShouChongGm");
        Host.Call("ShouChongGm.drawLibao");
        Assert.Equal("请先充值任意金额后再回来领取大礼包吧！", Game.Message);
        Assert.False(Game.Shown("ShouChongGm"));
        Assert.True(Game.Until(() => Host.Target("ShouChongGm.chongzhiGm").activeSelf));

        // A second NewPlayer with vipLevel 1 starts the paid case over. Its preview lists the
        // monster's three stats and five skill ids in order.
        Game.NewPlayer(vipLevel: 1);
        Host.Open("ShouChongGm");
        Host.Call("ShouChongGm.showYanLong");
        Assert.True(Game.Shown("ShouChongGm/yanLongShow"));
        Assert.Equal("炎龙\n力量：67(3-5)\n敏捷：53(0.5-1)\n魔力：41(4-5)", Host.Target("ShouChongGm/yanLongShow/monsterInofo/att/Text").GetComponent<Text>().text);
        Transform sks = Host.Target("ShouChongGm/yanLongShow/monsterInofo/sks").transform;
        Assert.Equal(new[] { "34", "18", "182", "49", "65" }, Enumerable.Range(0, 5).Select(i => sks.GetChild(i).GetComponent<PKCanMoInfoDown>().skid));
        GameObject offer = Host.Target("ShouChongGm.shouchonBtGm");
        // Claiming stores the monster as key 2, adds item 901 and closes the panel.
        Host.Call("ShouChongGm.drawLibao");
        Assert.True(Game.Until(() => Game.Message == "领取首充大礼包成功"));
        Assert.Equal("炎龙", UserInfoJH.userMonsters["2"].name);
        Assert.True(UserInfoJH.userWupinList.ContainsKey("901"));
        Assert.False(Game.Shown("ShouChongGm"));
        Assert.True(Game.Until(() => offer == null));   // the first-recharge button is gone
    }

    [Fact]
    public void WelfarePanelOpensFirstUnderTheDialogs()
    {
        Game.NewPlayer();
        // Welfare panel 13 is created as the first child of Window/dialog, so siblings added after
        // it draw above it.
        Host.Call("ShowFuli.showFuliPanel", "13");
        HuoDongCtrl panel = Object.FindObjectOfType<HuoDongCtrl>();
        Assert.Equal(13, panel.huoDongNum);
        Assert.Equal(0, panel.transform.GetSiblingIndex());
        Assert.Same(GameObject.Find("Window/dialog").transform, panel.transform.parent);
    }

    [Fact]
    public void SignInIsGatedThenShowsTheDaysAndSigns()
    {
        Game.NewPlayer(maoxianLevel: 5);
        Host.Open("SignSystem");
        // Below adventure level 18 the sign-in is refused, and the view is destroyed within 0.1
        // seconds.
        Host.Call("SignSystem.openSign", "false");
        Assert.Equal("冒险等级达到18级后开启连续签到！", Game.Message);
        Engine.Run(0.1f);
        Assert.Null(Object.FindObjectOfType<SignSystem>());

        // At level 18 the seven slots fill. Slot 0 shows ×2, slot 1 is masked, and the highlight
        // sits on slot 2. Signing gives one reward and then destroys the view.
        Game.NewPlayer(maoxianLevel: 18);
        SignSystem sign = Host.Open("SignSystem").GetComponent<SignSystem>();
        Host.Call("SignSystem.openSign", "false");
        Assert.True(Game.Until(() => sign.signItemLists[6].signedText.text == "×1"));
        Assert.Equal("×2", sign.signItemLists[0].signedText.text);
        Assert.True(sign.signItemLists[1].maskImg.gameObject.activeSelf);
        Assert.Same(sign.signItemLists[2].transform, sign.selectTf.parent);
        Host.Call("SignSystem.sign");
        Assert.True(Game.Until(() => Rewards().Length == 1));
        Assert.Equal("烈焰之剑", Rewards()[0]);
        Engine.Run(0.1f);
        Assert.Null(Object.FindObjectOfType<SignSystem>());
    }

    [Fact]
    public void HandbookMarksCollectedMonstersAndShowsTheirInfo()
    {
        Game.NewPlayer();
        Host.Open("HandBook");
        HandBook book = Object.FindObjectOfType<HandBook>();
        // One collected monster scores 12.5. Its row shows that score with the mk overlay off,
        // while an uncollected row shows an empty score.
        Assert.True(Game.Until(() => book.sumCountTxt.text == "总收集数量:1"));
        Assert.Equal("图鉴评分:12.5", book.sumPfTxt.text);
        Transform first = book.monParent.GetChild(0), second = book.monParent.GetChild(1);
        Assert.Equal("12.5", first.Find("pfbg/Text").GetComponent<Text>().text);
        Assert.False(first.Find("mk").gameObject.activeSelf);
        Assert.Equal("", second.Find("pfbg/Text").GetComponent<Text>().text);
        // Selecting the first row loads its info text with the source and magic growth. Its first
        // skill, id 2, shows the biYou mark.
        first.GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => book.infoAtt.text.StartsWith("亡灵幼体")));
        Assert.Contains("野外捕捉(诺森德)", book.infoAtt.text);
        Assert.Contains("魔力：14(1.8)", book.infoAtt.text);
        Assert.True(book.skPrentGm.GetChild(0).Find("biYou").gameObject.activeSelf);
        Assert.Equal("2", book.skPrentGm.GetChild(0).GetComponent<PKCanMoInfoDown>().skid);
    }

    [Fact]
    public void ProfileShowsMeAndSwapsTwoRacesProficiency()
    {
        // The profile shows the given name, 10000 gold, and wangling at Lv0 with 0/60.
        Game.NewPlayer("看我的");
        Host.Open("UserScript");
        UserScript me = Object.FindObjectOfType<UserScript>();
        Assert.Equal("看我的", me.nickName.text);
        Assert.Equal("10000", me.gold.text);
        Assert.Equal("0/60", me.shulianduLits["wangling"].text);
        Assert.Equal("Lv0", me.levelLits["wangling"].text);
        Assert.Contains("暂无称号", me.chenHaoTxt.text);
        Host.Call("UserScript.openJiaoHuanGm");
        // Choosing race 0 twice is refused. Choosing 0 and then 1 asks for 3000 diamonds, and
        // confirming swaps the two races' proficiency, leaving wangling at 350/188 and Lv1.
        Host.Call("UserScript.clickJiaoHuanZz", "0");
        Host.Call("UserScript.clickJiaoHuanZz", "0");
        Assert.Equal("交换的2个种族不能相同，请重新选择", Game.Message);
        Host.Call("UserScript.clickJiaoHuanZz", "1");
        Assert.Equal("是否消耗3000钻石完成本次交换？亡灵<-->兽族", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Until(() => Game.Message == "交换成功"));
        Assert.Equal("350/188", me.shulianduLits["wangling"].text);
        Assert.Equal("Lv1", me.levelLits["wangling"].text);
        Assert.Equal("40", me.zuanshi.text);
    }

    [Fact]
    public void AnotherPlayersProfileShowsAndOffersToAddAFriend()
    {
        Game.NewPlayer();
        // Player 20002's profile loads into the shared view. The add-friend button is active, and
        // pressing it sends an addFirend request.
        AppGlobal.UM.SUI.showUsInfo("20002");
        SeeUserInfo see = AppGlobal.UM.SUI;
        Assert.True(Game.Until(() => see.nickNameTxt.text == "林间猎手"));
        Assert.Equal("食物链:15", see.lvTxt.text);
        Assert.Equal("部落:暂无", see.buluoTxt.text);
        Assert.Equal("屠龙勇士", see.chengHaoTxt.text);
        Assert.True(see.addFBt.activeSelf);
        see.addFriend();
        Assert.True(Game.Until(() => Game.Answered("addFirend")));
    }

    [Fact]
    public void RankingNeedsAdventureLevel15AndTheToolBarToggles()
    {
        Game.NewPlayer(maoxianLevel: 5);
        // Below adventure level 15 the ranking is refused. Two toggles fire the toolbar's
        // animation triggers close and then open.
        Host.Call("OpenTools.openPaiHang");
        Assert.Equal("冒险等级到15级，才可以查看排行数据", Game.Message);
        Host.Call("OpenTools.toggle");
        Host.Call("OpenTools.toggle");
        Assert.Equal(new[] { "close", "open" }, Object.FindObjectOfType<OpenTools>().anim.triggers);
        // At level 15 the ranking opens once the UI is idle, with its first row filled.
        Game.NewPlayer(maoxianLevel: 15);
        Host.Call("OpenTools.openPaiHang");
        Assert.True(Game.Until(() => Game.Shown("PaiHangBang") && Game.Idle()));
        Assert.Equal("食物链", Game.Text("PaiHangBang.titleTxt"));
        Assert.Equal("排行第一", Game.Text("PaiHangBang.itemParent/item(Clone)/val2"));
    }
}
