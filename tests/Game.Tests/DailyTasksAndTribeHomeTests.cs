/*
 * Walks through the daily activities and the tribe screens the way a player would. Each test
 * creates a player, or a founded tribe through Game.FoundATribe, opens windows by name and calls
 * their handlers through Host. It then lets pending answers arrive with Game.Settle or Game.Until
 * before comparing text, gold and UserInfoJH data. Fights started by a handler end on the
 * PKControl result dialog, which PlayBattleAndClose waits for and closes. Red-point data from
 * HttpGetMsg is awaited where the tests read reward tips or their counters.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Daily quiz, duel king, escort, daily tasks and chests, the tribe, the tribe-war map,
/// the red packet and the new-player guide.
public class DailyTasksAndTribeHomeTests
{



    /// <summary>
    /// Invokes the button's onClick directly, so layout and raycasts play no part. A missing child
    /// or button throws.
    /// </summary>
    static void ClickChild(Transform parent, int i, string button)
    {
        parent.GetChild(i).Find(button).GetComponent<Button>().onClick.Invoke();
    }

    /// The battle that the answer carries plays to its result screen, which the player closes.
    static void PlayBattleAndClose()
    {
        // The wait fails with "battle not over" if the result dialog never opens.
        Assert.True(Game.Until(() => Game.Shown("PKControl.PkResultDialog")), "battle not over");
        Host.Call("PKControl.ClosePk", "true");
    }

    [Fact]
    public void DailyQuizAnswersAQuestionAndShowsTheReward()
    {
        Game.NewPlayer(level: 10, maoxianLevel: 2);
        // reopened, its question not yet loaded
        Host.Open("DaTi");
        // Lets the first opening finish before the window is hidden and reopened without a
        // question.
        Game.Settle();
        Host.Target("DaTi").SetActive(false);
        Host.Open("DaTi");
        Host.Call("DaTi.huida", "1");
        // Answering with no question asks the player to reopen, and the window closes.
        Assert.Equal("请重新进入答题界面", Game.Message);
        Assert.False(Game.Shown("DaTi"));

        Host.Open("DaTi");
        Game.Settle();
        Assert.Equal("进化岛上哪个种族最擅长魔法？", Game.Text("DaTi.timu"));
        Assert.Equal("精灵", Game.Text("DaTi.d2"));
        // The counter moves from 1/10 to 2/10, and the next question replaces this one.
        Assert.Equal("1/10", Game.Text("DaTi.tiCount"));
        Host.Call("DaTi.huida", "2");
        Assert.True(Game.Said("回答正确！"));
        // The correct answer adds 200 gold to the starting 10000.
        Assert.Equal("10200", AppGlobal.UM.jinBi.text);
        JiangLi jl = Host.Target("DaTi").GetComponentInChildren<JiangLi>();
        Assert.Equal("生物经验+50", jl.expTxt.text);
        Assert.Equal("名望+5", jl.mingWangTxt.text);
        Assert.Equal("刷新石×1", jl.wpTxt.text);
        Assert.Equal(50, UserInfoJH.userMonsters["1"].exp);
        Assert.Equal("2/10", Game.Text("DaTi.tiCount"));
        Assert.Equal("单挑之王每天开放哪个种族？", Game.Text("DaTi.timu"));
    }

    [Fact]
    public void DuelKingPicksTheDuelMonsterAndFights()
    {
        Game.NewPlayer(level: 31, maoxianLevel: 2);
        Host.Open("RiChang");
        Host.Call("RiChang.opeDanTiao", "dialog/DanTiao");
        Game.Settle();
        // Five tries remain with 0 wins. After the fight, this becomes 4 tries and 1 win.
        Assert.Equal("今日剩余:5(胜点:0)", Game.Text("DanTiao.shengyuTxt"));
        Assert.Equal("今日种族:兽族", Game.Text("DanTiao.zhongzuTxt"));
        Assert.Equal("兽族幼体", Game.Text("DanTiao.modelInfo/moName"));

        Host.Call("DanTiao.showChoose");
        // Confirming with no creature picked is refused.
        Host.Call("CoMonSelectUI.okClick");
        Assert.Equal("您还未选择出战生物！", Game.Message);
        Host.Click("CoMonSelectUI.seleParent/seleItem(Clone)/modelButtn");
        Host.Call("CoMonSelectUI.okClick");
        Assert.True(Game.Until(() => Host.Instance("CoMonSelectUI") == null));
        Assert.Contains(Game.Log, l => l.Contains("/topMonsterForDanTiao: "));

        Host.Call("DanTiao.Fight");
        // The reward is shown, and item 2001 is already owned, before the battle has been played
        // out.
        Assert.True(Game.Until(() => Game.Text("PKControl.JL/jinbiTxt") == "积分+10"));
        Assert.Equal("性格宝石×1", AppGlobal.UM.PC.JL.wpTxt.text);
        Assert.Contains(UserInfoJH.userWupinList.Values, w => w.wpId == "2001");
        PlayBattleAndClose();
        Assert.Equal("今日剩余:4(胜点:1)", Game.Text("DanTiao.shengyuTxt"));
    }

    [Fact]
    public void EscortStartsClaimsAndRobsAnotherEscort()
    {
        Game.NewPlayer(level: 7, maoxianLevel: 2);
        Host.Open("Escort");
        Game.Settle();
        // 25 minutes before starting, then 0 minutes once the escort has begun.
        Assert.Equal("护送时间:25分钟", Game.Text("Escort.timeTxt"));
        Transform list = Host.Target("Escort.parentContent").transform;
        Assert.Equal(2, list.childCount);
        Assert.Equal("[12]运镖人", list.GetChild(0).Find("name").GetComponent<Text>().text);

        Host.Call("Escort.husong", "2");
        Game.Settle();
        Assert.True(Game.Shown("DialogisOK"));
        Assert.Equal("护送开始,60分钟后可领取奖励", Game.Text("DialogisOK.titleTxt"));
        Assert.Equal("护送时间:0分钟", Game.Text("Escort.timeTxt"));

        // Claiming right away adds 5000 gold (10000 to 15000) and item 2002.
        Host.Call("Escort.getJiangLi");
        Assert.True(Game.Said("护送完成,获得金币5000"));
        Assert.Equal("15000", AppGlobal.UM.jinBi.text);
        Assert.Equal("您还未开始护送", Game.Text("Escort.timeTxt"));
        Assert.Contains(UserInfoJH.userWupinList.Values, w => w.wpId == "2002");

        // Clicking another player's escort robs it: 800 gold and 3 fame, with stamina at 35
        // afterwards.
        Host.Click("Escort.parentContent/item(Clone)/model");
        Assert.True(Game.Until(() => Game.Text("PKControl.JL/jinbiTxt") == "金币+800"));
        Assert.Equal("名望+3", AppGlobal.UM.PC.JL.expTxt.text);
        Assert.Equal("35", AppGlobal.UM.TiLi);
        Assert.True(Game.Until(() => AppGlobal.UM.jinBi.text == "10800"));
    }

    [Fact]
    public void DailyTasksClaimsTasksTheMainTaskAndChests()
    {
        Game.NewPlayer(level: 10, maoxianLevel: 2);
        // The reward tips opened later read this red-point data, so it must be present first.
        Assert.True(Game.Until(() => Host.Target("HttpGetMsg").GetComponent<HttpGetMsg>().getRedPointData != null));
        Host.Open("RiChang");
        Host.Open("HuoYue");
        Game.Settle();
        // 60 activity points, with chests every 30: box 1 is the 60-point chest, box 0 (30 points)
        // is already claimed, and box 2 (90 points) is out of reach.
        Assert.Equal("今日活跃:60", Game.Text("HuoYue.titleTxt"));
        Assert.Equal("3", Game.Text("HuoYue.rewardNum"));
        Transform rows = Host.Target("HuoYue.itemParent").transform;
        Assert.Equal(5, rows.childCount);
        Assert.Equal("[主线]<color=#35FD50FF>创造第一只生物</color>", rows.GetChild(0).Find("title").GetComponent<Text>().text);
        Assert.Equal("护送1次财宝", rows.GetChild(1).Find("title").GetComponent<Text>().text);
        Assert.Equal("可领取", rows.GetChild(1).Find("bt").GetChild(0).GetComponent<Text>().text);

        // the main task
        ClickChild(rows, 0, "bt");
        // Finishing the main task shows the item reward and advances the row to the next main
        // task, whose button reads 说明.
        Assert.True(Game.Said("主线任务完成!"));
        Assert.True(Game.Shown("WPJiangLi"));
        Assert.Contains(UserInfoJH.userWupinList.Values, w => w.wpId == "2003");
        Assert.Equal("[主线]<color=#35FD50FF>布阵2只生物</color>", rows.GetChild(0).Find("title").GetComponent<Text>().text);
        Assert.Equal("说明", rows.GetChild(0).Find("bt").GetChild(0).GetComponent<Text>().text);

        // a finished task's reward
        ClickChild(rows, 1, "bt");
        Assert.True(Game.Said("领取成功,金币+800"));
        Assert.Equal("10800", AppGlobal.UM.jinBi.text);
        // A claimed task moves to the last row.
        Assert.Equal("已领取", rows.GetChild(rows.childCount - 1).Find("bt").GetChild(0).GetComponent<Text>().text);

        // the chests, every 30 points; the first is already open
        Host.Call("HuoYue.openBox", "1");
        Assert.Equal("60活跃度宝箱奖励", Game.Text("HuoYue/BoxRewardShow/bg/Tip"));
        Assert.Equal(2, Host.Target("HuoYue/BoxRewardShow/bg/content").transform.childCount);
        Host.Click("HuoYue/BoxRewardShow/bg/close");
        Assert.True(Game.Until(() => Game.Answered("getHuoYueBaoXiang")));
        Game.Settle();
        HuoYue hy = (HuoYue)Host.Instance("HuoYue");
        // Once claimed, the chest shows its opened sprite.
        Assert.Same(hy.opendedImgs[1], hy.baoXiangs[1].image.overrideSprite);
        Host.Call("HuoYue.openBox", "0");
        Host.Click("HuoYue/BoxRewardShow/bg/close");
        Assert.Equal("对不起，你已领取该宝箱物品，不能重复领取", Game.Message);
        Host.Call("HuoYue.openBox", "2");
        Host.Click("HuoYue/BoxRewardShow/bg/close");
        Assert.Equal("对不起，你的活跃度不足，赶紧去完成任务吧！", Game.Message);

        // rewards waiting elsewhere, from the red points
        Host.Call("HuoYue.ShowRewardTipsPanel");
        Transform tips = Host.Target("HuoYue.TipsList").transform;
        Assert.Equal(new[] { "可领取成就奖励", "可领取护送财宝奖励", "可领取部落工资" },
            Enumerable.Range(0, tips.childCount).Select(i => tips.GetChild(i).Find("Place").GetComponent<Text>().text).ToArray());
        // Claiming the achievement tip opens the achievements screen and closes the activity
        // window. When reopened, the list starts with the escort tip.
        ClickChild(tips, 0, "ReceiveBt");
        Assert.True(Game.Until(() => Game.Text("ChengJiu.cvalTxt") == "总成就点：120"));
        Assert.True(Game.Until(() => !Game.Shown("HuoYue")));
        Host.Open("HuoYue");
        Host.Call("HuoYue.ShowRewardTipsPanel");
        Engine.Step();
        Assert.Equal("可领取护送财宝奖励", tips.GetChild(0).Find("Place").GetComponent<Text>().text);
        ClickChild(tips, 0, "ReceiveBt");
        Assert.True(Game.Until(() => !Game.Shown("HuoYue")));
        Assert.True(Game.Until(() => Game.Shown("Escort")));
        // Visiting the escort screen clears its red-point counter.
        Assert.Equal("0", Host.Target("HttpGetMsg").GetComponent<HttpGetMsg>().getRedPointData["hSResult"].ToString());
    }

    [Fact]
    public void AnUnfinishedDailyTaskLeadsToItsActivity()
    {
        Game.NewPlayer(level: 10, maoxianLevel: 2);
        Host.Open("RiChang");
        Host.Open("HuoYue");
        Game.Settle();
        Transform rows = Host.Target("HuoYue.itemParent").transform;
        Assert.Equal("完成1次麦迪文考验", rows.GetChild(2).Find("title").GetComponent<Text>().text);
        // An unfinished task's button closes the window and opens its activity, here the quiz.
        ClickChild(rows, 2, "bt");
        Assert.False(Game.Shown("HuoYue"));
        Assert.True(Game.Until(() => Game.Text("DaTi.timu") == "进化岛上哪个种族最擅长魔法？"));
    }

    /// <summary>
    /// The notice panel is a sibling of the tribe window, found by the name "nociteUI".
    /// </summary>
    static Transform Notice(InBuLuo bl) { return bl.transform.parent.Find("nociteUI"); }

    [Fact]
    public void TribeHomePageShowsTheTribeAndTheChiefEditsTheNotice()
    {
        InBuLuo bl = Game.FoundATribe("霜狼部落", "shouzu");
        string info = Game.Text("InBuLuo.buLuoInfoTxt");
        // The tribe is at level 2 with 350 of 1000 experience, and its text ends with 8600
        // resources.
        Assert.StartsWith("部落：霜狼部落\n酋长:" + AppGlobal.UM.nickName.text + "\n种族:兽族\n等级:2(350/1000)\n成员数量:12/50\n当前加成：经验+0.06", info);
        Assert.EndsWith("\n资源:8600", info);
        Assert.Equal("霜狼部落", Game.Text("InBuLuo.blNameTxt"));
        Assert.True(bl.transform.Find("dg/buLuoInfo/Button").gameObject.activeSelf);
        Transform notice = Notice(bl);
        Assert.True(notice.Find("btns").gameObject.activeSelf);
        Text noticeText = notice.Find("notice").GetComponent<Text>();
        // The shown notice adds a signature line, while the editor below holds only the first
        // line.
        Assert.Equal("欢迎加入星辰部落!每晚9点打部落BOSS\n             -勇者", noticeText.text);

        // The first submit opens the editor and asks for an edit first.
        Host.Call("InBuLuo.tiJiaoNotice");
        Assert.Equal("请先编辑公告！", Game.Message);
        InputField input = notice.Find("notice/InputField").GetComponent<InputField>();
        Assert.True(input.gameObject.activeSelf);
        Assert.Equal("欢迎加入星辰部落!每晚9点打部落BOSS", input.text);
        // A 128-character notice is already refused.
        input.text = new string('长', 128);
        Host.Call("InBuLuo.tiJiaoNotice");
        Assert.Equal("不能超过128个字符", Game.Message);
        input.text = "今晚8点集合打BOSS";
        Host.Call("InBuLuo.tiJiaoNotice");
        Assert.True(Game.Said("公告发布成功"));
        Assert.Equal("今晚8点集合打BOSS", noticeText.text);
        Assert.False(input.gameObject.activeSelf);
    }

    [Fact]
    public void TribeMembersAreListedAppointedAndKicked()
    {
        Game.FoundATribe();
        // Kicking with no member selected is refused.
        Host.Call("InBuLuo.tiChuBuLuo");
        Assert.Equal("你还未选择", Game.Message);
        Host.Call("InBuLuo.click", "1");
        Game.Settle();
        Transform rows = Host.Target("InBuLuo.itemParent").transform;
        Assert.Equal(2, rows.childCount);
        Assert.Equal("小跟班", rows.GetChild(1).Find("val1").GetComponent<Text>().text);
        Assert.Equal("村民", rows.GetChild(1).Find("val2").GetComponent<Text>().text);
        Assert.Equal("150", rows.GetChild(1).Find("val3").GetComponent<Text>().text);
        rows.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("小跟班", Game.Text("InBuLuo.zhuChuText"));
        Assert.True(Game.Until(() => Game.Shown("InBuLuo.zhuChuGM")));

        // Rank 2 is appointed at once. Rank 1 hands over the chief's seat and needs a second press
        // within one second.
        Host.Call("InBuLuo.renMing", "2");
        Assert.True(Game.Said("任命成功"));
        Assert.True(Game.Shown("InBuLuo.itemParent"));
        Host.Call("InBuLuo.renMing", "1");
        Assert.Equal("你确定要转让酋长之位？，在1秒内再次点击以确定", Game.Message);
        Game.Log.Clear();
        Host.Call("InBuLuo.renMing", "1");
        Assert.True(Game.Said("任命成功"));
        Assert.Contains(Game.Log, l => l.Contains("/renMingBuLuo: "));
        // After 1.5 seconds, the first press has expired, so the confirmation is asked for again.
        Engine.Run(1.5f);
        Host.Call("InBuLuo.renMing", "1");
        Assert.Equal("你确定要转让酋长之位？，在1秒内再次点击以确定", Game.Message);

        Host.Call("InBuLuo.tiChuBuLuo");
        Assert.True(Game.Said("已将该成员踢出部落"));
    }

    [Fact]
    public void TribeIsBuiltUpItsShopSellsRequestsAreAnsweredAndATribeIsRaided()
    {
        Game.FoundATribe();
        // build up with 1 of the races
        Host.Call("InBuLuo.click", "2");
        // Building costs 1000 gold (10000 to 9000) and raises the shouzu proficiency to 10.
        Host.Call("InBuLuo.jianShe", "1");
        Assert.True(Game.Shown("InBuLuo.shuLianDuGm"));
        Host.Call("InBuLuo.goJianShe", "shouzu");
        Assert.True(Game.Said("建设成功,部落资源+100,贡献+10"));
        Assert.Equal("9000", AppGlobal.UM.jinBi.text);
        Assert.Equal("10", UserInfoJH.ShuLianDus["shouzu"].ToString());

        // the contribution shop
        Host.Call("InBuLuo.click", "3");
        Assert.True(Game.Until(() => Game.Text("InBuLuo.currentGongXianTxt") == "当前可用贡献度：1200"));
        Host.Call("InBuLuo.buyGoods", "1");
        Assert.Equal("是否确定兑换该物品?", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Said("兑换成功"));
        // The exchange costs 200 contribution: 1200 becomes 1000.
        Assert.Equal("当前可用贡献度：1000", Game.Text("InBuLuo.currentGongXianTxt"));
        Assert.Contains(UserInfoJH.userWupinList.Values, w => w.wpId == "2003");

        // join requests
        Host.Call("InBuLuo.click", "4");
        Game.Settle();
        // Handling a request with none selected is refused.
        Host.Call("InBuLuo.optShenQing", "1");
        Assert.Equal("你还未选择", Game.Message);
        Transform asks = Host.Target("InBuLuo.addItemParent").transform;
        Assert.Equal("新来的", asks.GetChild(0).Find("val1").GetComponent<Text>().text);
        asks.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("新来的", Game.Text("InBuLuo.shenQingItemTitle"));
        Host.Call("InBuLuo.optShenQing", "1");
        Assert.True(Game.Said("已同意该玩家加入部落"));
        Host.Call("InBuLuo.clearAllSq");
        Assert.True(Game.Said("已拒绝所有申请"));

        // raid another tribe
        Host.Call("InBuLuo.click", "5");
        Assert.True(Game.Until(() => Game.Text("InBuLuo.blQiangTitleTxt") == "当前部落资源:8600"));
        Host.Click("InBuLuo.qiangduoItemParent/qiangduoItem(Clone)/val3");
        Assert.True(Game.Until(() => Game.Text("PKControl.JL/expTxt") == "贡献+20"));
        Assert.Equal("资源+150", AppGlobal.UM.PC.JL.jinbiTxt.text);
        Assert.StartsWith(AppGlobal.UM.nickName.text + "\n", AppGlobal.UM.PC.nameTxts[0].text);
        Assert.StartsWith("掠夺者\n", AppGlobal.UM.PC.nameTxts[1].text);
    }

    [Fact]
    public void TheChiefTakesTheDailyWageAndLeavesTheTribe()
    {
        Game.FoundATribe();
        Assert.True(Game.Until(() => Host.Target("HttpGetMsg").GetComponent<HttpGetMsg>().getRedPointData != null));
        Host.Call("InBuLuo.lqxs");
        Assert.StartsWith("确定领取今日工资？", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        // The wage adds 2000 gold (to 12000), hides the wage button and zeroes the blgzResult
        // counter.
        Assert.True(Game.Said("领取成功,金币+2000"));
        Assert.Equal("12000", AppGlobal.UM.jinBi.text);
        Assert.False(Host.Target("InBuLuo/dg/buLuoInfo/Button").activeSelf);
        Assert.Equal("0", Host.Target("HttpGetMsg").GetComponent<HttpGetMsg>().getRedPointData["blgzResult"].ToString());

        Host.Call("InBuLuo.exitBuLuo");
        Assert.True(Game.Said("你已退出部落"));
        // Leaving resets blId to "0" and closes the tribe window, while the dialog root stays.
        Assert.Equal("0", AppGlobal.UM.blId);
        Assert.True(Game.Until(() => Host.Instance("BuLuo") == null));
        Assert.NotNull(GameObject.Find("Window/dialog"));
    }

    [Fact]
    public void TribeOpensItsWarItsBossAndItsWarehouse()
    {
        InBuLuo bl = Game.FoundATribe();
        Host.Call("InBuLuo.click", "7");
        Assert.NotNull(bl.GetComponentInChildren<TribalPeriphery>());
        Game.Settle();   // the boss's answer, before the tribe window closes
        Host.Call("InBuLuo.showWZCK", "InBuLuo");
        Assert.True(Game.Until(() => Host.Instance("BlStore") != null));

        // The war page takes the tribe's id and name and then closes the tribe window.
        Host.Call("InBuLuo.click", "6");
        FightOfFaction war = (FightOfFaction)Host.Instance("FightOfFaction");
        Assert.Equal("9", war.buluoId);
        Assert.Equal("星辰部落", war.buluoName);
        Assert.True(Game.Until(() => Host.Instance("BuLuo") == null));

        // the war map's rooms; only a room's captain may challenge, and a fighting room can't be challenged
        Host.Call("FightOfFaction.OpenMap");
        Assert.True(Game.Said("挂机地图已开启,等待对手"));
        Transform rooms = Host.Target("factionMap.mapContent").transform;
        Assert.Equal(2, rooms.childCount);
        Assert.Equal("暗影部落(酋长)\n<color=yellow>(3人队伍)</color>", rooms.GetChild(0).GetComponentInChildren<Text>().text);
        // A visible Image on a room marks it as fighting.
        Assert.True(rooms.GetChild(1).Find("Image").gameObject.activeSelf);
        rooms.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("该队伍正在战斗中,无法挑战!", Game.Message);
        rooms.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("你不是队长,无法进行该操作!", Game.Message);
    }

    [Fact]
    public void RedPacketPopupShowsItsGiftAndCloses()
    {
        Game.NewPlayer(maoxianLevel: 2);
        Assert.True(Game.Until(() => Game.Shown("JHnotify.hongBaoBt")));
        Host.Click("JHnotify.hongBaoBt");
        Assert.True(Game.Until(() => Host.Instance("HongBaoJh") != null));
        Assert.Equal("恭喜你抢到了系统发的红包", Game.Text("HongBaoJh.textHb"));
        Host.Call("HongBaoJh.closeHb");
        Assert.True(Game.Until(() => Host.Instance("HongBaoJh") == null));
    }

    [Fact]
    public void NewPlayerGuideTalksThenPointsAtTheFirstButton()
    {
        Game.NewPlayer(maoxianLevel: 1);
        Assert.True(Game.Shown("Talk"));
        Assert.StartsWith("欢迎来到《达尔文进化岛》", Game.Text("Talk.rightModel/content"));
        Assert.Equal("指引者", Game.Text("Talk.rightModel/nickName"));
        Host.Call("Talk.nextTk");
        Assert.Equal("那么先获取你第一颗基因吧！", Game.Text("Talk.rightModel/content"));
        // The second line is advanced only after 0.6 seconds of game time, and that press closes
        // the talk.
        Engine.Run(0.6f);
        Host.Call("Talk.nextTk");
        Assert.False(Game.Shown("Talk"));

        Button tiqu = GameObject.Find("Window/ScenceWinowMain/itemScroll/tiqu").GetComponent<Button>();
        Transform home = tiqu.transform.parent;
        // The guide moves the first button into newPlayerView to point at it. Clicking it returns
        // the button home and hides the view.
        Assert.True(Game.Until(() => tiqu.transform.parent == AppGlobal.UM.newPlayerView));
        Assert.True(AppGlobal.UM.selectTf.gameObject.activeSelf);
        tiqu.onClick.Invoke();
        Assert.Same(home, tiqu.transform.parent);
        Assert.False(AppGlobal.UM.newPlayerView.gameObject.activeSelf);
    }
}
