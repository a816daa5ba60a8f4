/*
 * Plays whole player flows through the running game. Each test builds a player with Game.NewPlayer
 * or Game.FoundATribe and opens a screen through Host. It then calls or clicks members by path
 * strings and lets queued work finish with Game.Settle, Engine.Run or Game.Until. Only then does
 * it check UI text, sprites and the globals on AppGlobal.UM and UserInfoJH. Game.Message is the
 * latest message, while Game.Said matches any message posted. Chase plays the survival mini-game
 * with axis keys for two tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Tribe, tribe boss and warehouse, KOF 3v3, territory, the daily hub,
/// server-opening activities, guides, leaderboards, ranked, the mini-game challenge and the survival mini-game.
public class TribeAndDailyHubTests
{



    [Fact]
    public void TribeNeedsFoodChainEight()
    {
        // Level 7 is under the stage 8 gate that the refusal names, so opening the tribe dialog
        // only posts that message.
        Game.NewPlayer(level: 7, maoxianLevel: 2);
        Host.Open("dialog/buluo");
        Assert.True(Game.Said("食物链到达8段后开启部落！"));
        // Half a second lets any delayed creation run, so the null shows the screen never appeared
        // rather than not yet.
        Engine.Run(0.5f);
        Assert.Null(Host.Instance("BuLuo"));
    }

    [Fact]
    public void TribeScreenListsTribesTakesAnApplicationAndCreatesATribe()
    {
        // Level 10 clears the gate, and a new player has no tribe, so the not-in-tribe panel shows
        // the tribe list.
        Game.NewPlayer(level: 10, maoxianLevel: 2);
        Host.Open("dialog/buluo");
        Game.Settle();
        Assert.True(Game.Shown("BuLuo.notBuluo"));
        Assert.False(Game.Shown("BuLuo.inbuluo"));
        Transform rows = Host.Target("NotBuluo.itemParent").transform;
        Assert.Equal(2, rows.childCount);
        Assert.Equal("兽族", rows.GetChild(0).Find("mingci").GetComponent<Text>().text);
        Assert.Equal("烈焰部落", rows.GetChild(0).Find("val1").GetComponent<Text>().text);
        Assert.Equal("5", rows.GetChild(0).Find("val2").GetComponent<Text>().text);

        // Applying goes through the first row's val3 button, which hides once the application is
        // in.
        Host.Click("NotBuluo.itemParent/item(Clone)/val3");
        Assert.True(Game.Said("申请已提交,请等待酋长审核"));
        Assert.False(rows.GetChild(0).Find("val3").gameObject.activeSelf);

        // Checks run name first, race second: two spaces fail the length rule, a good name then
        // stops at the missing race, and creation goes through only after zhongzuClick picks one.
        Host.Set("NotBuluo.blNameTxt", "  ");
        Host.Call("NotBuluo.createBl");
        Assert.Equal("部落的名字应该大于1个字符小于6位", Game.Message);
        Host.Set("NotBuluo.blNameTxt", "星辰部落");
        Host.Call("NotBuluo.createBl");
        Assert.Equal("请选择你部落的种族", Game.Message);
        Host.Call("NotBuluo.zhongzuClick", "NotBuluo/zhongzus/jingling");
        Host.Call("NotBuluo.createBl");
        Assert.True(Game.Said("创建部落成功"));
        // Creation stores the new tribe id on UM.blId, charges diamonds, and swaps to the in-tribe
        // panel without reopening the dialog.
        Assert.Equal("9", AppGlobal.UM.blId);
        Assert.Equal("50", AppGlobal.UM.zuanShi.text);
        Assert.False(Game.Shown("BuLuo.notBuluo"));
        Assert.True(Game.Shown("BuLuo.inbuluo"));
    }

    [Fact]
    public void TribeBossShowsItsStateAndIsChallenged()
    {
        Game.FoundATribe();
        Host.Call("InBuLuo.click", "7");
        Game.Settle();
        Assert.Equal("当前生命值:85000", Game.Text("TribalPeriphery.shengMing"));
        Assert.Equal("可挑战次数：1", Game.Text("TribalPeriphery.coldText"));
        Assert.Contains("烈焰部落", Game.Text("TribalPeriphery.itemParent/p1"));
        // The third ranking row has no entry and ends in a dash placeholder.
        Assert.EndsWith("-", Game.Text("TribalPeriphery.itemParent/p3"));
        Assert.Equal("个人贡献:120", Game.Text("TribalPeriphery.gongxianText"));
        Assert.Equal("部落资源:3400", Game.Text("TribalPeriphery.ziYuanText"));
        Assert.False(Game.Shown("TribalPeriphery.promp"));

        // The result lands in the shared PC.JL reward panel: expTxt and jinbiTxt are reused for
        // tribe resource and contribution, and nameTxts[1] carries the boss name.
        Host.Call("TribalPeriphery.tzBoss");
        Game.Settle();
        Assert.Equal("资源+50", AppGlobal.UM.PC.JL.expTxt.text);
        Assert.Equal("贡献+20", AppGlobal.UM.PC.JL.jinbiTxt.text);
        Assert.Equal("对BOSS造成了1500点伤害", AppGlobal.UM.PC.JL.msgTxt.text);
        Assert.StartsWith("远古巨龙", AppGlobal.UM.PC.nameTxts[1].text);

        Host.Call("TribalPeriphery.close");
        Engine.Run(0.2f);
        Assert.Null(Host.Instance("TribalPeriphery"));
        // Closing also resets the blzzResult red-point flag held by HttpGetMsg to "0".
        Assert.Equal("0", GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["blzzResult"].ToString());
    }

    [Fact]
    public void TribeWarehouseShowsAnItemGivesItAwayAndDestroysOne()
    {
        Game.FoundATribe();
        Host.Call("InBuLuo.showWZCK", "InBuLuo");
        Game.Settle();
        BlStore store = (BlStore)Host.Instance("BlStore");
        Assert.Same(JhUtils.getWuPiIcon("301"), store.items[0].icon.overrideSprite);
        // Destroy with nothing selected only prompts; a slot has to be picked first, as done
        // further down.
        Host.Call("BlStore.destroy");
        Assert.Equal("请先选择要销毁的物品!", Game.Message);

        Host.Click("BlStore.ckParent/ck1/btn");
        Game.Settle();
        Assert.True(Game.Shown("BlStore.bInfo"));
        Assert.Equal("青铜剑", Game.Text("BlwpInfo._name"));
        Assert.StartsWith("购价:", Game.Text("BlwpInfo.gouJia"));
        Assert.Equal("类型:装备", Game.Text("BlwpInfo.type"));
        Assert.StartsWith("远古战士留下的青铜长剑", Game.Text("BlwpInfo.des"));

        // showJlUI lists the members an item can go to; clicking a row asks to confirm, with item
        // and member names in rich-text colours.
        Host.Call("BlStore.showJlUI");
        Game.Settle();
        Transform row = Host.Target("BlStore.itemParent").transform.GetChild(0);
        Assert.Equal("部落勇士", row.Find("val1").GetComponent<Text>().text);
        Assert.Equal("勇者", row.Find("val2").GetComponent<Text>().text);
        row.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("确定将<color=red>【青铜剑】</color>赠予<color=Yellow>部落勇士</color>?", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Said("赠送成功"));
        // After the gift the slots reload: the first shows another item and the second falls back
        // to UM.defaultSkIcon, the empty-slot picture.
        Assert.Same(JhUtils.getWuPiIcon("12"), store.items[0].icon.overrideSprite);
        Assert.Same(AppGlobal.UM.defaultSkIcon, store.items[1].icon.overrideSprite);

        // The first slot is picked again so destroy has a selection to act on.
        Host.Click("BlStore.ckParent/ck1/btn");
        Game.Settle();
        Host.Call("BlStore.destroy");
        Assert.Equal("确定要摧毁该物品吗?", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Said("摧毁成功"));
        // The info panel closes after a delay, hence the wait.
        Assert.True(Game.Until(() => !Game.Shown("BlStore.bInfo"), 3));
    }

    [Fact]
    public void Kof3v3SetsTheLineUpFightsASeriesAndOpensThePointsShop()
    {
        Game.NewPlayer(level: 25, maoxianLevel: 2);
        MonsterTests.CreateMonster();   // a second monster, out of the line-up: the one picked
        // Closes the creation dialog that CreateMonster left open, before the daily hub opens.
        Host.Call("CloseGameObject.closeGM", "CreateMoester");
        Host.Open("RiChang");
        Assert.False(Game.Shown("RiChang.pk3v3Mask"));
        // The KOF screen is opened under the parent set here; the mini-game test sets the same
        // parent before opening its dialog.
        Host.Call("UIUtilManager.setParent", "Window/dialog");
        Host.Call("RiChang.opPk3V3", "dialog/kof3v3");
        Game.Settle();
        Assert.False(Game.Shown("RiChang"));
        Assert.Equal("剩余 4 次", Game.Text("KofFifger/firstLayer/fightBtn/RemainingNumber"));
        Assert.Equal("空缺", Game.Text("KofFifger.RoomContent/room2/name"));
        Host.Call("KofFifger.ClickMatch");
        Assert.Equal("至少需要上阵1个生物才能开始匹配!", Game.Message);

        // modelClick "1" opens the monster picker for room 1; half a second lets it build its
        // list.
        Host.Call("KofFifger.modelClick", "1");
        Engine.Run(0.5f);
        Host.Call("CoMonSelectUI.okClick");
        Assert.Equal("您还未选择出战生物！", Game.Message);
        // Index [1] picks the second entry, the monster made above; okClick before a pick is
        // refused, and after one it asks to confirm, since the slot stays fixed for the day.
        Host.Click("CoMonSelectUI.seleParent/seleItem(Clone)[1]/modelButtn");
        Host.Call("CoMonSelectUI.okClick");
        Assert.Equal("上阵后今日内该位置不能更换生物，确定上阵该生物？", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Said("上阵成功"));
        Game.Settle();
        // Room 1 shows the monster with its slot number in brackets, and the picker is gone.
        Assert.Equal("[1]深海娜迦", Game.Text("KofFifger.RoomContent/room1/name"));
        Assert.Null(Host.Instance("CoMonSelectUI"));

        Host.Call("KofFifger.ClickMatch");
        Assert.True(Game.Said("匹配成功"));
        KofFifger kof = (KofFifger)Host.Instance("KofFifger");
        // Left icons hold the player's side (icon 14), right icons the opponent (icon 30).
        Assert.Same(JhUtils.getMonseterIcon("14"), kof.leftImgs[0].overrideSprite);
        Assert.Same(JhUtils.getMonseterIcon("30"), kof.rightImgs[0].overrideSprite);
        // The series plays out by itself; its points reward reaches the reward panel, with the
        // opponent in nameTxts[1].
        Assert.True(Game.Until(() => AppGlobal.UM.PC.JL.expTxt.text == "积分+30", 8));
        Assert.StartsWith("擂台霸主", AppGlobal.UM.PC.nameTxts[1].text);
        Assert.True(Game.Until(() => Host.Show(Host.Target("PKControl")).Contains("leftParent/child4/Image/info/nameTxt: 深海娜迦"), 5));   // fought by the monster picked
        // One match used one of the four daily tries, and the points card went into the inventory.
        Assert.Equal("剩余 3 次", Game.Text("KofFifger/firstLayer/fightBtn/RemainingNumber"));
        Assert.Contains(UserInfoJH.userWupinList.Values, w => w.name == "战斗积分卡");

        Host.Call("KofFifger.openShop");
        Assert.NotNull(Host.Instance("JiFenShop"));
    }

    /// <summary>
    /// First Text under a territory slot: the occupy prompt for a free slot, the owner's name for a
    /// held one.
    /// </summary>
    static string SlotText(string slot) { return Host.Target("LingDi.parentTf/" + slot).GetComponentInChildren<Text>().text; }

    [Fact]
    public void DailyHubGatesByLevelAndTerritoryIsOccupiedAndItsRewardCollected()
    {
        // At level 15 territory is open but the mini-game challenge is masked; its gate is 21, and
        // calling it anyway only posts the refusal.
        Game.NewPlayer(level: 15, maoxianLevel: 2);
        Host.Open("RiChang");
        Assert.False(Game.Shown("RiChang.lingDiMask"));
        Assert.True(Game.Shown("RiChang.minGameMask"));
        Host.Call("RiChang.opeMinGame", "dialog/everyDayGame");
        Assert.Equal("开启小游戏大挑战，需要食物链达到21段哦！", Game.Message);
        Assert.Null(Host.Instance("RiskGame"));

        Host.Call("RiChang.openLingDi", "LingDi");
        Game.Settle();
        Assert.False(Game.Shown("RiChang"));
        Assert.Equal("【点击占领】", SlotText("ld1"));
        Assert.Equal("领主甲", SlotText("ld2"));
        Assert.Equal("18", Host.Target("LingDi.parentTf/ld2/shiwulian").GetComponentInChildren<Text>().text);
        // Three lines: zone, occupations left today, and what the player holds now.
        Assert.Equal("区域:3区\n今日剩余占领次数：2\n你还未占领领地", Game.Text("LingDi.infoTxt"));

        // Occupying slot 2, held by another lord, fights that lord; the panel shows no experience
        // and 500 gold, and an item drops into the inventory.
        Host.Call("LingDi.occupyLingDi", "2");
        Game.Settle();
        Assert.Equal("经验+0", AppGlobal.UM.PC.JL.expTxt.text);
        Assert.Equal("金币+500", AppGlobal.UM.PC.JL.jinbiTxt.text);
        Assert.StartsWith("领主甲", AppGlobal.UM.PC.nameTxts[1].text);
        Assert.Contains(UserInfoJH.userWupinList.Values, w => w.name == "强化石");

        // Collecting ends the occupation, so it goes through a confirm dialog; the 800 gold shows
        // in the message.
        Host.Call("LingDi.getRewardClick");
        Assert.Equal("确定领取奖励，结束本次占领？", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Said("领取成功,金币+800"));
        Assert.Equal("10800", AppGlobal.UM.jinBi.text);
        Assert.Contains(UserInfoJH.userWupinList.Values, w => w.name == "金币袋");
    }

    [Fact]
    public void ServerOpeningActivitiesOpenAtLoginAndLeadToTheSignIn()
    {
        Game.NewPlayer(level: 3, maoxianLevel: 18);
        // Adventure level 18 opens the activities screen by itself at login; the wait also covers
        // the Info text, which may fill after the screen appears.
        Assert.True(Game.Until(() => Host.Instance("openServiceActivities") != null && Game.Text("openServiceActivities.Info") != ""));
        Assert.Equal("开服七天内食物链达到30段,即可领取钻石奖励!", Game.Text("openServiceActivities.Info"));
        Transform bts = Host.Target("openServiceActivities.btParent").transform;
        // Tab labels are read in child order from the first child Text of each button.
        Assert.Equal(new[] { "开服冲级", "精彩海报", "开服礼包", "福利活动" },
            Enumerable.Range(0, bts.childCount).Select(i => bts.GetChild(i).GetChild(0).GetComponent<Text>().text));
        // The poster tab's image fails to load here; the screen reports it and keeps Info showing.
        bts.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Said("图片下载失败！"));
        Assert.True(Game.Shown("openServiceActivities.Info"));

        // Closing leads on to the sign-in screen, SignSystem.
        Host.Call("openServiceActivities.DestoryGm");
        Engine.Run(1f);
        Assert.Null(Host.Instance("openServiceActivities"));
        Assert.NotNull(Host.Instance("SignSystem"));
    }

    [Fact]
    public void ServerOpeningActivitiesNeedFoodChainThree()
    {
        // At level 2, under the stage 3 gate, nothing opens at login and opening by hand is
        // refused.
        Game.NewPlayer(level: 2, maoxianLevel: 2);
        Assert.Null(Host.Instance("openServiceActivities"));
        Host.Open("openServiceActivities");
        Assert.Equal("食物链达到3段开启精彩活动！", Game.Message);
    }

    [Fact]
    public void AdventureGuidesAreReadLikedAndWritten()
    {
        // Adventure level 5 with on-screen level 3 makes the guide one for a passed level, so
        // writing is allowed.
        Game.NewPlayer(level: 5, maoxianLevel: 5);
        AppGlobal.UM.PC.currentMaoXianLv = 3;   // the adventure level whose fight is on screen, as LevelControl sets it
        Host.Call("PKControl.openGongLv");
        Game.Settle();
        Transform rows = Host.Target("MaoXianGongLv.parentContent").transform;
        Assert.Equal(2, rows.childCount);
        Assert.Equal("攻略达人", rows.GetChild(0).Find("Text").GetComponent<Text>().text);
        Assert.Equal("×12", rows.GetChild(0).Find("good/zan").GetComponent<Text>().text);
        Assert.Equal("先上两只亡灵吸引火力,再用巨岩收尾即可通关。", Game.Text("MaoXianGongLv.currentTxt"));
        Assert.True(Game.Shown("MaoXianGongLv.goodBt"));
        // A like hides goodBt for that guide only: picking the second guide shows it again,
        // returning to the first hides it.
        Host.Call("MaoXianGongLv.doGood");
        Assert.True(Game.Said("点赞成功"));
        Assert.False(Game.Shown("MaoXianGongLv.goodBt"));
        rows.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Game.Settle();
        Assert.True(Game.Shown("MaoXianGongLv.goodBt"));
        rows.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Game.Settle();
        Assert.False(Game.Shown("MaoXianGongLv.goodBt"));

        Host.Call("MaoXianGongLv.editGongLv");
        Assert.True(Game.Shown("MaoXianGongLv.editorGm"));
        // Three characters fail the 10-character minimum; 400 fail the 388 maximum, and that
        // message echoes the current length.
        Host.Set("MaoXianGongLv.contentTxt", "太短了");
        Host.Call("MaoXianGongLv.upGongLv");
        Assert.Equal("攻略最少10个字噢", Game.Message);
        Host.Set("MaoXianGongLv.contentTxt", new string('攻', 400));
        Host.Call("MaoXianGongLv.upGongLv");
        Assert.Equal("攻略最高支持388个字符,当前：400", Game.Message);
        Host.Set("MaoXianGongLv.contentTxt", "先用亡灵拖住对面,再用巨岩的范围技能收尾。");
        Host.Call("MaoXianGongLv.upGongLv");
        Assert.True(Game.Said("攻略提交成功"));
        Assert.False(Game.Shown("MaoXianGongLv.editorGm"));

        Host.Call("MaoXianGongLv.close");
        // With the on-screen level equal to the adventure level 5, the level counts as not passed
        // and editing is refused.
        AppGlobal.UM.PC.currentMaoXianLv = 5;
        Host.Call("PKControl.openGongLv");
        Game.Settle();
        Host.Call("MaoXianGongLv.editGongLv");
        Assert.Equal("通过本关卡，即可编写该关卡攻略！", Game.Message);
    }

    [Fact]
    public void LeaderboardsShowRowsWithTheHeadersOfEachType()
    {
        Game.NewPlayer(level: 5, maoxianLevel: 2);
        Host.Open("PaiHangBang");
        Game.Settle();
        Assert.Equal("食物链", Game.Text("PaiHangBang.titleTxt"));
        Assert.Equal("数据", Game.Text("PaiHangBang.t1"));
        Transform rows = Host.Target("PaiHangBang.itemParent").transform;
        // Row 0 holds the entry and is clickable; row 1 shows but is not clickable, and row 2 is
        // hidden.
        Assert.Equal("排行第一", rows.GetChild(0).Find("val2").GetComponent<Text>().text);
        Assert.Equal("12", rows.GetChild(0).Find("val1").GetComponent<Text>().text);
        Assert.True(rows.GetChild(0).GetComponent<Button>().interactable);
        Assert.False(rows.GetChild(1).GetComponent<Button>().interactable);
        Assert.False(rows.GetChild(2).gameObject.activeSelf);

        ((PaiHangBang)Host.Instance("PaiHangBang")).firstLeftBts[1].onClick.Invoke();
        Game.Settle();
        Assert.Equal("部落", Game.Text("PaiHangBang.titleTxt"));
        Assert.Equal("建设度", Game.Text("PaiHangBang.t1"));
        Assert.Equal("部落名", Game.Text("PaiHangBang.t2"));
        // init also takes a board key directly: "paiwei" gives a tier column and tier text in
        // rows, "Bomb" a score column.
        Host.Call("PaiHangBang.init", "paiwei");
        Game.Settle();
        Assert.Equal("段位", Game.Text("PaiHangBang.t1"));
        Assert.Equal("黄金3", rows.GetChild(0).Find("val1").GetComponent<Text>().text);
        Host.Call("PaiHangBang.init", "Bomb");
        Game.Settle();
        Assert.Equal("分数", Game.Text("PaiHangBang.t1"));
    }

    [Fact]
    public void RankedShowsTheTierSetsMonstersFightsAndPaysTheTierReward()
    {
        Game.NewPlayer(level: 24, maoxianLevel: 2);
        Host.Open("RiChang");
        Host.Call("RiChang.openPaiWei", "PaiWei");
        Game.Settle();
        Assert.Equal("当前段位:白银3", Game.Text("PaiWei.duanWeiTxt"));
        Assert.Equal("历史最高:黄金3", Game.Text("PaiWei.lishiZuiGaoTxt"));
        Assert.Equal("总场次:\n10", Game.Text("PaiWei.sumTxt"));
        Assert.Equal("胜率:60%", Game.Text("PaiWei.shengLvTxt"));
        Assert.Equal("兽族幼体", Game.Text("PaiWei.pa1/moName"));
        PaiWei pw = (PaiWei)Host.Instance("PaiWei");
        // Slot 1 already holds a monster; empty slot 2 shows wenhaoIcon.
        Assert.Same(pw.wenhaoIcon, pw.pa2.model.overrideSprite);

        // modelClick "2" opens the picker for the empty slot; its lone entry, clicked without an
        // index, fills it.
        Host.Call("PaiWei.modelClick", "2");
        Engine.Run(0.5f);
        Host.Call("CoMonSelectUI.okClick");
        Assert.Equal("您还未选择出战生物！", Game.Message);
        Host.Click("CoMonSelectUI.seleParent/seleItem(Clone)/modelButtn");
        Host.Call("CoMonSelectUI.okClick");
        Game.Settle();
        Assert.Equal("兽族幼体", Game.Text("PaiWei.pa2/moName"));
        Assert.Null(Host.Instance("CoMonSelectUI"));

        // piPei fights the match: 300 gold lands on the counter, the panel notes a first
        // breakthrough, and a promotion pack drops.
        Host.Call("PaiWei.piPei");
        Game.Settle();
        Assert.Equal("10300", AppGlobal.UM.jinBi.text);
        Assert.Equal("金币+300", AppGlobal.UM.PC.JL.jinbiTxt.text);
        Assert.Equal("首次突破", AppGlobal.UM.PC.JL.msgTxt.text);
        Assert.StartsWith("排位对手", AppGlobal.UM.PC.nameTxts[1].text);
        Assert.Contains(UserInfoJH.userWupinList.Values, w => w.name == "晋级礼包");

        // The tier reward adds 50 diamonds, shown in the message and the counter.
        Host.Call("PaiWei.lingQuJLClick");
        Assert.True(Game.Said("领取成功,钻石+50"));
        Assert.Equal("150", AppGlobal.UM.zuanShi.text);
    }

    /// The survival game as a player plays it: steer (arrow axes) toward the nearest enemy that is edible (to eat it, keeping
    /// clear of the others) or not (to be eaten).
    static bool Chase(Eat_Mananger game, bool edible, System.Func<bool> done, float seconds = 60)
    {
        Transform me = game.Player.transform;
        // Offsets times px are in canvas pixels, the unit of the 160 and 1000 thresholds below.
        float px = 1 / game.transform.lossyScale.x;   // the game's canvas: world units to its pixels
        // Each pass moves time about 0.1 seconds, through a key press or a plain run, so seconds
        // bounds the loop.
        for (float t = 0; t < seconds; t += 0.1f)
        {
            if (done()) return true;
            // Only enemies with an EEA count, and ones parented under the player are skipped.
            Eat_EnemyControl[] all = game.GetComponentsInChildren<Eat_EnemyControl>().Where(e => e.EEA != null && e.transform.parent != me).ToArray();
            // Edible means Grade minus 2 is under PKGrade: at PKGrade 3 a grade 4 enemy is edible
            // (2 < 3), a grade 5 one is not; the nearest by x plus y distance is the target.
            Eat_EnemyControl target = all.Where(e => (e.EEA.Grade - 2 < game.PKGrade) == edible)
                .OrderBy(e => System.Math.Abs(e.transform.position.x - me.position.x) + System.Math.Abs(e.transform.position.y - me.position.y)).FirstOrDefault();
            Vector3 d = target == null ? Vector3.zero : (target.transform.position - me.position) * px;
            // When hunting, any dangerous enemy within 160 pixels on both axes overrides the
            // target with a large vertical step away: up if the player is above it, down
            // otherwise.
            if (edible)
                foreach (Eat_EnemyControl e in all.Where(e => e.EEA.Grade - 2 >= game.PKGrade))
                {
                    Vector3 away = (me.position - e.transform.position) * px;
                    if (System.Math.Abs(away.x) < 160 && System.Math.Abs(away.y) < 160) d = new Vector3(0, away.y < 0 ? -1000 : 1000, 0);
                }
            // No target and no threat: just let a tick pass.
            if (d.x == 0 && d.y == 0) { Engine.Run(0.1f); continue; }
            // Only the larger axis is pressed, for 0.1 seconds, toward the sign of the offset.
            if (System.Math.Abs(d.x) > System.Math.Abs(d.y)) Host.Key("Horizontal", 0.1f, d.x < 0 ? -1 : 1);
            else Host.Key("Vertical", 0.1f, d.y < 0 ? -1 : 1);
        }
        return done();
    }

    [Fact]
    public void ASizePropThatReachesThePlayerMakesItBiggerAndStronger()
    {
        Game.NewPlayer(level: 5, maoxianLevel: 2);
        Host.Call("OtherGameManager.openShiZheShengCun");
        Assert.True(Game.Until(() => Host.Instance("Eat_Mananger") != null));
        Engine.Run(0.2f);
        Eat_Mananger game = (Eat_Mananger)Host.Instance("Eat_Mananger");
        EatPlayer player = game.Player.GetComponent<EatPlayer>();
        Host.Click("Eat_Mananger.StartPanel/BeginBt");
        // PKGrade before the prop, to measure the +3 it gives.
        int grade = game.PKGrade;
        // what the right spawner's 23-second timer calls
        Eat_Born right = game.GetComponentsInChildren<Eat_Born>().Single(b => b.bornSide == BornSide.Right);
        typeof(Eat_Born).GetMethod("BornSizeProps2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(right, null);
        // The new prop must be the only one and of the size type; moving it onto the player
        // triggers the pickup.
        Eat_Props prop = game.GetComponentsInChildren<Eat_Props>().Single();
        Assert.Equal(PropsType.AddSize, prop.propsType);
        prop.transform.position = player.transform.position;
        // Pickup grows sizeRatio to at least 1.8 and raises PKGrade by 3.
        Assert.True(Game.Until(() => player.sizeRatio >= 1.8f, 3));
        Assert.Equal(grade + 3, game.PKGrade);
    }

    [Fact]
    public void SurvivalGameIsSteeredEatsIsEatenAndUploadsTheScore()
    {
        Game.NewPlayer(level: 5, maoxianLevel: 2);
        Host.Call("OtherGameManager.openShiZheShengCun");
        // Starting costs one game coin, reported at once; the game scene arrives later.
        Assert.True(Game.Said("消耗游戏币x1，游戏开始"));
        Assert.True(Game.Until(() => Host.Instance("Eat_Mananger") != null));
        Engine.Run(0.2f);
        Eat_Mananger game = (Eat_Mananger)Host.Instance("Eat_Mananger");
        EatPlayer player = game.Player.GetComponent<EatPlayer>();
        Assert.Equal(GameStates.Stop, game.gameStates);
        Host.Click("Eat_Mananger.StartPanel/BeginBt");
        Assert.Equal(GameStates.Run, game.gameStates);
        Assert.False(game.StartPanel.activeSelf);

        // A left press faces the player left: lookat -1, x scale -1, and leftward velocity.
        Host.Key("Horizontal", 0.3f, -1);
        Assert.Equal(-1, player.lookat);
        Assert.Equal(-1, game.Player.transform.localScale.x);
        Assert.True(game.Player.GetComponent<Rigidbody2D>().velocity.x < 0);
        // steered out of the field at the top, into its wall: let go, and the wall sends it back in
        Host.Key("Vertical", 3, 1);
        // Past 545 is beyond the top; once released, the wall pushes it back under 500 with
        // downward velocity.
        Assert.True(game.Player.transform.localPosition.y > 545);
        Assert.True(Game.Until(() => game.Player.transform.localPosition.y < 500, 3));
        Assert.True(game.Player.GetComponent<Rigidbody2D>().velocity.y < 0);

        // Score starts as "0|" and changes on the first eat; getInt reads the number out of it.
        Assert.True(Chase(game, true, () => game.Score != "0|"), "nothing eaten");
        int score = game.getInt(game.Score);
        Assert.Contains(score, new[] { 100, 200, 500 });   // a small enemy, or the score prop met on the way
        Assert.Equal(score.ToString(), Game.Text("Eat_Mananger.numValuePanel/ScoreTemp"));
        // The sum shown is half the score: 200 scored shows 100.
        Assert.Equal((score / 2).ToString(), Game.Text("Eat_Mananger.numValuePanel/SumScoreTemp"));

        // Chasing an inedible enemy gets the player eaten, which stops the game and brings back
        // the start panel.
        Assert.True(Chase(game, false, () => game.StartPanel.activeSelf), "never eaten");
        Assert.Equal(GameStates.Stop, game.gameStates);
        // The tip names food-chain layer 1 and a non-zero total; BeginBt now reads exit, and
        // sizeRatio is back at 0.65.
        Assert.Matches(@"^你坚持到了第1层食物链!\n总分为[1-9]\d*$", Game.Text("Eat_Mananger.StartPanel/TipsText"));
        Assert.Equal("退出", Host.Target("Eat_Mananger.StartPanel/BeginBt").GetComponentInChildren<Text>().text);
        Assert.Equal(0.65f, player.sizeRatio);

        // Exit uploads the score, pays gold and removes the game.
        Host.Click("Eat_Mananger.StartPanel/BeginBt");
        Assert.True(Game.Said("成绩上传成功，获得奖励"));
        Engine.Run(0.2f);
        Assert.Null(Host.Instance("Eat_Mananger"));
        Assert.Equal("10200", AppGlobal.UM.jinBi.text);
    }

    [Fact]
    public void MiniGameChallengeShowsTodaysGameStartsItAndSubmitsTheScore()
    {
        Game.NewPlayer(level: 21, maoxianLevel: 2);
        Host.Open("RiChang");
        Host.Call("UIUtilManager.setParent", "Window/dialog");
        Host.Call("RiChang.opeMinGame", "dialog/everyDayGame");
        Game.Settle();
        RiskGame challenge = (RiskGame)Host.Instance("RiskGame");
        Assert.Equal("适者生存", Game.Text("RiskGame.title"));
        // Today's game is survival, shown with gameIcons[2]; the third ranking row has no entry
        // and ends in a dash.
        Assert.Same(challenge.gameIcons[2], challenge.showIconImage.overrideSprite);
        Assert.Equal("次数:3次", Game.Text("RiskGame.leftTxt"));
        Assert.Contains("1.小游戏王", Game.Text("RiskGame.itemParent/p1"));
        Assert.Contains("5200", Game.Text("RiskGame.itemParent/p1"));
        Assert.EndsWith("3.</color></size>  -", Game.Text("RiskGame.itemParent/p3"));

        // Starting the challenge takes a try at once and then loads the survival game.
        Host.Call("RiskGame.risk");
        Assert.True(Game.Said("挑战开始"));
        Assert.Equal("次数:2次", Game.Text("RiskGame.leftTxt"));
        Assert.True(Game.Until(() => Host.Instance("Eat_Mananger") != null));
        Engine.Run(0.2f);
        Eat_Mananger game = (Eat_Mananger)Host.Instance("Eat_Mananger");
        Host.Click("Eat_Mananger.StartPanel/BeginBt");
        // Any score will do, so the run just gets eaten and then submits through BeginBt.
        Assert.True(Chase(game, false, () => game.StartPanel.activeSelf), "never eaten");
        Host.Click("Eat_Mananger.StartPanel/BeginBt");
        Assert.True(Game.Said("成绩提交成功"));
        Engine.Run(0.2f);
        Assert.Null(Host.Instance("Eat_Mananger"));
        Assert.NotNull(Host.Instance("RiskGame"));
        // The score went to the challenge endpoint, not the standalone survival upload, and only
        // the game closed while RiskGame stayed.
        Assert.Contains(Game.Log, l => l.Contains("XiaoYouXi/postYXScore"));
        Assert.DoesNotContain(Game.Log, l => l.Contains("OtherGames/updateLoadScore"));

        Host.Call("RiskGame.exit");
        Engine.Run(0.2f);
        Assert.Null(Host.Instance("RiskGame"));
        // Exiting resets the xyxResult red-point flag to "0".
        Assert.Equal("0", GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["xyxResult"].ToString());
    }
}
