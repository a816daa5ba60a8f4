/*
 * Drives the chat, friends, small dialogs, the snake mini-game and friend fights through their
 * player-facing entry points, then checks what ends up on screen and in UserInfoJH. Each test
 * starts a fresh player with Game.NewPlayer and triggers UI methods by name through Host.Call,
 * Host.Set, Host.Click, Host.Open and Host.Key. Results arrive asynchronously, so the tests wait
 * with Game.Until before reading components found with Object.FindObjectOfType. Engine.Step and
 * Engine.Run move time forward, and the rate limit, the polls and the animations depend on that.
 * Tests that touch friend data first point JH_DATA_PATH at a new temporary folder, so each run
 * starts from its own data folder.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The chat's channel tabs, the ticker and public chat, as the Player reaches them; the classes below cover friends,
/// the assistant and small dialogs, the snake game and fights with friends.
public class ChatTests
{

    /// The chat rows under a list, newest first: "nick|content".
    static string[] Rows(Transform parent)
    {
        // Children without a CharItem and hidden rows are dropped, and the rest keep their child
        // order. Nick and content are joined with "|" so one string comparison checks both.
        return parent.Cast<Transform>().Select(t => t.GetComponent<CharItem>()).Where(c => c != null && c.gameObject.activeSelf)
            .Select(c => c.nickName.text + "|" + c.content.text).ToArray();
    }

    /// <summary>
    /// Looked up again on every read, so it always follows the ChatGetMessage instance that is open
    /// now.
    /// </summary>
    static Transform ChatList { get { return Object.FindObjectOfType<ChatGetMessage>().content; } }

    /// <summary>
    /// Builds the button path from the index. In these tests, 4 lists the rumor rows, 2 needs a
    /// tribe and 1 brings back the world rows.
    /// </summary>
    static void Tab(int i) { Host.Call("ChatGetMessage.leftClick", "ChatGetMessage/btns" + i); }

    [Fact]
    public void ChatTabsListTheChannelsAndTheTickerShowsTheNewest()
    {
        Game.NewPlayer(level: 20, maoxianLevel: 30);
        // The ticker fills in only after the messages arrive, so the exact text is compared only
        // once it is non-empty.
        Assert.True(Game.Until(() => Game.Text("ScrollDialog.scrollText").Length > 0));
        // Line breaks are removed so the check does not depend on how the ticker wraps. The first
        // entry's content keeps its first ten characters, "有人一起打部落bos", and then "...".
        Assert.Equal("<color=#00F4FFFF>远古巨龙</color>:有人一起打部落bos...<color=#00F4FFFF>系统</color>:欢迎来到达尔文进化岛...", Game.Text("ScrollDialog.scrollText").Replace("\n", ""));
        Host.Call("ChatGetMessage.open");
        Assert.True(Game.Shown("ChatGetMessage"));
        Assert.Equal("远古巨龙<color=white>[世界]</color>|有人一起打部落boss吗？", Rows(ChatList)[0]);
        Tab(4);
        // Both the row count and the rumor prefix are awaited, because the list refreshes some
        // time after the tab switch.
        Assert.True(Game.Until(() => Rows(ChatList).Length == 2 && Rows(ChatList)[0].StartsWith("传闻")));
        Assert.Equal("传闻|玩家【远古巨龙】进化出了传说生物【远古巨龙王】！", Rows(ChatList)[0]);
        Tab(2);
        // The player has no tribe, so pressing this tab only shows the notice.
        Assert.Equal("你尚未加入部落噢！快加加入组织吧！", Game.Message);
        Tab(1);
        Assert.True(Game.Until(() => Rows(ChatList).Length == 2 && !Rows(ChatList)[0].StartsWith("传闻")));
        // Twelve seconds spans several polls. The count staying at 2 shows that polled messages
        // already listed are not added again.
        Engine.Run(12);
        Assert.Equal(2, Rows(ChatList).Length);   // the polls bring no copies
    }

    [Fact]
    public void PublicChatSendsTextAndCardsButNotEmptyOrTooFast()
    {
        Game.NewPlayer("说话人", level: 20, maoxianLevel: 30);
        Host.Call("ChatGetMessage.open");
        Host.Call("ChatGetMessage.sendMessageJH");
        // An empty input is refused before anything is sent.
        Assert.Equal("请输入聊天内容", Game.Message);
        Host.Set("ChatGetMessage.contxt", "卖外挂了");
        Host.Call("ChatGetMessage.sendMessageJH");
        // The refusal names the banned word it found.
        Assert.Equal("操作失败,含有违禁字:外挂", Game.Message);
        Host.Set("ChatGetMessage.contxt", "大家好");
        Host.Call("ChatGetMessage.sendMessageJH");
        // The message is listed locally at once, and the server's answer is awaited separately
        // below.
        Assert.Equal("<color=white>[世界]</color>说话人|大家好", Rows(ChatList)[0]);
        Assert.True(Game.Until(() => Game.Answered("Chat/sendMessage")));
        // A card sent right after the text message falls within the five-second limit and is
        // refused.
        Host.Call("ChatGetMessage.openMonster", "ChatGetMessage");
        Host.Call("ChatSelectMos.sendMsg");
        Assert.Equal("你说话太快了，休息5秒吧！", Game.Message);
        // After five seconds of game time, sending is allowed again.
        Engine.Run(5);
        Host.Call("ChatGetMessage.openMonster", "ChatGetMessage");
        // The creature picker shows the race of the player's starting creature.
        Assert.Equal("种族:兽族", Host.Target("ChatSelectMos.zhongzu").GetComponent<Text>().text);
        // The item tab keeps the picker open and only changes its title. ShowMon switches back
        // before the creature card is sent.
        Host.Click("ChatSelectMos/bg/ShowWuPin");
        Assert.True(Game.Shown("ChatSelectMos"));
        Assert.Equal("展示物品", Game.Text("ChatSelectMos/bg/PanelName"));
        Host.Click("ChatSelectMos/bg/ShowMon");
        Host.Call("ChatSelectMos.sendMsg");
        // A creature card is posted as its name in brackets and colour tags, under the player's
        // nick.
        Assert.Equal("<color=white>[世界]</color>说话人|<color=#2800FFFF>【兽族幼体】</color>", Rows(ChatList)[0]);
        // The picker closes itself after a successful send.
        Assert.True(Game.Until(() => Object.FindObjectOfType<ChatSelectMos>() == null));
    }
}
/// Friends, private chat, system messages.
public class FriendTests
{

    /// <summary>
    /// Looked up again on every read, because the friends screen is opened and closed within the
    /// tests.
    /// </summary>
    static FirendsControls FC { get { return Object.FindObjectOfType<FirendsControls>(); } }

    /// <summary>
    /// Returns null when no row has that nick. Tests use this both to wait for a row to appear and
    /// to prove it is gone.
    /// </summary>
    static FirendItem Row(string nick)
    {
        return FC.firendItParent.Cast<Transform>().Select(t => t.GetComponent<FirendItem>()).FirstOrDefault(f => f != null && f.nickName.text == nick);
    }

    /// <summary>
    /// Nick and content are joined with no separator, unlike Rows in ChatTests, and hidden rows are
    /// not filtered out.
    /// </summary>
    static string[] Said() { return FC.contentParent.Cast<Transform>().Select(t => t.GetComponent<CharItem>()).Where(c => c != null).Select(c => c.nickName.text + c.content.text).ToArray(); }

    /// <summary>
    /// A GUID in "N" format (32 hex digits, no hyphens) makes each call's folder name unique.
    /// </summary>
    static void DataPath() { System.Environment.SetEnvironmentVariable("JH_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jh-data-" + System.Guid.NewGuid().ToString("N"))); }

    [Fact]
    public void FriendsOpenAtFoodChainNineteen()
    {
        // Level 5 is below the required food-chain stage, so opening the add-friend screen shows
        // the notice and leaves it closed.
        Game.NewPlayer(level: 5, maoxianLevel: 30);
        Host.Open("AddFriend");
        Assert.Equal("开启好友功能需要食物链达到19段，快去提升食物链吧！", Game.Message);
        Assert.False(Game.Shown("AddFriend"));
    }

    [Fact]
    public void RecommendedFriendIsAddedThenChattedWithAndDeleted()
    {
        DataPath();
        Game.NewPlayer("交友者", level: 20, maoxianLevel: 30);
        Assert.True(Game.Until(() => UserInfoJH.friends.ContainsKey("20002")));   // the stranger who wrote, listed before the screen opens
        Host.Open("FirendsControls");
        Host.Open("AddFriend");
        // Recommendations load asynchronously. Waiting for the second entry also makes sure the
        // first has been filled in.
        Assert.True(Game.Until(() => Game.Text("AddFriend/tJFriends1/nickName") == "娜迦公主"));
        Assert.Equal("远古巨龙", Game.Text("AddFriend/tJFriends0/nickName"));
        Assert.Equal("vip2", Game.Text("AddFriend/tJFriends0/vipIt"));
        // An empty nickname is refused.
        Host.Call("AddFriend.addFriend");
        Assert.Equal("请输入好友昵称", Game.Message);
        // The name is padded with spaces, yet the row appears under the bare name, so the input is
        // trimmed before the request.
        Host.Set("AddFriend.nickNameTxt", "  林小花  ");
        Host.Call("AddFriend.addFriend");
        Assert.True(Game.Until(() => Row("林小花") != null));
        Assert.True(UserInfoJH.friends.Values.Single(f => f.nickName == "林小花").isFriend);
        // Adding recommendation 0 turns uid 20002 into a friend, so that entry is the stranger who
        // wrote earlier.
        Host.Call("AddFriend.addTJ", "0");
        Assert.True(Game.Until(() => UserInfoJH.friends["20002"].isFriend));

        // Clicking the row selects that conversation and updates the title.
        Row("远古巨龙").bt.onClick.Invoke();
        Assert.Equal("正在与 远古巨龙 聊天中...", FC.firendName.text);
        Host.Set("FirendsControls.sendContxt", "明天一起打副本");
        Host.Call("FirendsControls.sendMsg");
        // Said()[0] is the newest line, so the sent text is shown at once under the player's own
        // nick.
        Assert.Equal("交友者:明天一起打副本", Said()[0]);
        Host.Call("FirendsControls.openMonster", "FirendsControls");
        Host.Call("ChatSelectMos.sendMsg");
        Assert.Equal("交友者:<color=#2800FFFF>【兽族幼体】</color>", Said()[0]);
        // One request per message: the text and the creature card.
        Assert.True(Game.Until(() => Game.Log.Count(l => l.Contains("Chat/sendFirendMsg")) == 2));
        // Three stored messages for 20002: the one that came in plus the two sent here.
        Assert.Equal(3, FC.readContentWithUid("20002").Count);

        Host.Call("FirendsControls.deleteFirend");
        Assert.True(Game.Until(() => Game.Message == "删除好友成功"));
        // One frame lets the list rebuild after the deletion before the checks below.
        Engine.Step();
        Assert.False(UserInfoJH.friends.ContainsKey("20002"));
        Assert.Null(Row("远古巨龙"));
        // With the friend gone, the selection falls back to the system messages.
        Assert.Equal("系统消息", FC.firendName.text);
        Host.Call("FirendsControls.deleteFirend");   // pressed again on the system messages
        Assert.True(Game.Until(() => Game.Message == "好友不存在"));
    }

    [Fact]
    public void StrangerWhoWroteIsAddedFromTheirConversation()
    {
        DataPath();
        Game.NewPlayer("领奖者", level: 20, maoxianLevel: 30);
        Assert.True(Game.Until(() => UserInfoJH.friends.ContainsKey("20002")));
        Host.Open("FirendsControls");
        // One frame lets the friend list build before its rows are counted.
        Engine.Step();
        // The stranger appears once, even though they are known both as a friend entry and as a
        // sender.
        Assert.Single(FC.firendItParent.Cast<Transform>(), t => t.GetComponent<FirendItem>()?.nickName.text == "远古巨龙");
        // The system messages are selected by default, and their sender is tinted red.
        Assert.Contains("<color=#FF4C4CFF>系统消息</color>竞技场周奖励：仇恨令x1，请查收", Said());
        // Replying while the system messages are selected is refused.
        Host.Call("FirendsControls.sendMsg");
        Assert.Equal("系统好像并不想搭理你，快去添加好友吧！", Game.Message);

        Row("远古巨龙").bt.onClick.Invoke();
        // A non-friend is marked "(陌生人)" in the conversation title.
        Assert.Equal("正在与 远古巨龙(陌生人) 聊天中...", FC.firendName.text);
        Assert.Equal("远古巨龙:你好，交个朋友吧", Said()[0]);
        // Thirty seconds of game time spans at least one poll, and the greeting must still appear
        // only once.
        Engine.Run(30);
        Assert.Single(Said(), "远古巨龙:你好，交个朋友吧");   // the next poll brings no copy
        // The add button shows only while the selected partner is not a friend, and it hides once
        // they are added.
        Assert.True(FC.addToFriendGm.activeSelf);
        Host.Call("FirendsControls.addFriend");
        Assert.True(Game.Until(() => Game.Message == "添加好友成功"));
        Assert.True(UserInfoJH.friends["20002"].isFriend);
        Assert.False(FC.addToFriendGm.activeSelf);
    }
}

/// The assistant, the cell tooltip, the ID check, feedback and the evolution animation.
public class DialogTests
{
    /// <summary>
    /// Reads the Text of the named child of each grid item. A missing child makes Find return null
    /// and GetComponent throw.
    /// </summary>
    static string[] Items(SmallAssistant sa, string text)
    {
        return sa.itemGrid.Cast<Transform>().Where(t => t != null).Select(t => t.Find(text).GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void AssistantListsWaysToGetStrongerJumpsToTheFeatureAndIntroducesTheRaces()
    {
        Game.NewPlayer(level: 20, maoxianLevel: 30);
        Host.Open("dialog/assistant");
        // One frame lets the grid fill after the dialog opens.
        Engine.Step();
        SmallAssistant sa = Object.FindObjectOfType<SmallAssistant>();
        // The first list has seven entries.
        Assert.Equal(7, Items(sa, "Name").Length);
        Assert.Equal("挑战冒险关卡升级", Items(sa, "Name")[0]);
        // Each toggle switch needs a frame before the grid shows the new list.
        Host.Set("SmallAssistant/TogList1", "on");
        Engine.Step();
        Assert.Equal("冒险关卡内小游戏", Items(sa, "Name")[0]);
        // The race toggle lists seven races with their descriptions in the Info text.
        Host.Set("SmallAssistant.togZhongZu", "on");
        Engine.Step();
        Assert.Equal(7, Items(sa, "Info").Length);
        Assert.StartsWith("亡灵偏会使用毒", Items(sa, "Info")[0]);
        Host.Set("SmallAssistant/TogList0", "on");
        Engine.Step();
        // The first entry's button opens the feature it names (the map) and closes the assistant.
        sa.itemGrid.GetChild(0).Find("Button").GetComponent<Button>().onClick.Invoke();
        Assert.True(Game.Shown("MapControl"));
        Assert.True(Game.Until(() => Object.FindObjectOfType<SmallAssistant>() == null));
    }

    [Fact]
    public void HoldingACellSlotShowsWhatItIs()
    {
        Game.NewPlayer(level: 20, maoxianLevel: 30);
        Host.Open("CreateMoester");
        CreateItemDown cell = Object.FindObjectOfType<CreateItemDown>();
        // A 0.3-second hold is too short, so no tooltip text is set.
        Host.Press("CreateItemDown", 0.3f);
        Assert.Equal("", cell.txt.text);
        bool shown = false;
        // The dialog hides again when the press ends, so a per-tick handler records whether it was
        // visible at any moment during the one-second hold.
        System.Action<float> watch = dt => shown |= cell.dialog.gameObject.activeSelf;
        Engine.Tick += watch;
        Host.Press("CreateItemDown", 1f);
        Engine.Tick -= watch;
        Assert.True(shown);
        // The text stays set after release, while the dialog itself is hidden again.
        Assert.Equal("普通细胞\n<color=green>普通的细胞</color>", cell.txt.text);
        Assert.False(cell.dialog.gameObject.activeSelf);
    }

    [Fact]
    public void IdCardCheckNeedsAnAdultWithAValidNumber()
    {
        Game.NewPlayer(level: 20, maoxianLevel: 30);
        Host.Open("CheckIdCard");
        Host.Set("CheckIdCard.nickNmae", "张三");
        // The birth year 1949 makes the holder an adult.
        Host.Set("CheckIdCard.IdNum", "11010519491231002X");
        Host.Call("CheckIdCard.checkCard");
        Assert.Equal("验证成功", Game.Message);
        // A successful check stores 1 under "idCard" followed by the user id.
        Assert.Equal(1, PlayerPrefs.GetInt("idCard" + AppGlobal.USER_ID));
        Engine.Step();
        Assert.Null(Object.FindObjectOfType<CheckIdCard>());
        Host.Open("CheckIdCard");
        Host.Set("CheckIdCard.nickNmae", "李四");
        // The birth year is ten years before now, so the holder is a minor. A bad format and a
        // minor share one message.
        Host.Set("CheckIdCard.IdNum", "110105" + (System.DateTime.Now.Year - 10) + "0101001X");
        Host.Call("CheckIdCard.checkCard");
        Assert.Equal("身份证格式不正确/未成年", Game.Message);
    }

    [Fact]
    public void FeedbackIsThankedAndClosed()
    {
        Game.NewPlayer(level: 20, maoxianLevel: 30);
        Host.Open("SubmitJY");
        // Submitting with nothing filled in is still thanked, and the dialog is gone one frame
        // later.
        Host.Call("SubmitJY.submit");
        Assert.Equal("你的建议已经提交，感谢您宝贵的意见", Game.Message);
        Engine.Step();
        Assert.Null(Object.FindObjectOfType<SubmitJY>());
    }

    [Fact]
    public void EvolutionAnimationEndsWithTheNewSkillAndACloseButton()
    {
        Game.NewPlayer(level: 20, maoxianLevel: 30);
        Game.RedeemGiftCode();
        Host.Open("Backpacks");
        // Half a second lets the backpack load before an item is clicked.
        Engine.Run(0.5f);
        Host.Call("Backpacks.wuPinClick", "2");
        Host.Call("Backpacks.dialogOkClick");   // the stone asks for a monster
        Host.Click("CoMonSelectUI.seleParent/seleItem(Clone)/modelButtn");
        Host.Call("CoMonSelectUI.okClick");
        evolution evo = null;
        Assert.True(Game.Until(() => (evo = Object.FindObjectOfType<evolution>()) != null));
        Assert.Equal("兽族幼体进阶为兽族战士", evo.resultTxt.text);
        // The creature's new name is saved before the animation has finished.
        Assert.Equal("兽族战士", UserInfoJH.userMonsters["1"].name);
        Transform close = evo.transform.Find("Close");
        // Close is hidden by hand so that the wait proves the animation turns it back on, within
        // eight seconds.
        close.gameObject.SetActive(false);
        Assert.True(Game.Until(() => close.gameObject.activeSelf, 8));
        Assert.True(evo.transform.Find("Skill").gameObject.activeSelf);
        // By the end, fragment 3 is hidden while the skill panel is shown.
        Assert.False(evo.Fragments[3].gameObject.activeSelf);
        close.GetComponent<Button>().onClick.Invoke();
        Engine.Step();
        Assert.Null(Object.FindObjectOfType<evolution>());
    }
}

/// The snake mini-game and the developer shortcut that opens a mini-game.
public class SnakeTests
{
    /// <summary>
    /// Only children of thingsLayer that carry a SnakeItem count, whatever their type.
    /// </summary>
    static SnakeItem[] Things() { return SnakeGameCtrl.instance.thingsLayer.Cast<Transform>().Select(t => t.GetComponent<SnakeItem>()).Where(s => s != null).ToArray(); }

    /// <summary>
    /// Returns null when no item of that type is on the layer.
    /// </summary>
    static SnakeItem Find(SnakeType t) { return Things().FirstOrDefault(s => s.s_type == t); }

    /// One step of the joystick toward the apple (never straight back, never out of the grid).
    static void SteerToApple(SnakeItem head, SnakeItem apple)
    {
        // Rows are closed first, then columns. With the apple in the same row and column, the
        // result is Right.
        SnakeDir want = apple.s_row < head.s_row ? SnakeDir.Up : apple.s_row > head.s_row ? SnakeDir.Down
            : apple.s_col < head.s_col ? SnakeDir.Left : SnakeDir.Right;
        // Directions whose values differ by 2 are treated as opposite. For example, with the head
        // moving Down and the apple above, Up is swapped for Right when the head's column is below
        // 13, otherwise for Left.
        if (System.Math.Abs(want - head.s_dir) == 2)
            want = want == SnakeDir.Up || want == SnakeDir.Down ? (head.s_col < 13 ? SnakeDir.Right : SnakeDir.Left) : (head.s_row < 7 ? SnakeDir.Down : SnakeDir.Up);
        // On both axes, +1 means Up or Right, and each key is held for 0.05 seconds.
        if (want == SnakeDir.Up || want == SnakeDir.Down) Host.Key("Vertical", 0.05f, want == SnakeDir.Up ? 1 : -1);
        else Host.Key("Horizontal", 0.05f, want == SnakeDir.Right ? 1 : -1);
    }

    [Fact]
    public void SnakeEatsGrowsDropsAThingDiesAndUploadsItsScore()
    {
        Game.NewPlayer(level: 20, maoxianLevel: 30);
        Host.Call("OtherGameManager.openTanChiShe");
        Assert.True(Game.Until(() => Object.FindObjectOfType<SnakeGameCtrl>() != null));
        SnakeGameCtrl game = Object.FindObjectOfType<SnakeGameCtrl>();
        Engine.Step();
        Assert.Equal("当前得分:0", game.scoreText.text);
        Host.Click("SnakeGameCtrl.startPanel/BeginButton");
        Assert.False(game.startPanel.activeSelf);
        // The loop is capped at 400 steps so a stuck run fails on the assertion below instead of
        // looping forever.
        for (int i = 0; i < 400 && game.scoreText.text != "当前得分:400"; i++) SteerToApple(Find(SnakeType.Head), Find(SnakeType.Food));
        Assert.Equal("当前得分:400", game.scoreText.text);
        Assert.Equal(2, Things().Count(s => s.s_type == SnakeType.Body));
        // Exactly one item with no type carries a sprite: the thing dropped during play.
        Assert.Single(Things(), s => s.s_type == SnakeType.None && s.img.overrideSprite != null);

        SnakeItem head = Find(SnakeType.Head);
        // Turns the head off the path it was steering and waits up to ten seconds for the game to
        // end.
        Host.Key(head.s_dir == SnakeDir.Down ? "Horizontal" : "Vertical", 0.05f, 1);
        Assert.True(Game.Until(() => game.startPanel.activeSelf, 10));
        Assert.Equal("游戏结束\n本轮游戏你获得了400分", game.startPanel.transform.Find("TipsText").GetComponent<Text>().text);
        // The gold is read before the upload so the reward can be checked as exactly +200.
        string gold = AppGlobal.UM.jinBi.text;
        Host.Click("SnakeGameCtrl.startPanel/BeginButton");
        Assert.True(Game.Until(() => Game.Message == "成绩上传成功，获得奖励"));
        Assert.Equal((int.Parse(gold) + 200).ToString(), AppGlobal.UM.jinBi.text);
        Engine.Step();
        Assert.Null(Object.FindObjectOfType<SnakeGameCtrl>());
    }

    [Fact]
    public void DeveloperShortcutOpensTheEatGame()
    {
        Game.NewPlayer(level: 20, maoxianLevel: 30);
        Host.Call("TestOpenSmallGame.ShowGame");
        Eat_Mananger eat = Object.FindObjectOfType<Eat_Mananger>();
        Assert.NotNull(eat);
        // The eat game is wired to the scene's OtherGameManager and placed under Window, and the
        // loading overlay stays up.
        Assert.Same(Object.FindObjectOfType<OtherGameManager>(), eat.otherGameManager);
        Assert.Equal("Window", eat.transform.parent.name);
        Assert.True(AppGlobal.UM.loding.gameObject.activeSelf);
        Host.Call("TestOpenSmallGame.ShowFlyGame");
        Host.Call("TestOpenSmallGame.ShowTankeGame");
        Assert.Same(eat.otherGameManager, Object.FindObjectOfType<FlyPlayerController>().otherGameManager);   // the score uploader of the game's end
        Assert.Same(eat.otherGameManager, Object.FindObjectOfType<TankGameCtrl>().otherGameManager);
    }
}

/// Fights with friends and the battle screen that plays them.
public class FriendBattleTests
{
    static FirendsControls FC { get { return Object.FindObjectOfType<FirendsControls>(); } }
    static PKControl PC { get { return Object.FindObjectOfType<PKControl>(); } }

    /// The friends screen with the stranger who wrote, made a friend and chosen.
    static void ChooseFriend()
    {
        // Gives each run its own data folder, like DataPath in FriendTests.
        System.Environment.SetEnvironmentVariable("JH_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "jh-data-" + System.Guid.NewGuid().ToString("N")));
        Host.Open("FirendsControls");
        FirendItem row = null;
        Assert.True(Game.Until(() => (row = FC.firendItParent.Cast<Transform>().Select(t => t.GetComponent<FirendItem>()).FirstOrDefault(f => f != null && f.nickName.text == "远古巨龙")) != null));
        // The head image also selects the stranger's conversation, which addFriend then uses.
        row.headImg.onClick.Invoke();
        Host.Call("FirendsControls.addFriend");
        Assert.True(Game.Until(() => Game.Message == "添加好友成功"));
    }

    [Fact]
    public void FriendlyFightPlaysEveryRoundAndShowsTheWin()
    {
        // Race 1 gives the player a 亡灵幼体, which is checked after the fight.
        Game.NewPlayer("挑战者", level: 20, maoxianLevel: 30, race: 1);
        ChooseFriend();
        Host.Call("FirendsControls.friendPk");
        Assert.True(Game.Until(() => PC.isPking));
        Assert.False(Game.Shown("FirendsControls"));
        Assert.StartsWith("挑战者\n", PC.nameTxts[0].text);
        Assert.StartsWith("远古巨龙\n", PC.nameTxts[1].text);
        // The left bar at index 4 starts at 150 and reads 110 in round 2, so it loses 40 in round
        // 1.
        Assert.Equal(150f, PC.MC.leftXueTiaos[4].maxValue);
        Assert.True(Game.Until(() => PC.huiheTxt.text == "第 2 回合", 20));
        Assert.Equal(110f, PC.MC.leftXueTiaos[4].value);
        Assert.False(PC.PkResultDialog.activeSelf);
        // The result dialog comes only after all rounds have played, within 20 seconds.
        Assert.True(Game.Until(() => PC.PkResultDialog.activeSelf, 20));
        Assert.True(PC.shengjiGm.activeSelf);
        Assert.False(PC.shibaiGm.activeSelf);
        Assert.Equal("经验+30", PC.JL.expTxt.text);
        // Gold goes from the 10000 that a new player has in these tests to 10100.
        Assert.Equal("10100", AppGlobal.UM.jinBi.text);
        Assert.Equal(30, UserInfoJH.userMonsters["1"].exp);
        Assert.Equal("亡灵幼体", UserInfoJH.userMonsters["1"].name);   // the fight's experience goes to the player's own creature
        // "true" closes the fight, while "false" below replays it from round 1.
        Host.Call("PKControl.ClosePk", "true");
        Assert.False(PC.pkView.activeSelf);
        Assert.False(PC.isPking);
    }

    [Fact]
    public void BattleScreenSpeedsUpShowsACreatureSkipsAndReplays()
    {
        Game.NewPlayer("操控者", level: 20, maoxianLevel: 30);
        ChooseFriend();
        Host.Call("FirendsControls.friendPk");
        Assert.True(Game.Until(() => PC.isPking));
        // A second challenge during a fight is refused.
        Host.Call("FirendsControls.friendPk");
        Assert.Equal("你正在战斗中，无法挑战好友", Game.Message);
        // The first press sets 1.5x speed. The second returns to normal, shown as ×1.
        Host.Call("PKControl.jiaSu");
        Assert.Equal(1.5f, Time.timeScale);
        Host.Call("PKControl.jiaSu");
        Assert.Equal("加速×1", PC.jiaSuTxt.text);
        Host.Call("PKControl.canMonInfoClick", "13");
        Assert.True(Game.Until(() => PC.moInfoGm.gameObject.activeSelf));
        Host.Call("PKControl.closeMosInfoGm");
        Assert.True(PC.skipGm.activeSelf);
        // The first skip runs the fight at 5x. A second press only reports that the result is
        // being settled.
        Host.Call("PKControl.tiaoGuo");
        Assert.Equal(5f, Time.timeScale);
        Host.Call("PKControl.tiaoGuo");
        Assert.Equal("战斗结算中。", Game.Message);
        Assert.True(Game.Until(() => PC.PkResultDialog.activeSelf, 20));
        // The time scale is back to 1 once the result shows.
        Assert.Equal(1f, Time.timeScale);
        Host.Call("PKControl.ClosePk", "false");
        Assert.True(Game.Until(() => PC.isPking && PC.pkView.activeSelf));
        Assert.Equal("第 1 回合", PC.huiheTxt.text);
    }

    [Fact]
    public void AttackNeedsAHatredTokenWhichTheSystemGiftBrings()
    {
        Game.NewPlayer("复仇者", level: 20, maoxianLevel: 30);
        ChooseFriend();
        Host.Call("FirendsControls.attackFirend");
        // Confirming the attack without a token is refused.
        Host.Call("DialogisOK.okClick");
        Assert.Equal("PK对方需要【仇恨令】", Game.Message);
        Host.Call("FirendsControls.sysMsgClick");
        // The system message that carries an item icon holds the token. Pressing its button claims
        // item 1010.
        FC.contentParent.Cast<Transform>().Select(t => t.GetComponent<CharItem>()).First(c => c.wpIcon.gameObject.activeSelf).btn.onClick.Invoke();
        Assert.True(Game.Until(() => JHDataTools.checkWuPin("1010")));
        // Reselects the friend, because opening the system messages moved the selection.
        FC.firendItParent.Cast<Transform>().Select(t => t.GetComponent<FirendItem>()).First(f => f != null && f.nickName.text == "远古巨龙").bt.onClick.Invoke();
        Host.Call("FirendsControls.attackFirend");
        Assert.Equal("你确定要攻击该玩家？成功攻击后，他将会损失惨重！", Host.Target("DialogisOK.titleTxt").GetComponent<Text>().text);
        Host.Call("DialogisOK.okClick");
        Assert.True(Game.Until(() => PC.isPking));
        // The attack uses up the token, and the 500 gold reward raises 10000 to 10500.
        Assert.False(JHDataTools.checkWuPin("1010"));
        Assert.Equal("金币+500", PC.JL.jinbiTxt.text);
        Assert.Equal("10500", AppGlobal.UM.jinBi.text);
    }
}
