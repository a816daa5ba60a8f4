/*
 * Supplies the dialogue lines shown around adventure levels: getTak returns the lines shown with a
 * level and getOverTak returns the lines that follow. Each method switches on the level number and
 * returns a new list of TalkContentModel entries in the order they were added. For a level without
 * a case, each method returns null. Entries with isLeft true are the player's own lines and leave
 * nickName and headId unset, while right-side entries name a speaker and a headId.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 冒险通关之后对话
/// </summary>
public class MaoXianTalkInit
{
    /// <summary>
    /// 加入冒险界面的NPC
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static List<TalkContentModel> getTak(int level)
    {
        // Levels with lines here: 1, 4, 5, 7, 9, 10, 11, 12, 13, 14, 17, 18 and 20; every other
        // number falls through to default.
        switch (level)
        {
            case 1:
                {
                    // Each call builds a new list, so a caller may change it without affecting
                    // later calls.
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    // A left-side entry sets only content and isLeft.
                    vList.Add(new TalkContentModel() { content = "！！！这里是？曾经在古老的魔兽历史上见过这片大陆", isLeft = true });
                    // Every guide line in this file uses the same nickName and headId pair, so
                    // changing one speaker means changing each of its entries.
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "没错！欢迎来到<color=red>诺森德</color>，这里是你踏入进化岛的必经之路", headId = "2", isLeft = false });
                    // Content uses Unity rich-text color tags, so the Text that shows it needs
                    // rich text enabled, or the tags appear literally.
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "我先来教你如何在战斗中<color=yellow><进化></color>吧", headId = "2", isLeft = false });
                    return vList;
                }
            case 4:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "在冒险的道路上，可能会获得许多有趣的道具和装备噢！", headId = "2", isLeft = false });
                    return vList;
                }
            case 5:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "这个世界，充满着无限的可能，目前已经发现300多种不同的生物！500多个技能", headId = "2", isLeft = false });
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "你可以用在这里创造出无限的可能性！", headId = "2", isLeft = false });
                    return vList;
                }
            case 7:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "如果战斗失利，不妨去创造或者直接购买新生物。培养起来后，说不定就轻松过关了呢？", headId = "2", isLeft = false });
                    return vList;
                }
            case 9:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "其实，智慧比蛮力更重要！", headId = "2", isLeft = false });
                    return vList;
                }
            case 10:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "你给你的伙伴们穿上装备了吗？不然这里可是很危险的！", headId = "2", isLeft = false });
                    return vList;
                }
            case 11:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    // Levels 11 and 14 use other speakers, each with its own headId value.
                    vList.Add(new TalkContentModel() { nickName = "野人头领", content = "你看上去有些疲惫。一起上吧", headId = "4", isLeft = false });
                    return vList;
                }
            case 12:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "要记得给你的生物分配属性点噢，不然战斗力会差一大截的呢！", headId = "2", isLeft = false });
                    return vList;
                }
            case 13:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "学习天赋点，也是一个提升的非常好的办法！", headId = "2", isLeft = false });
                    return vList;
                }
            case 14:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    // A single-entry list, like most cases here.
                    vList.Add(new TalkContentModel() { nickName = "掠夺者", content = "路过的朋友，现在开始我们做朋友吧。我给你友情，你给我金钱.", headId = "25", isLeft = false });
                    return vList;
                }
            case 17:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "商店可以买到各种神奇的细胞，也可以直接买到成品的生物噢", headId = "2", isLeft = false });
                    return vList;
                }
            case 18:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "注意观察战斗，找出敌人弱点，选择正确的阵型配置，比增强属性更有用！", headId = "2", isLeft = false });
                    return vList;
                }
            case 20:{
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "有没有打开过排行榜，看看自己是否榜上有名呢？", headId = "2", isLeft = false });
                    return vList;
                }
            // With no lines for the level, the result is null rather than an empty list, so
            // callers must check for null before using it.
            default:
                {

                    return null;
                }
        }
    }
    /// <summary>
    /// 对话结束后主角的话
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static List<TalkContentModel> getOverTak(int level)
    {
        // Levels with follow-up lines: 1, 3, 5, 6, 11, 15, 16, 17, 19 and 20.
        switch (level)
        {
            case 1:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "你获得了3个细胞，现在就可以去组合<color=yellow>创造</color>出一只神奇的生物了", headId = "2", isLeft = false });
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "如果细胞搭配得当，还可能创造出万中无一的<color=yellow>【异形生物】</color>噢！（成长上限增加15%，额外获得一个随机技能）", headId = "2", isLeft = false });
                    // The exchange ends with a player line on the left, after the two guide lines.
                    vList.Add(new TalkContentModel() { content = "这么神奇，我去试一试。", isLeft = true });
                    return vList;
                }
            case 3:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "你的生物升级了，打开生物界面点击慧根旁边的加号，即可<color=yellow>分配属性</color>，每次升级生物可以获得<color=yellow>3点</color>慧根，好好把握吧！", headId = "2", isLeft = false });
                    return vList;
                }
            case 5:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "这里有7大种族，分别为【普通】，【娜迦】，【巨岩】，【亡灵】，【兽族】，【精灵】和高贵的【龙族】", headId = "2", isLeft = false });
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "想知道详细种族信息，可以点击<color=yellow>【图鉴】</color>进行查看。收集越多的生物图鉴，是支配者越强大的证明噢！", headId = "2", isLeft = false });
                    return vList;
                }
            case 6:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "觉得战斗比较吃力了么？生物的等级上限是你食物链等级2倍，要及时提升食物链等级噢！", headId = "2", isLeft = false });
                    return vList;
                }
            case 11:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "进化岛每个<color=yellow>【整点】</color>都会在随机的冒险关卡中刷新<color=yellow>【异域使者】</color>", headId = "2", isLeft = false });
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "挑战成功将获得非常丰厚的奖励噢！", headId = "2", isLeft = false });
                    return vList;
                }
            case 15:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "这个世界没有最强的生物，只有最适合的。这是一个力量与智慧并重的世界。只有聪明的人才能通过！在你之前已经有985387人死在了这里", headId = "2", isLeft = false });
                    return vList;
                }
            case 16:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "哇！恭喜你掉落了一个【盘古石】呢", headId = "2", isLeft = false });
                    // A player question placed between guide lines; entries keep insertion order,
                    // so the guide's answer comes after it.
                    vList.Add(new TalkContentModel() { content = "盘古石有什么作用呢？", isLeft = true });
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "在这个世界里面，要生存下去就得学会<color=yellow>技能的配合</color>，不同的技能可以相互克制", headId = "2", isLeft = false });
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "使用盘古石可以让你的生物学习到<color=yellow>新的技能</color>", headId = "2", isLeft = false });
                    
                    return vList;
                }
            case 17:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "如果刷图吃力了，不妨去提升食物链等级，参加各种活动，可以获得大量金币，装备。寻找失落的传说碎片", headId = "2", isLeft = false });
                    return vList;
                }
            case 19:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "生物里面龙族为贵族象征，在生物之上还有【异形】的存在，异形三围成长上线会额外多15%，并且额外携带一个随机技能。可惜【异形】是可遇不可求啊！", headId = "2", isLeft = false });
                    return vList;
                }
            case 20:
                {
                    List<TalkContentModel> vList = new List<TalkContentModel>();
                    vList.Add(new TalkContentModel() { nickName = "指引者", content = "这世界上你可以随意进化为328种生物，但是你必须得先获得他们的基因。商店里面只有最基础的基因而已", headId = "2", isLeft = false });
                    return vList;
                }
            // Any other level returns null, as in getTak.
            default:
                {
                    return null;
                }
        }
    }
}
