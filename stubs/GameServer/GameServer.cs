// Stand-in for the game's PHP server (jhd/index.php/<Controller>/<action>): an HttpListener on 127.0.0.1.
// getServers, xingRegister, xingLogin, xingLogin2 and setNickName are answered here with accounts kept in memory;
// every other action answers the file answers/<Controller>/<action>.json beside this assembly (or <action>.<value>.json, where
// the answer follows a field of the request: see Follows; addFirend fills its answer with the player named).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

public class GameServer
{
    const string Iv = "1567864564688787";   // JHCodeUtil's fixed IV
    const string Alnum = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

    class Account
    {
        public int id;
        public string uname, pwd, xingId, nickName, headGid = "1", level = "1", maoxianlevel = "1", vipLevel = "0";
        public bool yiYuBeaten;
        public JsonArray mos = new JsonArray();
        public int nextMoId = 2;   // the id of the account's next new monster
        public Dictionary<string, string> items = new Dictionary<string, string>();   // item id -> wupinId, as the answers gave them
        public int nextItemId = 5001;   // the id of an item whose answer's id the account holds for another kind
        public Dictionary<string, string> picks = new Dictionary<string, string>();   // what the player set (see Picks) -> monster id
        public Dictionary<string, JsonObject> rooms = new Dictionary<string, JsonObject>();   // game (FactionFight, JunTuan, TongLing) -> the room he is in
        public string blName, blZhongzu;   // the tribe he founded: its name and race
    }

    // the five starting races of FirstLogin.selectMon(0..4): model id, race key, race name
    static readonly string[][] Races =
    {
        new[] { "1", "shouzu", "兽族" }, new[] { "10", "wangling", "亡灵" }, new[] { "8", "juyan", "巨岩" },
        new[] { "14", "najia", "娜迦" }, new[] { "50", "jingling", "精灵" },
    };

    static readonly JsonSerializerOptions JsonOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly object gate = new object();
    readonly List<Account> accounts = new List<Account>();
    readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();   // PHPSESSID -> account
    readonly Dictionary<string, string> nextAnswers = new Dictionary<string, string>();   // PHPSESSID + action -> the answer file of its next ask
    HttpListener listener;
    int nextId = 10001;

    public string Url { get; private set; }
    public string RegLoginKey { get; private set; }
    /// <summary>Payment actions (AlipayJh/*, but for creating an order) answer unpaid unless a test sets this.</summary>
    public bool Paid;
    /// <summary>The food-chain and adventure level a new account starts at (the Player's setting JH_ACCOUNT_LEVEL).</summary>
    public string NewLevel = "1", NewMaoxianLevel = "1";

