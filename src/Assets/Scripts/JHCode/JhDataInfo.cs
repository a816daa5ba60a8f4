/*
 * Holds static lookup tables and converters that turn raw numbers into display values, such as
 * race names, VIP progress, quality colors, proficiency levels, ratings and equipment grades. Also
 * tints an image and clears a transform's children.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class JhDataInfo
{
    public static Dictionary<string, string> zhongzuDic = new Dictionary<string, string>();
    public static string getZhongzu(string key)
    {
        return zhongzuDic[key];
    }

    /// <summary>
    /// Returns how much more rmb the next VIP level needs, or 0 at the last level; vipLvInfos is
    /// indexed by level.
    /// </summary>
    public static int getNextVipNum(int vipLv, int rmb)
    {
        if (vipLv >= UserInfoJH.vipLvInfos.Count - 1)
        {
            return 0;
        }
        VipLvInfo vl = UserInfoJH.vipLvInfos[vipLv + 1];
        return vl.needRmb - rmb;
    }

    private static readonly string[] PinZhiColors = new string[] { "FFFFFFFF", "00FF0CFF", "2EA0FFFF", "FFA300FF" ,"DD62EAFF","FD517FFF"};
    /// <summary>
    /// Maps quality to an RGBA hex color in bands; 2.0 gives the second color, and 6 or more gives
    /// the last.
    /// </summary>
    public static string getMonsterAttColor(float pinzhi)
    {
        if (pinzhi < 1.5f)
        {
            return PinZhiColors[0];
        }
        else if (pinzhi < 2.5f)
        {
            return PinZhiColors[1];
        }
        else if (pinzhi < 3.5)
        {
            return PinZhiColors[2];
        }
        else if (pinzhi < 4.5)
        {
            return PinZhiColors[3];
        }
        else if (pinzhi < 6f)
        {
            return PinZhiColors[4];
        }
        
        return PinZhiColors[5];
    }

    public static int[] shulianLevels = { 60, 188, 488, 1500, 3000, 5000, 8000, 12000, 18000, 25000, 32000, 40000, 50000, 60000, 70000, 80000, 90000, 100000, 110000, 120000, 130000, 140000, 155000, 170000, 190000, 210000, 230000, 255000, 280000, 310000, 350000 };
    
    /// <summary>
    /// Returns the index of the first threshold above num, capped at the player's level halved plus
    /// one. With num 200 and level 10 the cap is 6 and the result is 2.
    /// </summary>
    public static int getShuLianLevel(int num)
    {
        int level = 0;
        for (int i = 0; i < shulianLevels.Length; i++)
        {
            level = i;
            if (level >= int.Parse(AppGlobal.UM.level.text) / 2 + 1)
            {
                Debug.LogError("食物链上限");
                return level;
            }
            if (num < shulianLevels[i])
            {
                return level;
            }
        }
        return level;
    }

    public static void setByColor(string byColor, Image model) //别异
    {
        Material yixingMaterial = Resources.Load<Material>("jhShader/yixing"); ;
        // Copies the shared material so the hue set here affects only this image; byColor must
        // parse as an int.
        model.material = new Material(yixingMaterial);
        model.material.SetInt("_Hue", int.Parse(byColor));
    }

    public static Dictionary<int, string> PingJia = new Dictionary<int, string>();
    /// <summary>
    /// 评分转成评价
    /// </summary>
    /// <param name="pj"></param>
    /// <returns></returns>
    public static string getPingJia(float pj)
    {
        // Returns the label of the first enumerated key above pj, so it relies on the keys coming
        // out in ascending order as InitJhData adds them. 13.5 gives A, and 1000 or more falls
        // through to SSS.
        foreach (int a in PingJia.Keys)
        {
            if (pj < a)
            {
                return PingJia[a];
            }
        }
        return "SSS";
    }

    //装备品级
    private static string[] zhuangBeiPinJis = { "C", "B", "A", "S", "SS", "SSS","传说" };
    public static string getZhuangBeiPinJi(int lv)
    {
        // Levels 1 to 6 index the array, so 3 gives A; higher levels get named tiers.
        if (lv > 50) { return "神秘"; }
        if (lv > 30) { return "传说"; }
        if (lv > 20) { return "史诗"; }
        if (lv > 6) { return "稀有"; }

        return zhuangBeiPinJis[lv - 1];
    }

    //清除所有挂件
    public static void clearAllGm(Transform needClearParent)
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed and the forward
        // index loop reaches every child.
        for (int i = 0; i < needClearParent.childCount; i++)
        {
            GameObject.Destroy(needClearParent.GetChild(i).gameObject);
        }
    }

}
