/*
 * Drives the game's start screens through the Game helpers: each fact begins from a fresh game
 * (Game.Start or Game.NewPlayer), acts through Host commands on named screen objects and Player
 * callbacks, then checks texts, PlayerPrefs, the Player log and static game state. Facts run one
 * at a time, since the assembly turns off test parallelization and they share static state such as
 * Game.Log and AppGlobal.UM.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// The start: server choice and notices, register, log in, character, the main window, log out and quit.
public class LoginTests
{
    [Fact]
    public void TheServerIsChosenAndTheNoticesShow()
    {
        Game.Start();
        Assert.Equal("本地服", Host.Target("SelectServer.serverTxt").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("1-本地服", Host.Target("SelectServer.selectRect").GetComponentInChildren<UnityEngine.UI.Text>(true).text);
        Assert.True(Game.Shown("SelectServer.loginGm"));
        Assert.Equal(Host.Server.Url + "mainjh/", AppGlobal.SERVER_IP);
        // The chosen server's id is stored in PlayerPrefs under "oldServer".
        Assert.Equal("1", PlayerPrefs.GetString("oldServer"));
        Assert.Contains("\n", Host.Target("GongGao.gonggaoTxt").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void RegisterChecksItsFieldsThenStoresTheAccount()
    {
        Game.Start();
        // The mismatch check is hit first; the next two calls fail the account-format rule, one
        // with a space and "!", one with a single letter, below the two-letter minimum.
        Game.Register("checker1", "secret123", "secret999");
        Assert.Equal("2次密码输入不一致", Game.Message);
        Game.Register("bad name!", "secret123");
        Assert.Equal("账号只能是字母和数字(2-15位)", Game.Message);
        Game.Register("q", "secret123");
        Assert.Equal("账号只能是字母和数字(2-15位)", Game.Message);
        Game.Register("checker1", "secret123");
        Assert.Equal("注册成功", Game.Message);
        Game.Register("checker1", "secret123");
        Assert.Equal("该账号已被注册", Game.Message);
        Host.Call("Register.gouMaiCode");
        // Opening a link only writes an "OpenURL ..." line to the Player log, so the last line is
        // checked.
        Assert.StartsWith("OpenURL https://shop.example/", Game.Log[Game.Log.Count - 1]);
    }

    [Fact]
    public void LoginFillsTheTopBarOrSaysWhatIsWrong()
    {
        string user = Game.NewPlayer("老玩家");
        Assert.Equal("10000", AppGlobal.UM.jinBi.text);
        Assert.Equal("100", AppGlobal.UM.zuanShi.text);
        Assert.Equal("VIP0", AppGlobal.UM.vipText.text);
        Assert.Equal("40/40", AppGlobal.UM.tiliTxt.text);
        Assert.True(UserInfoJH.vipLvInfos.Count > 0);

        Game.Start();
        Game.Login(user, "wrongpass1");
        Assert.Equal("密码错误", Game.Message);
        Game.Login("", "");
        Assert.Equal("请输入账号密码", Game.Message);
        Game.Login(user, "secret123");
        Assert.Equal("欢迎回来,老玩家", Game.Message);
        Assert.True(Game.Shown("Login.scenceWindow"));
        Assert.False(Game.Shown("Login.firstSelectRole"));
    }

    [Fact]
    public void CharacterNeedsANameOfTwoToSixThenOpensTheMainWindow()
    {
        Game.Start();
        Game.Register("maker1", "secret123");
        Game.Login("maker1", "secret123");
        // An account with no character yet lands on the character screen.
        Assert.True(Game.Shown("Login.firstSelectRole"));
        // Eight characters, past the six-character limit.
        Host.Set("FirstLogin.nickNameTxt", "太长的名字不可以");
        Host.Call("FirstLogin.submitNickName");
        Assert.Equal("勇士，你的名字应该大于2个字符小于6位", Game.Message);
        Host.Call("FirstLogin.selectMon", "3");
        Host.Set("FirstLogin.nickNameTxt", "娜迦王");
        Host.Call("FirstLogin.submitNickName");
        Assert.True(Game.Until(() => Game.Shown("Login.scenceWindow")));
        Assert.Equal("娜迦王", AppGlobal.UM.nickName.text);
        Assert.Single(UserInfoJH.userMonsters);
    }

    [Fact]
    public void MainWindowPollsChatCountsStaminaAndGuardsASecondInstance()
    {
        Game.NewPlayer();
        Assert.True(Game.Until(() => Game.Answered("Chat/getMessage")));
        Assert.True(Game.Until(() => Game.Answered("Chat/getRedPointMsg")));
        string before = Host.Target("InitScenceWindowMain.huifuTiLiTxt").GetComponent<UnityEngine.UI.Text>().text;
        Assert.NotEqual("", before);
        // Any value other than this instance's own under "single" counts as a second instance, and
        // the loading screen reports it within 10 s.
        PlayerPrefs.SetString("single", "another-instance");
        Assert.True(Game.Until(() => LoadingText() == "不能同时开启多个进化岛噢！", 10));
    }

    static string LoadingText()
    {
        LoadingInit l = Object.FindObjectOfType<LoadingInit>();
        // Null while no LoadingInit exists, so the Until above keeps polling.
        return l == null ? null : l.errorTxt.text;
    }

    [Fact]
    public void LogOutGoesBackToTheLoginAndQuitStopsThePlayer()
    {
        Game.NewPlayer();
        JhSDKUtils.loginOut();
        Assert.True(Game.Until(() => Object.FindObjectOfType<Login>() != null && Game.Shown("SelectServer.loginGm")));
        // Cleared so that Last() sees only what exitGm writes.
        Game.Log.Clear();
        AppGlobal.UM.exitGm();
        // Off Android exitGm only logs this line; the quit comes from the exitGameCall callback.
        Assert.Equal("非安卓", Game.Log.Last());
        Assert.False(Engine.QuitRequested);
        Host.Call("JHAndroidCallBack.exitGameCall", "");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SdkLoginCallbackLogsInThroughTheLoginScreen()
    {
        Game.Start();
        // The SDK's JSON login creates a new account, so the character screen opens.
        Host.Call("JHAndroidCallBack.loginCall", "{\"uid\":\"77\",\"token\":\"t\"}");
        Assert.True(Game.Until(() => Game.Shown("Login.firstSelectRole")));
        // Last with a predicate throws when no line matches, so this fails unless "登录完成" was
        // logged.
        Assert.Equal("登录完成", Game.Log.Last(l => l == "登录完成"));
        Host.Call("JHAndroidCallBack.showMeg", "渠道消息");
        Assert.Equal("渠道消息", Game.Message);
        Host.Call("JHAndroidCallBack.loginOutCall", "");
        Assert.True(Game.Until(() => Object.FindObjectOfType<FirstLogin>() == null && Game.Shown("SelectServer.loginGm")));
    }
}