    public static GameServer Start(string regLoginKey = null)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var s = new GameServer { Url = "http://127.0.0.1:" + port + "/", RegLoginKey = regLoginKey ?? RandomNumberGenerator.GetString(Alnum, 16) };
        s.listener = new HttpListener();
        s.listener.Prefixes.Add(s.Url);
        s.listener.Start();
        Task.Run(s.Loop);
        return s;
    }

    public void Stop()
    {
        listener.Close();
    }

    async Task Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); }
            catch (Exception) { return; }   // stopped
            _ = Task.Run(() => Serve(ctx));
        }
    }

    void Serve(HttpListenerContext ctx)
    {
        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
        NameValueCollection form = HttpUtility.ParseQueryString(body);
        string[] parts = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
        string action = parts.Length >= 2 ? parts[parts.Length - 2] + "/" + parts[parts.Length - 1] : parts[0];

        string answer;
        try
        {
            lock (gate)
            {
                answer = Answer(action, form, ctx.Request.Headers["Cookie"], ctx.Response);
            }
        }
        catch (Exception e)   // e.g. a field not encrypted with the expected key: answer it rather than leave the client waiting
        {
            answer = State("0", "服务器错误: " + action + ": " + e.Message);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    string Answer(string action, NameValueCollection form, string cookie, HttpListenerResponse response)
    {
        switch (action)
        {
            case "Command/getServers": return GetServers();
            case "Command/xingRegister": return Register(form);
            case "Command/xingLogin": return Login(form);
            case "Command/xingLogin2": return Login2(form, response);
            case "UserInfo/setNickName": return SetNickName(form, cookie);
            case "ViVo/login": return SdkLogin(form, response);
            case "Chat/addFirend": return AddFirend(form, cookie);
        }
        if (action.StartsWith("AlipayJh/") && action != "AlipayJh/createOrder" && !Paid)   // creating an order is not paying
        {
            return State("0", "未支付");
        }
        string file = AnswerFile(action);
        if (File.Exists(file))
        {
            // an answer that names the asking player's own id writes it as {USER_ID}
            Account me = Session(cookie, out string sessionId);
            // an answer that starts what a later poll reports names that poll's next answer: "nextAnswer":{"Controller/action":"Controller/file"}
            if (nextAnswers.Remove(sessionId + " " + action, out string next)) file = AnswerFile(next);
            else if (me != null) file = Follow(action, form, me, sessionId, file);
            if (me != null) Pick(action, form, me, sessionId);
            // an adventure fight follows its level and the account (Maoxian); a fight with the exotic envoy beats him
            if (action == "PkInfo/maoxian" && me != null) file = Maoxian(me, Field(form, "level", sessionId), file);
            if (action == "PkInfo/pkWithYiYu" && me != null) me.yiYuBeaten = true;
            string text = File.ReadAllText(file).Replace("{USER_ID}", me == null ? "0" : me.id.ToString());
            // an item bought with diamonds is the one that its price answer (getPriceZuanShi.<kind>) names
            if (action == "Shop/gouMaiForZuanShi" && me != null)
            {
                string priced = AnswerFile("Shop/getPriceZuanShi." + Field(form, "id", sessionId));
                foreach (var kv in JsonNode.Parse(File.ReadAllText(File.Exists(priced) ? priced : AnswerFile("Shop/getPriceZuanShi")))["data"].AsObject())
                    if (kv.Key != "id") text = text.Replace("{" + kv.Key + "}", kv.Value.ToString());
            }
            string name = Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "answers"), file).Replace('\\', '/').Replace(".json", "");
            if (me != null) text = Fill(text, form, me, sessionId, name);
            // the monsters that the answer takes from the player (Leaves) leave the account
            if (me != null && Leaves.TryGetValue(name.Split('.')[0], out string[] gone))
                foreach (string f in gone) me.mos.RemoveAll(m => m["id"].ToString() == Field(form, f, sessionId));
            // the star rewards of the chapter asked: getMapStarJlInfo names it from 0 (Adventure.RewardForMap), its answer from 1
            if (action == "MapStarJl/getMapStarJlInfo") text = text.Replace("{MAP_ID}", (int.Parse(Field(form, "mapId", sessionId)) + 1).ToString());
            if (me != null) text = Room(action, form, me, sessionId, text);
            if (me != null) text = Tribe(action, form, me, sessionId, text);
            if (text.Contains("\"nextAnswer\"") && JsonNode.Parse(text)["nextAnswer"] is JsonObject n)
                foreach (var kv in n) nextAnswers[sessionId + " " + kv.Key] = kv.Value.ToString();
            return text;
        }
        return State("0", "未实现: " + action);
    }

    static string AnswerFile(string name)
    {
        return Path.Combine(AppContext.BaseDirectory, "answers", name + ".json");
    }

    // a field that the client encrypts with its MMKey, the last 16 characters of the session id
    static string Field(NameValueCollection form, string name, string sessionId)
    {
        return Decrypt(form[name], sessionId.Substring(sessionId.Length - 16));
    }

    // an adventure fight names its level: the exotic envoy stands on his level of the map (Option2/getYiYuPos) until he is
    // beaten, and a fight at the account's own level (every fight of the stand-in is won) moves the account on by one
    static string Maoxian(Account a, string level, string file)
    {
        if (!a.yiYuBeaten && level == JsonNode.Parse(File.ReadAllText(AnswerFile("Option2/getYiYuPos")))["level"].ToString())
        {
            return AnswerFile("PkInfo/maoxianYiYu");
        }
        if (level == a.maoxianlevel)
        {
            a.maoxianlevel = (int.Parse(level) + 1).ToString();
        }
        return file;
    }

    // answers that follow what is asked: <action>.<value>.json answers this field's value where there is one
    // (uwpId, an item of the bag: the wupinId of the item that the account was given under that id; fid -1, the system
    // conversation, is no friend to delete; umid, a monster card: "own" when it is one of the player's)
    static readonly Dictionary<string, string> Follows = new Dictionary<string, string>
    {
        ["Shop/useWuPin"] = "uwpId", ["Shop/gouMaiForJinBi"] = "id", ["Option2/chouQuJiYin"] = "type", ["OtherGames/updateLoadScore"] = "type",
        ["Chat/deFirend"] = "fid", ["Monster/getSingerMonsterInfo"] = "umid", ["Monster/buZhuaMons"] = "isdj", ["Shop/getPriceZuanShi"] = "wpId",
        ["FactionFight/inRoom"] = "roomId",
    };

    // the fights fought by the monsters that the player picked for them, where he picked any: the fight's answer -> the start of
    // their keys (KOF's three, kofBattle; the room's slot, kept under the room's game by Room)
    static readonly Dictionary<string, string> Fighters = new Dictionary<string, string>
    {
        ["Kof/kofReLoad"] = "kof", ["FactionFight/ReLoadPk"] = "FactionFight", ["JunTuan/jtReLoadPk"] = "JunTuan", ["TongLing/tlReLoadPk"] = "TongLing",
    };

    // what the player sets, kept under a key ({field} of the request filled) for the answers that name it later as {PICK:key}:
    // action -> key, the request field of the monster set (none: the key is cleared)
    static readonly Dictionary<string, string[]> Picks = new Dictionary<string, string[]>
    {
        ["PkInfo/defendBattle"] = new[] { "defend{p}", "mid" }, ["PkInfo/downBattle"] = new[] { "defend{p}", null },
        ["JhActivitys/upPaiweMons"] = new[] { "paiWei{p}", "userMid" }, ["Kof/kofBattle"] = new[] { "kof{p}", "mid" },
        ["QianCengTa/topMonsterForQianCeng"] = new[] { "qianCeng", "userMid" }, ["JhActivitys/topMonsterForDanTiao"] = new[] { "danTiao", "userMid" },
        ["XunLian/hangUpJPCW"] = new[] { "xunLian", "MonId" }, ["Monster/zhuangBei"] = new[] { "zb{zbId}", "guaiId" },
    };

    // the answers that take the player's monsters, named by these request fields, from him: sacrificed, fused (the first picked
    // is the fusion's result), sold, stored, turned into a handbook entry
    static readonly Dictionary<string, string[]> Leaves = new Dictionary<string, string[]>
    {
        ["Monster/xianjiMos"] = new[] { "userMid" }, ["Monster/fanzhiMonster"] = new[] { "umid2" }, ["Option2/unlockMonsterTuJian"] = new[] { "usermid" },
        ["Shop/chuShouMons"] = new[] { "userMid" }, ["WpAndMonStore/StoreThings_monster"] = new[] { "sid" },
    };

    void Pick(string action, NameValueCollection form, Account me, string sessionId)
    {
        // the line-up: a monster put on a position takes it from the one there; one taken down has none
        if (action == "PkInfo/addPkPostion" || action == "PkInfo/removePkPostion")
        {
            string p = form["postion"] == null ? "0" : Field(form, "postion", sessionId);
            foreach (JsonNode m in me.mos) if (p != "0" && m["pkPostion"].ToString() == p) m["pkPostion"] = "0";
            Own(me, Field(form, "usGuaiWuId", sessionId))["pkPostion"] = p;
        }
        if (!Picks.TryGetValue(action, out string[] pick)) return;
        string key = Regex.Replace(pick[0], "{(\\w+)}", m => Field(form, m.Groups[1].Value, sessionId));
        me.picks[key] = pick[1] == null ? "0" : Field(form, pick[1], sessionId);
    }

    string Follow(string action, NameValueCollection form, Account me, string sessionId, string file)
    {
        if (!Follows.TryGetValue(action, out string field) || form[field] == null) return file;
        string value = Field(form, field, sessionId);
        if (field == "uwpId") value = me.items.GetValueOrDefault(value);
        if (field == "umid" && Own(me, value) != null) value = "own";
        string own = AnswerFile(action + "." + value);
        return File.Exists(own) ? own : file;
    }

    // a new monster of an answer takes the account's next id ({NEW_MO_ID}), or the id of his monster that it replaces (named
    // by a field of the request: {NEW_MO_ID:field}), and joins the account; the account's adventure level
    // is {MAOXIAN_LEVEL}; a field of the request that an answer repeats is written {field}; what the player set is {PICK:key}
    // ({PICK:key|x}: x while unset, else "0"); his item of a kind (wupinId) is {ITEM:kind} ("0" when he has none); a fight
    // answer's "newMos":"{USER_MOS}" are the
    // player's own monsters, which gain the fight's exp; an object with "mid":"{USER_MO}" is his own monster of its id with
    // the object's fields over it (which he keeps), or without an id the next of his fighting monsters; a poll that sends the
    // newest message id it has gets only the messages after it; the items that an answer gives are remembered by their id
    string Fill(string text, NameValueCollection form, Account me, string sessionId, string name)
    {
        string newId = null;
        Match nm = Regex.Match(text, "{NEW_MO_ID(:(\\w+))?}");
        if (nm.Success) text = text.Replace(nm.Value, newId = nm.Groups[2].Success ? Field(form, nm.Groups[2].Value, sessionId) : (me.nextMoId++).ToString());
        text = text.Replace("{MAOXIAN_LEVEL}", me.maoxianlevel);
        foreach (string k in form.AllKeys)
            if (k != null && text.Contains("{" + k + "}")) text = text.Replace("{" + k + "}", Field(form, k, sessionId));
        text = Regex.Replace(text, "{PICK:([^}|]*)(\\|([^}]*))?}", m => me.picks.GetValueOrDefault(m.Groups[1].Value, m.Groups[2].Success ? m.Groups[3].Value : "0"));
        text = Regex.Replace(text, "{ITEM:(\\w+)}", m => me.items.FirstOrDefault(i => i.Value == m.Groups[1].Value).Key ?? "0");
        JsonObject answer = JsonNode.Parse(text).AsObject();
        if (answer["newMos"]?.ToString() == "{USER_MOS}")
        {
            int exp = int.Parse((answer["exp"] ?? answer["shengliData"]?["exp"] ?? "0").ToString());
            foreach (JsonNode m in me.mos) m["exp"] = (int.Parse(m["exp"].ToString()) + exp).ToString();
            answer["newMos"] = me.mos.DeepClone();
        }
        List<JsonNode> fighters = null;   // made when a fight answer asks for them
        int fighter = 0;
        Walk(answer, o =>
        {
            if (o["mid"]?.ToString() == "{USER_MO}")
            {
                bool named = o["id"] != null;
                fighters ??= Fighting(me, name);
                JsonNode mo = named ? Own(me, o["id"].ToString()) : fighters[fighter++ % fighters.Count];
                o.Remove("mid");
                foreach (var kv in mo.AsObject())
                    if (!o.ContainsKey(kv.Key)) o[kv.Key] = kv.Value.DeepClone();
                    else if (o[kv.Key] is JsonValue v && v.ToString().Contains("{" + kv.Key + "}"))   // "异色{name}"
                        o[kv.Key] = v.ToString().Replace("{" + kv.Key + "}", kv.Value.ToString());
                if (named) me.mos[me.mos.IndexOf(mo)] = o.DeepClone();
            }
            else if (newId != null && o["id"]?.ToString() == newId && o["mid"] != null)
            {
                int at = me.mos.IndexOf(Own(me, newId));
                if (at < 0) me.mos.Add(o.DeepClone());
                else me.mos[at] = o.DeepClone();
            }
            if (o["id"] != null && o["wupinId"] != null) Give(o, me);
        });
        if (form["msgId"] != null && answer["msgs"] is JsonArray)
        {
            int last = int.Parse(Field(form, "msgId", sessionId));
            foreach (string list in new[] { "msgs", "sysMsgs" })
                (answer[list] as JsonArray)?.RemoveAll(m => int.Parse(m["id"].ToString()) <= last);
        }
        return answer.ToJsonString(JsonOpts);
    }

    // his monsters that fight in the fight answer: the ones he picked for that fight (Fighters), else his deployed ones by position
    static List<JsonNode> Fighting(Account me, string name)
    {
        List<JsonNode> picked = !Fighters.TryGetValue(name, out string key) ? new List<JsonNode>()
            : me.picks.Where(p => p.Key.StartsWith(key)).OrderBy(p => p.Key).Select(p => Own(me, p.Value)).Where(m => m != null).ToList();
        if (picked.Count > 0) return picked;
        return me.mos.Where(m => m["pkPostion"].ToString() != "0").OrderBy(m => m["pkPostion"].ToString()).DefaultIfEmpty(me.mos.FirstOrDefault()).ToList();
    }

    static JsonNode Own(Account me, string id)
    {
        return me.mos.FirstOrDefault(m => m["id"].ToString() == id);
    }

    static void Walk(JsonNode n, Action<JsonObject> visit)
    {
        if (n is JsonObject o)
        {
            visit(o);
            foreach (var kv in o.ToList()) Walk(kv.Value, visit);
        }
        else if (n is JsonArray a)
        {
            foreach (JsonNode x in a.ToList()) Walk(x, visit);
        }
    }

    // an item given keeps its id unless the account holds that id for another kind: then it takes the account's id of its
    // kind, or a new one
    static void Give(JsonObject o, Account me)
    {
        string id = o["id"].ToString(), kind = o["wupinId"].ToString();
        if (me.items.TryGetValue(id, out string held) && held != kind)
        {
            id = me.items.FirstOrDefault(i => i.Value == kind).Key ?? (me.nextItemId++).ToString();
            o["id"] = id;
        }
        me.items[id] = kind;
    }

    static string State(string state, string msg)
    {
        return new JsonObject { ["state"] = state, ["msg"] = msg }.ToJsonString(JsonOpts);
    }

    string GetServers()
    {
        return new JsonObject
        {
            ["state"] = "1",
            ["servers"] = new JsonArray(new JsonObject { ["id"] = "1", ["name"] = "本地服", ["ip"] = Url + "mainjh/" }),
            ["notices"] = new JsonArray(
                new JsonObject { ["title"] = "欢迎", ["content"] = "欢迎来到进化岛!\\n这是本机的测试服务器。" },
                new JsonObject { ["title"] = "开服公告", ["content"] = "新服开启,\\n创建角色即可开始冒险。" }),
        }.ToJsonString(JsonOpts);
    }

    static string Decrypt(string value, string key)
    {
        using Aes aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(key);
        aes.IV = Encoding.UTF8.GetBytes(Iv);
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        byte[] input = Convert.FromBase64String(value.Replace(' ', '+'));
        return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(input, 0, input.Length));
    }

    Account Find(string uname)
    {
        return accounts.Find(a => a.uname == uname);
    }

    string Register(NameValueCollection form)
    {
        string uname = Decrypt(form["uname"], RegLoginKey);
        string pwd = Decrypt(form["pwd"], RegLoginKey);
        if (Find(uname) != null)
        {
            return State("0", "该账号已被注册");
        }
        accounts.Add(new Account { id = nextId++, uname = uname, pwd = pwd, level = NewLevel, maoxianlevel = NewMaoxianLevel });
        return State("1", "注册成功");
    }

    string Login(NameValueCollection form)
    {
        Account a = Find(Decrypt(form["uname"], RegLoginKey));
        if (a == null)
        {
            return State("0", "账号不存在");
        }
        if (a.pwd != Decrypt(form["pwd"], RegLoginKey))
        {
            return State("0", "密码错误");
        }
        a.xingId = RandomNumberGenerator.GetString(Alnum, 24);
        return new JsonObject { ["state"] = "1", ["msg"] = "登录成功", ["xingId"] = a.xingId }.ToJsonString(JsonOpts);
    }

    /// A test's own call: the food-chain, adventure and VIP level an account logs in with.
    public void SetLevel(string uname, int level, int maoxianlevel, int vipLevel = 0)
    {
        Account a = Find(uname);
        a.vipLevel = vipLevel.ToString();
        a.level = level.ToString();
        a.maoxianlevel = maoxianlevel.ToString();
    }

    // the channel SDK's login: the account of the channel's user id, made on its first login
    string SdkLogin(NameValueCollection form, HttpListenerResponse response)
    {
        string uname = "vivo_" + Decrypt(form["cid"], RegLoginKey);
        Account a = Find(uname);
        if (a == null)
        {
            accounts.Add(a = new Account { id = nextId++, uname = uname, level = NewLevel, maoxianlevel = NewMaoxianLevel });
        }
        return Login2(a, response);
    }

    string Login2(NameValueCollection form, HttpListenerResponse response)
    {
        string xingId = Decrypt(form["sid"], RegLoginKey);
        Account a = accounts.Find(x => x.xingId != null && x.xingId == xingId);
        if (a == null)
        {
            return State("0", "登录已失效,请重新登录");
        }
        return Login2(a, response);
    }

    string Login2(Account a, HttpListenerResponse response)
    {
        string sessionId = RandomNumberGenerator.GetString("abcdefghijklmnopqrstuvwxyz0123456789", 26);
        sessions[sessionId] = a;   // the client's MMKey is the last 16 characters of this id
        response.Headers["Set-Cookie"] = "PHPSESSID=" + sessionId + "; path=/";

        var skills = new JsonArray();
        var shuliandu = new JsonObject { ["longzu"] = "0", ["putong"] = "0" };
        for (int i = 0; i < Races.Length; i++)
        {
            shuliandu[Races[i][1]] = "0";
        }
        // the game's skill table: the five race skills, then the other skills that monsters and items name by id
        for (int i = 0; i < 200; i++)
        {
            string[] race = Races[i % Races.Length];
            skills.Add(new JsonObject
            {
                ["id"] = (i + 1).ToString(), ["name"] = i < Races.Length ? race[2] + "之击" : race[2] + "技能" + (i + 1), ["description"] = "对单个敌人造成120%的伤害",
                ["mp"] = "10", ["race"] = race[2], ["jilv"] = "30", ["shiji"] = "攻击时", ["isZhuDong"] = "1",
            });
        }
        var vipdes = new JsonArray();
        int[] needRmb = { 0, 10, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
        for (int i = 0; i < needRmb.Length; i++)
        {
            vipdes.Add(new JsonObject { ["vipLevel"] = i.ToString(), ["needRmb"] = needRmb[i].ToString(), ["des"] = "VIP" + i + "特权:体力上限+" + (i * 10) });
        }
        var swlList = new JsonArray();
        for (int lv = 1; lv <= 60; lv++)
        {
            swlList.Add(new JsonObject { ["lv"] = lv.ToString(), ["needExp"] = (lv * 100).ToString() });
        }
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var starInfo = new JsonArray();   // the adventure levels passed, with sample stars (2, 1, 2, 1, ...)
        for (int lv = 1; lv < int.Parse(a.maoxianlevel); lv++)
        {
            starInfo.Add(new JsonObject { ["level"] = lv.ToString(), ["star"] = (1 + lv % 2).ToString() });
        }

        return new JsonObject
        {
            ["state"] = "1",
            ["msg"] = "登录成功",
            ["id"] = a.id.ToString(),
            ["jinbi"] = "10000",
            ["zuanshi"] = "100",
            ["headGid"] = a.headGid,
            ["maxShangZhen"] = "3",
            ["blId"] = "0",
            ["skills"] = skills,
            ["xingGe"] = new JsonArray(
                new JsonObject { ["id"] = "1", ["xname"] = "勇敢", ["des"] = "力量+5,速度-5%", ["val1"] = "5", ["val2"] = "-0.05", ["ziduan1"] = "liliang", ["ziduan2"] = "speed" },
                new JsonObject { ["id"] = "2", ["xname"] = "胆小", ["des"] = "速度+5,力量-5%", ["val1"] = "5", ["val2"] = "-0.05", ["ziduan1"] = "speed", ["ziduan2"] = "liliang" },
                new JsonObject { ["id"] = "3", ["xname"] = "聪明", ["des"] = "魔力+5,生命-5%", ["val1"] = "5", ["val2"] = "-0.05", ["ziduan1"] = "moli", ["ziduan2"] = "shengming" }),
            ["userWupin"] = new JsonArray(),
            ["firends"] = new JsonArray(),
            ["shuliandu"] = shuliandu,
            ["mos"] = a.mos.DeepClone(),
            ["vipdes"] = vipdes,
            ["allWPiconIds"] = new JsonArray(new JsonObject { ["id"] = "1", ["iconId"] = "1" }, new JsonObject { ["id"] = "2", ["iconId"] = "2" }),
            ["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            ["isshouchong"] = null,   // null: no first purchase yet, the first-purchase offer stays
            ["level"] = a.level,
            ["maoxianlevel"] = a.maoxianlevel,
            ["vipLevel"] = a.vipLevel,
            ["rechargeRMB"] = "0",
            ["mingWang"] = "0",
            ["tiLi"] = "40",
            ["loginTime"] = now.ToString(),
            ["nickName"] = a.nickName,   // null until setNickName: the client then opens the character creation
            ["jinState"] = "0|",
            ["data"] = new JsonArray(),
            ["starInfo"] = starInfo,
            ["swlList"] = swlList,
        }.ToJsonString(JsonOpts);
    }

    Account Session(string cookie, out string sessionId)
    {
        sessionId = null;
        foreach (string c in (cookie ?? "").Split(';'))
        {
            string[] kv = c.Trim().Split('=', 2);
            if (kv.Length == 2 && kv[0] == "PHPSESSID" && sessions.TryGetValue(kv[1], out Account a))
            {
                sessionId = kv[1];
                return a;
            }
        }
        return null;
    }

    // the friend added is the one named: a player of that nickname, else a recommended player (Chat/getTJFriendsTwo), else a new player of that name
    string AddFirend(NameValueCollection form, string cookie)
    {
        Session(cookie, out string sessionId);
        string nick = Field(form, "nickName", sessionId);
        JsonObject answer = JsonNode.Parse(File.ReadAllText(AnswerFile("Chat/addFirend"))).AsObject();
        Account a = accounts.Find(x => x.nickName == nick);
        foreach (JsonNode p in JsonNode.Parse(File.ReadAllText(AnswerFile("Chat/getTJFriendsTwo")))["data"].AsArray())
            if (a == null && p["nickName"].ToString() == nick) a = new Account { id = int.Parse(p["uid"].ToString()), headGid = p["headGid"].ToString(), level = p["level"].ToString(), vipLevel = p["vipLevel"].ToString() };
        if (a == null) accounts.Add(a = new Account { id = nextId++, nickName = nick });
        answer["fuid"] = a.id.ToString();
        answer["headGid"] = a.headGid;
        answer["level"] = a.level;
        answer["vipLevel"] = a.vipLevel;
        return answer.ToJsonString(JsonOpts);
    }

    string SetNickName(NameValueCollection form, string cookie)
    {
        Account a = Session(cookie, out string sessionId);
        if (a == null)
        {
            return State("-1", "登录超时");
        }
        string key = sessionId.Substring(sessionId.Length - 16);
        string nick = Decrypt(form["nickName"], key);
        int select = int.Parse(Decrypt(form["selectId"], key));
        if (a.nickName != null)
        {
            return State("0", "你已经创建过角色了");
        }
        if (accounts.Exists(x => x.nickName == nick))
        {
            return State("0", "该昵称已被使用");
        }
        if (select < 0 || select >= Races.Length)
        {
            return State("0", "请选择种族");
        }
        string[] race = Races[select];
        a.nickName = nick;
        a.headGid = race[0];
        a.mos.Add(new JsonObject
        {
            ["id"] = "1", ["mid"] = race[0], ["name"] = race[2] + "幼体", ["zhongzu"] = race[1], ["level"] = "1",
            ["liliang"] = "10", ["minjie"] = "10", ["moli"] = "10", ["liliangAdd"] = "1.2", ["minjieAdd"] = "1.2", ["moliAdd"] = "1.2",
            ["sAttack"] = "20", ["sHujia"] = "5", ["sFakang"] = "5", ["speed"] = "10", ["shengming"] = "100", ["mofa"] = "20",
            ["baoji"] = "5", ["baojish"] = "1.5", ["lingQi"] = "5", ["teGong"] = "10", ["huiGen"] = "0", ["akJhValue"] = "0",
            ["Skills"] = "0|" + (select + 1), ["byColor"] = "0", ["isBY"] = "0", ["exp"] = "0", ["needExp"] = "100",
            ["pkPostion"] = "1", ["xingGeId"] = "1", ["pingJia"] = "1.2", ["czLv"] = "1.2", ["canJPCount"] = "0",
            ["canRest"] = "0", ["jinJie"] = "0",
        });
        return new JsonObject { ["state"] = "1", ["msg"] = "创建角色成功", ["mos"] = a.mos.DeepClone(), ["headGid"] = a.headGid }.ToJsonString(JsonOpts);
    }

    // the room that the player creates or joins (FactionFight/inRoom follows the roomId asked), one a game, is kept as its answer
    // gave it: the room he creates has him as its captain and the difficulty he asked (nandu); he puts his own monster (mid, an id of his monsters) in the slot he picks (p),
    // (kept as his pick for the room's fight, see Fighters), readies or unreadies it, and as captain empties a slot; these answers and the room's poll give the room as it stands
    static readonly Dictionary<string, string> RoomSteps = new Dictionary<string, string>
    {
        ["FactionFight/createFactionRoom"] = "create", ["JunTuan/createJTRoom"] = "create", ["TongLing/createTLRoom"] = "create",
        ["FactionFight/inRoom"] = "join", ["JunTuan/jtInRoom"] = "join", ["TongLing/inTLRoom"] = "join",
        ["FactionFight/exitRoom"] = "exit", ["JunTuan/jtExitRoom"] = "exit", ["TongLing/exitTLRoom"] = "exit",
        ["FactionFight/Battle"] = "battle", ["JunTuan/jtBattle"] = "battle", ["TongLing/tlBattle"] = "battle",
        ["FactionFight/blReady"] = "ready", ["JunTuan/jtReady"] = "ready", ["TongLing/tlReady"] = "ready",
        ["FactionFight/TRRoom"] = "kick", ["JunTuan/TRRoom"] = "kick", ["TongLing/TRRoom"] = "kick",
        ["FactionFight/ReLoad"] = "poll", ["JunTuan/jtReLoad"] = "poll", ["TongLing/tlReLoad"] = "poll", ["JunTuan/jtOpenMap"] = "map",
    };

    string Room(string action, NameValueCollection form, Account me, string sessionId, string text)
    {
        if (!RoomSteps.TryGetValue(action, out string step)) return text;
        string game = action.Split('/')[0];
        JsonObject answer = JsonNode.Parse(text).AsObject();
        if (step == "create" || step == "join")
        {
            if (answer["state"].ToString() != "1") return text;
            if (step == "create") answer["nickName"] = me.nickName;
            if (form["nandu"] != null) answer["nandu"] = Field(form, "nandu", sessionId);
            me.rooms[game] = answer;
            me.picks.Remove(game);
            return answer.ToJsonString(JsonOpts);
        }
        if (step == "exit")
        {
            me.rooms.Remove(game);
            me.picks.Remove(game);
        }
        if (!me.rooms.TryGetValue(game, out JsonObject room)) return text;
        bool captain = room["nickName"].ToString() == me.nickName;
        if (step == "map")
        {
            // the captain of his own legion room starts its fight himself (goJTPK): the map he opens starts none
            if (captain) answer.Remove("nextAnswer");
            return answer.ToJsonString(JsonOpts);
        }

        JsonArray mons = room["monArrs"].AsArray();
        string slot = game == "TongLing" ? "pkPostion" : "pkPosition";   // the temple's answers spell it so, and name the model sourceMid
        string p = form["p"] == null ? null : Field(form, "p", sessionId);
        JsonNode mine = null, taken = null;
        foreach (JsonNode m in mons)
        {
            if (m["uid"].ToString() == me.id.ToString()) mine = m;
            else if (m[slot].ToString() == p) taken = m;
        }
        if (step == "battle")
        {
            JsonNode mo = Own(me, Field(form, "mid", sessionId));
            if (mo == null || taken != null) return State("0", mo == null ? "没有这只生物" : "该位置已有生物");
            mons.Remove(mine);
            mons.Add(new JsonObject
            {
                [slot] = p, [game == "TongLing" ? "sourceMid" : "imageId"] = mo["mid"].ToString(), ["isReady"] = mine == null ? "0" : mine["isReady"].ToString(),
                ["uid"] = me.id.ToString(), ["isBY"] = mo["isBY"].ToString(), ["byColor"] = mo["byColor"].ToString(), ["lv"] = me.level, ["nickName"] = me.nickName,
            });
            me.picks[game] = mo["id"].ToString();
        }
        if (step == "ready" && mine != null) mine["isReady"] = mine["isReady"].ToString() == "1" ? "0" : "1";
        if (step == "kick" && captain) mons.RemoveAll(m => m[slot].ToString() == p);
        if (step == "poll")
        {
            answer["nickName"] = room["nickName"].ToString();
            // his side of the room's fight: the tribe he founded, the team of the room's captain
            if (answer["result"]?["buluos"] is JsonArray tribes && me.blName != null) tribes[0]["blName"] = me.blName;
            if (answer["result"]?["wofang"] != null) answer["result"]["wofang"] = room["nickName"] + "的队伍";
        }
        answer["monArrs"] = mons.DeepClone();
        return answer.ToJsonString(JsonOpts);
    }

    // the tribe that the player founds (createBl: blName, zhongzu) is his until he leaves it: its page names it, its race and him as its chief
    string Tribe(string action, NameValueCollection form, Account me, string sessionId, string text)
    {
        if (action == "Option/createBl")
        {
            me.blName = Field(form, "blName", sessionId);
            me.blZhongzu = Field(form, "zhongzu", sessionId);
        }
        if (action == "Option/exitBuLuo") me.blName = null;
        if (action != "Option/buLuoInfo" || me.blName == null) return text;
        JsonObject answer = JsonNode.Parse(text).AsObject();
        answer["data"]["blName"] = me.blName;
        answer["data"]["zhongzu"] = me.blZhongzu;
        answer["data"]["nickName"] = me.nickName;
        answer["data"]["zhiweiLv"] = "1";
        return answer.ToJsonString(JsonOpts);
    }
}
