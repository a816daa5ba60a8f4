/*
 * Drives the game's event screens end to end as xUnit facts. Most tests start a fresh player with
 * Game.NewPlayer, open a screen through Host.Open or Host.Call, and wait with Game.Until for its
 * answer and for the loading overlay to hide. They then press buttons and check texts, bag entries
 * and messages. OpenHall and Tab let one HuoDongCtrl instance be walked through several tabs in a
 * row, and Txt and Press reach a child by path. Fly, Px and FlyToward steer the fly mini-game in
 * 0.05 s steps, reading positions and velocity in canvas pixels and calling the controller's jump,
 * dive and attack.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The events hall and its tabs, sign-in, arena, tribe war, achievements, recharge, spores, talents, draws, food chain, fly game.
public class EventsHallTests
{
    /// <summary>
    /// Reads the Text at a slash-separated child path; a missing child makes Find return null and
    /// the GetComponent call then throws, so a wrong path fails the calling test instead of
    /// yielding a default.
    /// </summary>
    static string Txt(Transform t, string path) { return t.Find(path).GetComponent<Text>().text; }
    static string Txt(GameObject g) { return g.GetComponent<Text>().text; }

    /// The events hall as its left-side buttons open it; waits for the tab's answer.
    static HuoDongCtrl OpenHall(int tab)
    {
        // The tab index is passed as text, the form Host.Call takes its arguments in here.
        Host.Call("ShowFuli.showFuliPanel", tab.ToString());
        // Declared outside the lambda so the instance found inside the wait condition is still
        // held when the wait returns.
        HuoDongCtrl h = null;
        // The condition reassigns h on each try and also requires a filled left list and a hidden
        // loading overlay, so callers can read the tab's rows at once.
        Assert.True(Game.Until(() => (h = Object.FindObjectOfType<HuoDongCtrl>()) != null && h.leftParent.childCount > 0 && !AppGlobal.UM.loding.gameObject.activeSelf));
        return h;
    }

    /// <summary>
    /// Switches the open hall to another tab by its type string, waits for the loading overlay to
    /// hide, then gives the engine 0.2 s more before callers read the new panel.
    /// </summary>
    static void Tab(HuoDongCtrl h, string type)
    {
        h.doClick(type);
        Assert.True(Game.Until(() => !AppGlobal.UM.loding.gameObject.activeSelf));
        Engine.Run(0.2f);
    }

    [Fact]
    public void EventsHallListsOpenEventsAndTheFreeMealRestoresStamina()
    {
        Game.NewPlayer();
        HuoDongCtrl h = OpenHall(0);
        // A new player sees twelve entries in the left list, with the free meal first.
        Assert.Equal(12, h.leftParent.childCount);
        Assert.Equal("免费午餐", Txt(h.leftParent.GetChild(0), "Text"));
        Transform lunch = h.rightLunchUI.Find("GetLunch");
        Assert.Equal("领取食物", lunch.GetComponentInChildren<Text>().text);
        // Invoking onClick calls the listeners directly, with no pointer event; the label then
        // changes only once the claim's answer has come back, hence the wait that follows.
        lunch.GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => lunch.GetComponentInChildren<Text>().text == "已经领取"));
        // The readout shows 60 over a limit of 40, so the meal's +20 may take stamina past the
        // shown limit (60 - 20 = 40 before).
        Assert.Equal("60/40", AppGlobal.UM.tiliTxt.text);
        Assert.Equal("美味的午餐,体力+20", AppGlobal.UM.dialogisOK.titleTxt.text);
        // Tab 12 is gated by adventure level 18; below it, clicking only sets the message and
        // shows no panel.
        h.doClick("12");
        Assert.Equal("冒险等级达到18级后开启开服礼包！", Game.Message);
        // The arena, the food chain challenge and the talents each answer a new player with their
        // own gate message instead of opening; the talent gate at level 9 is exercised from the
        // other side in the last test.
        Host.Open("JinJiChang");
        Assert.Equal("冒险通过18关后开启竞技场！", Game.Message);
        Host.Open("ShiWuLian");
        Host.Call("ShiWuLian.tiaoZhan");
        Assert.Equal("请先通过冒险关卡1", Game.Message);
        Host.Call("TalentSystem.OpenTalentSystem");
        Assert.Equal("开启天赋功能需要达到冒险等级9", Game.Message);
    }

    /// <summary>
    /// onClick.Invoke runs the listeners without checking the Button's interactable state, so a
    /// button that looks disabled still runs its handler.
    /// </summary>
    static void Press(Transform t, string path) { t.Find(path).GetComponent<Button>().onClick.Invoke(); }

    [Fact]
    public void RechargeTiersAndTheExchangeShopClaimAndBuy()
    {
        Game.NewPlayer();
        HuoDongCtrl h = OpenHall(3);
        Transform rows = h.rightChargeUI.Find("scrollRect/content");
        // A new player's recharge total reads 0; the tier rows come from the scroll content, with
        // the first row at 0 claimable and the second at 100 not reached.
        Assert.Equal("当前充值:0元", Txt(h.rightChargeUI, "Image/chongzhiTxt"));
        Assert.Equal("100元", Txt(rows.GetChild(1), "czbg/Text"));
        Assert.Equal("x2", Txt(rows.GetChild(0), "Image/num"));
        Assert.Equal("可领取", rows.GetChild(0).Find("Button").GetComponentInChildren<Text>().text);
        Press(rows.GetChild(0), "Button");
        // Item 502 appearing in the bag is the sign that the claim's answer arrived; the same
        // claim also gives 501 twice, matching the x2 badge on the row.
        Assert.True(Game.Until(() => UserInfoJH.userWupinList.ContainsKey("502")));
        Assert.Equal("已领取", rows.GetChild(0).Find("Button").GetComponentInChildren<Text>().text);
        Assert.Equal(2, UserInfoJH.userWupinList["501"].count);

        // Tabs share the right-hand area: after the switch the recharge panel is inactive and the
        // exchange shop is shown.
        Tab(h, "4");
        Assert.False(h.rightChargeUI.gameObject.activeSelf);
        Transform shop = h.rightExchangeUI;
        Assert.Equal("限时精灵蛋", Txt(shop, "Item1/title"));
        Assert.Equal("5000", Txt(shop, "Item2/diamondNum"));
        Assert.Equal("已经售完", Txt(shop, "Item3/diamondNum"));
        Press(shop, "Item1/Button");
        // Buying the first shop item marks it sold out and both diamond readouts, the top bar and
        // the shop's own, drop to 50.
        Assert.True(Game.Until(() => Txt(shop, "Item1/diamondNum") == "已经售完"));
        Assert.Equal("50", AppGlobal.UM.zuanShi.text);
        Assert.Equal("50", Txt(shop, "Diamond/Button/Text"));

        Tab(h, "3");
        // The second tier is not reached, so its button leads to the recharge screen instead of a
        // claim.
        Press(h.rightChargeUI.Find("scrollRect/content").GetChild(1), "Button");
        // h == null uses Unity's overloaded equality, which is true once the hall's object has
        // been destroyed, so this checks that leaving for the recharge screen closes the hall.
        Assert.True(Game.Until(() => Game.Shown("ChongZhi") && h == null));
    }

    [Fact]
    public void WishWheelRefreshesAndPaysOutAndTheCoolEggHatches()
    {
        Game.NewPlayer();
        HuoDongCtrl h = OpenHall(2);
        Transform wish = h.rightWishUI;
        // The wish countdown starts at 1 h 30 min; a refresh (confirmed below) moves it to 2 h 00
        // min.
        Assert.Equal("领取愿望倒计时01时30分", Txt(wish, "GetWishUI/OutTime"));
        Press(wish, "GetWishUI/WishButton");
        Assert.Equal("正在许愿中,刷新许愿需要20钻石!", AppGlobal.UM.dialogisOK.titleTxt.text);
        // Confirming spends the 20 diamonds; with the 100 a new player holds, as the card claim
        // later in this class shows (100 + 100 = 200), 100 - 20 = 80.
        AppGlobal.UM.dialogisOK.okClick();
        Assert.True(Game.Until(() => AppGlobal.UM.zuanShi.text == "80"));
        Assert.Equal("领取愿望倒计时02时00分", Txt(wish, "GetWishUI/OutTime"));
        Press(wish, "GetWishUI/GetWishButton");
        // Claiming the wish gives item 504.
        Assert.True(Game.Until(() => UserInfoJH.userWupinList.ContainsKey("504")));

        Tab(h, "5");
        // Tab 5 shows the egg panel; hatching adds monster "2" and names the hatchling in the
        // message.
        Assert.True(h.aggUI.gameObject.activeSelf);
        h.fuHuaEggClick();
        Assert.True(Game.Until(() => UserInfoJH.userMonsters.ContainsKey("2")));
        Assert.Equal("孵化成功,获得COOL幼崽", Game.Message);
    }

    [Fact]
    public void SingleRechargeAndDiamondSpendTiersClaimOrSayWhatIsMissing()
    {
        Game.NewPlayer();
        HuoDongCtrl h = OpenHall(6);
        Transform rows = h.danBiUI.Find("GameObject/content");
        Assert.Equal("2024-05-01日-2024-05-31日", Txt(h.danBiUI, "Explain/shuom"));
        // Rows are picked by their tier label rather than by index, so the test does not depend on
        // the order of the single-recharge rows.
        Transform paid = rows.Cast<Transform>().First(r => Txt(r, "czbg/Text") == "6元");
        Transform unpaid = rows.Cast<Transform>().First(r => Txt(r, "czbg/Text") == "30元");
        // The 6 tier counts as paid for this player and offers its claim; the 30 tier shows the
        // recharge label instead.
        Assert.Equal("X2", Txt(paid, "Image1/num"));
        Assert.Equal("领取", paid.Find("Button").GetComponentInChildren<Text>().text);
        Assert.Equal("充值", unpaid.Find("Button").GetComponentInChildren<Text>().text);
        Press(paid, "Button");
        Assert.True(Game.Until(() => paid.Find("Button").GetComponentInChildren<Text>().text == "已领取"));
        Assert.True(UserInfoJH.userWupinList.ContainsKey("501"));

        // Tab 7 lists diamond-spend tiers against a spend total of 300; the second row has not
        // been reached and says so on its button.
        Tab(h, "7");
        rows = h.LJXHUI.Find("GameObject/content");
        Assert.Equal("300", Txt(h.LJXHUI, "Explain/dia/Button/Text"));
        Assert.Equal("消耗不够", rows.GetChild(1).Find("Button").GetComponentInChildren<Text>().text);
        Transform first = rows.GetChild(0);
        Press(first, "Button");
        Assert.True(Game.Until(() => first.Find("Button").GetComponentInChildren<Text>().text == "已领取"));

        Tab(h, "6");
        // The 30 row is looked up again after the return to tab 6, and its button gives a message
        // and then opens the recharge screen showing how much more is needed.
        unpaid = h.danBiUI.Find("GameObject/content").Cast<Transform>().First(r => Txt(r, "czbg/Text") == "30元");
        Press(unpaid, "Button");
        Assert.Equal("充值该笔订单才能领取奖励!", Game.Message);
        Assert.True(Game.Until(() => Game.Text("ChongZhi.titleTxt") == "再充值10元就可以到达"));
    }

    [Fact]
    public void FoodChainAdventureAndCaptureTabsShowTheirGatesAndClaim()
    {
        Game.NewPlayer();
        HuoDongCtrl h = OpenHall(8);
        Transform rows = h.SWLUI.Find("GameObject/content");
        Transform lv1 = rows.GetChild(0), lv10 = rows.GetChild(1);
        // The first level reward row shows progress 3 of 100 before the claim and 4 after it; the
        // second row is gated by food chain rank.
        Assert.Equal("3/100", Txt(lv1, "num/Text"));
        Assert.Equal("食物链不够", lv10.Find("Button").GetComponentInChildren<Text>().text);
        Press(lv1, "Button");
        // Claiming without any recharge first asks whether to recharge: OK goes on to the claim
        // here, while the other button opens the recharge screen, as the end of this test shows.
        Assert.Equal("充值任意金额可以领取更好的竞争奖励,是否充值？", AppGlobal.UM.dialogisOK.titleTxt.text);
        AppGlobal.UM.dialogisOK.okClick();
        Assert.True(Game.Until(() => Txt(lv1, "num/Text") == "4/100"));
        Assert.Equal("已领取", lv1.Find("Button").GetComponentInChildren<Text>().text);

        Tab(h, "9");
        // Tab 9 gives adventure rewards: the first row claims and adds item 502, the second is
        // gated by adventure progress.
        rows = h.MXUI.Find("GameObject/content");
        Transform mx1 = rows.GetChild(0);
        Assert.Equal("冒险不足", rows.GetChild(1).Find("Button").GetComponentInChildren<Text>().text);
        Press(mx1, "Button");
        Assert.True(Game.Until(() => mx1.Find("Button").GetComponentInChildren<Text>().text == "已领取"));
        Assert.True(UserInfoJH.userWupinList.ContainsKey("502"));

        Tab(h, "10");
        Engine.Run(1.1f);
        // Tab 10 shows the daily window and that the current round has started, with a
        // remaining-time label.
        Assert.Equal("(每天0点00分—24点00分）", Txt(h.XSBZUI, "Explain/leftTimeEx2/chongzhiTxt"));
        Assert.Equal("限时捕捉已经开始！本轮剩余时间：", Txt(h.XSBZUI, "Explain/leftTimeEx3/chongzhiTxt"));
        Assert.StartsWith("本轮活动剩余时间", Txt(h.XSBZUI, "Explain/leftTimeEx3/leftTime"));
        // Its adventure button leaves the hall, which is destroyed within 0.1 s.
        Press(h.XSBZUI, "MXBtn");
        Engine.Run(0.1f);
        Assert.True(h == null);

        // a level reward without any recharge, choosing to recharge: the recharge screen
        h = OpenHall(8);
        Press(h.SWLUI.Find("GameObject/content").GetChild(0), "Button");
        AppGlobal.UM.dialogisOK.noClick();
        Assert.True(Game.Until(() => Game.Text("ChongZhi.titleTxt") == "再充值10元就可以到达"));
    }

    [Fact]
    public void MaterialExchangeComparesTheBagAndTradesTheMaterials()
    {
        Game.NewPlayer();
        HuoDongCtrl h = OpenHall(3);
        // The first recharge tier is claimed first so the bag holds the materials (two of 501,
        // plus 502) that the exchange rows compare against.
        Press(h.rightChargeUI.Find("scrollRect/content").GetChild(0), "Button");
        Assert.True(Game.Until(() => UserInfoJH.userWupinList.ContainsKey("502")));
        Tab(h, "13");
        Transform rows = h.duiHuanPanel.Find("GameObject/content");
        Transform ok = rows.GetChild(0), lacking = rows.GetChild(1);
        // Each demand is coloured: green with the count held when met, yellow with the shortfall
        // when not, and an unmet row's button reads as lacking materials.
        Assert.Equal("<color=#08FF00FF>满足2个</color>", Txt(ok, "DemandObject/wp1/num"));
        Assert.Equal("<color=#F0FF00FF>缺3</color>", Txt(lacking, "DemandObject/wp1/num"));
        Assert.Equal("材料不足", lacking.Find("Button").GetComponentInChildren<Text>().text);
        // Pressing a row that lacks materials shows no confirmation, so the dialog title stays
        // empty.
        Press(lacking, "Button");
        Assert.Equal("", AppGlobal.UM.dialogisOK.titleTxt.text);
        Press(ok, "Button");
        Assert.Equal("是否兑换装备，你将会失去所有兑换材料", AppGlobal.UM.dialogisOK.titleTxt.text);
        // Confirming trades all the row's materials away: 505 arrives, 501 leaves the bag, and the
        // traded row is removed, leaving one.
        AppGlobal.UM.dialogisOK.okClick();
        Assert.True(Game.Until(() => UserInfoJH.userWupinList.ContainsKey("505")));
        Assert.False(UserInfoJH.userWupinList.ContainsKey("501"));
        Engine.Run(0.1f);
        Assert.Equal(1, rows.childCount);
    }

    [Fact]
    public void ServerOpeningSignInClaimsTodayAndExplainsTheOtherDays()
    {
        // Adventure level 18 is the gate that tab 12 reported in the first test, so here the
        // sign-in panel opens.
        Game.NewPlayer(maoxianLevel: 18);
        HuoDongCtrl h = OpenHall(12);
        KaiFuSignSys k = null;
        Assert.True(Game.Until(() => (k = Object.FindObjectOfType<KaiFuSignSys>()) != null && k.gameObject.activeSelf));
        // Each day's item shows its reward name and count; day 7 carries its own marker and day 4
        // is masked.
        Assert.Equal("精灵蛋", k.signItemLists[2].signedName.text);
        Assert.Equal("X3", k.signItemLists[2].signedText.text);
        Assert.True(k.signItemLists[6].yiXing.activeSelf);
        Assert.True(k.signItemLists[3].maskImg.gameObject.activeSelf);
        string[] labels = k.signs.Select(b => b.transform.GetChild(0).GetComponent<Text>().text).ToArray();
        // The first four day buttons read claimed, make-up, claim, claim, and each answers
        // differently below.
        Assert.Equal(new[] { "已领取", "补签", "领取", "领取" }, labels.Take(4));
        // A day not yet reached only sets a message; an already claimed day says so; the make-up
        // day asks for 20 diamonds and is not confirmed here.
        k.signs[3].onClick.Invoke();
        Assert.Equal("签到还没有到第4天!", Game.Message);
        k.signs[0].onClick.Invoke();
        Assert.Equal("你已领第1天奖励!", Game.Message);
        k.signs[1].onClick.Invoke();
        Assert.Equal("是否花费20钻石补签!", AppGlobal.UM.dialogisOK.titleTxt.text);
        // Claiming the current day adds item 506, after which the sign-in panel's object is
        // destroyed.
        k.signs[2].onClick.Invoke();
        Assert.True(Game.Until(() => UserInfoJH.userWupinList.ContainsKey("506")));
        Engine.Run(0.1f);
        Assert.True(k == null);
    }

    [Fact]
    public void ArenaListsRivalsAndAChallengeFightsAndCountsDown()
    {
        Game.NewPlayer(maoxianLevel: 18);
        Host.Open("JinJiChang");
        JinJiChang j = (JinJiChang)Host.Instance("JinJiChang");
        // The wait holds until the challenge count text is filled and the loading overlay is
        // hidden, i.e. the arena's answer has been applied.
        Assert.True(Game.Until(() => j.pkCount.text.Length > 0 && !AppGlobal.UM.loding.gameObject.activeSelf));
        Assert.Equal("本日剩余挑战次数：5", j.pkCount.text);
        Assert.Equal("当前排名：8", j.paiMingTxt.text);
        // The fifth row is the named rival checked below, and the first row is a rival ranked 2,
        // marked as above the player's own rank of 8.
        JinjiModel first = j.tiaoZhanParent.GetChild(4).GetComponent<JinjiModel>(), above = j.tiaoZhanParent.GetChild(0).GetComponent<JinjiModel>();
        Assert.Equal("远古巨龙", first.nameTxt.text);
        Assert.Equal("排名:2(越级)", above.paiMing.text);
        // A challenge takes one of the five daily attempts (5 to 4) and the result shows gold
        // 10300 with experience and points gains.
        first.headBt.onClick.Invoke();
        Assert.True(Game.Until(() => j.pkCount.text == "本日剩余挑战次数：4"));
        Assert.Equal("10300", AppGlobal.UM.jinBi.text);
        Assert.Equal("经验+50", j.PC.JL.expTxt.text);
        Assert.Equal("积分+20", j.PC.JL.jinbiTxt.text);
    }

    [Fact]
    public void DefenceLineUpDeploysRemovesAndSwitchesFormation()
    {
        Game.NewPlayer(maoxianLevel: 18);
        Host.Open("JinJiChang");
        Game.Settle();   // the arena's answer closes the same overlay as the defence line-up's
        Host.Call("JinJiChang.showDefendUI", "Window/dialog");
        JjDefend d = null;
        Assert.True(Game.Until(() => (d = Object.FindObjectOfType<JjDefend>()) != null && !AppGlobal.UM.loding.gameObject.activeSelf));
        Transform slot1 = d.selectRoomParent.GetChild(0);
        Assert.Equal("<color=#7EFDE2FF><size=20>(无加成)</size></color>", Txt(slot1, "name"));
        // battle(n) selects slot n; the action label reads deploy for an empty slot and replace
        // for an occupied one.
        d.battle(1);
        Assert.Equal("上阵", d.shangHeTiHuan.text);
        // "-1" means no monster chosen; removing from an empty slot is refused the same way, with
        // a message only.
        d.battleEnter("-1");
        Assert.Equal("您还未选择出战生物！", Game.Message);
        d.downBattleEnter();
        Assert.Equal("该位置没有生物!", Game.Message);
        // showChoose opens the monster picker; the first candidate is chosen and confirmed, and
        // the slot's name then shows the monster instead of the no-bonus text.
        d.showChoose();
        CoMonSelectUI choose = Object.FindObjectOfType<CoMonSelectUI>();
        choose.seleParent.GetChild(0).GetComponent<PaiWeiModel>().modelButtn.onClick.Invoke();
        choose.okClick();
        Assert.True(Game.Until(() => Game.Message == "上阵成功"));
        Assert.Equal("<1>兽族幼体", Txt(slot1, "name"));
        d.battle(1);
        Assert.Equal("替换", d.shangHeTiHuan.text);

        d.openComZfUI();
        ComZfChoose zf = null;
        // The wait needs all three formations listed and the overlay hidden; the first, current
        // one shows its marker.
        Assert.True(Game.Until(() => (zf = Object.FindObjectOfType<ComZfChoose>()) != null && zf.zFContent.childCount == 3 && !AppGlobal.UM.loding.gameObject.activeSelf));
        Assert.True(zf.zFContent.GetChild(0).Find("show").gameObject.activeSelf);
        Assert.Equal("锋矢阵", zf.zFContent.GetChild(1).GetComponentInChildren<Text>().text);
        // Choosing the formation already in use only sets a message; choosing the second switches,
        // moves the marker and rewrites the slot bonus labels.
        zf.zFContent.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("你已经切换为当前阵法了!", Game.Message);
        zf.zFContent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => Game.Message == "阵法切换成功"));
        Assert.True(zf.zFContent.GetChild(1).Find("show").gameObject.activeSelf);
        Assert.Equal("锋矢阵\n(点击切换阵法)", d.zfText.text);
        // Each slot shows the new formation's bonus: slot 1 speed, the fourth slot attack, the
        // ninth a crit penalty.
        Assert.Equal("<size=20>(速度+10%)</size>", Txt(slot1, "des"));
        Assert.Equal("<size=20>(攻击+15%)</size>", Txt(d.selectRoomParent.GetChild(3), "name"));
        Assert.Equal("<size=20>(暴击-5%)</size>", Txt(d.selectRoomParent.GetChild(8), "name"));

        d.battle(1);
        // Taking the monster down again restores slot 1's name to its bonus text.
        d.downBattleEnter();
        Assert.True(Game.Until(() => Game.Message == "下阵成功"));
        Assert.Equal("<size=20>(速度+10%)</size>", Txt(slot1, "name"));

        d.battle(5);   // the slot picked holds the monster set
        d.showChoose();
        choose = Object.FindObjectOfType<CoMonSelectUI>();
        choose.seleParent.GetChild(0).GetComponent<PaiWeiModel>().modelButtn.onClick.Invoke();
        choose.okClick();
        Assert.True(Game.Until(() => Game.Message == "上阵成功"));
        // Slot numbers start at 1 and children at 0: battle(1) shows in child 0, battle(5) in
        // child 4.
        Assert.Equal("<1>兽族幼体", Txt(d.selectRoomParent.GetChild(4), "name"));
    }

    [Fact]
    public void ArchaeologyDigsATombWithAMapAndResetsTheGrid()
    {
        Game.NewPlayer();
        Host.Open("KaoGu");
        KaoGu k = (KaoGu)Host.Instance("KaoGu");
        // The wait holds until the map count reads 5; luck starts at 10 and tomb 3 already shows
        // the opened sprite.
        Assert.True(Game.Until(() => k.baoTuTxt.text == " × 5"));
        Assert.Equal("幸运值:10", k.xinYunTxt.text);
        Assert.Same(k.openEdImg, k.muImgs[3].overrideSprite);
        // The first openDaoMu(1) shows no message and sets isDaoMu; choosing the already opened
        // tomb 3 also shows none.
        k.openDaoMu(1);
        Engine.Run(0.2f);
        Assert.Equal("", k.daomuMsgTxt.text);
        Assert.True(Game.Until(() => k.isDaoMu));
        k.openDaoMu(3);
        Engine.Run(0.2f);
        Assert.Equal("", k.daomuMsgTxt.text);
        // Digging tomb 1 uses a map (5 to 4), raises luck by 2 (10 to 12) and adds item 507.
        k.openDaoMu(1);
        Assert.True(Game.Until(() => k.daomuMsgTxt.text == "挖到了精灵蛋!"));
        Assert.Equal(" × 4", k.baoTuTxt.text);
        Assert.Equal("幸运值:12", k.xinYunTxt.text);
        Assert.True(UserInfoJH.userWupinList.ContainsKey("507"));
        // After 1.1 s the dug tomb's first child is shown.
        Engine.Run(1.1f);
        Assert.True(k.muImgs[1].transform.GetChild(0).gameObject.activeSelf);
        // Resetting the grid uses another map (4 to 3) and puts the empty sprite back on the
        // tombs.
        k.reloadDaomu();
        Assert.True(Game.Until(() => Game.Message == "墓地已重置"));
        Assert.Equal(" × 3", k.baoTuTxt.text);
        Assert.Same(k.notNullImg, k.muImgs[0].overrideSprite);
    }

    [Fact]
    public void WorldMapLightsTheReachedRegionMarksTheEnvoyAndKeepsTheDifficulty()
    {
        // The GUID in the name gives each run its own temporary directory for JH_DATA_PATH, set
        // before the player is made.
        string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jh-e-" + System.Guid.NewGuid().ToString("N"));
        System.Environment.SetEnvironmentVariable("JH_DATA_PATH", data);
        Game.NewPlayer(maoxianLevel: 15);
        string dir = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/LevelDifficulty";
        System.IO.Directory.CreateDirectory(dir);
        // The difficulty record is seven slash-terminated fields, written before the map opens so
        // MapControl loads it.
        System.IO.File.WriteAllText(dir + "/levelDifficulty.txt", "1/2/0/0/0/0/0/");
        Host.Open("MapControl");
        MapControl m = (MapControl)Host.Instance("MapControl");
        Assert.Equal("1/2/0/0/0/0/0/", UserInfoJH.userLevelDiffculty);
        // Land 1 is shown at full colour and land 2 dimmed to 0.35, with one marker under land 1.
        Assert.Equal(new Color(1f, 1f, 1f), m.lands[1].GetComponent<Image>().color);
        Assert.Equal(new Color(0.35f, 0.35f, 0.35f), m.lands[2].GetComponent<Image>().color);
        Assert.Equal(1, m.lands[1].GetChild(0).childCount);
        Adventure ad = (Adventure)Host.Instance("Adventure");
        // The wait holds until the exotic image has been reparented under the third child of
        // adventure level 1's row.
        Assert.True(Game.Until(() => m.exoticImage.parent == ad.levelList[1].transform.GetChild(2)));
        Assert.True(m.exoticImage.gameObject.activeSelf);

        // SetString writes the in-memory difficulty string back to the same file, replacing its
        // content.
        UserInfoJH.userLevelDiffculty = "2/0/0/0/0/0/0/";
        m.SetString();
        Assert.Equal("2/0/0/0/0/0/0/", System.IO.File.ReadAllText(dir + "/levelDifficulty.txt"));
    }

    [Fact]
    public void AchievementsListClaimableFirstAndAClaimPopsTheUnlockedBanner()
    {
        Game.NewPlayer();
        Host.Open("ChengJiu");
        ChengJiu c = (ChengJiu)Host.Instance("ChengJiu");
        // Total points 120 and three rows must both be shown; the claimable row comes first and a
        // row with nothing to claim has its button hidden.
        Assert.True(Game.Until(() => c.cvalTxt.text == "总成就点：120" && c.itemParent.childCount == 3));
        Transform row = c.itemParent.GetChild(0);
        Assert.Equal("初出茅庐", Txt(row, "name"));
        Assert.Equal("<color=#FFCE05FF>达成时间\n2024-05-01 10:00</color>", Txt(row, "dc"));
        Assert.Equal("×2", row.Find("wp").GetComponentInChildren<Text>().text);
        Assert.Equal("收藏家", Txt(c.itemParent.GetChild(2), "name"));
        Assert.False(c.itemParent.GetChild(1).Find("bt").gameObject.activeSelf);
        // The claim adds item 501 and shows the unlocked-achievement banner with its name and a
        // value of 5.
        row.Find("bt").GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => Game.Message == "领取成功"));
        Assert.True(UserInfoJH.userWupinList.ContainsKey("501"));
        ChengJiuDg dg = AppGlobal.UM.chengJiuDg;
        Assert.Equal("成就达人", dg.nameTxt.text);
        Assert.Equal("5", dg.cjValueTxt.text);
        Assert.True(dg.gameObject.activeSelf);
        // Closing the screen resets the cJResult red-point entry to 0.
        c.CloseChengJiu();
        Assert.Equal("0", GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["cJResult"].ToString());
    }

    [Fact]
    public void RechargeScreenShowsVipAndCardClaimsTheCardAndCreatesAnUnpaidOrder()
    {
        Game.NewPlayer();
        Host.Open("ChongZhi");
        ChongZhi c = (ChongZhi)Host.Instance("ChongZhi");
        Assert.True(Game.Until(() => c.yuekaTxt.text.Length > 0));
        // The card line offers its 100 diamonds until claimed; after the claim it reads as claimed
        // today, and diamonds go from 100 to 200.
        Assert.Equal("领取年卡100钻<size=24>\n到期时间:2025-05-01</size>", c.yuekaTxt.text);
        Assert.Equal("再充值10元就可以到达", c.titleTxt.text);
        Assert.Equal("VIP1", c.nextVipText.text);
        // The slider's maximum is 10, the same 10 the title says is still needed for VIP1.
        Assert.Equal(10, c.jdSlider.maxValue);
        c.lingQuYueKa();
        Assert.True(Game.Until(() => AppGlobal.UM.zuanShi.text == "200"));
        Assert.Equal("今日已领取<size=24>\n到期时间:2025-05-01</size>", c.yuekaTxt.text);

        // The first-recharge dialog leads, on OK, to a message and an OpenURL line in the log with
        // the order number.
        c.chongzhi("1");
        Assert.StartsWith("首次充值除了附赠的钻石", AppGlobal.UM.dialogisOK.titleTxt.text);
        AppGlobal.UM.dialogisOK.okClick();
        Assert.True(Game.Until(() => Game.Message == "请在稍后弹出的网页进行支付"));
        Assert.Contains(Game.Log, l => l.StartsWith("OpenURL ") && l.Contains("AlipayJh/webAliPay?WIDout_trade_no=JH20240501000001"));
        // The order is not paid, so the VIP level stays VIP0 and diamonds stay at 200.
        Assert.Equal("VIP0", AppGlobal.UM.vipText.text);
        Assert.Equal("200", AppGlobal.UM.zuanShi.text);

        Host.Open("VipDescription");
        VipDescription v = (VipDescription)Host.Instance("VipDescription");
        Assert.Equal("您当前VIP等级为VIP0,再充值10元到达VIP1", v.titleTxt.text);
        Assert.Equal("VIP1特权:体力上限+10", v.des.text);
        // vipClick(3) switches the privilege text to VIP3, whose stamina bonus of +30 is three
        // times VIP1's +10.
        v.vipClick(3);
        Assert.Equal("VIP3特权:体力上限+30", v.des.text);
    }

    [Fact]
    public void AtTheLastVipLevelOfTheTableTheRechargeAndPrivilegeScreensOpen()
    {
        Game.NewPlayer(vipLevel: 10);   // the server's VIP table ends at VIP10
        Host.Open("ChongZhi");
        Game.Settle();
        // With no next level the slider maximum is 1 on both screens, and both still open.
        Assert.Equal(1, ((ChongZhi)Host.Instance("ChongZhi")).jdSlider.maxValue);
        Host.Open("VipDescription");
        Assert.Equal(1, ((VipDescription)Host.Instance("VipDescription")).jdSlider.maxValue);
    }

    [Fact]
    public void RaceItemPicksARaceTheDialogueStepsAndThePersonalityShowsWhilePressed()
    {
        Game.NewPlayer();
        // The redeemed gift code supplies the items used from the backpack below.
        Game.RedeemGiftCode();
        Host.Open("Backpacks");
        Engine.Run(0.5f);
        SelectShuLianDu s = (SelectShuLianDu)Host.Instance("SelectShuLianDu");
        // Item "4" asks for a new race, item "3" for the race whose proficiency it raises;
        // click(2) picks shouzu, which gains 10, and checkWuPin("14") is false afterwards.
        Host.Call("Backpacks.wuPinClick", "4");
        Host.Call("Backpacks.dialogOkClick");
        Assert.Equal("请选择您部落的新的种族", s.titleTxt.text);
        Host.Call("Backpacks.wuPinClick", "3");
        Host.Call("Backpacks.dialogOkClick");
        Assert.Equal("选择你需要增加熟练度的种族", s.titleTxt.text);
        s.click(2);
        Assert.True(Game.Until(() => Game.Message == "使用成功,种族熟练度+10"));
        Assert.Equal("10", UserInfoJH.ShuLianDus["shouzu"].ToString());
        Assert.False(JHDataTools.checkWuPin("14"));

        Talk tk = AppGlobal.UM.TK;
        bool done = false;
        // The first line has isLeft false and shows on the right model, the second on the left
        // model; the callback sets done once the last line is passed.
        tk.startTk(new System.Collections.Generic.List<TalkContentModel> {
            new TalkContentModel { nickName = "指引者", content = "第一句", headId = "2", isLeft = false },
            new TalkContentModel { nickName = "我", content = "第二句", isLeft = true } }, () => done = true);
        Assert.Equal("第一句", tk.rightModel.content.text);
        Assert.False(tk.leftModel.gameObject.activeSelf);
        // A nextTk call made right after a line has no effect; after 0.6 s it moves on, and past
        // the last line the talk hides.
        tk.nextTk();
        Assert.Equal("第一句", tk.rightModel.content.text);
        Engine.Run(0.6f);
        tk.nextTk();
        Assert.Equal("第二句", tk.leftModel.content.text);
        Assert.True(tk.leftModel.gameObject.activeSelf);
        Engine.Run(0.6f);
        tk.nextTk();
        Assert.True(done);
        Assert.False(tk.gameObject.activeSelf);

        Host.Open("MonsterSelect");
        Engine.Run(0.5f);
        MonCanXingGe x = ((MonsterSelect)Host.Instance("MonsterSelect")).monCanXingGe;
        Assert.Equal("1", x.xinggeId);
        // Pressing shows the personality description and its panel; releasing hides the panel
        // again.
        x.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
        Assert.Equal("【勇敢】\n力量+5,速度-5%", x.descriptionGm.text);
        Assert.True(x.descriptionGm.transform.parent.gameObject.activeSelf);
        x.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());
        Assert.False(x.descriptionGm.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void SporesShowTheSlotsImplantUpgradeAndDestroy()
    {
        Game.NewPlayer();
        Host.Open("MonsterSelect");
        Engine.Run(0.3f);
        Host.Call("BaoZi.showBaoZi");
        BaoZi b = (BaoZi)Host.Instance("BaoZi");
        Transform p1 = b.baoziImgArr[0].transform.parent;
        // The wait holds until the first spore slot shows Lv2; filled slots show their stat, and
        // the empty second slot hides its stat label.
        Assert.True(Game.Until(() => p1.GetChild(1).GetComponent<Text>().text == "Lv2"));
        Assert.Equal("攻击+60", Txt(p1, "att"));
        Assert.Equal("生命+180", Txt(b.baoziImgArr[2].transform.parent, "att"));
        Assert.False(b.baoziImgArr[1].transform.parent.Find("att").gameObject.activeSelf);

        b.baoziClick(1);
        Assert.True(Game.Until(() => b.selectBaoZiGm.activeSelf));
        Assert.Equal("速度×0", b.selectBaoZiParent.GetChild(7).GetChild(0).GetComponent<Text>().text);
        // Confirming with no spore chosen only gives a message; after selectBaoZi(3001) it asks,
        // since an implanted spore cannot be taken out.
        b.selectBaoZiEnter();
        Assert.Equal("请选择需要移植的孢子！", Game.Message);
        b.selectBaoZi(3001);
        b.selectBaoZiEnter();
        Assert.Equal("孢子植入后无法取下，是否植入？", AppGlobal.UM.dialogisOK.titleTxt.text);
        AppGlobal.UM.dialogisOK.okClick();
        Assert.True(Game.Until(() => Game.Message == "植入成功" && !AppGlobal.UM.loding.gameObject.activeSelf));
        // After the implant, monster "1"'s sAttack reads 97.
        Assert.Equal(97, UserInfoJH.userMonsters["1"].sAttack);

        b.baoziClick(0);
        Assert.Equal("攻击孢子", b.baoziTitle.text);
        // Upgrade and destroy each ask for confirmation and report success through the message.
        b.updateBaoZi();
        Assert.Equal("是否升级攻击孢子？", AppGlobal.UM.dialogisOK.titleTxt.text);
        AppGlobal.UM.dialogisOK.okClick();
        Assert.True(Game.Until(() => Game.Message == "升级成功"));
        Engine.Run(0.3f);
        b.removeBaoZi();
        Assert.Equal("是否【销毁】！！！攻击孢子？", AppGlobal.UM.dialogisOK.titleTxt.text);
        AppGlobal.UM.dialogisOK.okClick();
        Assert.True(Game.Until(() => Game.Message == "孢子已销毁"));
    }

    [Fact]
    public void QuickBuyChecksTheCountAndTheDiamondsThenBuys()
    {
        Game.NewPlayer();
        Host.Call("InitScenceWindowMain.addBtClick", "2");
        DiamondExchangeUICtrl d = AppGlobal.UM.diamondExchangeUICtrl;
        // addBtClick "2" opens the quick buy for an item priced at 10 diamonds.
        Assert.True(Game.Until(() => d.priceTxt.text == "10"));
        Assert.Equal("野果", d.exchangeImgName.text);
        // A count of 0 is refused with a message and the input is reset to 1.
        Host.Set("DiamondExchangeUICtrl.inputTxt", "0");
        d.queDing();
        Assert.Equal("购买数量必须大于零!", Game.Message);
        Assert.Equal("1", d.inputTxt.text);
        // 20 at 10 each is 200 diamonds, more than the player has, so the message names the sum
        // and the recharge screen opens.
        Host.Set("DiamondExchangeUICtrl.inputTxt", "20");
        d.queDing();
        Assert.Equal("购买需要钻石：200,钻石不够,是否要充值走一波？!", Game.Message);
        Assert.True(Game.Until(() => Game.Shown("ChongZhi")));
        d.openDialog("12");
        Assert.True(Game.Until(() => d.gameObject.activeSelf && !AppGlobal.UM.loding.gameObject.activeSelf));
        // An empty count is bought: diamonds fall to 70 and item 601 enters the bag.
        Host.Set("DiamondExchangeUICtrl.inputTxt", "");
        d.queDing();
        Assert.True(Game.Until(() => AppGlobal.UM.zuanShi.text == "70"));
        Assert.True(UserInfoJH.userWupinList.ContainsKey("601"));
    }

    [Fact]
    public void FoodChainRankShowsTheNextCapsAndAWinRaisesTheRank()
    {
        Game.NewPlayer(level: 8, maoxianLevel: 10);
        Host.Open("ShiWuLian");
        ShiWuLian s = (ShiWuLian)Host.Instance("ShiWuLian");
        // At food chain 8 the text shows the next rank's level cap of 18 and deploy limit of 3;
        // fame reads 0 of 800.
        Assert.StartsWith("当前食物链:<color=yellow>8</color>段\n下一段生物等级上限:18\n下一段最大上阵数:3", s.currentShiwuLeve.text);
        Assert.Equal("名望不足 无法挑战\n0/800", Txt(s.MWNSlider.transform, "MingWangText"));
        // The challenge sets level 9, deploy limit 4 and stamina 35 as soon as the fight starts,
        // before its result dialog.
        s.tiaoZhan();
        PKControl pc = AppGlobal.UM.PC;
        Assert.True(Game.Until(() => pc.isPking));
        Assert.Equal("9", AppGlobal.UM.level.text);
        Assert.Equal("4", AppGlobal.UM.maxShangZhen);
        Assert.Equal("35", AppGlobal.UM.TiLi);
        Assert.Equal("生物等级上限+2   生物出战数+1,可以上阵<color=yellow>4</color>只生物拉", s.PkReslutTxt.text);
        // Closing the result dialog congratulates on rank 9; the fame needed for the next rank
        // rises from 800 to 900.
        Assert.True(Game.Until(() => pc.PkResultDialog.activeSelf, 30));
        Host.Call("PKControl.ClosePk", "true");
        Assert.True(Game.Until(() => AppGlobal.UM.dialogisOK.titleTxt.text.StartsWith("恭喜你，成功达到食物链:9")));
        Assert.Equal("名望不足 无法挑战\n0/900", Txt(s.MWNSlider.transform, "MingWangText"));

        // The study fight is against the food chain guard, named first on the left.
        s.shiwulianStudy();
        Assert.True(Game.Until(() => pc.isPking));
        Assert.StartsWith("食物链守卫\n", pc.nameTxts[0].text);
    }

    [Fact]
    public void GeneAndEquipmentDrawsShowTheirOddsAndTheirResults()
    {
        Game.NewPlayer();
        Host.Open("dialog/jiYinTiQu");
        Extract e = null;
        Assert.True(Game.Until(() => (e = Object.FindObjectOfType<Extract>()) != null && e.title2.text.Length > 0));
        // The gene draw shows a free draw now and a next free one in 19 hours; the equipment draw
        // guarantees S within 7 more draws, and this gene draw is rare.
        Assert.Equal("本次免费", e.title1.text);
        Assert.Equal("19小时后免费", e.title2.text);
        Assert.Equal("再提取7次至少S", e.zbCt.text);
        Assert.Equal("<size=30><color=red>本次提取必出稀有</color></size>", e.jyCt.text);
        // Open1Extract(true) lowers diamonds to 90 and adds the strength gene, item 540.
        e.Open1Extract(true);
        Assert.True(Game.Until(() => AppGlobal.UM.zuanShi.text == "90"));
        Assert.Equal("恭喜你获得了 - <color=#00FF0CFF>力量基因</color> 基因", e.resultTitleTxt.text);
        Assert.True(UserInfoJH.userWupinList.ContainsKey("540"));
        // After 6 s the OK button is shown and the gene image hidden; OK closes the result.
        Engine.Run(6f);
        Assert.True(e.ok.gameObject.activeSelf);
        Assert.False(e.imageJiYin.gameObject.activeSelf);
        e.ok.onClick.Invoke();
        Assert.False(e.ok.gameObject.activeSelf);
        Assert.False(e.cxtractGm.activeSelf);
        // A ten-draw of equipment lists ten names in the image group, read with inactive children
        // included and empty texts dropped.
        e.Open10Extract(false);
        Assert.True(Game.Until(() => e.imageGroup.gameObject.activeSelf));
        Assert.True(Game.Until(() => e.ok.gameObject.activeSelf, 12));
        Assert.Equal("铁剑,皮甲,布靴,铁剑,木盾,皮甲,烈焰之剑,疾风之靴,寒冰护甲,雷霆战斧",
            string.Join(",", e.imageGroup.GetComponentsInChildren<Text>(true).Select(t => t.text).Where(t => t.Length > 0)));
        // Leaving resets the jYResult red-point entry to 0.
        e.exit();
        Assert.Equal("0", GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["jYResult"].ToString());
    }


    [Fact]
    public void TribeWarRoomIsFoundJoinedLeftCreatedManagedAndSearchesForAnOpponent()
    {
        Game.NewPlayer("霜狼队长", race: 3);
        Host.Open("dialog/banpaiFight");
        FightOfFaction f = Object.FindObjectOfType<FightOfFaction>();
        Engine.Run(0.1f);
        // Opening the tribe war screen leaves canFirendPk false.
        Assert.False(UserInfoJH.canFirendPk);
        f.selectRoom();
        Assert.True(Game.Until(() => f.selectRoomGm.activeSelf && Game.Idle()));
        Transform room = f.seleltRoomParent.GetChild(0);
        Assert.Equal("远古巨龙", Txt(room, "name"));
        // The first listed room shows its captain and 3 of 5 members; joining shows that captain,
        // one loss left and a ready member.
        Assert.Equal("3/5", Txt(room, "coutn"));
        room.GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => f.roomTxt.text == "队长:远古巨龙" && Game.Idle()));
        Assert.Equal("剩余失败次数:1", f.leftPkCountText.text);
        Assert.True(f.RoomContent.GetChild(1).Find("ready").gameObject.activeSelf);
        Assert.Equal("[20]岩石王", Txt(f.RoomContent.GetChild(1), "name"));
        // Joining sets duiWuType to the tribe war tag and adds the chat object; leaving clears it
        // back to "".
        Assert.Equal("部争", AppGlobal.duiWuType);
        Assert.Contains(f.fightRoom.transform.Cast<Transform>(), t => t.name == "chats");
        f.closeRoomClick();
        Assert.Equal("确定退出房间？", AppGlobal.UM.dialogisOK.titleTxt.text);
        AppGlobal.UM.dialogisOK.okClick();
        // The wait also needs a ReLoad answer after leaving, so the next join starts once that
        // poll is back.
        Assert.True(Game.Until(() => Game.Message == "已退出房间" && Game.Answered("FactionFight/ReLoad")));   // and the room's poll is back, before he joins another
        Assert.False(f.fightRoom.activeSelf);
        Assert.Equal("", AppGlobal.duiWuType);
        // the second room of the list is the one joined: its captain, and its poll keeps him
        int polls = Game.Log.Count(l => l.Contains("FactionFight/ReLoad"));
        f.seleltRoomParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => Game.Log.Count(l => l.Contains("FactionFight/ReLoad")) > polls));
        Assert.Equal("队长:岩石王", f.roomTxt.text);
        Assert.Equal("加入队伍成功", Game.Message);
        Assert.Equal("[20]岩石王", Txt(f.RoomContent.GetChild(0), "name"));
        f.closeRoomClick();
        AppGlobal.UM.dialogisOK.okClick();
        Assert.True(Game.Until(() => Game.Message == "已退出房间"));

        // a room of his own: he is its captain, and his monster stands in the slot he picks
        f.createRoom();
        // Creating a room makes the player captain and opens the map; resources read 3000 and
        // points 150.
        Assert.True(Game.Until(() => f.roomTxt.text == "队长:霜狼队长" && f.facMap.gameObject.activeSelf));   // the room's poll: in the map
        Assert.Equal("部落资源:3000", f.blzyText.text);
        Assert.Equal("部落积分:150", f.bljf.text);
        polls = Game.Log.Count(l => l.Contains("FactionFight/ReLoad"));
        // After 8.5 s of engine time at least one more ReLoad line must have been logged.
        Engine.Run(8.5f);
        Assert.True(Game.Until(() => Game.Log.Count(l => l.Contains("FactionFight/ReLoad")) > polls));

        f.battle(1);
        // battle(1) on an empty slot hides the kick button; the same slot with "-1" is refused
        // with a message.
        Assert.False(f.tRBtn.activeSelf);   // an empty slot: nobody to kick
        f.battleEnter("-1");
        Assert.Equal("您还未选择出战生物！", Game.Message);
        f.battle(2);
        f.showChoose();
        CoMonSelectUI choose = Object.FindObjectOfType<CoMonSelectUI>();
        choose.seleParent.GetChild(0).GetComponent<PaiWeiModel>().modelButtn.onClick.Invoke();
        choose.okClick();
        Assert.True(Game.Until(() => Game.Message == "上阵成功" && Game.Idle()));
        // The chosen monster stands in slot 2 (child 1) at level 1, shown with monster 14's
        // sprite.
        Assert.Equal("[1]霜狼队长", Txt(f.RoomContent.GetChild(1), "name"));
        Assert.Same(JhUtils.getMonseterModel("14"), f.RoomContent.GetChild(1).Find("model").GetComponent<Image>().overrideSprite);   // his 娜迦幼体
        Assert.True(f.RoomContent.GetChild(0).Find("title").gameObject.activeSelf);
        Engine.Run(1.1f);
        Assert.StartsWith("战斗冷却：0", f.leftTimeText.text);
        // Ready shows the ready marker in slot 2 and the ready text; selecting that occupied slot
        // shows the kick button.
        f.ready();
        Assert.True(Game.Until(() => Game.Message == "准备就绪" && Game.Idle()));
        Assert.True(f.RoomContent.GetChild(1).Find("ready").gameObject.activeSelf);
        Assert.Equal("已准备", f.readyText.text);
        f.battle(2);
        Assert.True(f.tRBtn.activeSelf);
        // Kicking empties slot 2, whose title shows again.
        f.TRen();
        Assert.True(Game.Until(() => Game.Message == "已将成员踢出" && Game.Idle()));
        Assert.True(f.RoomContent.GetChild(1).Find("title").gameObject.activeSelf);
        f.openComZfUI();
        ComZfChoose zf = null;
        Assert.True(Game.Until(() => (zf = Object.FindObjectOfType<ComZfChoose>()) != null && zf.zFContent.childCount == 3 && Game.Idle()));
        zf.zFContent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => f.zfText.text == "锋矢阵\n(点击切换阵法)"));
        // The formation bonus here is drawn at size 30, where the defence line-up used size 20.
        Assert.Equal("<size=30>(速度+10%)</size>", Txt(f.RoomContent.GetChild(0), "des"));

        // Opening the map sets the waiting-for-opponent message and leaves the map shown until a
        // room is challenged.
        f.OpenMap();
        Assert.True(Game.Until(() => Game.Message == "挂机地图已开启,等待对手" && Game.Idle()));
        Assert.True(f.facMap.gameObject.activeSelf);
        // challenge a room on the map: the next poll brings the battle report (state 3), the battle plays, then the reward and the chest
        f.facMap.mapContent.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => Game.Message == "挑战成功,战斗开始" && Game.Idle()));
        Assert.False(f.facMap.gameObject.activeSelf);
        Assert.True(Game.Until(() => f.daoshiji.activeSelf && f.daoshijiText.text == "即将开始战斗!"));
        PKControl pc = AppGlobal.UM.PC;
        Assert.True(Game.Until(() => pc.isPking));
        Assert.StartsWith("雷霆部落\n", pc.nameTxts[0].text);
        Assert.StartsWith("暗影部落\n", pc.nameTxts[1].text);
        // The fight pays 30 contribution and 500 resources: after it closes, resources read 3000 +
        // 500 = 3500 and points 150 + 30 = 180, and the chest shows.
        Assert.Equal("贡献+30", pc.JL.expTxt.text);
        Assert.Equal("资源+500", pc.JL.jinbiTxt.text);
        Assert.True(Game.Until(() => pc.PkResultDialog.activeSelf, 30));
        Host.Call("PKControl.ClosePk", "true");
        Assert.Equal("部落资源:3500", f.blzyText.text);
        Assert.Equal("部落积分:180", f.bljf.text);
        Assert.True(AppGlobal.UM.baoXiang.gameObject.activeSelf);
        // The next poll brings resources back to 3000, replacing the locally added sum.
        Assert.True(Game.Until(() => f.facMap.gameObject.activeSelf && f.blzyText.text == "部落资源:3000"));   // polling again
        // Closing the map stops the search and hides it.
        f.goToCloseMap();
        Assert.True(Game.Until(() => Game.Message == "已停止寻找对手" && Game.Idle()));
        Assert.False(f.facMap.gameObject.activeSelf);
    }

    [Fact]
    public void TribeWarFromHisOwnRoomIsFoughtByTheMonsterHePutInUnderHisTribesName()
    {
        // FoundATribe sets up the named tribe instead of NewPlayer, and CreateMonster adds a
        // second monster that is not in the line-up.
        Game.FoundATribe("岩心部落", "juyan");
        MonsterTests.CreateMonster();   // a second monster, out of the line-up
        Host.Open("dialog/banpaiFight");
        FightOfFaction f = Object.FindObjectOfType<FightOfFaction>();
        f.createRoom();
        Assert.True(Game.Until(() => f.roomTxt.text == "队长:" + AppGlobal.UM.nickName.text && f.facMap.gameObject.activeSelf));   // his room, before he puts a monster in
        f.battle(2);
        f.showChoose();
        // battleEnter("2") puts monster "2" into slot 2; the fight then shows the tribe's name
        // first on the left.
        f.battleEnter("2");
        Assert.True(Game.Said("上阵成功"));
        f.OpenMap();
        Assert.True(Game.Said("挂机地图已开启,等待对手"));
        f.facMap.mapContent.GetChild(0).GetComponent<Button>().onClick.Invoke();
        PKControl pc = AppGlobal.UM.PC;
        Assert.True(Game.Until(() => pc.isPking));
        Assert.StartsWith("岩心部落\n", pc.nameTxts[0].text);
        // Host.Show of the fight controller is searched for the fifth left slot's name, checking
        // the fight uses the monster put in.
        Assert.True(Game.Until(() => Host.Show(Host.Target("PKControl")).Contains("leftParent/child4/Image/info/nameTxt: 深海娜迦"), 5));
    }

    /// <summary>
    /// Read on each use; once the fly game closes, Instance compares equal to null, as the end of
    /// the fly test checks.
    /// </summary>
    internal static FlyPlayerController Fly { get { return FlyPlayerController.Instance; } }

    /// Where a thing of the fly game is, in the pixels of the game's canvas (its world units are 100 of them).
    internal static Vector3 Px(Component c) { return c.transform.position / Fly.transform.lossyScale.x; }

    /// A player's hand on the fly game's buttons: flaps (up to 250 pixels) or dives toward a height, or, for a thing that
    /// arrives in under a second, the way that meets it; strikes an enemy in reach, keeps out of the others' way (unless it
    /// seeks them).
    internal static void FlyToward(float y, bool dodge = true, float arrive = -1)
    {
        Transform me = Fly.player.transform;
        // The height my is in canvas pixels, and the Rigidbody's vertical velocity is multiplied
        // by 100 to give pixels per second in the same unit.
        float my = Px(me).y, v = me.GetComponent<Rigidbody>().velocity.y * 100;
        foreach (EnemyMove e in Fly.enemyBorn.GetComponentsInChildren<EnemyMove>())
        {
            // Only enemies are handled, and none at all when dodge is false, so a seeking player
            // neither strikes nor swerves.
            if (e.objectType != ObjectType.Enemy || !dodge) continue;
            Vector3 d = Px(e) - Px(me);
            // An enemy 0 to 150 px ahead and within 120 px vertically is struck if the attack is
            // ready; otherwise one from 60 px behind to 500 px ahead within 130 px sets the target
            // 200 px above it when it is below the player and under 90, or under -100, and 200 px
            // below it otherwise. Example: player at 100, enemy at 50, so target 250; enemy at
            // 150, target -50. arrive is cleared so the timed branch cannot override the dodge.
            if (Fly.attackBt.enabled && d.x > 0 && d.x < 150 && System.Math.Abs(d.y) < 120) Host.Call("FlyPlayerController.Attack");
            else if (d.x > -60 && d.x < 500 && System.Math.Abs(d.y) < 130) { y = Px(e).y + (d.y < 0 && Px(e).y < 90 || Px(e).y < -100 ? 200 : -200); arrive = -1; }
        }
        // The target is kept between -230 and 300 px.
        y = System.Math.Max(-230, System.Math.Min(300, y));
        bool flap, dive;
        // For a thing arriving within a second, the height after t seconds is predicted for
        // staying, flapping (as an upward 700 px/s) and diving (as a downward 490 px/s), each with
        // a fall of 490·t², and the closest to y wins. Example: my 0, v 0, t 0.5, y 100: fall
        // 122.5, so stay misses by 222.5, flap by 127.5, dive by 467.5, and it flaps.
        if (arrive > 0 && arrive < 1)
        {
            float t = arrive, fall = 490 * t * t;
            float stay = System.Math.Abs(my + v * t - fall - y), up = System.Math.Abs(my + 700 * t - fall - y), down = System.Math.Abs(my - 490 * t - fall - y);
            // Flapping is allowed only below 85 px and diving only above -150 px, in both
            // branches.
            flap = up < stay && up <= down && my < 85;
            dive = down < stay && down < up && my > -150;
        }
        else
        {
            // Without a timing, it flaps when not already rising faster than 100 px/s and more
            // than 60 px below the target, and dives when not falling faster than 300 px/s and
            // more than 60 px above it; inside that 60 px band nothing is pressed.
            flap = v < 100 && my < y - 60 && my < 85;
            dive = v > -300 && my > y + 60 && my > -150;
        }
        // A player falling below -250 px flaps whatever else was chosen; a dive is a Jump followed
        // by Down.
        if (flap || v < 0 && my < -250) Host.Call("FlyPlayerController.Jump");
        else if (dive) { Host.Call("FlyPlayerController.Jump"); Host.Call("FlyPlayerController.Down"); }
        // Each call advances 0.05 s, so N calls cover N × 0.05 s: the 62 calls under the shield
        // span 3.1 s.
        Engine.Run(0.05f);
    }

    [Fact]
    public void FlyGameFliesScoresTakesTheShieldIsHitByAnEnemyAndUploadsTheScore()
    {
        Game.NewPlayer();
        Host.Call("OtherGameManager.openFlyGame");
        Assert.True(Game.Until(() => Fly != null && Fly.gameObject.activeInHierarchy));
        Engine.Run(0.2f);
        // Begin hides the start panel and shows the tips, which the first key press (W, a jump)
        // hides as the game enters Run.
        Host.Click("FlyPlayerController.startPanel/BeginButton");
        Assert.False(Fly.startPanel.activeSelf);
        Assert.True(Fly.tipsText.activeSelf);
        Assert.False(Fly.protectBt.gameObject.activeSelf);   // no shield before one is caught
        Host.Key("W", 0.05f);
        Assert.Equal(GameStates.Run, Fly.gameStates);
        Assert.False(Fly.tipsText.activeSelf);
        Rigidbody rb = Fly.player.GetComponent<Rigidbody>();
        // A jump gives an upward speed above 5 world units per second and shows the dive button; D
        // sends the player down faster than 4 and hides it.
        Assert.True(rb.velocity.y > 5);
        Assert.True(Fly.downBt.activeSelf);
        Host.Key("D", 0.05f);
        Assert.True(rb.velocity.y < -4);
        Assert.False(Fly.downBt.activeSelf);
        // K shows the Attack child and disables the attack button until the strike ends, within
        // 0.3 s.
        Host.Key("K", 0.05f);
        Assert.True(Fly.player.transform.Find("Attack").gameObject.activeSelf);
        Assert.False(Fly.attackBt.enabled);
        Engine.Run(0.3f);
        Assert.False(Fly.player.transform.Find("Attack").gameObject.activeSelf);

        // the map's score line passes the player: +80
        for (int i = 0; i < 60 && Fly.scoreText.text == "0"; i++) FlyToward(0);
        Assert.Equal("80", Fly.scoreText.text);

        // the shield comes flying: catch it (+100), raise it, it lasts 3 s
        EnemyMove shield = null;
        // At most 600 steps (30 s) while the game runs; ?? keeps the last shield seen, so once it
        // is caught and destroyed the reference compares equal to null, which is checked below.
        for (int i = 0; i < 600 && !Fly.protectBt.gameObject.activeSelf && Fly.gameStates == GameStates.Run; i++)
        {
            shield = Fly.enemyBorn.GetComponentsInChildren<EnemyMove>().FirstOrDefault(e => e.objectType == ObjectType.Protect) ?? shield;
            // arrive is the shield's time to reach the player in seconds: gap in pixels over Speed
            // × 100. Example: a 150 px gap at Speed 3 gives 0.5 s; more than a second away, the
            // player holds 200 px below the shield.
            float arrive = shield == null ? -1 : (Px(shield).x - Px(Fly.player.transform).x) / (shield.Speed * 100);
            FlyToward(shield == null ? 0 : arrive > 1 ? Px(shield).y - 200 : Px(shield).y, true, arrive);
        }
        Assert.True(Fly.protectBt.gameObject.activeSelf, "no shield caught; score " + Fly.scoreText.text);
        Assert.True(shield == null);   // taken
        // The shield adds 100 to the earlier 80, so the score is at least 180.
        Assert.True(int.Parse(Fly.scoreText.text) >= 180);
        FlyToward(0);
        // J raises the shield: the dome shows and the player's collider is off until it ends.
        Host.Key("J", 0.05f);
        GameObject dome = Fly.player.transform.Find("fanghuzhao").gameObject;
        Assert.True(dome.activeSelf);
        Assert.False(Fly.player.GetComponent<Collider>().enabled);
        // 62 steps are 3.1 s, just past the shield's 3 s, after which the dome, the collider and
        // the shield button are back to their state before.
        for (int i = 0; i < 62; i++) FlyToward(0);
        Assert.False(dome.activeSelf);
        Assert.True(Fly.player.GetComponent<Collider>().enabled);
        Assert.False(Fly.protectBt.gameObject.activeSelf);

        // fly into an enemy: it hits the player in mid-air and the round ends with the score
        for (int i = 0; i < 600 && Fly.gameStates == GameStates.Run; i++)
        {
            // Each step targets the nearest enemy still ahead of the player, with dodge false so
            // the player runs into it.
            EnemyMove enemy = Fly.enemyBorn.GetComponentsInChildren<EnemyMove>().Where(e => e.objectType == ObjectType.Enemy && Px(e).x > Px(Fly.player.transform).x)
                .OrderBy(e => Px(e).x).FirstOrDefault();
            FlyToward(enemy != null ? Px(enemy).y : 0, false);
        }
        // The hit pauses the game with an enemy within 120 px horizontally and 150 px vertically;
        // then the state turns to Stop and the start panel shows the final score.
        Assert.Equal(GameStates.Pause, Fly.gameStates);
        Assert.Contains(Fly.enemyBorn.GetComponentsInChildren<EnemyMove>(), e => e.objectType == ObjectType.Enemy
            && System.Math.Abs(Px(e).x - Px(Fly.player.transform).x) < 120 && System.Math.Abs(Px(e).y - Px(Fly.player.transform).y) < 150);
        Assert.True(Game.Until(() => Fly.startPanel.activeSelf, 10));
        Assert.Equal(GameStates.Stop, Fly.gameStates);
        Assert.Equal("很遗憾,游戏结束,你的得分是\n" + Fly.scoreText.text + "分", Txt(Fly.startPanel.transform, "TipsText"));
        Assert.Equal("离开游戏", Txt(Fly.startPanel.transform, "BeginButton/Text"));
        // Leaving uploads the score, logs the upload call and closes the game, after which Fly
        // compares equal to null.
        Host.Click("FlyPlayerController.startPanel/BeginButton");
        Assert.True(Game.Until(() => Game.Message == "成绩上传成功，获得奖励"));
        Assert.Contains(Game.Log, l => l.Contains("OtherGames/updateLoadScore"));
        Assert.True(Game.Until(() => Fly == null));
    }

    [Fact]
    public void TalentsOpenFromAdventureLevelNineAndLevelUpForGold()
    {
        Game.NewPlayer(maoxianLevel: 9);
        Host.Call("TalentSystem.OpenTalentSystem");
        // The wait needs the screen shown, the talent info answered and the game idle before rows
        // are read.
        Assert.True(Game.Until(() => Game.Shown("TalentSystem") && Game.Answered("UserInfo/getTianFuInfo") && Game.Idle()));
        ItemModel[] rows = ((TalentSystem)Host.Instance("TalentSystem")).itemParent.GetComponentsInChildren<ItemModel>();
        // Each row joins level, effect and gold cost; attack reads 5 per level (Lv3 +15, Lv4 +20),
        // and its cost goes from 68 to 92 after the upgrade.
        Assert.Equal("Lv3 攻击+15 所需金币:68|Lv1 护甲+3 所需金币:32|Lv0 生命+0 所需金币:20",
            string.Join("|", rows.Select(r => r.lvTxt.text + " " + r.desTxt.text + " " + r.expText.text)));
        // upLv "0" upgrades the first row; the gold readout then shows 9800.
        Host.Call("TalentSystem.upLv", "0");
        Assert.True(Game.Until(() => Game.Message == "天赋升级成功"));
        Assert.Equal("9800", AppGlobal.UM.jinBi.text);
        Assert.Equal("Lv4 攻击+20 所需金币:92", rows[0].lvTxt.text + " " + rows[0].desTxt.text + " " + rows[0].expText.text);
    }
}
