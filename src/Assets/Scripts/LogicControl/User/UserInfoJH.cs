/*
 * Holds the player's session data in static collections shared across the program, plus a table of
 * skill parameter labels. The dictionaries start empty when the type loads. addSkillCanShu fills
 * allSkillCanshu once, mapping each parameter key to a Chinese display name. restart empties most
 * collections and sets canFirendPk back to true. restart leaves userStarInfo, userLevelDiffculty,
 * mingWangNeed, allSkillCanshu and ShuLianDus untouched, so their values survive a reset.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 用户的信息
/// </summary>
public class UserInfoJH
{
    //是否对好友pk  true 为可发送  false 为不可发送
    public static bool canFirendPk = true;

    public static Dictionary<string, Monsters> userMonsters = new Dictionary<string, Monsters>();
    public static Dictionary<string, SkilsData> Skills = new Dictionary<string, SkilsData>();
    public static Dictionary<string, string> AllWuPinIconIds = new Dictionary<string, string>();
    /// <summary>
    /// Two-level lookup in which the outer key selects an inner string-to-string table; restart
    /// clears only the outer dictionary, dropping every inner table with it.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> XingGes = new Dictionary<string, Dictionary<string, string>>();
    public static Dictionary<string, WupinData> userWupinList = new Dictionary<string, WupinData>();
    public static Dictionary<string, FriendInfo> friends = new Dictionary<string, FriendInfo>();
    public static Dictionary<int, VipLvInfo> vipLvInfos = new Dictionary<int, VipLvInfo>();
    public static Dictionary<string, int> userStarInfo = new Dictionary<string, int>();
    /// <summary>
    /// Slash-separated text whose start value has seven '0' fields, each followed by '/', so
    /// Split('/') on it yields eight parts and the last one is empty.
    /// </summary>
    public static string userLevelDiffculty = "0/0/0/0/0/0/0/"; //关卡挑战
    public static Dictionary<int, int> mingWangNeed = new Dictionary<int, int>();
    //全局的技能的参数
    public static Dictionary<string, string> allSkillCanshu = new Dictionary<string, string>();
    /// <summary>
    /// LitJson data that starts null; nothing in this class assigns or clears it.
    /// </summary>
    public static JsonData ShuLianDus;

    //刷新技能的参数
    public static void addSkillCanShu()
    {
        // The Count check turns repeated calls into no-ops, since Dictionary.Add would throw
        // ArgumentException on the first duplicate key. If any other code adds even one entry
        // before this runs, the whole block is skipped and the table stays partial.
        if (allSkillCanshu.Count == 0)
        {
            allSkillCanshu.Add("akJhValue", "悟性");
            allSkillCanshu.Add("baoji", "暴击");
            allSkillCanshu.Add("baojish", "暴击伤害");
            allSkillCanshu.Add("CSAttact", "初始攻击力");
            allSkillCanshu.Add("CSfakang", "初始法抗");
            allSkillCanshu.Add("CShuJia", "初始护甲");
            allSkillCanshu.Add("CSmofa", "初始魔法");
            allSkillCanshu.Add("CSshengming", "初始生命");
            allSkillCanshu.Add("CSteGong", "初始特攻");
            allSkillCanshu.Add("jh", "当前进化值");
            allSkillCanshu.Add("jilv", "额外技能触发几率");
            allSkillCanshu.Add("level", "等级");
            allSkillCanshu.Add("liliang", "力量");
            allSkillCanshu.Add("lingQi", "灵气");
            allSkillCanshu.Add("minjie", "敏捷");
            allSkillCanshu.Add("mofa", "魔法");
            allSkillCanshu.Add("moli", "魔力");
            allSkillCanshu.Add("sAttack", "攻击");
            allSkillCanshu.Add("sFakang", "法抗");
            allSkillCanshu.Add("shengming", "生命");
            allSkillCanshu.Add("sHujia", "护甲");
            allSkillCanshu.Add("speed", "速度");
            allSkillCanshu.Add("teGong", "特攻");
            allSkillCanshu.Add("xixue", "吸血");
            allSkillCanshu.Add("shJieGuo", "伤害结果");
            allSkillCanshu.Add("shJianMain", "伤害减免");
        }

    }

    public static void restart()
    {
        canFirendPk = true;
        vipLvInfos.Clear();
        XingGes.Clear();
        AllWuPinIconIds.Clear();
        friends.Clear();
        userMonsters.Clear();
        Skills.Clear();
        userWupinList.Clear();
    }
}
