/*
 * Drives the monster screens end to end: creating a monster from cells, the monster panel's
 * buttons and the tool items they spend, the detail card, the formation, a capture after a
 * mini-game round, the avatar and the player's name, and the adventure chapter rewards. The
 * helpers chain into each other. CreateMonster buys three cells through the quick-buy and creates
 * monster 2. SacrificeForTools then removes that monster from the panel, and its rewards supply
 * the tools other tests spend. Ok confirms whichever yes/no dialog is open and waits for its
 * answer. Each test starts from Game.NewPlayer, so monster 1 exists before anything runs, and
 * results are read back from UserInfoJH and the panel texts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Creating and managing monsters, the formation, capture, the player's avatar and name, the adventure maps.
public class MonsterTests
{
    /// <summary>
    /// Returns the text of the Text component on t. If the path that found t missed, or t has no
    /// Text, this throws, so a wrong path fails the test at once.
    /// </summary>
    static string Txt(Transform t) { return t.GetComponent<Text>().text; }

    /// Presses the confirm button of the open yes/no dialog and waits for the answer.
    static void Ok()
    {
        // Blanks the shared message text before clicking, so the wait below passes only on a
        // message written after the click and not on one left by an earlier step.
        AppGlobal.UM.messageRect.txt.text = "";
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Until(() => Game.Message.Length > 0 && Game.Idle()));   // its own answer's message: the panel's skill check may close the overlay first
        // Gives the UI another 0.2 seconds of engine time after the answer, before the caller's
        // next assertion.
        Engine.Run(0.2f);
    }

    /// The creation screen: no cells, so the empty slot opens the quick-buy; buy, put 3 cells in, create, wait for the show.
    internal static void CreateMonster()
    {
        // The new player owns no cells, so adding to slot 0 fails with the shortage message and
        // opens the diamond quick-buy panel instead.
        Host.Open("CreateMoester");
        Host.Call("CreateMoester.addYs", "0");
        Assert.Equal("材料不足,可以去商店购买细胞", Game.Message);
        Assert.True(Game.Until(() => Game.Shown("UIUtilManager.diamondExchangeUICtrl")));
        // Buying 3 through the quick-buy sets slot 0's count to 3, which is awaited before any
        // more adds.
        Host.Set("DiamondExchangeUICtrl.inputTxt", "3");
        Host.Call("DiamondExchangeUICtrl.queDing");
        Assert.True(Game.Until(() => Game.Text("CreateMoester/txtCount0") == "3"));
        // Four adds are made against three cells, so the last one finds the slots full; that is
        // the message asserted next.
        for (int i = 0; i < 4; i++) Host.Call("CreateMoester.addYs", "0");
        Assert.Equal("材料已满，请创造", Game.Message);
        // The result text is filled only when the creation answer arrives, hence the wait rather
        // than a direct read.
        Host.Call("CreateMoester.submit");
        Assert.True(Game.Until(() => Game.Text("CreateMoester.resultDesTxt").Length > 0));
    }

    /// <summary>
    /// Runs 0.2 seconds after opening so the panel and its rows exist before the instance is looked
    /// up and returned.
    /// </summary>
    static MonsterSelect OpenMonsters()
    {
        Host.Open("MonsterSelect");
        Engine.Run(0.2f);
        return Object.FindObjectOfType<MonsterSelect>();
    }

    /// Sacrifices the created monster (id 2) from the monster panel; its rewards are the tools the panel's other buttons need.
    static MonsterSelect SacrificeForTools()
    {
        CreateMonster();
        MonsterSelect ms = OpenMonsters();
        // Row 1 is the second monster, the one CreateMonster made; its name is checked before it
        // is given up.
        ms.monsItemParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("深海娜迦", ms.nameJh.text);
        Host.Call("MonsterSelect.xianjiMos");
        Ok();
        // After confirming, key 2 is gone and the panel falls back to monster 1, showing its
        // stored name.
        Assert.False(UserInfoJH.userMonsters.ContainsKey("2"));
        Assert.Equal(UserInfoJH.userMonsters["1"].name, ms.nameJh.text);
        return ms;
    }

    [Fact]
    public void CreatingFromThreeCellsShowsTheNewMonsterWhichCanBeSacrificed()
    {
        // With only monster 1 and no cells, submitting is refused before CreateMonster runs.
        Game.NewPlayer(maoxianLevel: 11);
        Host.Open("CreateMoester");
        Host.Call("CreateMoester.submit");
        Assert.Equal("请先添加3个细胞", Game.Message);
        CreateMonster();
        Assert.Equal("恭喜创造出  <color=white>深海娜迦</color>", Game.Text("CreateMoester.resultTitle"));
        Assert.Equal("技能大于3(潜力)\n单属性大于4(强力)\n总属性大于10(稀有)", Game.Text("CreateMoester.resultDesTxt"));
        // The new monster has three skills, is stored as key 2, and creation leaves no item 601 in
        // the bag.
        Assert.Equal(3, Host.Target("CreateMoester.skParent").transform.childCount);
        Assert.True(UserInfoJH.userMonsters.ContainsKey("2"));
        Assert.False(UserInfoJH.userWupinList.ContainsKey("601"));
        Assert.True(Game.Shown("CreateMoester.resultGm"));

        // Sacrificing straight from the result view asks for confirmation first. After Ok the
        // monster is deleted, and both the result view and its ok button are hidden.
        Host.Call("CreateMoResult.xianjiMos");
        Assert.Equal("确定献祭生物？", AppGlobal.UM.dialogisOK.titleTxt.text);
        Ok();
        Assert.Equal("献祭成功", Game.Message);
        Assert.False(UserInfoJH.userMonsters.ContainsKey("2"));
        Assert.False(Game.Shown("CreateMoester.resultGm"));
        Assert.False(Game.Shown("CreateMoester.ok"));
    }

    [Fact]
    public void MonsterPanelShowsEachMonsterAndSpendsStatPoints()
    {
        Game.NewPlayer(maoxianLevel: 11);
        CreateMonster();
        MonsterSelect ms = OpenMonsters();
        // Monster 1 plus the created one make two rows, and the panel opens on monster 1.
        Assert.Equal(2, ms.monsItemParent.childCount);
        Assert.Equal("兽族幼体", ms.nameJh.text);
        Assert.True(Game.Until(() => ms.lockGm.activeSelf));   // skill 1 of monster 1 is bound
        // Index 0 opens the description of monster 1's first skill.
        Host.Call("MonsterSelect.skillClick", "0");
        Assert.Contains("兽族之击", Txt(ms.SkillDescription.transform.Find("Text")));

        // Selecting the created monster shows strength 20 with growth +4.2 and 5 unspent points.
        ms.monsItemParent.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("深海娜迦", ms.nameJh.text);
        Assert.Equal("娜迦", ms.zhongzu.text);
        Assert.Equal("20 (<color='#FFA300FF'>+4.2</color>)", ms.liliang.text);
        Assert.Equal("5", ms.huigenTxt.text);

        Host.Call("MonsterSelect.showHuiGenDia");
        // Allocating with nothing assigned is refused. Adding and then removing a point returns to
        // zero. tuiJianHuiGen then puts all 5 points into strength and leaves 0.
        Host.Call("MonsterSelect.feiPeiClick");
        Assert.Equal("您还未分配属性", Game.Message);
        Host.Call("MonsterSelect.huigenClickAdd", "1");
        Host.Call("MonsterSelect.huigenClickJian", "1");
        Host.Call("MonsterSelect.tuiJianHuiGen");
        Assert.Equal("力量:5", ms.hgLiLiang.text);
        Assert.Equal("当前慧根:0", ms.hgHuiGen.text);
        // Applying gives strength 20 + 5 = 25, while the growth stays +4.2 and the unspent count
        // drops to 0.
        Host.Call("MonsterSelect.feiPeiClick");
        Assert.True(Game.Until(() => Game.Message == "分配成功"));
        Assert.Equal("25 (<color='#FFA300FF'>+4.2</color>)", ms.liliang.text);
        Assert.Equal("0", ms.huigenTxt.text);
    }

    [Fact]
    public void PanelToolsAreAskedForUntilOwned()
    {
        Game.NewPlayer(maoxianLevel: 11);
        MonsterSelect ms = OpenMonsters();
        (string call, string message)[] gates =
        {
            ("bianseClick", "改变颜色需要【彩虹之泪】"), ("xingGeConvet", "转换性格需要【性格宝石】"), ("zhuanSheng", "转生需要【转生罗盘】"),
            ("reloadYuanFenClick", "重置缘分需要【缘分结】"), ("gaiMingClick", "生物改名需要生物忘情石!"),
        };
        // No sacrifice has run, so each tool button answers with its own missing-item message,
        // checked pair by pair.
        foreach (var g in gates)
        {
            Host.Call("MonsterSelect." + g.call);
            Assert.Equal(g.message, Game.Message);
        }
        // Binding works in more steps than the other tools. It first lists the skills, and picking
        // one opens a confirmation. Only that confirmation's ok reports the missing item and opens
        // the quick-buy panel.
        Host.Call("MonsterSelect.bangDingSKillClick");
        ms.bangDingSkillDg.transform.Find("bg/sks").GetChild(0).GetComponent<Button>().onClick.Invoke();
        Host.Call("DialogisOK.okClick");
        Assert.Equal("绑定技能需要【技能绑定石】", Game.Message);
        Assert.True(Game.Until(() => Game.Shown("UIUtilManager.diamondExchangeUICtrl")));
    }

    [Fact]
    public void SacrificeGivesToolsThatRecolourChangePersonalityAndRebirth()
    {
        // The race picks which starter monster 1 is, and so the recoloured name expected below.
        // After the sacrifice only monster 1 remains, the reward dialog is open, and items 2004,
        // 2001 and 2002 are owned.
        Game.NewPlayer(maoxianLevel: 11, race: 3);
        MonsterSelect ms = SacrificeForTools();
        Assert.Equal(1, ms.monsItemParent.childCount);
        Assert.True(Game.Shown("UIUtilManager.wuPinJLDig"));
        Assert.True(JHDataTools.checkWuPin("2004") && JHDataTools.checkWuPin("2001") && JHDataTools.checkWuPin("2002"));

        // Each tool is used up on use: recolouring consumes 2004 and changes the monster's shown
        // name.
        Host.Call("MonsterSelect.bianseClick");
        Ok();
        Assert.Equal("变色成功", Game.Message);
        Assert.Equal("异色娜迦幼体", ms.nameJh.text);   // his own monster, changed
        Assert.False(JHDataTools.checkWuPin("2004"));

        // Changing the personality sets the trait text and leaves the recoloured name as it was.
        Host.Call("MonsterSelect.xingGeConvet");
        Ok();
        Assert.Equal("成功转换为：【聪明】性格", Game.Message);
        Assert.Equal("聪明", ms.xingGe.text);
        Assert.Equal("异色娜迦幼体", ms.nameJh.text);

        // Rebirth resets the level to 1 and leaves 3 unspent points. It consumes 2002 and grants
        // item 3001.
        Host.Call("MonsterSelect.zhuanSheng");
        Ok();
        Assert.Equal("转生成功", Game.Message);
        Assert.Equal("等级:1", ms.currentLevelTxt.text);
        Assert.Equal("3", ms.huigenTxt.text);
        Assert.False(JHDataTools.checkWuPin("2002"));
        Assert.True(JHDataTools.checkWuPin("3001"));
    }

    [Fact]
    public void ToolsBindASkillRefreshGrowthResetBondsAndOpenRenaming()
    {
        Game.NewPlayer(maoxianLevel: 11);
        MonsterSelect ms = SacrificeForTools();
        // The bind list's first entry is skill id 1, whose name appears in the confirmation.
        // Binding consumes item 1013 and closes the list.
        Host.Call("MonsterSelect.bangDingSKillClick");
        Transform sk = ms.bangDingSkillDg.transform.Find("bg/sks").GetChild(0);
        Assert.Equal("1", sk.GetComponent<PKCanMoInfoDown>().skid);
        sk.GetComponent<Button>().onClick.Invoke();
        Assert.Contains("【兽族之击】", AppGlobal.UM.dialogisOK.titleTxt.text);
        Ok();
        Assert.Equal("绑定成功", Game.Message);
        Assert.False(ms.bangDingSkillDg.activeSelf);
        Assert.False(JHDataTools.checkWuPin("1013"));

        // Refreshing growth consumes 2003 and shows the change per stat before anything is kept:
        // strength rises 1.3 and quickInfo falls 0.4.
        Host.Call("MonsterSelect.reloadAttClick");
        Ok();
        Transform bg = ms.sureRefreshObj.transform.Find("bg");
        Assert.Equal("(<color=#38F94AFF>↑1.3</color>)", Txt(bg.Find("strengthInfo/cg")));
        Assert.Equal("(<color=#DF7171FF>↓0.4</color>)", Txt(bg.Find("quickInfo/cg")));
        Assert.False(JHDataTools.checkWuPin("2003"));
        // Closing the comparison warns that the result will be dropped. doNewAtt keeps the result
        // instead, after which strength reads 18 with growth +2.5 and the comparison is hidden.
        Host.Call("MonsterSelect.canClose", "MonsterSelect.sureRefreshObj");
        Assert.Equal("退出后视为<color=red>放弃</color>本次刷新结果！确定退出？", AppGlobal.UM.dialogisOK.titleTxt.text);
        Host.Call("MonsterSelect.doNewAtt");
        Ok();
        Assert.Equal("已使用新成长", Game.Message);
        Assert.Equal("18 (<color='#2EA0FFFF'>+2.5</color>)", ms.liliang.text);
        Assert.False(ms.sureRefreshObj.activeSelf);

        // The bond rows are filled from the selectYuanFenInfo answer, so the wait covers that
        // answer and an idle UI before any row is read.
        Host.Call("MonsterSelect.yuanFenClick");
        Assert.True(Game.Until(() => ms.yuanFenGm.activeSelf && Game.Answered("Monster/selectYuanFenInfo") && Game.Idle()));
        Assert.Equal("与【青铜剑】同时装备", Txt(ms.yuanFenGm.transform.GetChild(1).Find("des")));
        Assert.Equal("敏捷+8", Txt(ms.yuanFenGm.transform.GetChild(2).Find("att")));
        // Resetting the bonds consumes 2005 and rewrites row 1's bonus.
        Host.Call("MonsterSelect.reloadYuanFenClick");
        Ok();
        Assert.Equal("缘分已重置", Game.Message);
        Assert.Equal("魔力+12", Txt(ms.yuanFenGm.transform.GetChild(1).Find("att")));
        Assert.False(JHDataTools.checkWuPin("2005"));

        // With the tool from the sacrifice owned, renaming opens the MGM entry view instead of
        // answering with a refusal.
        Host.Call("MonsterSelect.gaiMingClick");
        Assert.True(Game.Until(() => Game.Shown("MonsterSelect.MGM")));
    }

    [Fact]
    public void TurningTheMonsterIntoAHandbookEntryRemovesIt()
    {
        Game.NewPlayer(maoxianLevel: 11);
        MonsterSelect ms = OpenMonsters();
        // Converting the only monster empties the stored monsters and the panel, and gives item
        // 3002.
        Host.Call("MonsterSelect.totujianClick");
        Ok();
        Assert.Equal("已转为图鉴", Game.Message);
        Assert.Empty(UserInfoJH.userMonsters);
        Assert.Equal(0, ms.monsItemParent.childCount);
        Assert.True(JHDataTools.checkWuPin("3002"));
    }

    [Fact]
    public void ItemsBoughtOrGivenKeepTheirOwnIdsAndAMiniGameUsesNoneOfThem()
    {
        Game.NewPlayer(maoxianLevel: 11);
        // The gift code, the cell bought for slot 2 and the sacrifice's rewards all add to the
        // bag. Item 601 still carries the name and the count of 5 the gift code gave it.
        Game.RedeemGiftCode();
        Host.Open("CreateMoester");
        // Slot 2 holds no cell, so the quick-buy opens on that slot's cell type; one purchase sets
        // its count to 1.
        Host.Call("CreateMoester.addYs", "2");
        Assert.True(Game.Until(() => AppGlobal.UM.diamondExchangeUICtrl.exchangeImgName.text == "亡灵细胞"));
        Host.Call("DiamondExchangeUICtrl.queDing");
        Assert.True(Game.Until(() => Game.Text("CreateMoester/txtCount2") == "1"));
        SacrificeForTools();   // 3 普通细胞 more, then a 性格宝石
        Assert.Equal("进化石", UserInfoJH.userWupinList["601"].name);
        Assert.Equal(5, UserInfoJH.userWupinList["601"].count);
        // Starting the mini-game spends a game coin and leaves item 2001 in the bag.
        Host.Call("OtherGameManager.openBom");
        Assert.True(Game.Said("消耗游戏币x1，游戏开始"));
        Assert.True(JHDataTools.checkWuPin("2001"));
    }

    [Fact]
    public void AnyMonstersDetailsShowAndHoldingASkillReadsIt()
    {
        Game.NewPlayer(maoxianLevel: 11);
        CanMonsterInfo info = AppGlobal.UM.canMonsterInfo;
        // Any monster id can be loaded into the shared detail card. The card is filled on the
        // answer, so the waits poll its name.
        Host.Call("CanMonsterInfo.getMonsterInfo", "1");   // his own card
        Assert.True(Game.Until(() => info.nameJh.text == "兽族幼体"));
        Host.Call("CanMonsterInfo.getMonsterInfo", "900");
        Assert.True(Game.Until(() => info.nameJh.text == "远古巨龙"));
        // For id 900 the card shows level 30 with 20 of 3100 experience, its trait, and 2
        // refreshes left.
        Assert.True(info.mInfo.activeSelf);
        Assert.Equal("等级:30(<size=20>20/3100</size>)", info.level.text);
        Assert.Equal("性格:胆小", info.xinggeTxt.text);
        Assert.Equal("可刷新数:2", info.canRe.text);

        // The third skill slot holds skill id 2. Holding it for 0.2 seconds writes its
        // description, and once the press ends the description's panel is hidden again while the
        // slot stays.
        PKCanMoInfoDown sk = GameObject.Find("Window/dialog/canMonsterInfo/sksParent/sk2").GetComponent<PKCanMoInfoDown>();
        Assert.Equal("2", sk.skid);
        Host.Press("Window/dialog/canMonsterInfo/sksParent/sk2", 0.2f);
        Assert.Contains("亡灵之击", sk.descriptionGm.text);
        Assert.Contains("发动时机:<color=#00FFD4FF>攻击时", sk.descriptionGm.text);
        Assert.False(sk.descriptionGm.transform.parent.gameObject.activeSelf);
        Assert.True(sk.gameObject.activeSelf);
    }

    [Fact]
    public void FormationTakesADraggedMonsterAndWantsASecondAtLevelTwo()
    {
        // At level 2 the formation expects a second monster, so closing with only one deployed is
        // refused.
        Game.NewPlayer(level: 2, maoxianLevel: 11);
        CreateMonster();
        Host.Open("BuZhenSelectMonster");
        Engine.Run(0.2f);
        Assert.Equal("1/1", Game.Text("BuZhenSelectMonster.pageTxt"));
        Host.Call("BuZhenSelectMonster.closeBuZhen", "Window/dialog/buZhens");
        Assert.Equal("请上阵第2只生物噢！", Game.Message);

        // Dragging the created monster's row onto position 2 deploys it: pkPostion becomes 2 and
        // the row's child 2 turns on.
        Host.Drag("Window/dialog/buZhens/parentGw/1/1", 40, 120, "Window/dialog/buZhens/postions/2");
        Assert.True(Game.Until(() => Game.Message == "上阵成功"));
        Assert.Equal(2, UserInfoJH.userMonsters["2"].pkPostion);
        Assert.True(GameObject.Find("Window/dialog/buZhens/parentGw/1").transform.GetChild(2).gameObject.activeSelf);
        Host.Call("BuZhenSelectMonster.showMonsterInfo", "1");
        // The expected rating comes from getPingJia(2.4f) itself, so only the name and the
        // formatting are fixed here. The skills text ends each name with a space.
        Assert.Equal("深海娜迦  <color=red>" + JhDataInfo.getPingJia(2.4f) + "</color>", Game.Text("BuZhenSelectMonster.nameJh"));
        Assert.Equal("娜迦之击 亡灵之击 兽族之击 ", Game.Text("BuZhenSelectMonster.skills"));

        // With two monsters deployed, closing is allowed and the formation view goes away.
        Host.Call("BuZhenSelectMonster.closeBuZhen", "Window/dialog/buZhens");
        Assert.True(Game.Until(() => !Game.Shown("BuZhenSelectMonster")));
    }

    [Fact]
    public void CapturingAWildMonsterAddsItAfterTheChainShakes()
    {
        Game.NewPlayer(maoxianLevel: 11);
        // a bomberman round for a game coin, ended on the player's own bomb; its upload offers a capture
        Host.Call("OtherGameManager.openBom");
        Assert.True(Game.Until(() => BombGameCtrl.instance != null && BombGameCtrl.instance.gameObject.activeInHierarchy));
        Engine.Run(0.2f);
        Host.Click("BombGameCtrl.startAndExitBtn");
        Host.Call("BombGameCtrl.dropBomb");
        // The wait for the round's end carries a limit of 4 instead of the default. The start/exit
        // button then leaves the round, and the capture view appears.
        Assert.True(Game.Until(() => BombGameCtrl.instance.startUI.activeSelf, 4));
        Host.Click("BombGameCtrl.startAndExitBtn");
        Assert.True(Game.Until(() => Object.FindObjectOfType<BuZhuo>() != null));
        // The monster is stored as key 2 before the success dialog shows, and the dialog is given
        // a limit of 8.
        Host.Call("BuZhuo.buzhuo");
        Assert.True(Game.Until(() => UserInfoJH.userMonsters.ContainsKey("2")));
        Assert.Equal("林地狼", UserInfoJH.userMonsters["2"].name);
        Assert.True(Game.Until(() => AppGlobal.UM.dialogisOK.titleTxt.text == "恭喜你捕抓成功", 8));
        Assert.Equal("捕捉成功,获得了【林地狼】", Game.Message);
        // Confirming the dialog removes the capture view.
        Host.Call("DialogisOK.okClick");
        Engine.Run(0.2f);
        Assert.Null(Object.FindObjectOfType<BuZhuo>());
    }

    [Fact]
    public void AvatarAndPlayerNameChange()
    {
        Game.NewPlayer("旧名字", maoxianLevel: 11);
        CreateMonster();
        // The instance is taken before opening. Monster 1 and the created monster give two heads
        // to pick from.
        ChangeHead ch = (ChangeHead)Host.Instance("ChangeHead");
        Host.Open("ChangeHead");
        Assert.Equal(2, ch.headList.childCount);
        // Submitting without a pick is refused. Picking row 1 sets HeadId to 14 once the answer
        // arrives.
        Host.Call("ChangeHead.submit");
        Assert.Equal("请选择要更换的头像", Game.Message);
        ch.headList.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Host.Call("ChangeHead.submit");
        Assert.True(Game.Until(() => Game.Message == "更换头像成功"));
        Assert.Equal("14", AppGlobal.UM.HeadId);

        // Renaming without the tool is refused, and SacrificeForTools then supplies it.
        Host.Open("GaiMing");
        Host.Set("GaiMing.newNickName", "新名字");
        Host.Call("GaiMing.submit");
        Assert.Equal("改变名需要【忘情石】", Game.Message);
        SacrificeForTools();
        Host.Open("GaiMing");
        // The 8-character name is outside the allowed length. The 3-character one passes: it
        // updates the shown nickname, consumes item 9 and closes the form.
        Host.Set("GaiMing.newNickName", "一个太长的新名字");
        Host.Call("GaiMing.submit");
        Assert.Equal("你的名字应该大于2个字符小于6位", Game.Message);
        Host.Set("GaiMing.newNickName", "新名字");
        Host.Call("GaiMing.submit");
        Assert.True(Game.Until(() => Game.Message == "改名成功"));
        Assert.Equal("新名字", AppGlobal.UM.nickName.text);
        Assert.False(JHDataTools.checkWuPin("9"));
        Assert.False(Game.Shown("GaiMing"));
    }

    [Fact]
    public void AdventureOpensUnlockedChaptersAndListsTheirStarRewards()
    {
        // Adventure level 13 unlocks chapters 1 and 2 only, so chapter 3 answers with its unlock
        // condition.
        Game.NewPlayer(maoxianLevel: 13);
        Adventure ad = (Adventure)Host.Instance("Adventure");
        Host.Open("MapControl");
        Host.Call("Adventure.openLevel", "3");
        Assert.Equal("通关白杨谷后开启", Game.Message);
        Host.Call("Adventure.openLevel", "2");
        Assert.True(Game.Until(() => ad.levelList[1].activeSelf && !ad.maps.activeSelf));
        Assert.Equal("3", Txt(ad.levelList[1].transform.Find("AllStart")));   // the login's stars of levels 11-12
        // The reward panel's star sum follows the chapter currently open, so it reads 3 here and
        // 15 after switching to chapter 1.
        ad.RewardBt.onClick.Invoke();
        Assert.True(Game.Until(() => ad.rewardPanel.activeSelf && Game.Idle()));
        Assert.Equal("3", Txt(ad.rewardPanel.transform.Find("Bg/StarSum")));   // chapter 2's rewards count chapter 2's stars
        Host.Call("Adventure.openLevel", "1");
        Assert.True(Game.Until(() => ad.levelList[0].activeSelf));
        Assert.Equal("15", Txt(ad.levelList[0].transform.Find("AllStart")));   // the login's stars of levels 1-10

        // Chapter 1 has three reward rows. Row 0 needs 10 stars and gives 5. Row 2 is already
        // claimed. Row 1 needs 20, which 15 stars do not reach.
        ad.RewardBt.onClick.Invoke();
        Transform rows = ad.rewardPanel.transform.Find("GetRewardItem/content");
        Assert.True(Game.Until(() => rows.childCount == 3 && Game.Idle()));
        Assert.True(ad.rewardPanel.activeSelf);
        Assert.Equal("15", Txt(ad.rewardPanel.transform.Find("Bg/StarSum")));
        Assert.Equal("总星级达到10可领取", Txt(rows.GetChild(0).Find("TipsBlack/tips")));
        Assert.Equal("X5", Txt(rows.GetChild(0).Find("RewardImagePanel").GetChild(1).Find("Text")));
        Assert.Equal("已领取", rows.GetChild(2).Find("GetBt").GetComponentInChildren<Text>().text);
        rows.GetChild(1).Find("GetBt").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("对不起，你的星级数不足20", Game.Message);
        // Claiming row 0 destroys that row object, so the wait tests the old reference against
        // Unity's null. Only then are the rebuilt row 0, the reward dialog and item 701 checked.
        Transform row = rows.GetChild(0);
        row.Find("GetBt").GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Until(() => row == null && Game.Idle()));
        Assert.Equal("已领取", rows.GetChild(0).Find("GetBt").GetComponentInChildren<Text>().text);
        Assert.True(AppGlobal.UM.wuPinJLDig.gameObject.activeSelf);
        Assert.True(UserInfoJH.userWupinList.ContainsKey("701"));
    }
}
