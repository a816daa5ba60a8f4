/*
 * Turns server JSON into the static collections held by UserInfoJH: monsters with their derived
 * combat stats, items, skills and traits, plus a text summary of an item's stats. getMonster reads
 * UserInfoJH.XingGes and JhDataInfo.zhongzuDic, so initXingGe and InitJhData's tables must be
 * loaded before any monster is parsed. getZhuangBeiShuXing needs initSkills for item skill names.
 * The init methods clear and rebuild a collection, while the add and update methods merge into it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System.Reflection;

public class JHDataTools
{
    public JHDataTools()
    {
    }

    /// <summary>
    /// Uses Dictionary.Add, so a monster id already in userMonsters throws; updateMonExp replaces
    /// instead.
    /// </summary>
    public static void addUsMonster(JsonData jd)
    {
        var mhome = getMonster(jd);
        UserInfoJH.userMonsters.Add(mhome.userMoId, mhome);
    }

    /// <summary>
    /// Builds a monster in passes: raw values, then level growth of the three primary stats, then
    /// secondary stats derived from those, then race and trait bonuses, and last the pk score. Each
    /// pass reads the results of the one before, so reordering them changes the numbers.
    /// </summary>
    public static Monsters getMonster(JsonData jd)
    {
        var mhome = new Monsters();
        mhome.userMoId = jd["id"].ToString();
        mhome.mid = jd["mid"].ToString();
        mhome.name = jd["name"].ToString();
        // Every field is required, and int.Parse or float.Parse throws on a value that isn't a
        // number.
        mhome.liliang = int.Parse(jd["liliang"].ToString());
        mhome.minjie = int.Parse(jd["minjie"].ToString());
        mhome.sAttack = int.Parse(jd["sAttack"].ToString());
        mhome.sHujia = int.Parse(jd["sHujia"].ToString());
        mhome.sFakang = int.Parse(jd["sFakang"].ToString());
        mhome.Skills = jd["Skills"].ToString();
        mhome.liliangAdd = float.Parse(jd["liliangAdd"].ToString());
        mhome.minjieAdd = float.Parse(jd["minjieAdd"].ToString());
        mhome.moli = int.Parse(jd["moli"].ToString());
        mhome.moliAdd = float.Parse(jd["moliAdd"].ToString());
        mhome.speed = int.Parse(jd["speed"].ToString());
        // zhongzu holds the display name from zhongzuDic; the race switch further down reads the
        // raw key again from jd.
        mhome.zhongzu = JhDataInfo.getZhongzu(jd["zhongzu"].ToString());
        mhome.level = int.Parse(jd["level"].ToString());
        mhome.byColor = jd["byColor"].ToString();
        mhome.shengming = int.Parse(jd["shengming"].ToString());
        mhome.exp = int.Parse(jd["exp"].ToString());
        mhome.needExp = int.Parse(jd["needExp"].ToString());
        mhome.mofa = int.Parse(jd["mofa"].ToString());
        mhome.isBY = jd["isBY"].ToString();
        mhome.baoji = int.Parse(jd["baoji"].ToString());
        mhome.pkPostion = int.Parse(jd["pkPostion"].ToString());
        mhome.lingQi = int.Parse(jd["lingQi"].ToString());
        mhome.teGong = int.Parse(jd["teGong"].ToString());
        mhome.huiGen = int.Parse(jd["huiGen"].ToString());
        mhome.akJhValue = int.Parse(jd["akJhValue"].ToString());
        mhome.xingGeId = jd["xingGeId"].ToString();
        mhome.pingJia = float.Parse(jd["pingJia"].ToString());
        mhome.czLv = float.Parse(jd["czLv"].ToString());
        mhome.baojish = float.Parse(jd["baojish"].ToString());
        // Stores 3 minus the server's canJPCount; a missing key reads as 0, giving 3.
        mhome.canJPCount = 3 - JHJsonUtils.optionInt(jd, "canJPCount");
        mhome.canRest = jd["canRest"].ToString();

        mhome.jinJie = jd["jinJie"].ToString();

        // Growth is base plus level plus level times the per-level rate, truncated. E.g. liliang
        // 20 at level 10 with liliangAdd 1.5 gives 20 + 10 + 15 = 45.
        mhome.liliang = (int)(mhome.liliang + mhome.level + mhome.level * mhome.liliangAdd);
        mhome.moli = (int)(mhome.moli + mhome.level + mhome.level * mhome.moliAdd);
        mhome.minjie = (int)(mhome.minjie + mhome.level + mhome.level * mhome.minjieAdd);

        // Secondary stats are added from the grown primaries, and each product is truncated
        // separately. With liliang 45, shengming gains 225 and sHujia gains 4.
        mhome.shengming = (mhome.shengming) + mhome.liliang * 5;
        mhome.sHujia = (mhome.sHujia) + (int)(mhome.liliang * 0.1f);
        mhome.mofa = mhome.mofa + (int)(mhome.moli * 0.05f);
        mhome.sFakang = mhome.sFakang + (int)(mhome.moli * 1.0f);
        mhome.teGong = mhome.teGong + (int)(mhome.moli * 1.3f);
        mhome.shengming = mhome.shengming + (int)(mhome.moli * 0.4f);
        mhome.speed = (mhome.speed) + (int)(mhome.minjie * 0.2f);
        mhome.sHujia = (mhome.sHujia) + (int)(mhome.minjie * 0.3f);
        mhome.shengming = (mhome.shengming) + (int)(mhome.minjie * 0.4f);
        mhome.sAttack = mhome.sAttack + (int)(mhome.minjie * 0.3f);
        mhome.lingQi = mhome.lingQi + (int)((mhome.minjie + mhome.liliang + mhome.moli) * 0.1f);

        // The largest primary adds 1.2 times itself to attack; with liliang 45, minjie 30 and moli
        // 20, attack gains 54.
        int maxAt = mhome.liliang;
        if (mhome.minjie > maxAt)
        {
            maxAt = mhome.minjie;
        }
        if (mhome.moli > maxAt)
        {
            maxAt = mhome.moli;
        }
        mhome.sAttack = mhome.sAttack + (int)(maxAt * 1.2f);

        // Race bonuses apply after every derived stat, so a percentage bonus scales the full
        // value: juyan with shengming 1000 ends at 1100. jingling and unknown keys get nothing.
        switch (jd["zhongzu"].ToString())
        {
            case "wangling":
                mhome.mofa = mhome.mofa + 15;
                break;
            case "shouzu":
                mhome.baoji = mhome.baoji + 3;
                break;
            case "najia":
                mhome.teGong = (int)(mhome.teGong * 1.05);
                break;
            case "juyan":
                mhome.shengming = (int)(mhome.shengming * 1.1);
                break;
            case "putong":
                mhome.sAttack = (int)(mhome.sAttack * 1.05);
                break;
            case "jingling":
                break;
            case "longzu":
                mhome.lingQi = (int)(mhome.lingQi * 1.05);
                break;
            default:
                break;
        }

        // The trait must already be in XingGes, or this lookup throws.
        Dictionary<string, string> d = UserInfoJH.XingGes[mhome.xingGeId];

        // Applies the trait's two modifiers. ziduan1 and ziduan2 name public instance properties
        // of Monsters; a name that matches no property is skipped, and the result is written back
        // as an int, so the property must accept one. A value below 1, negatives included, scales
        // the stat, so 200 with 0.1 becomes 220. Any other value is added flat, so 200 with 5
        // becomes 205.
        for (int i = 1; i < 3; i++)
        {
            string fieldName = d["ziduan" + i];
            System.Reflection.PropertyInfo pf = mhome.GetType().GetProperty(fieldName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
           
            if (pf == null) { continue; }

            float olv = float.Parse(pf.GetValue(mhome, null).ToString());
            float ss = float.Parse(d["val" + i]);
            if (ss < 1)
            {
                olv = olv + olv * ss;
            }
            else
            {
                olv = olv + ss;
            }
            pf.SetValue(mhome, (int)olv, null);
        }
        // Computed last so the score includes the race and trait bonuses.
        mhome.pkValue = JHDataTools.getPkValue(mhome);

        return mhome;
    }

    /// <summary>
    /// Weighted power score. Speed counts three times in total. The attack term takes the larger of
    /// sAttack and 91% of teGong, so sAttack 100 with teGong 120 adds 109. Each '|'-separated piece
    /// of Skills adds 150, and an empty string still counts as one piece.
    /// </summary>
    public static int getPkValue(Monsters m)
    {
        int re = m.speed*2;
        re = re + m.shengming / 10;
        re = re + m.mofa * 5;
        re = re + m.baoji * 40;

        if (m.sAttack > m.teGong * 0.91f)
        {
            re = re + m.sAttack;
        }
        else
        {
            re = re + (int)(m.teGong * 0.91f);
        }

        re = re + m.lingQi * 2;
        re = re + m.akJhValue * 30;

        re = re + (int)(m.baojish * 120f);

        re = re + m.Skills.Split('|').Length * 150;

        re = re + m.speed;
        re = re + m.sHujia;
        re = re + m.sFakang;
        return re;
    }

    /// <summary>
    /// Rebuilds userMonsters from a JSON array; a duplicate id in the array throws.
    /// </summary>
    public static void initAllMonsters(JsonData jd)
    {
        UserInfoJH.userMonsters.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            var mhome = getMonster(jd[i]);
            UserInfoJH.userMonsters.Add(mhome.userMoId, mhome);
        }
    }


    public static void initUserWuPins(JsonData jd)
    {
        // Clears first, so the list ends up holding only the items in jd.
        UserInfoJH.userWupinList.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            addUserWuPin(jd[i]);
        }
    }

    /// <summary>
    /// Merges without clearing, following the same per-item rules as addUserWuPin.
    /// </summary>
    public static void addUserWuPins(JsonData jd)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            addUserWuPin(jd[i]);
        }
    }

    /// <summary>
    /// For an id already held, only count and gouMaiGod are overwritten with the server's values,
    /// and other fields keep what was parsed first. New ids are parsed in full.
    /// </summary>
    public static void addUserWuPin(JsonData jd)
    {
        string uWpId = jd["id"].ToString();
        if (UserInfoJH.userWupinList.ContainsKey(uWpId))
        {
            UserInfoJH.userWupinList[uWpId].count = int.Parse(jd["count"].ToString());
            UserInfoJH.userWupinList[uWpId].gouMaiGod = int.Parse(jd["gouMaiGod"].ToString());
        }
        else
        {
            WupinData wp = getWuPinObj(jd);
            wp.uWpId = uWpId;
            wp.guaiWuId = jd["guaiWuId"].ToString();
            wp.gouMaiGod = int.Parse(jd["gouMaiGod"].ToString());
            wp.count = int.Parse(jd["count"].ToString());
            UserInfoJH.userWupinList.Add(wp.uWpId, wp);
        }
    }

    /// <summary>
    /// Fills catalog fields only; addUserWuPin sets uWpId, guaiWuId and count. Server keys differ
    /// from field names, e.g. sAttack feeds attack and zname feeds type.
    /// </summary>
    public static WupinData getWuPinObj(JsonData jd)
    {
        WupinData wp = new WupinData
        {
            wpId = jd["wupinId"].ToString(),
            iconId = jd["iconId"].ToString(),
            attack = int.Parse(jd["sAttack"].ToString()),
            description = jd["description"].ToString(),
                fakang = int.Parse(jd["sFakang"].ToString()),
            hujia = int.Parse(jd["sHujia"].ToString()),
            liliang = int.Parse(jd["liliang"].ToString()),
            minjie = int.Parse(jd["minjie"].ToString()),
            moli = int.Parse(jd["moli"].ToString()),
            name = jd["name"].ToString(),
            skils = jd["skils"].ToString(),
            speed = int.Parse(jd["speed"].ToString()),
            shengming = int.Parse(jd["shengming"].ToString()),
            mofa = int.Parse(jd["mofa"].ToString()),
            baoji = int.Parse(jd["baoji"].ToString()),
            type = jd["zname"].ToString(), //防具，武器之类的，道具和卡片(卡片无法通过服务器读取，有出售，出租等信息)
            akJhValue = int.Parse(jd["akJhValue"].ToString()),
            teGong = int.Parse(jd["teGong"].ToString()),
            xixue = float.Parse(jd["xixue"].ToString()),
            wpLevel = int.Parse(jd["wpLevel"].ToString()),
            lingQi = int.Parse(jd["lingQi"].ToString()),
            baojish = float.Parse(jd["baojish"].ToString()),



        };
        return wp;
    }

    /// <summary>
    /// Keyed by the owned-item id uWpId. Removing at least the held count drops the entry: with 5
    /// held, removing 2 leaves 3 and removing 5 removes it. Unknown ids are ignored.
    /// </summary>
    public static void removeUserWuPin(string wuId, int count = 1)
    {
        if (!UserInfoJH.userWupinList.ContainsKey(wuId))
        {
            return;
        }
        if (UserInfoJH.userWupinList[wuId].count > count)
        {
            UserInfoJH.userWupinList[wuId].count -= count;
        }
        else
        {
            UserInfoJH.userWupinList.Remove(wuId);
        }
    }

    /// <summary>
    /// Builds one rich-text line for every nonzero stat. Positive values get a "+" prefix. Negative
    /// values carry their own minus sign and are wrapped in a red color tag, e.g. attack -5 gives
    /// 攻击力&lt;color=red&gt;-5&lt;/color&gt;.
    /// </summary>
    public static string getZhuangBeiShuXing(WupinData wdd)
    {
        string re = string.Empty;
        string addOrMinus = string.Empty;
        string col = string.Empty;
        if (wdd.attack != 0)
        {
            addOrMinus = "+";
            col = string.Empty;
            if (wdd.attack < 0){addOrMinus = "<color=red>";col = "</color>";}
            re = re + "攻击力" + addOrMinus + wdd.attack + col + "\n";
        }

        if (wdd.fakang != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.fakang < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "法抗" + addOrMinus + wdd.fakang + col + "\n";
        }

        if (wdd.hujia != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.hujia < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "护甲" + addOrMinus + wdd.hujia + col + "\n";
        }

        if (wdd.liliang != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.liliang < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "力量" + addOrMinus + wdd.liliang + col + "\n";
        }

        if (wdd.minjie != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.minjie < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "敏捷" + addOrMinus + wdd.minjie + col + "\n";
        }

        if (wdd.moli != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.moli < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "魔力" + addOrMinus + wdd.moli + col + "\n";
        }

        if (wdd.speed != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.speed < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "速度" + addOrMinus + wdd.speed + col + "\n";
        }

        if (wdd.baoji != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.baoji < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "暴击" + addOrMinus + wdd.baoji + col + "%\n";
        }
        if (wdd.mofa != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.mofa < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "魔法" + addOrMinus + wdd.mofa + col + "\n";
        }
        if (wdd.shengming != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.shengming < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "生命" + addOrMinus + wdd.shengming + col + "\n";
        }
        if (wdd.akJhValue != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.akJhValue < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "悟性" + addOrMinus + wdd.akJhValue + col + "\n";
        }
        if (wdd.xixue != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.xixue < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            // xixue is stored as a fraction and shown as a percentage, so 0.15 appears as +15%.
            re = re + "吸血" + addOrMinus + wdd.xixue * 100 + col + "%\n";
        }

        if (wdd.teGong != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.teGong < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "特攻" + addOrMinus + wdd.teGong + col + "\n";
        }
        if (wdd.lingQi != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.lingQi < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "灵气:" + addOrMinus + wdd.lingQi + col + "\n";
        }
        if (wdd.baojish != 0)
        {
            col = string.Empty;
            addOrMinus = "+";
            if (wdd.baojish < 0) { addOrMinus = "<color=red>"; col = "</color>"; }
            re = re + "暴击伤害:" + addOrMinus + wdd.baojish + col + "\n";
        }


        // skils is '|'-separated. The first piece is ignored, and "-1" as the second means no
        // skills. Every piece from the second on is a skill id that must be in UserInfoJH.Skills,
        // so a non-empty string needs at least two pieces.
        if (wdd.skils != string.Empty)
        {
            Debug.Log(wdd.skils);
            string[] sks = wdd.skils.Split('|');
            if (sks[1] != "-1")
            {
                //附带技能
                re = re + "<color=#CCF6FFFF>附带技能:</color><color=#00AAFFFF>";
                for (int i = 1; i < sks.Length; i++)
                {
                    re = re + "【" + UserInfoJH.Skills[sks[i]].name + "】";
                }
                re = re + "</color>";

            }
        }
        return re;
    }

    /// <summary>
    /// Rebuilds UserInfoJH.Skills keyed by skill id. isZhuDong "1" becomes 主动 and any other value
    /// becomes 被动, and race fills both race and zhongzu.
    /// </summary>
    public static void initSkills(JsonData jd)
    {
        UserInfoJH.Skills.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            string isZhuDong = "主动";
            if (jd[i]["isZhuDong"].ToString() != "1")
            {
                isZhuDong = "被动";
            }
            var mhome = new SkilsData
            {
                id = jd[i]["id"].ToString(),
                name = jd[i]["name"].ToString(),
                description = jd[i]["description"].ToString(),
                mp = jd[i]["mp"].ToString(),
                race = jd[i]["race"].ToString(),
                jiLv = jd[i]["jilv"].ToString(),
                shiji = jd[i]["shiji"].ToString(),
                zhongzu = jd[i]["race"].ToString(),
                isZhuDong = isZhuDong,
                
            };
            UserInfoJH.Skills.Add(jd[i]["id"] + string.Empty, mhome);
        }
    }

    /// <summary>
    /// Each trait becomes a string map whose ziduan and val keys getMonster reads to apply its two
    /// stat modifiers, so this must run before monsters are parsed.
    /// </summary>
    public static void initXingGe(JsonData jd)
    {
        UserInfoJH.XingGes.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            Dictionary<string, string> mh = new Dictionary<string, string>();
            mh.Add("id", jd[i]["id"].ToString());
            mh.Add("xname", jd[i]["xname"].ToString());
            mh.Add("des", jd[i]["des"].ToString());
            mh.Add("val1", jd[i]["val1"].ToString());
            mh.Add("val2", jd[i]["val2"].ToString());
            mh.Add("ziduan2", jd[i]["ziduan2"].ToString());
            mh.Add("ziduan1", jd[i]["ziduan1"].ToString());
            UserInfoJH.XingGes.Add(jd[i]["id"].ToString(), mh);
        }
    }
    /// <summary>
    ///  改写部分经验数值等
    /// </summary>
    /// <param name="jd"></param>
    public static void updateMonExp(JsonData jd)
    {
        // Uses the indexer, so each monster is replaced wholesale by a fresh parse, or added if
        // its id was not held.
        for (int i = 0; i < jd.Count; i++)
        {
            UserInfoJH.userMonsters[jd[i]["id"].ToString()] = JHDataTools.getMonster(jd[i]);
        }
    }

    /// <summary>
    /// Linear search by catalog id wpId, not by the uWpId dictionary key.
    /// </summary>
    public static bool checkWuPin(string wpId)
    {
        bool rs = false;
        foreach (WupinData obj in UserInfoJH.userWupinList.Values)
        {
            if (obj.wpId == wpId)
            {
                rs = true;
                break;
            }
        }
        return rs;
    }

}
