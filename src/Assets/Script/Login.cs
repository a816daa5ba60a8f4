/*
 * Runs the account login in two server steps and then loads the player's session into global
 * state. LoginGo checks both fields, saves them to PlayerPrefs and clears the old cookie and keys,
 * and xingLogin posts the encrypted credentials to the main server. If that returns state 1, its
 * xingId is sent with the device, platform and channel to the chosen game server, and
 * login_resultHandler passes a positive id to sysnInit. sysnInit derives MMKey and TokenKey from
 * the response cookie and fills the user, item, friend, VIP and rank tables. It then opens either
 * first role selection or the main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using System;

public class Login : MonoBehaviour
{
    public InputField uname;
    public InputField pwd;

    public GameObject loginGm;
    public GameObject scenceWindow;
    public GameObject loginUiGm;
    public GameObject guanfangLoginGm;
    public GameObject quDaoGm;
    public GameObject selectRoleGm;
    public GameObject firstSelectRole;
    public GameObject bgLizi;

    public GameObject shouChongGm;
    public GameObject gonggaoGm;

    void Awake()
    {
        // On Windows builds, in the editor or on the official channel, the account and password
        // form replaces the channel login UI.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || JhSDKUtils.channel == "官方版")
        {
            quDaoGm.SetActive(false);
            guanfangLoginGm.SetActive(true);
        }

        // Registers this instance with the SDK helper and resets the user id to 0 until a login
        // succeeds.
        JhSDKUtils.lg = this;
        AppGlobal.USER_ID = "0";
    }

    public void login()
    {
        JhSDKUtils.showlogin();//调登陆界面
    }

    public void OnEnable()
    {
        // Saved credentials are restored only when LoginGo has stored a password.
        if (PlayerPrefs.HasKey("pwd"))
        {
            uname.text = PlayerPrefs.GetString("uName");
            pwd.text = PlayerPrefs.GetString("pwd");
        }
    }

    public void LoginGo()
    {
        if (uname.text.Equals(string.Empty) || pwd.text.Equals(string.Empty))
        {
            AppGlobal.UM.messageRect.showMessage("请输入账号密码");
            return;
        }
        PlayerPrefs.SetString("uName", uname.text);
        PlayerPrefs.SetString("pwd", pwd.text);
        // Clearing the session values first keeps the new login from reusing the previous
        // account's cookie and keys.
        AppGlobal.COOKIE = string.Empty;
        AppGlobal.MMKey = string.Empty;
        AppGlobal.TokenKey = string.Empty;
        xingLogin();
    }

    void xingLogin()
    {
        AppGlobal.UM.loding.showLoding();

        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        // The first step uses RegAndLoginKey rather than MMKey because no session cookie exists
        // yet.
        wf.AddField("uname", JHCodeUtil.Encrypt(uname.text, AppGlobal.RegAndLoginKey));
        wf.AddField("pwd", JHCodeUtil.Encrypt(pwd.text, AppGlobal.RegAndLoginKey));
        hu.resultHandler += xingLogin_resultHandler;
        //  一次登陆接口
        hu.post(AppGlobal.MAIN_SERVER_IP + ServerAction.xingLogin, wf);
    }

    void Start()
    {
        JhSDKUtils.init();//调用SDK登录初始化
    }

    void xingLogin_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Any state other than 1 shows the server message and stops before the second request.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        // xingId from the first response identifies the account to the game server at SERVER_IP,
        // which SelectServer set.
        wf.AddField("sid", JHCodeUtil.Encrypt(jd["xingId"].ToString(), AppGlobal.RegAndLoginKey));

        // The device identifier is prefixed with Su| before encryption.
        wf.AddField("deviceUnique", JHCodeUtil.Encrypt("Su|" + SystemInfo.deviceUniqueIdentifier, AppGlobal.RegAndLoginKey));
        wf.AddField("pt", JHCodeUtil.Encrypt(getPt(), AppGlobal.RegAndLoginKey));
        wf.AddField("channel", JHCodeUtil.Encrypt(JhSDKUtils.channel, AppGlobal.RegAndLoginKey));
        hu.resultHandler += login_resultHandler;
        // 二次登陆接口
        hu.post(AppGlobal.SERVER_IP + ServerAction.xingLogin2, wf);
    }
    string getPt()
    {
        // The platform is always reported as android, whatever the runtime.
        return "android";
    }
    /// <summary>
    /// 登陆接口返回
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
    public void login_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            Debug.Log(www.error);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            AppGlobal.UM.loding.closeLoding();
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // int.Parse throws if id is not an integer. A zero or negative id counts as a refusal, and
        // only the message is shown.
        int id = int.Parse(jd["id"].ToString());
        if (id > 0)
        {
            sysnInit(www, jd, id);
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    void sysnInit(WWW www, JsonData jd, int id)
    {
        AppGlobal.UM.playBtClickAudio("hint");
        Destroy(bgLizi);
        AppGlobal.USER_ID = id.ToString();

        PlayerPrefs.SetInt("idCard" + AppGlobal.USER_ID, 1);
        Debug.LogError(PlayerPrefs.GetInt("idCard" + AppGlobal.USER_ID) + "idCard" + AppGlobal.USER_ID);
        if (PlayerPrefs.GetInt("idCard" + AppGlobal.USER_ID) != 1)
        {
            CheckIdCard a = Instantiate<CheckIdCard>(Resources.Load<CheckIdCard>("dialog/checkIdCard"));
            a.transform.SetParent(transform.parent, false);
        }
        // Keeps the Set-Cookie header up to its first semicolon. MMKey is the last 16 characters,
        // so a 40-character value yields characters 24 to 39, and a value shorter than 16 makes
        // Substring throw.
        string jj = www.responseHeaders["SET-COOKIE"].Split(';')[0];
        AppGlobal.COOKIE = jj;
        AppGlobal.MMKey = jj.Substring(jj.Length - 16, 16);
        // TokenKey is the user id encrypted with MMKey, so it must come after USER_ID and MMKey
        // are set.
        string enTokenKey = JHCodeUtil.Encrypt(AppGlobal.USER_ID, AppGlobal.MMKey);
        AppGlobal.TokenKey = enTokenKey;

        AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
        AppGlobal.UM.zuanShi.text = jd["zuanshi"].ToString();
        AppGlobal.UM.HeadId = jd["headGid"].ToString();

        AppGlobal.UM.maxShangZhen = jd["maxShangZhen"].ToString();
        AppGlobal.UM.blId = jd["blId"].ToString();
        JHDataTools.initSkills(jd["skills"]);
        JHDataTools.initXingGe(jd["xingGe"]);
        JHDataTools.initUserWuPins(jd["userWupin"]);
        initFirend(jd["firends"]);
        UserInfoJH.ShuLianDus = jd["shuliandu"];//熟练度表

        JHDataTools.initAllMonsters(jd["mos"]);
        initVipInfo(jd["vipdes"]);
        initWpIconIds(jd["allWPiconIds"]);
        AppGlobal.usCtime = jd["createTime"].ToString();

        // A non-null isshouchong field removes the first-recharge object.
        if (jd["isshouchong"] != null)
        {
            Destroy(shouChongGm);
        }
        AppGlobal.UM.level.text = jd["level"].ToString();
        AppGlobal.UM.maoxianLevel = int.Parse(jd["maoxianlevel"].ToString());
        AppGlobal.UM.vipLevel = int.Parse(jd["vipLevel"].ToString());
        // The recharge total is parsed as a float and then truncated, so 12.9 becomes 12.
        AppGlobal.UM.chongzhiRMB = (int)float.Parse(jd["rechargeRMB"].ToString());
        AppGlobal.UM.vipText.text = "VIP" + AppGlobal.UM.vipLevel;
        AppGlobal.UM.mingWang = jd["mingWang"].ToString();
        // The stamina cap is 40 plus 10 per VIP level, so VIP 3 gives 70.
        AppGlobal.UM.maxTiLi = (40 + AppGlobal.UM.vipLevel * 10) + "";
        AppGlobal.UM.TiLi = jd["tiLi"].ToString();
        AppGlobal.loginTime = jd["loginTime"].ToString();

        loginUiGm.SetActive(false);

        // A missing nickname marks a new player: the notice is hidden and firstSelectRole opens.
        // Otherwise the main scene opens and the login object is destroyed after 2 seconds.
        if (jd["nickName"] == null)
        {
            gonggaoGm.SetActive(false);
            AppGlobal.UM.setActiveForAnim(firstSelectRole, true, 0);
        }
        else
        {
            AppGlobal.UM.nickName.text = jd["nickName"].ToString();
            AppGlobal.UM.messageRect.showMessage("欢迎回来," + AppGlobal.UM.nickName.text);
            AppGlobal.UM.setActiveForAnim(scenceWindow, true, 0);
            Destroy(loginGm, 2);
        }
        Debug.Log("4");
        AppGlobal.UM.jinState = jd["jinState"].ToString();

        JsonData data = jd["data"];
        // The title comes from the first entry only and is left unchanged when the list is empty.
        if (data.Count > 0)
        {

            AppGlobal.UM._selfChenHao = JHJsonUtils.optionString(data[0], "name");
        }

        JsonData userStarInfo = jd["starInfo"];
        initUserStarInfo(userStarInfo);

        JsonData mingwangInfo = jd["swlList"];
        initShiWuLianNeedMingWang(mingwangInfo);

        // The SDK role and enterServer reports are sent after all the data is loaded.
        JhSDKUtils.doSetRoleData();
        JhSDKUtils.doSetData("enterServer");

        AppGlobal.UM.loding.closeLoding();
        Debug.Log("登录完成");
    }

    /// <summary>
    /// Each init helper clears its table before filling it, so a second login replaces the earlier
    /// entries instead of adding to them.
    /// </summary>
    void initWpIconIds(JsonData jd)//物品IconIDs初始化
    {
        UserInfoJH.AllWuPinIconIds.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            string id = jd[i]["id"].ToString();
            string iconId = jd[i]["iconId"].ToString();
            // Maps item id to icon id.
            UserInfoJH.AllWuPinIconIds.Add(id, iconId);
        }
    }

    void initVipInfo(JsonData jd)//vip信息
    {
        UserInfoJH.vipLvInfos.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            int vipLevel = int.Parse(jd[i]["vipLevel"].ToString());
            int needRmb = int.Parse(jd[i]["needRmb"].ToString());
            string des = jd[i]["des"].ToString();
            // Keyed by VIP level, with that level's recharge requirement and description.
            UserInfoJH.vipLvInfos.Add(vipLevel, new VipLvInfo() { des = des, needRmb = needRmb, vipLevel = vipLevel });
        }
    }

    void initFirend(JsonData jd)//好友信息
    {
        UserInfoJH.friends.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            string userId = jd[i]["id"].ToString();
            string userName = jd[i]["nickName"].ToString();
            string headId = jd[i]["headGid"].ToString();
            string level = jd[i]["level"].ToString();
            string vipLevel = jd[i]["vipLevel"].ToString();
            // Every entry in this list is marked as a friend.
            UserInfoJH.friends.Add(userId, new FriendInfo() { userId = userId, nickName = userName, isFriend = true, headId = headId, level = level, vipLevel = vipLevel });
        }
    }

    void initShiWuLianNeedMingWang(JsonData mingWangInfo)
    {
        UserInfoJH.mingWangNeed.Clear();
        for (int i = 0; i < mingWangInfo.Count; i++)
        {
            int lv = int.Parse(mingWangInfo[i]["lv"].ToString());
            int needexp = int.Parse(mingWangInfo[i]["needExp"].ToString());
            // Maps a level to the fame it needs.
            UserInfoJH.mingWangNeed.Add(lv, needexp);
        }
    }
    void initUserStarInfo(JsonData userSInfo)
    {
        UserInfoJH.userStarInfo.Clear();
        for (int i = 0; i < userSInfo.Count; i++)
        {
            int star = int.Parse(userSInfo[i]["star"].ToString());
            string level = userSInfo[i]["level"].ToString();
            // Keyed by the level as a string, holding the star count.
            UserInfoJH.userStarInfo.Add(level, star);
        }
    }
}
