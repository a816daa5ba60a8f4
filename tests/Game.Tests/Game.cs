using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// The game as the Player starts it: the server stand-in, fresh PlayerPrefs, the scene table, frames.
public static class Game
{
    public static readonly List<string> Log = new List<string>();

    /// A fresh start at scene "loading", run until the main scene is up.
    public static void Start()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "jh-tests-" + Guid.NewGuid().ToString("N") + ".json");
        Log.Clear();
        Host.Print = Fail;
        Host.Start();
        UnityEngine.Random.InitState(7);
        Assert.True(Engine.RunUntil(() => LoginInit.serversJd != null && GameObject.Find("Window") != null && AppGlobal.UM != null, 20), "main scene not loaded");
        Engine.Run(0.2f);
    }

    /// What the Player prints; a test fails where the game logs an exception, as the Player prints it.
    static void Fail(string line)
    {
        Log.Add(line);
        if (line.Contains("Exception")) throw new Xunit.Sdk.XunitException("the game threw: " + line);
    }

    static int accounts;

    /// Registers an account through the register screen (its own checks run).
    public static void Register(string user, string pwd, string pwd2 = null)
    {
        Host.Open("Register");
        Host.Set("Register.uname", user);
        Host.Set("Register.pwd1", pwd);
        Host.Set("Register.pwd2", pwd2 ?? pwd);
        Host.Call("Register.submit");
        Until(() => AppGlobal.UM.messageRect.txt.text.Length > 0 && !AppGlobal.UM.loding.gameObject.activeSelf);
    }

    /// Logs in through the login screen; returns when the main window or the character screen shows, or a message.
    public static void Login(string user, string pwd)
    {
        Host.Set("Login.uname", user);
        Host.Set("Login.pwd", pwd);
        AppGlobal.UM.messageRect.txt.text = "";
        Host.Call("Login.LoginGo");
        Until(() => Shown("Login.scenceWindow") || Shown("Login.firstSelectRole") || Message.Length > 0 && !AppGlobal.UM.loding.gameObject.activeSelf);
        Engine.Run(0.5f);
    }

    /// A fresh game, a new account logged in with its character made (race 0 兽族 unless given), at the main window.
    /// level and maoxianLevel: the food-chain and adventure level the server stand-in gives the account.
    public static string NewPlayer(string nick = null, int level = 1, int maoxianLevel = 1, int vipLevel = 0, int race = 0)
    {
        nick = nick ?? "勇者" + (accounts + 1);
        Start();
        string user = "p" + (++accounts) + DateTime.Now.ToString("HHmmssfff");
        Register(user, "secret123");
        Host.Server.SetLevel(user, level, maoxianLevel, vipLevel);
        Login(user, "secret123");
        Host.Call("FirstLogin.selectMon", race.ToString());
        Host.Set("FirstLogin.nickNameTxt", nick);
        Host.Call("FirstLogin.submitNickName");
        Assert.True(Until(() => Shown("Login.scenceWindow")), "main window not shown: " + Message);
        Engine.Run(1f);
        Until(Idle);   // the events window the main window opens after 0.4 s (food chain 3 and up) closes the overlay when its answer is back
        return user;
    }

    public static bool Shown(string spec) { return Host.Target(spec).activeInHierarchy; }

    public static bool Until(Func<bool> cond, float seconds = 15) { return Engine.RunUntil(cond, seconds); }

    public static string Message { get { return AppGlobal.UM.messageRect.txt.text; } }

    /// The text of the object a Player command names.
    public static string Text(string spec) { return Host.Target(spec).GetComponent<UnityEngine.UI.Text>().text; }

    /// No answer is awaited (the loading overlay is closed).
    public static bool Idle() { return !AppGlobal.UM.loding.gameObject.activeSelf; }

    /// Whether the server's answer to an action (e.g. "getNotice" or "Option/getNotice") has come back in this game.
    public static bool Answered(string action) { return Log.Any(l => l.Contains("/" + action + ": ")); }

    /// Waits until the loading overlay is gone, then a little more for the answer's follow-ups.
    /// A window opened with its animation shows (and posts) a frame later: that frame runs first.
    public static void Settle()
    {
        Engine.Step();
        Until(Idle);
        Engine.Run(0.5f);
    }

    /// A player at food chain 10 founds a tribe (星辰部落, 精灵 unless given) on the tribe screen and is then its chief: the tribe's own page shows.
    public static InBuLuo FoundATribe(string name = "星辰部落", string race = "jingling")
    {
        NewPlayer(level: 10, maoxianLevel: 2);
        Host.Open("dialog/buluo");
        Settle();
        Host.Set("NotBuluo.blNameTxt", name);
        Host.Call("NotBuluo.zhongzuClick", "NotBuluo/zhongzus/" + race);
        Host.Call("NotBuluo.createBl");
        Assert.True(Said("创建部落成功"));
        Assert.True(Until(() => Shown("InBuLuo") && Answered("Option/buLuoInfo") && Answered("Option/getNotice")));   // two answers, one overlay
        Settle();
        return (InBuLuo)Host.Instance("InBuLuo");
    }

    public static bool Said(string msg) { return Until(() => Message == msg); }

    /// The gift code VIP888 redeemed on the settings screen: its items go to the bag (进化石, 体力药水, 兽族进化石, 熟练度卷轴, 部落改族令).
    public static void RedeemGiftCode()
    {
        Host.Open("JhSetting");
        Host.Set("JhSetting.cdInputTxt", "VIP888");
        Host.Call("JhSetting.exchangeCdKey");
        Assert.True(Until(() => AppGlobal.UM.wuPinJLDig.gameObject.activeSelf), Message);
        Settle();
    }

    /// The warehouse screen with its first slot taken out: the server hands the player's stored items back to the bag.
    public static void TakeItemsFromTheWarehouse()
    {
        Host.Open("StoreHouse");
        Settle();
        Host.Click("StoreHouse.cangKuParent/wupinItemGm(Clone)");
        Engine.Run(0.3f);
        Host.Call("StoreDialog.okClick");
        Settle();
    }
}
