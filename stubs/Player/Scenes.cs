// Stand-in for the Unity player's scene files: the host's scene table. For each scene that the code loads, the game's own
// scripts it holds, the object each sits on and whether that object starts active; everything else comes from the wiring
// (UnityEngine.Engine) and the lenient blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    // path of the object (parents are made on the way), the script on it, active at start
    static readonly Dictionary<string, (string path, Type script, bool active)[]> table = new Dictionary<string, (string, Type, bool)[]>
    {
        ["loading"] = new[]
        {
            ("loading", typeof(LoadingInit), true),
        },
        ["main"] = new[]
        {
            ("MainCameraUM", typeof(UIUtilManager), true),
            ("InitJhData", typeof(InitJhData), true),
            ("JHAndroidCallBack", typeof(JHAndroidCallBack), true),
            ("AudioManager", typeof(AudioManager), true),
            ("Window/login", typeof(LoginInit), true),
            ("Window/login/serverRect", typeof(SelectServer), true),
            ("Window/login/GG", typeof(GongGao), true),
            ("Window/login/loginGm", typeof(Login), false),
            ("Window/login/RegGm", typeof(Register), false),
            ("Window/firstSelectRole", typeof(FirstLogin), false),
            ("Window/scenceWindow", typeof(InitScenceWindowMain), false),
            ("Window/dialog/getMsg", typeof(HttpGetMsg), true),
            ("Window/PkEvent", typeof(PKControl), true),
            ("Window/firents", typeof(FirendsControls), false),
            ("Window/firents/bg/selectFirendWindow", typeof(AddFriend), false),
            ("Window/maps", typeof(MapControl), false),
            ("Window/Adventure", typeof(Adventure), false),
            // chat, friends, small dialogs and the battle screen
            ("Window/Chat", typeof(ChatGetMessage), false),
            ("Window/scenceWindow/scrollDialog", typeof(ScrollDialog), true),
            ("Window/Chat/chatItemMe", typeof(CharItem), true), ("Window/Chat/chatItemOther", typeof(CharItem), true),
            ("Window/firents/firendSayItem", typeof(CharItem), true), ("Window/firents/meSayItem", typeof(CharItem), true),
            ("Window/firents/firendItem", typeof(FirendItem), true),
            ("Window/firents/firendItParent/sysMsg", typeof(UnityEngine.UI.Button), true),   // the list's first row (the system messages), kept by FirendsControls.init
            ("Window/firents/bg/selectFirendWindow/tJFriends0", typeof(FirendItem), true), ("Window/firents/bg/selectFirendWindow/tJFriends1", typeof(FirendItem), true), ("Window/firents/bg/selectFirendWindow/tJFriends2", typeof(FirendItem), true),
            ("Window/dialog/createMoester/xibaoMons/cell0", typeof(CreateItemDown), true),
            ("Window/testOpenSmallGame", typeof(TestOpenSmallGame), true),
            ("Window/PkEvent/PkResultDialog", typeof(UnityEngine.UI.Image), false),
            // monsters, formation, avatar, name and the adventure's rewards
            ("Window/dialog/createMoester/xibaoMons", typeof(CreateMoester), false),
            ("Window/dialog/createMoester/resultGm", typeof(CreateMoResult), false),
            ("Window/dialog/createMoester/xibaoMons/xiBaoPlace/1", typeof(UnityEngine.UI.Image), true), ("Window/dialog/createMoester/xibaoMons/xiBaoPlace/2", typeof(UnityEngine.UI.Image), true), ("Window/dialog/createMoester/xibaoMons/xiBaoPlace/3", typeof(UnityEngine.UI.Image), true),
            ("Window/dialog/Monsters", typeof(MonsterSelect), false),
            ("Window/dialog/canMonsterInfo", typeof(CanMonsterInfo), true),
            ("Window/dialog/buZhens", typeof(BuZhenSelectMonster), false),
            ("Window/dialog/changeHead", typeof(ChangeHead), false),
            ("Window/dialog/gaiMing", typeof(GaiMing), false),
            ("Window/dialog/canMonsterInfo/sksParent/sk1", typeof(PKCanMoInfoDown), true), ("Window/dialog/canMonsterInfo/sksParent/sk1/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/canMonsterInfo/sksParent/sk1/des/descriptionGm", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/canMonsterInfo/sksParent/sk2", typeof(PKCanMoInfoDown), true), ("Window/dialog/canMonsterInfo/sksParent/sk2/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/canMonsterInfo/sksParent/sk2/des/descriptionGm", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/canMonsterInfo/sksParent/sk3", typeof(PKCanMoInfoDown), true), ("Window/dialog/canMonsterInfo/sksParent/sk3/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/canMonsterInfo/sksParent/sk3/des/descriptionGm", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/canMonsterInfo/sksParent/sk4", typeof(PKCanMoInfoDown), true), ("Window/dialog/canMonsterInfo/sksParent/sk4/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/canMonsterInfo/sksParent/sk4/des/descriptionGm", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/canMonsterInfo/sksParent/sk5", typeof(PKCanMoInfoDown), true), ("Window/dialog/canMonsterInfo/sksParent/sk5/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/canMonsterInfo/sksParent/sk5/des/descriptionGm", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/canMonsterInfo/sksParent/sk6", typeof(PKCanMoInfoDown), true), ("Window/dialog/canMonsterInfo/sksParent/sk6/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/canMonsterInfo/sksParent/sk6/des/descriptionGm", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/canMonsterInfo/sksParent/sk7", typeof(PKCanMoInfoDown), true), ("Window/dialog/canMonsterInfo/sksParent/sk7/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/canMonsterInfo/sksParent/sk7/des/descriptionGm", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/canMonsterInfo/sksParent/sk8", typeof(PKCanMoInfoDown), true), ("Window/dialog/canMonsterInfo/sksParent/sk8/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/canMonsterInfo/sksParent/sk8/des/descriptionGm", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/canMonsterInfo/sksParent/sk9", typeof(PKCanMoInfoDown), true), ("Window/dialog/canMonsterInfo/sksParent/sk9/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/canMonsterInfo/sksParent/sk9/des/descriptionGm", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/canMonsterInfo/sksParent/sk10", typeof(PKCanMoInfoDown), true), ("Window/dialog/canMonsterInfo/sksParent/sk10/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/canMonsterInfo/sksParent/sk10/des/descriptionGm", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/buZhens/parentGw/0/0", typeof(BuZhenDragMe), true), ("Window/dialog/buZhens/parentGw/1/1", typeof(BuZhenDragMe), true), ("Window/dialog/buZhens/parentGw/2/2", typeof(BuZhenDragMe), true), ("Window/dialog/buZhens/parentGw/3/3", typeof(BuZhenDragMe), true),
            ("Window/dialog/buZhens/parentGw/4/4", typeof(BuZhenDragMe), true), ("Window/dialog/buZhens/parentGw/5/5", typeof(BuZhenDragMe), true), ("Window/dialog/buZhens/parentGw/6/6", typeof(BuZhenDragMe), true), ("Window/dialog/buZhens/parentGw/7/7", typeof(BuZhenDragMe), true),
            ("Window/dialog/buZhens/postions/1", typeof(BuZhenDropMe), true), ("Window/dialog/buZhens/postions/2", typeof(BuZhenDropMe), true), ("Window/dialog/buZhens/postions/3", typeof(BuZhenDropMe), true),
            ("Window/dialog/buZhens/postions/4", typeof(BuZhenDropMe), true), ("Window/dialog/buZhens/postions/5", typeof(BuZhenDropMe), true), ("Window/dialog/buZhens/postions/6", typeof(BuZhenDropMe), true),
            ("Window/dialog/buZhens/postions/7", typeof(BuZhenDropMe), true), ("Window/dialog/buZhens/postions/8", typeof(BuZhenDropMe), true), ("Window/dialog/buZhens/postions/9", typeof(BuZhenDropMe), true),
            ("Window/Adventure/getRewardItem/RewardImagePanel/i0", typeof(UnityEngine.UI.Image), true), ("Window/Adventure/getRewardItem/RewardImagePanel/i1", typeof(UnityEngine.UI.Image), true), ("Window/Adventure/getRewardItem/RewardImagePanel/i2", typeof(UnityEngine.UI.Image), true), ("Window/Adventure/getRewardItem/RewardImagePanel/i3", typeof(UnityEngine.UI.Image), true),
            // daily quiz, escort and daily tasks
            ("Window/dialog/daTiGm", typeof(DaTi), false),
            ("Window/dialog/huSongGm", typeof(Escort), false),
            ("Window/dialog/huoyue", typeof(HuoYue), false),
            // forging, equipment, intro, line-up; notices, shops, settings, adventure, first recharge, welfare, handbook, profile, tool bar
            ("Window/dialog/zhuZao", typeof(ZhuZao), false), ("Window/dialog/zhuZao/wpItem", typeof(WuPinGmselect), true),
            ("Window/dialog/Monsters/wpSelect", typeof(WupinSelect), true),
            ("Window/dialog/Monsters/wpSelect/wupinParent/0", typeof(UnityEngine.UI.Button), true), ("Window/dialog/Monsters/wpSelect/wupinParent/1", typeof(UnityEngine.UI.Button), true), ("Window/dialog/Monsters/wpSelect/wupinParent/2", typeof(UnityEngine.UI.Button), true), ("Window/dialog/Monsters/wpSelect/wupinParent/3", typeof(UnityEngine.UI.Button), true), ("Window/dialog/Monsters/wpSelect/wupinParent/4", typeof(UnityEngine.UI.Button), true), ("Window/dialog/Monsters/wpSelect/wupinParent/5", typeof(UnityEngine.UI.Button), true), ("Window/dialog/Monsters/wpSelect/wupinParent/6", typeof(UnityEngine.UI.Button), true), ("Window/dialog/Monsters/wpSelect/wupinParent/7", typeof(UnityEngine.UI.Button), true),
            ("Window/login/firstAnim", typeof(NewFirstAnim), false),
            ("Window/dialog/buZhens/pkPostion", typeof(PkPostion), true),
            ("Window/dialog/buZhens/pkPostion/pan/s0/pkMonsters0", typeof(UnityEngine.UI.Button), true), ("Window/dialog/buZhens/pkPostion/pan/s0/name", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s0/des", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s1/pkMonsters1", typeof(UnityEngine.UI.Button), true), ("Window/dialog/buZhens/pkPostion/pan/s1/name", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s1/des", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s2/pkMonsters2", typeof(UnityEngine.UI.Button), true), ("Window/dialog/buZhens/pkPostion/pan/s2/name", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s2/des", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/buZhens/pkPostion/pan/s3/pkMonsters3", typeof(UnityEngine.UI.Button), true), ("Window/dialog/buZhens/pkPostion/pan/s3/name", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s3/des", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s4/pkMonsters4", typeof(UnityEngine.UI.Button), true), ("Window/dialog/buZhens/pkPostion/pan/s4/name", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s4/des", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s5/pkMonsters5", typeof(UnityEngine.UI.Button), true), ("Window/dialog/buZhens/pkPostion/pan/s5/name", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s5/des", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/buZhens/pkPostion/pan/s6/pkMonsters6", typeof(UnityEngine.UI.Button), true), ("Window/dialog/buZhens/pkPostion/pan/s6/name", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s6/des", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s7/pkMonsters7", typeof(UnityEngine.UI.Button), true), ("Window/dialog/buZhens/pkPostion/pan/s7/name", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s7/des", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s8/pkMonsters8", typeof(UnityEngine.UI.Button), true), ("Window/dialog/buZhens/pkPostion/pan/s8/name", typeof(UnityEngine.UI.Text), true), ("Window/dialog/buZhens/pkPostion/pan/s8/des", typeof(UnityEngine.UI.Text), true),
            ("Window/notify", typeof(JHnotify), false),
            ("Window/dialog/shops", typeof(ShopManager), false),
            ("Window/dialog/setting", typeof(JhSetting), false),
            ("Window/dialog/chuShouMon", typeof(ShopChuShouMon), false),
            ("Window/Adventure", typeof(LevelControl), false), ("Window/Adventure", typeof(MaoXianControl), false),
            ("Window/dialog/shouChong", typeof(ShouChongGm), false),
            ("Window/dialog/shouChong/yanLongShow/monsterInofo/sks/sk1", typeof(PKCanMoInfoDown), true), ("Window/dialog/shouChong/yanLongShow/monsterInofo/sks/sk1/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/shouChong/yanLongShow/monsterInofo/sks/sk2", typeof(PKCanMoInfoDown), true), ("Window/dialog/shouChong/yanLongShow/monsterInofo/sks/sk2/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/shouChong/yanLongShow/monsterInofo/sks/sk3", typeof(PKCanMoInfoDown), true), ("Window/dialog/shouChong/yanLongShow/monsterInofo/sks/sk3/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/shouChong/yanLongShow/monsterInofo/sks/sk4", typeof(PKCanMoInfoDown), true), ("Window/dialog/shouChong/yanLongShow/monsterInofo/sks/sk4/icon", typeof(UnityEngine.UI.Image), true), ("Window/dialog/shouChong/yanLongShow/monsterInofo/sks/sk5", typeof(PKCanMoInfoDown), true), ("Window/dialog/shouChong/yanLongShow/monsterInofo/sks/sk5/icon", typeof(UnityEngine.UI.Image), true),
            ("Window/ScenceWinowMain/fuLi", typeof(ShowFuli), true),
            ("Window/dialog/handbook", typeof(HandBook), false),
            ("Window/dialog/userInfo", typeof(UserScript), false),
            ("Window/dialog/userInfo/shulianParent/wangling", typeof(UnityEngine.UI.Image), true), ("Window/dialog/userInfo/shulianParent/shouzu", typeof(UnityEngine.UI.Image), true), ("Window/dialog/userInfo/shulianParent/najia", typeof(UnityEngine.UI.Image), true), ("Window/dialog/userInfo/shulianParent/juyan", typeof(UnityEngine.UI.Image), true), ("Window/dialog/userInfo/shulianParent/putong", typeof(UnityEngine.UI.Image), true), ("Window/dialog/userInfo/shulianParent/jingling", typeof(UnityEngine.UI.Image), true), ("Window/dialog/userInfo/shulianParent/longzu", typeof(UnityEngine.UI.Image), true),
            ("Window/NamalTools", typeof(OpenTools), true),
            // daily hub, territory, ranked and leaderboards
            ("Window/dialog/riChang", typeof(RiChang), false),
            ("Window/dialog/lingDiGm", typeof(LingDi), false),
            ("Window/dialog/lingDiGm/parentTf/ld1", typeof(UnityEngine.UI.Button), true), ("Window/dialog/lingDiGm/parentTf/ld2", typeof(UnityEngine.UI.Button), true), ("Window/dialog/lingDiGm/parentTf/ld3", typeof(UnityEngine.UI.Button), true),
            ("Window/dialog/paiWeiGm", typeof(PaiWei), false),
            ("Window/dialog/paiWeiGm/pa1", typeof(PaiWeiModel), true), ("Window/dialog/paiWeiGm/pa2", typeof(PaiWeiModel), true),
            ("Window/dialog/paiHangBang", typeof(PaiHangBang), false),
            // tower, Burning Legion, backpack, fusion, warehouse, market monster, item info, rename and titles
            ("Window/dialog/qianCengTaGm", typeof(QianChengTa), false),
            ("Window/dialog/qianCengTaGm/modelInfo", typeof(PaiWeiModel), true),
            ("Window/dialog/ranshaoGm", typeof(RanShaoJunTuan), false),
            ("Window/dialog/ranshaoGm/itemParent/p1", typeof(UnityEngine.UI.Text), true), ("Window/dialog/ranshaoGm/itemParent/p2", typeof(UnityEngine.UI.Text), true), ("Window/dialog/ranshaoGm/itemParent/p3", typeof(UnityEngine.UI.Text), true), ("Window/dialog/ranshaoGm/itemParent/p4", typeof(UnityEngine.UI.Text), true), ("Window/dialog/ranshaoGm/itemParent/p5", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/ranshaoGm/itemParent/p6", typeof(UnityEngine.UI.Text), true), ("Window/dialog/ranshaoGm/itemParent/p7", typeof(UnityEngine.UI.Text), true), ("Window/dialog/ranshaoGm/itemParent/p8", typeof(UnityEngine.UI.Text), true), ("Window/dialog/ranshaoGm/itemParent/p9", typeof(UnityEngine.UI.Text), true), ("Window/dialog/ranshaoGm/itemParent/p10", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/backPack", typeof(Backpacks), false),
            ("Window/dialog/backPack/wupinItemGm", typeof(WuPinGmselect), true),
            ("Window/dialog/backPack/backPackParent", typeof(UnityEngine.UI.GridLayoutGroup), true),
            ("Window/dialog/fanZhiGm", typeof(FanZhi), false),
            ("Window/dialog/storeHouse", typeof(StoreHouse), false),
            ("Window/dialog/storeHouse/wupinItemGm", typeof(WuPinGmselect), true),
            ("Window/dialog/storeHouse/cangKuParent", typeof(UnityEngine.UI.GridLayoutGroup), true),
            ("Window/dialog/storeHouse/backPackParent", typeof(UnityEngine.UI.GridLayoutGroup), true),
            ("Window/dialog/storeHouse/model", typeof(CkswModel), true),
            ("Window/dialog/storeHouse/model/model", typeof(UnityEngine.UI.Image), true),
            ("Window/dialog/storeHouse/sDialog", typeof(StoreDialog), false),
            ("Window/dialog/shopMoInfo", typeof(ShopMonsterInfo), true),
            ("Window/dialog/shopMoInfo/sksParent/sk1", typeof(PKCanMoInfoDown), true), ("Window/dialog/shopMoInfo/sksParent/sk2", typeof(PKCanMoInfoDown), true), ("Window/dialog/shopMoInfo/sksParent/sk3", typeof(PKCanMoInfoDown), true), ("Window/dialog/shopMoInfo/sksParent/sk4", typeof(PKCanMoInfoDown), true), ("Window/dialog/shopMoInfo/sksParent/sk5", typeof(PKCanMoInfoDown), true),
            ("Window/dialog/shopMoInfo/sksParent/sk6", typeof(PKCanMoInfoDown), true), ("Window/dialog/shopMoInfo/sksParent/sk7", typeof(PKCanMoInfoDown), true), ("Window/dialog/shopMoInfo/sksParent/sk8", typeof(PKCanMoInfoDown), true), ("Window/dialog/shopMoInfo/sksParent/sk9", typeof(PKCanMoInfoDown), true), ("Window/dialog/shopMoInfo/sksParent/sk10", typeof(PKCanMoInfoDown), true),
            ("Window/zhuangBeiDes", typeof(ZhuangBeiDes), false),
            ("Window/dialog/monGaiMing", typeof(MonGaiMing), false),
            ("Window/dialog/userInfo/chenHao", typeof(UserChenHao), false),
            // events, arena, archaeology, achievements, recharge and VIP, race item, spores, food chain and talents
            ("Window/ScenceWinowMain/fuLi", typeof(ShowFuli), true),
            ("Window/dialog/jingjichang", typeof(JinJiChang), false),
            ("Window/dialog/daomuGM", typeof(KaoGu), false),
            ("Window/dialog/chengJiu", typeof(ChengJiu), false),
            ("Window/dialog/chongzhi", typeof(ChongZhi), false),
            ("Window/dialog/vipDescription", typeof(VipDescription), false),
            ("Window/dialog/selectShuLianGm", typeof(SelectShuLianDu), false),
            ("Window/dialog/Monsters/baozi", typeof(BaoZi), false),
            ("Window/dialog/shiWuLian", typeof(ShiWuLian), false),
            ("Window/dialog/TalentSystem", typeof(TalentSystem), false),
            ("Window/dialog/TalentSystem/itemParent/AttackTal", typeof(ItemModel), true), ("Window/dialog/TalentSystem/itemParent/DefenseTal", typeof(ItemModel), true), ("Window/dialog/TalentSystem/itemParent/LifeTal", typeof(ItemModel), true),
            ("Window/NamalTools/chatBtn/chats", typeof(UnityEngine.UI.Image), true),
            ("Window/dialog/Monsters/baozi/p1/baoziImgArr0", typeof(UnityEngine.UI.Image), true), ("Window/dialog/Monsters/baozi/p2/baoziImgArr1", typeof(UnityEngine.UI.Image), true), ("Window/dialog/Monsters/baozi/p3/baoziImgArr2", typeof(UnityEngine.UI.Image), true),
            ("Window/dialog/Monsters/baozi/p4/baoziImgArr3", typeof(UnityEngine.UI.Image), true), ("Window/dialog/Monsters/baozi/p5/baoziImgArr4", typeof(UnityEngine.UI.Image), true), ("Window/dialog/Monsters/baozi/p6/baoziImgArr5", typeof(UnityEngine.UI.Image), true),
            ("Window/dialog/Monsters/baozi/selectBaoZiGm", typeof(UnityEngine.UI.Image), false),
            ("Window/dialog/Monsters/baozi/selectBaoZiGm/selectBaoZiParent/3000/num", typeof(UnityEngine.UI.Text), true), ("Window/dialog/Monsters/baozi/selectBaoZiGm/selectBaoZiParent/3001/num", typeof(UnityEngine.UI.Text), true), ("Window/dialog/Monsters/baozi/selectBaoZiGm/selectBaoZiParent/3002/num", typeof(UnityEngine.UI.Text), true), ("Window/dialog/Monsters/baozi/selectBaoZiGm/selectBaoZiParent/3003/num", typeof(UnityEngine.UI.Text), true),
            ("Window/dialog/Monsters/baozi/selectBaoZiGm/selectBaoZiParent/3004/num", typeof(UnityEngine.UI.Text), true), ("Window/dialog/Monsters/baozi/selectBaoZiGm/selectBaoZiParent/3005/num", typeof(UnityEngine.UI.Text), true), ("Window/dialog/Monsters/baozi/selectBaoZiGm/selectBaoZiParent/3006/num", typeof(UnityEngine.UI.Text), true), ("Window/dialog/Monsters/baozi/selectBaoZiGm/selectBaoZiParent/3007/num", typeof(UnityEngine.UI.Text), true),
            // mini-games
            ("Window/scenceWindow/otherGameManager", typeof(OtherGameManager), true),
        },
    };

    // the adventure map's level buttons (MaoXianControl.lv0-lv6, ten each, in order), each with the three star images under its Grade;
    // made after the scene's scripts are wired, as no field names them (wiring looks through every object of the scene)
    static readonly IEnumerable<string> levelStars = Enumerable.Range(0, 7 * 10 * 3).Select(i => "Window/Adventure/lv" + i / 30 + "/child" + i / 3 % 10 + "/Grade/star" + i % 3);

    // lengths of the serialized arrays that the scenes and prefabs hold, as the code indexes them
    static readonly Dictionary<string, int> arrays = new Dictionary<string, int>
    {
        ["FirstLogin.selectItemGms"] = 5, ["FirstLogin.choiceBtList"] = 5, ["FirstLogin.moSounds"] = 5, ["FirstLogin.raceImgSprites"] = 5,
        // chat, friends and small dialogs
        ["ChatGetMessage.btns"] = 5, ["ChatSelectMos.skils"] = 10, ["AddFriend.tJFriends"] = 3,
        ["SmallAssistant.TogList"] = 11, ["SmallAssistant.iconOriginal"] = 14, ["SmallAssistant.zhongZuIcon"] = 7, ["evolution.Fragments"] = 4,
        // monsters and adventure
        ["CreateMoester.txtCount"] = 7, ["MonsterSelect.huiGenTxts"] = 3, ["Adventure.levelList"] = 7,
        // escort and daily tasks
        ["Escort.xiangSprite"] = 4, ["HuoYue.baoXiangs"] = 5, ["HuoYue.opendedImgs"] = 5, ["HuoYue.notOpendedImgs"] = 5,
        // forging, intro, adventure, battle screen, world map and sign-in
        ["ZhuZao.addZBButtons"] = 5, ["ZhuZao.addJYButtons"] = 2, ["NewFirstAnim.bg"] = 1, ["NewFirstAnim.seaImages"] = 2, ["NewFirstAnim.bgList"] = 4, ["NewFirstAnim.smallLongSprite"] = 3,
        ["MaoXianControl.lv"] = 7, ["PKControl.bgList"] = 3, ["PKControl.nameTxts"] = 2, ["MapControl.lands"] = 7, ["SignSystem.signItemLists"] = 7,
        // leaderboards, KOF 3v3, mini-game challenge and survival game
        ["PaiHangBang.firstLeftBts"] = 4, ["KofFifger.leftImgs"] = 3, ["KofFifger.rightImgs"] = 3, ["RiskGame.gameIcons"] = 6,
        ["Eat_Mananger.enemyNumberList"] = 12,
        // warehouse, catalog and fusion
        ["StoreHouse.btnTrs"] = 2, ["StoreHouse.cangKuBtImages"] = 5, ["StoreDialog.skillDesDowns"] = 10, ["EquipsHandBook.LeftButtons"] = 6,
        ["FanZhi.models"] = 2, ["FanZhi.names"] = 2, ["FanZhi.attTxts"] = 2, ["FanZhi.skParents"] = 2,
        // server-opening sign-in, archaeology, recharge, spores and food chain
        ["KaiFuSignSys.signItemLists"] = 7, ["KaiFuSignSys.signs"] = 7, ["KaiFuSignSys.signImage"] = 2,
        ["KaoGu.muImgs"] = 9,
        ["ChongZhi.czLockGms"] = 6,
        ["BaoZi.baoziImgArr"] = 6,
        ["ShiWuLian.getFameList"] = 3,
        // mini-games
        ["BombGameCtrl.enemyPrefab"] = 6, ["BombGameCtrl.wallSp"] = 2, ["BombGameCtrl.girdSp"] = 3, ["BombGameCtrl.dirBt"] = 4,
        ["TankGameCtrl.EnemyPrefabs"] = 4, ["TankGameCtrl.enemyBornTime"] = 4,
    };

    // serialized references that the scenes point at the same object as another field of the script ("Type.fieldN" -> field)
    static readonly Dictionary<string, string> same = new Dictionary<string, string>
    {
        // monster panel
        ["MonsterSelect.huiGenTxts0"] = "hgLiLiang", ["MonsterSelect.huiGenTxts1"] = "hgMinJie", ["MonsterSelect.huiGenTxts2"] = "ghMoLi",
        // daily tasks
        ["HuoYue.huSong"] = "huSongGm",
        // tool bar
        ["OpenTools.paihangGm"] = "paiHangBang",
        // backpack
        ["Backpacks.monsterDG"] = "Monsters",
        // welfare button and world map
        ["ShowFuli.CZJM"] = "chongzhi",
        ["MapControl.lands0"] = "luoSenDe", ["MapControl.lands1"] = "baiYangGu", ["MapControl.lands2"] = "daLaRan", ["MapControl.lands3"] = "bianYuan",
        ["MapControl.lands4"] = "heiSe", ["MapControl.lands5"] = "hanYu", ["MapControl.lands6"] = "chengHai",
    };

    // plain values that the scene sets on serialized fields of its scripts ("object/path.field" -> value)
    static readonly Dictionary<string, string> values = new Dictionary<string, string>
    {
        // talents
        ["Window/dialog/TalentSystem/itemParent/AttackTal.itemFd"] = "sAttack", ["Window/dialog/TalentSystem/itemParent/AttackTal.itemName"] = "攻击",
        ["Window/dialog/TalentSystem/itemParent/DefenseTal.itemFd"] = "sHujia", ["Window/dialog/TalentSystem/itemParent/DefenseTal.itemName"] = "护甲",
        ["Window/dialog/TalentSystem/itemParent/LifeTal.itemFd"] = "shengming", ["Window/dialog/TalentSystem/itemParent/LifeTal.itemName"] = "生命",
    };

    public static void Build(string name)
    {
        foreach (var a in arrays) Engine.ArrayLengths[a.Key] = a.Value;
        foreach (var a in same) Engine.SameAs[a.Key] = a.Value;
        if (!table.TryGetValue(name, out var entries)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
        Engine.BuildScene(() =>
        {
            var made = new List<(GameObject, bool)>();
            foreach (var e in entries)
            {
                GameObject go = Make(e.path);
                Component c = go.AddComponent(e.script);
                foreach (var v in values)
                    if (v.Key.StartsWith(e.path + ".") && e.script.GetField(v.Key.Substring(e.path.Length + 1)) is System.Reflection.FieldInfo f) f.SetValue(c, Convert.ChangeType(v.Value, f.FieldType));
                made.Add((go, e.active));
            }
            foreach (var m in made) m.Item1.SetActive(m.Item2);
        });
        if (name == "main") foreach (string path in levelStars) Make(path).AddComponent<UnityEngine.UI.Image>();
    }

    static GameObject Make(string path)
    {
        string[] parts = path.Split('/');
        GameObject root = null;
        foreach (GameObject g in Engine.AllSceneObjects())
            if (g.transform.parent == null && g.name == parts[0]) { root = g; break; }
        if (root == null) root = Engine.MakeBlank(parts[0], null);
        return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
    }
}
