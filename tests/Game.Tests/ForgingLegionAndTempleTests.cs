/*
 * Tests that drive the game's forge, equipment, line-up, intro, legion and temple screens from a
 * fresh player. Each test opens screens with Host.Open, fires their handlers by name with
 * Host.Call or Host.Click, advances frames with Engine, and then checks Game.Message, UI text and
 * the UserInfoJH bag and monster tables. Handlers are only called after a wait has seen the
 * screen's component exist and the game idle. The helpers DrawTen, BuyAPanguStone, OpenLegion and
 * OpenTemple build the state the tests need. Gold figures imply a new player starts with 10000
 * gold.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Forging and fusing, equipment and Pangu stones, the line-up and formations, the intro, the legion, the temple.
public class ForgingLegionAndTempleTests
{

    /// Ten gene or equipment draws on the draw screen; the drawn items go to the bag.
    static void DrawTen(bool genes)
    {
        // The Extract component exists only once the dialog has loaded, so the wait checks for it
        // and for idleness before any handler is called.
        Host.Open("dialog/jiYinTiQu");
        Assert.True(Game.Until(() => Object.FindObjectOfType<Extract>() != null && Game.Idle()));
        // The flag is passed as its string form: true draws genes, false draws equipment.
        Host.Call("Extract.Open10Extract", genes.ToString());
        // The draw has to finish, with its items in the bag, before the dialog is closed.
        Assert.True(Game.Until(Game.Idle));
        Host.Call("Extract.exit");
    }

    /// The item shop's second row (亡灵古书, a Pangu stone) bought for gold, as its row and buy buttons do.
    static void BuyAPanguStone()
    {
        Host.Open("ShopManager");
        // The click below targets a shop row by path, so the wait needs such a row to be shown,
        // not just an idle game.
        Assert.True(Game.Until(() => Game.Idle() && Game.Shown("ShopManager.itemContent/shopItem(Clone)")));
        Host.Click("ShopManager.itemContent/shopItem(Clone)/bt");
        // The quantity field is set to 1 first, so goumai buys one stone.
        Host.Set("ShopManager.wpCountTxt", "1");
        Host.Call("ShopManager.goumai");
        Assert.True(Game.Said("购买成功"));
        Host.Call("CloseGameObject.closeGM", "ShopManager");
    }

    /// The rows of the material picker that the forge shows now (rows being destroyed are left out).
    static Button[] Rows(ZhuZao z)
    {
        // Unity destroys objects at the end of a frame, so one step first drops rows removed by
        // the last click before they are counted.
        Engine.Step();
        // Each row's WuPinGmselect button, in child order, so tests can index rows and invoke them
        // directly.
        return Enumerable.Range(0, z.wuPinParent.childCount).Select(i => z.wuPinParent.GetChild(i).GetComponent<WuPinGmselect>().wpBt).ToArray();
    }

    [Fact]
    public void ForgingTakesFiveEquipmentOfOneLevel()
    {
        Game.NewPlayer();
        DrawTen(false);   // six of level C, four higher
        Host.Open("ZhuZao");
        // A tenth of a second lets the forge build its UI before FindObjectOfType looks for
        // ZhuZao.
        Engine.Run(0.1f);
        ZhuZao z = Object.FindObjectOfType<ZhuZao>();
        // Submitting with no materials must give the fill-five message, not forge anything.
        Host.Call("ZhuZao.goHeCheng");
        Assert.Equal("请添加满5个同等级材料", Game.Message);
        Host.Call("ZhuZao.enterClick");
        Host.Call("ZhuZao.addWuPin", "0");
        // All ten drawn items are offered before any pick.
        Assert.Equal(10, Rows(z).Length);
        Host.Call("ZhuZao.enterClick");
        // Confirming with nothing picked is refused with a message.
        Assert.Equal("请选择要添加的装备", Game.Message);
        // Rows are fetched again on each pass because every pick rebuilds the list.
        for (int i = 0; i < 5; i++) Rows(z)[i].onClick.Invoke();
        Assert.Equal("木盾", z.nameTxt.text);   // the last one picked
        // After the first pick the list keeps only that level, and the picked rows stay listed,
        // which is why a sixth pick is possible below.
        Assert.Equal(6, Rows(z).Length);   // only level C now
        Rows(z)[5].onClick.Invoke();
        // A sixth material is refused, so the count stays at five.
        Assert.Equal("不能超过5个材料!", Game.Message);
        Host.Call("ZhuZao.enterClick");
        Assert.Equal("需要:300金币", z.needGodTxt.text);
        Host.Call("ZhuZao.goHeCheng");
        Assert.True(Game.Until(() => Game.Message == "铸造成功"));
        // 10000 starting gold minus the 300 shown above leaves 9700.
        Assert.Equal("9700", AppGlobal.UM.jinBi.text);
        Assert.True(Game.Until(() => Game.Text("ZhuZao/Synthesis/ShuXing").Contains("玄铁战刃")));
        Assert.Contains("攻击力+30", Game.Text("ZhuZao/Synthesis/ShuXing"));
        Assert.True(UserInfoJH.userWupinList.ContainsKey("560"));
        // Keys are sorted before comparing, so dictionary order does not matter; exactly these
        // five keys beginning with 57 must be left.
        Assert.Equal(new[] { "575", "576", "577", "578", "579" }, UserInfoJH.userWupinList.Keys.Where(k => k.StartsWith("57")).OrderBy(k => k));
    }

    [Fact]
    public void FusingTakesTwoLikeGenes()
    {
        Game.NewPlayer();
        DrawTen(true);   // five genes, two of them 力量基因
        Host.Open("ZhuZao");
        Engine.Run(0.1f);
        ZhuZao z = Object.FindObjectOfType<ZhuZao>();
        // Switching to fuse mode changes the submit button's label, checked next.
        Host.Click("ZhuZao/Synthesis/fuseBt");
        Assert.Equal("融合", Game.Text("ZhuZao/Synthesis/submit/Text"));
        Host.Call("ZhuZao.goHeCheng");
        Assert.Equal("请添加2相同基因", Game.Message);
        Host.Call("ZhuZao.addWuPin", "0");
        // All five drawn genes are offered; after one pick only the two like genes remain.
        Assert.Equal(5, Rows(z).Length);
        Rows(z)[0].onClick.Invoke();
        Assert.Equal(2, Rows(z).Length);   // only the same gene now
        Rows(z)[1].onClick.Invoke();
        Host.Call("ZhuZao.enterClick");
        // Fusing costs 10000, the whole starting gold, so the balance below is exactly 0.
        Assert.Equal("需要:10000金币", z.needGodTxt.text);
        Host.Call("ZhuZao.goHeCheng");
        Assert.True(Game.Until(() => Game.Message == "融合成功"));
        Assert.Equal("0", AppGlobal.UM.jinBi.text);
        Assert.True(Game.Until(() => Game.Text("ZhuZao/Synthesis/ShuXing").Contains("力量+12")));
        // Neither 540 nor 548 may remain in the bag, while 542 must now exist.
        Assert.False(UserInfoJH.userWupinList.ContainsKey("540") || UserInfoJH.userWupinList.ContainsKey("548"));
        Assert.True(UserInfoJH.userWupinList.ContainsKey("542"));
    }

    [Fact]
    public void MonsterWearsAndTakesOffEquipmentAndLearnsFromAPanguStone()
    {
        Game.NewPlayer();
        Game.TakeItemsFromTheWarehouse();   // 青铜剑 and four props
        // The warehouse is closed before the shop opens so the two screens do not overlap.
        Host.Call("StoreHouse.exitCK");
        BuyAPanguStone();
        Host.Open("MonsterSelect");
        Engine.Run(0.2f);
        WupinSelect ws = Object.FindObjectOfType<WupinSelect>();
        Assert.Equal("1/1", ws.pageTxt.text);
        Assert.Equal("亡灵古书", ws.wupinParent.GetChild(1).Find("name").GetComponent<Text>().text);
        // The slot after the stone has an empty name, since props are not offered for wearing.
        Assert.Equal("", ws.wupinParent.GetChild(2).Find("name").GetComponent<Text>().text);   // props are not worn

        // Item 0 is the sword, so the dialog offers the wear action.
        Host.Call("WupinSelect.zhuangBeiClickItem", "0");
        Assert.Equal("装备", ws.dialogSuTxt.text);
        Assert.Equal("类型:装备", ws.zbType.text);
        Host.Call("WupinSelect.zhuangbeiZb");
        Assert.True(Game.Until(() => Game.Message == "装备成功"));
        // guaiWuId ties the item to monster "1", the key also used in userMonsters; "0" below
        // means unworn.
        Assert.Equal("1", UserInfoJH.userWupinList["504"].guaiWuId);
        Assert.Equal("301", ws.zbnums[1]);
        // The worn sword leaves the list, so the stone moves up to slot 0.
        Assert.Equal("亡灵古书", ws.wupinParent.GetChild(0).Find("name").GetComponent<Text>().text);

        // zhuangbeiUP picks from the worn slots, so the same button now takes the item off.
        Host.Call("WupinSelect.zhuangbeiUP", "0");
        Assert.Equal("卸下", ws.dialogSuTxt.text);
        Host.Call("WupinSelect.zhuangbeiZb");
        Assert.True(Game.Until(() => Game.Message == "操作成功"));
        Assert.Equal("0", UserInfoJH.userWupinList["504"].guaiWuId);
        Assert.Equal("", ws.zbnums[1]);

        Host.Call("WupinSelect.zhuangBeiClickItem", "0");
        Assert.Equal("学习", ws.dialogSuTxt.text);
        Assert.Contains("(亡灵)", ws.zbShuxing.text);
        Host.Call("WupinSelect.zhuangbeiZb");
        // Learning asks for confirmation first; nothing is learned until okClick.
        Assert.Equal("学习技能有可能替换其他技能,最高可以学习到4个,是否确定学习该技能", Game.Text("DialogisOK.titleTxt"));
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Until(() => Game.Message == "恭喜你,你的兽族幼体聪慧的学会了亡灵之击"));
        Assert.False(UserInfoJH.userWupinList.ContainsKey("711"));
        // Skills are pipe separated, so three skill ids are now held.
        Assert.Equal("0|1|2", UserInfoJH.userMonsters["1"].Skills);
    }
    /// <summary>
    /// Reads the bonus label next to slot i's monster object.
    /// </summary>
    static string Des(PkPostion pk, int i) { return pk.pkMonsters[i].transform.parent.Find("des").GetComponent<Text>().text; }

    [Fact]
    public void LineUpWithdrawsAMonsterAndSwitchesTheFormation()
    {
        Game.NewPlayer();
        Host.Open("BuZhenSelectMonster");
        PkPostion pk = Object.FindObjectOfType<PkPostion>();
        // Waits for the three formation buttons before reading the panel.
        Assert.True(Game.Until(() => pk.zFContent.childCount == 3));
        // Slot paths are this prefix plus the slot index.
        const string slot = "Window/dialog/buZhens/pkPostion/pan/s";
        Assert.Equal("兽族幼体", Game.Text(slot + "0/name"));
        Assert.Equal("1/3", pk.shangzhenTxt.text);
        Assert.Equal("<size=20>(无加成)</size>", Des(pk, 0));
        Assert.Equal("锋矢阵", pk.zFContent.GetChild(1).GetComponentInChildren<Text>().text);
        // The show marker on the first button marks the current formation.
        Assert.True(pk.zFContent.GetChild(0).Find("show").gameObject.activeSelf);

        // Clicking the current formation only gives the already-current message.
        Host.Click("PkPostion.zFContent/zfBtn(Clone)");
        Assert.Equal("你已经切换为当前阵法了!", Game.Message);
        // The [2] suffix selects the third formation button.
        Host.Click("PkPostion.zFContent/zfBtn(Clone)[2]");   // 鹤翼阵
        Assert.True(Game.Until(() => Game.Message == "切换阵法成功"));
        Assert.Equal("<size=20>(无加成)</size>", Des(pk, 0));
        Assert.Equal("<size=20>(速度+10%)</size>", Des(pk, 1));
        Assert.Equal("<size=20>(生命+10%)</size>", Des(pk, 5));
        // Each cell's label starts with its 1-based number, here 9 for child 8.
        Assert.Equal("9\n<color=#7EFDE2FF><size=20>(无加成)</size></color>", pk.panParentTrs.GetChild(8).GetChild(0).GetComponent<Text>().text);
        Assert.True(pk.zFContent.GetChild(2).Find("show").gameObject.activeSelf);

        Host.Click(slot + "0/pkMonsters0");
        Assert.True(Game.Until(() => Game.Message == "下阵成功"));
        // A pkPostion of 0 means the monster is out of the line-up.
        Assert.Equal(0, UserInfoJH.userMonsters["1"].pkPostion);
        Assert.Equal("0/3", pk.shangzhenTxt.text);
        Assert.False(pk.pkMonsters[0].transform.parent.Find("name").gameObject.activeSelf);
        Host.Click(slot + "0/pkMonsters0");   // an empty slot: nothing to withdraw
        // Only one removePkPostion request is in the log, so the click on the empty slot sent
        // nothing.
        Assert.Equal(1, Game.Log.Count(l => l.Contains("/removePkPostion: ")));
    }
    [Fact]
    public void IntroIsClickedThroughToTheFirstBattleThenTheRaceChoice()
    {
        Game.NewPlayer();
        Host.Open("NewFirstAnim");
        NewFirstAnim intro = Object.FindObjectOfType<NewFirstAnim>();
        Assert.True(Game.Until(() => Host.Show(intro.gameObject).Contains("Walk: 在古老的澄海遗迹,有一片神秘群岛....")));
        PKControl pc = AppGlobal.UM.PC;
        // At most 200 half-second steps, about 100 seconds; the dialog is clicked only while its
        // click effect shows, and the loop stops as soon as the battle starts.
        for (int i = 0; i < 200 && !pc.isPking; i++)
        {
            if (intro.clickEffect.activeSelf) Host.Click("NewFirstAnim.diaLogBt");
            Engine.Run(0.5f);
        }
        Assert.True(pc.isPking, "the first battle did not start");
        Assert.False(intro.skipBtn.gameObject.activeSelf);
        Assert.True(pc.isFirstAnimator);
        Assert.True(Game.Until(() => Game.Shown("Talk")));
        Assert.Equal("无面龙人", Game.Text("Talk.rightModel/nickName"));
        // Two nextTk calls step through the talk so the battle can go on.
        Host.Call("Talk.nextTk");
        Host.Call("Talk.nextTk");
        // The larger second argument gives a whole battle time to finish.
        Assert.True(Game.Until(() => pc.PkResultDialog.activeSelf, 30), "the battle did not end");
        Host.Call("PKControl.ClosePk", "true");
        // Unity's == reports a destroyed object as null, so this waits for the intro to be
        // destroyed.
        Assert.True(Game.Until(() => intro == null));
        Assert.True(Game.Shown("Window/login/selectMonsterNew"));
    }
    static OldLegion OpenLegion()
    {
        Host.Open("RiChang");
        // The legion dialog is opened through the daily screen; the wait then needs both listed
        // rooms.
        Host.Call("RiChang.opeMoShou", "dialog/sgjuntuan");
        OldLegion legion = Object.FindObjectOfType<OldLegion>();
        Assert.True(Game.Until(() => legion.seleltRoomParent.childCount == 2));
        return legion;
    }

    static void Ok()
    {
        Host.Call("DialogisOK.okClick");
        // Waits for the loading indicator to hide, so the confirmed request has finished.
        Assert.True(Game.Until(() => !AppGlobal.UM.loding.gameObject.activeSelf));
    }

    /// <summary>
    /// p is the 1-based slot number; the child index is p - 1.
    /// </summary>
    static string Slot(Transform parent, int p, string child) { return parent.GetChild(p - 1).Find(child).GetComponent<Text>().text; }

    [Fact]
    public void LegionLobbyListsRoomsCreatesOneAndJoinsAnother()
    {
        Game.NewPlayer("兽潮队长", level: 32);
        OldLegion legion = OpenLegion();
        Transform row = legion.seleltRoomParent.GetChild(0);
        Assert.Equal("林间猎手的队伍", row.Find("name").GetComponent<Text>().text);
        Assert.Equal("1/5", row.Find("coutn").GetComponent<Text>().text);

        // The chat box is found before the room opens, so its move into the room can be checked.
        Transform chats = GameObject.Find("Window/NamalTools/chatBtn/chats").transform;
        Host.Call("OldLegion.createJT");
        Assert.True(Game.Until(() => legion.roomTitle.text == "队长:兽潮队长"));
        Assert.Equal("剩余奖励次数:3", legion.leftCountTxt.text);
        Assert.True(legion.roomGm.activeSelf);
        Assert.Same(legion.roomGm.transform, chats.parent);   // the chat box moves into the room
        Host.Call("OldLegion.closeRoomClick");
        Assert.Equal("确定退出房间？", Game.Text("DialogisOK.titleTxt"));
        Ok();
        // Leaving is complete only when the message shows and both lobby rows are listed again.
        Assert.True(Game.Until(() => Game.Message == "已退出房间" && legion.seleltRoomParent.childCount == 2));
        Assert.False(legion.roomGm.activeSelf);

        // Invoking the row's button joins that room, as a click would.
        legion.seleltRoomParent.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => Game.Message == "加入队伍成功"));
        Assert.Equal("队长:林间猎手", legion.roomTitle.text);
        Assert.Equal("剩余奖励次数:2", legion.leftCountTxt.text);
        Assert.Equal("[35]林间猎手", Slot(legion.RoomContent, 1, "name"));
        Host.Call("OldLegion.exit");
        // One step lets the destroy take effect before the null check.
        Engine.Step();
        Assert.True(legion == null);
    }
    [Fact]
    public void LegionTeamFightsForASlotReadiesSearchesTheMapAndLeaves()
    {
        Game.NewPlayer(level: 32);
        OldLegion legion = OpenLegion();
        legion.seleltRoomParent.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => Game.Message == "加入队伍成功"));
        // Picks slot 2 of the room; the replace button stays hidden because this player is not the
        // leader.
        Host.Call("OldLegion.battle", "2");
        Assert.True(legion.battleOrTR.activeSelf);
        Assert.False(legion.tRBtn.activeSelf);   // only the leader replaces
        Host.Call("OldLegion.showChoose");
        // -1 means no creature was chosen, which is refused.
        Host.Call("OldLegion.battleEnter", "-1");
        Assert.Equal("您还未选择出战生物！", Game.Message);
        Host.Call("OldLegion.battleEnter", "1");
        Assert.True(Game.Until(() => Game.Message == "出战成功"));
        Assert.Equal("[32]" + AppGlobal.UM.nickName.text, Slot(legion.RoomContent, 2, "name"));   // his monster in the slot he picked
        Host.Call("OldLegion.ready");
        Assert.True(Game.Until(() => Game.Message == "准备成功"));
        // Child 1 is slot 2, the slot picked above.
        Assert.True(legion.RoomContent.GetChild(1).Find("ready").gameObject.activeSelf);
        Host.Call("OldLegion.openMap");
        Assert.True(Game.Until(() => Game.Message == "开始寻找魔兽"));
        Assert.True(legion.monMap.gameObject.activeSelf);
        Assert.Equal("[40]上古魔龙", legion.monMap.mapContent.GetChild(0).GetComponentInChildren<Text>().text);
        // The longer bound covers the room's poll, which starts the captain's fight.
        Assert.True(Game.Until(() => Game.Message == "队长找到了上古魔龙,开始战斗!", 6));   // the room's poll: the captain attacks
        PKControl pc = AppGlobal.UM.PC;
        Assert.True(Game.Until(() => pc.JL.expTxt.text == "积分+50", 5));
        Assert.Equal("金币+800", pc.JL.jinbiTxt.text);
        // 10000 plus the 800 won makes 10800.
        Assert.Equal("10800", AppGlobal.UM.jinBi.text);
        Assert.True(Game.Until(() => pc.PkResultDialog.activeSelf, 30), "the battle did not end");
        Host.Call("PKControl.ClosePk", "true");
        Assert.True(AppGlobal.UM.baoXiang.gameObject.activeSelf);   // the chest of a won fight
        Assert.True(Game.Until(() => !legion.monMap.gameObject.activeSelf, 6));   // the room's poll: the team is out of the map
        Assert.Equal("锋矢阵\n(点击切换阵法)", legion.zfText.text);
        Assert.Equal("<size=25>(速度-5%)</size>", Slot(legion.RoomContent, 3, "des"));
        Host.Call("OldLegion.goToCloseMap");
        // Leaving while the team searches needs confirmation.
        Assert.Equal("队伍正在寻找魔兽,你要退出队伍吗？", Game.Text("DialogisOK.titleTxt"));
        Ok();
        Assert.True(Game.Until(() => Game.Message == "已退出队伍"));
        Assert.False(legion.roomGm.activeSelf);
    }
    [Fact]
    public void LegionCaptainChallengesAMonsterOfTheMapWithTheMonsterHePutIn()
    {
        Game.NewPlayer("魔兽队长", level: 32);
        // The second monster is kept out of the line-up, so battleEnter "2" below proves that the
        // monster put in is the one that fights.
        MonsterTests.CreateMonster();   // a second monster, out of the line-up
        OldLegion legion = OpenLegion();
        Host.Call("OldLegion.createJT");
        Assert.True(Game.Until(() => legion.roomTitle.text == "队长:魔兽队长"));
        Host.Call("OldLegion.battle", "2");
        Host.Call("OldLegion.showChoose");
        Host.Call("OldLegion.battleEnter", "2");
        Assert.True(Game.Said("出战成功"));
        Host.Call("OldLegion.ready");
        Host.Call("OldLegion.openMap");
        Assert.True(Game.Said("开始寻找魔兽"));
        PKControl pc = AppGlobal.UM.PC;
        // Six seconds of polls must not start a fight while the captain has picked no map monster.
        Engine.Run(6);   // the room's polls: no fight until the captain picks a monster of the map
        Assert.False(pc.isPking);
        // Clicking the first map monster is the captain's challenge.
        legion.monMap.mapContent.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Said("挑战成功,战斗开始"));
        Assert.True(Game.Until(() => pc.isPking, 8));
        Assert.StartsWith("魔兽队长的队伍\n", pc.nameTxts[0].text);
        // The fighting side lists the monster put in.
        Assert.True(Game.Until(() => Host.Show(Host.Target("PKControl")).Contains("leftParent/child4/Image/info/nameTxt: 深海娜迦"), 5));
    }

    static TongLing OpenTemple()
    {
        Host.Open("RiChang");
        // Opened through the daily screen; the wait needs both rooms listed.
        Host.Call("RiChang.opeTongLing", "dialog/tongling");
        TongLing temple = Object.FindObjectOfType<TongLing>();
        Assert.True(Game.Until(() => temple.seleltRoomParent.childCount == 2));
        return temple;
    }

    [Fact]
    public void TempleLobbyListsRoomsJoinsOneAndLeaves()
    {
        Game.NewPlayer(level: 23);
        TongLing temple = OpenTemple();
        Transform row = temple.seleltRoomParent.GetChild(1);
        Assert.Equal("噩梦挑战", row.Find("name").GetComponent<Text>().text);
        Assert.Equal("噩梦", row.Find("nandu").GetComponent<Text>().text);
        // The second room shows its difficulty and a 4/5 count.
        Assert.Equal("4/5", row.Find("coutn").GetComponent<Text>().text);
        temple.seleltRoomParent.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => Game.Message == "加入房间成功"));
        Assert.Equal("房主:林间猎手", temple.roomOwner.text);
        Assert.Equal("当前第2关(困难)", temple.roomTitle.text);
        Assert.Equal("剩余奖励次数:2", temple.leftCountTxt.text);
        Assert.Equal("[30]林间猎手", Slot(temple.selectRoomParent, 1, "name"));
        // Empty slots show the vacancy text instead of a name.
        Assert.Equal("空缺", Slot(temple.selectRoomParent, 2, "name"));
        Host.Call("TongLing.closeRoomClick");
        Ok();
        Assert.True(Game.Until(() => Game.Message == "已退出房间" && temple.seleltRoomParent.childCount == 2));
        Assert.False(temple.roomGm.activeSelf);
        Host.Call("TongLing.closeTongLing");
        Engine.Step();
        // The temple is destroyed once closed and stepped.
        Assert.True(temple == null);
    }

    [Fact]
    public void TempleRoomKeepsItsOwnerFightsForASlotAndOpensTheFinalChest()
    {
        Game.NewPlayer("神殿守望", level: 23);
        TongLing temple = OpenTemple();
        // The argument is passed as a string; the title below reads stage 1.
        Host.Call("TongLing.createTl", "2");
        Assert.True(Game.Until(() => temple.roomOwner.text == "房主:神殿守望"));
        Assert.Equal("当前第1关(困难)", temple.roomTitle.text);
        Assert.Equal("剩余奖励次数:3", temple.leftCountTxt.text);
        // The poll sets the formation text; the owner must be unchanged and no owner-change
        // message shown.
        Assert.True(Game.Until(() => temple.zfText.text == "鹤翼阵\n(点击切换阵法)"));   // the room's poll: he is still its owner
        Assert.Equal("房主:神殿守望", temple.roomOwner.text);
        Assert.DoesNotContain("房主变更为", Game.Message);
        Assert.Equal("<size=20>(生命-10%)</size>", Slot(temple.selectRoomParent, 4, "des"));
        Host.Call("TongLing.battle", "2");
        Host.Call("TongLing.showChoose");
        Host.Call("TongLing.battleEnter", "-1");
        Assert.Equal("您还未选择出战生物！", Game.Message);
        Host.Call("TongLing.battleEnter", "1");
        Assert.True(Game.Until(() => Game.Message == "出战成功"));
        // Slot 2 shows the player's level, 23, and name.
        Assert.Equal("[23]神殿守望", Slot(temple.selectRoomParent, 2, "name"));
        Host.Call("TongLing.ready");
        Assert.True(Game.Until(() => Game.Message == "准备成功"));
        Assert.True(temple.selectRoomParent.GetChild(1).Find("ready").gameObject.activeSelf);
        Host.Call("TongLing.gotlPk");
        // Asking to fight only shows the waiting text in the message and on bgClose; the room's
        // poll then starts the fight.
        Assert.True(Game.Until(() => Game.Message == "等待房主开始战斗"));
        Assert.Equal("等待房主开始战斗", temple.bgClose.GetComponentInChildren<Text>().text);
        PKControl pc = AppGlobal.UM.PC;
        Assert.True(Game.Until(() => pc.JL.expTxt.text == "名望+30", 8));   // the room's poll: the owner fights the last stage
        Assert.Equal("金币+600", pc.JL.jinbiTxt.text);
        Assert.Equal("10600", AppGlobal.UM.jinBi.text);
        // Fame goes from 100 to 130 and gold from 10000 to 10600.
        Assert.Equal("130", AppGlobal.UM.mingWang);
        Assert.True(UserInfoJH.userWupinList.ContainsKey("591"));
        Assert.True(Game.Until(() => pc.PkResultDialog.activeSelf, 30), "the battle did not end");
        Host.Call("PKControl.ClosePk", "true");
        // The reward count reads 1 after the fight, against 3 at creation.
        Assert.Equal("剩余奖励次数:1", temple.leftCountTxt.text);
        Assert.Equal("您已经通关，领取终极宝箱后会自动退出副本！", temple.roomTitle.text);
        Assert.True(AppGlobal.UM.baoXiang.gameObject.activeSelf);   // the stage chest
        // The chest's border is hidden until the final chest is opened, and shown after.
        Assert.False(temple.baoxiang.transform.Find("border").gameObject.activeSelf);
        Host.Call("TongLing.openBaoXiang");
        Assert.True(Game.Until(() => UserInfoJH.userWupinList.ContainsKey("590")));
        Assert.Equal("你已领取终极宝箱,点击任意地方,离开房间!", temple.bgClose.GetComponentInChildren<Text>().text);
        Assert.True(temple.baoxiang.transform.Find("border").gameObject.activeSelf);
        // Clicking bgClose leaves the cleared room.
        Host.Click("TongLing.bgClose");
        Assert.True(Game.Until(() => Game.Message == "已退出房间"));
        Assert.False(temple.roomGm.activeSelf);
    }
}
