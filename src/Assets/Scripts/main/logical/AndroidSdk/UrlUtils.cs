/// <summary>
/// Holds relative request paths for game server actions as readonly static strings, each shaped
/// jhd/index.php/&lt;group&gt;/&lt;action&gt;. The fields are set once when the type initializes
/// and cannot be reassigned, so changing an endpoint means editing its literal here. No path
/// carries a host or a leading slash; JhSDKUtils, in this document, builds full addresses by
/// appending its own paths of this shape to AppGlobal.SERVER_IP. Field names often differ from the
/// action segment in case or spelling, so match server routes by the literal path rather than by
/// the field name.
/// </summary>
public class ServerAction
{

    //邀请部分
    public readonly static string getInviteInfo = "jhd/index.php/InviteFriends/getInviteInfo";
    /// <summary>
    /// Shares the InviteFriends group with getInviteInfo and writeCode; the three differ only in
    /// the final action segment.
    /// </summary>
    public readonly static string lqInvitePrize = "jhd/index.php/InviteFriends/lqInvitePrize";
    public readonly static string writeCode = "jhd/index.php/InviteFriends/writeCode";
    //训练
    public readonly static string selectJiaoPeiInfo = "jhd/index.php/XunLian/selectJiaoPeiInfo";
    /// <summary>
    /// Like selectJiaoPeiInfo above, this path and the next five all sit under the XunLian group.
    /// </summary>
    public readonly static string hangUpJPCW = "jhd/index.php/XunLian/hangUpJPCW";
    /// <summary>
    /// The field name ends in lowercase 'p', but the path segment is 'QQJP'.
    /// </summary>
    public readonly static string QQJp = "jhd/index.php/XunLian/QQJP";
    /// <summary>
    /// The case differs from the field name: field sureJP maps to the segment 'SureJp'.
    /// </summary>
    public readonly static string sureJP = "jhd/index.php/XunLian/SureJp";
    /// <summary>
    /// The field is spelled cancleJP while the segment is 'CancelJP', so a search for the path word
    /// will not find this field by name.
    /// </summary>
    public readonly static string cancleJP = "jhd/index.php/XunLian/CancelJP";
    /// <summary>
    /// The abbreviated field lQSW points to the spelled-out action 'lingQuSW'.
    /// </summary>
    public readonly static string lQSW = "jhd/index.php/XunLian/lingQuSW";
    public readonly static string getBackSW = "jhd/index.php/XunLian/getBackSW";
    //拍卖
    public readonly static string getShopMonsterInfo = "jhd/index.php/Shop/getShopMonsterInfo";
    /// <summary>
    /// A separate action from getShopMonsterInfo, told apart only by the trailing '2' in both the
    /// field and the path.
    /// </summary>
    public readonly static string getShopMonsterInfo2 = "jhd/index.php/Shop/getShopMonsterInfo2";
    /// <summary>
    /// Also in the Shop group, like the two fields above it.
    /// </summary>
    public readonly static string lingQuPaiMaiMonsters = "jhd/index.php/Shop/lingQuPaiMaiMonsters";
    //游戏
    public readonly static string doGame = "jhd/index.php/OtherGames/doGame";
    /// <summary>
    /// OtherGames group, shared with doGame above.
    /// </summary>
    public readonly static string updateLoadScore = "jhd/index.php/OtherGames/updateLoadScore";
    //福利
    public readonly static string getHongBao = "jhd/index.php/FuLi/getHongBao";
    /// <summary>
    /// FuLi group, shared with getHongBao above.
    /// </summary>
    public readonly static string fuHuaAgg = "jhd/index.php/FuLi/fuHuaAgg";
    /// <summary>
    /// Although it sits among FuLi paths, this one goes to the Option group.
    /// </summary>
    public readonly static string getNotice = "jhd/index.php/Option/getNotice";
    //公告数据
    public readonly static string tjBlNotice = "jhd/index.php/Option/tjNotice";
    /// <summary>
    /// UserInfo group, as is jiaoHuanZhongZu on the next line; getNotice and tjBlNotice above use
    /// Option instead.
    /// </summary>
    public readonly static string lingQuChengJiu = "jhd/index.php/UserInfo/lingQuChengJiu";
    public readonly static string jiaoHuanZhongZu = "jhd/index.php/UserInfo/jiaoHuanZhongZu";
    //领取月卡
    public readonly static string getYueKaInfo = "jhd/index.php/FuLi/getYueKaInfo";
    /// <summary>
    /// FuLi group, paired with getYueKaInfo above; both end in YueKa.
    /// </summary>
    public readonly static string lingQuYueKa = "jhd/index.php/FuLi/lingQuYueKa";

    /// <summary>
    /// FuLi group; getDailyCZLq further down is a different action with an 'Lq' suffix.
    /// </summary>
    public readonly static string getDailyCZ = "jhd/index.php/FuLi/getDailyCZ";
    //每日充值
    public readonly static string getHdXhzs = "jhd/index.php/FuLi/getHdXhzs";
    //活动消耗钻石
    public readonly static string getSWL = "jhd/index.php/FuLi/getSWL";
    //充值赠送
    public readonly static string getXSBZ = "jhd/index.php/FuLi/getXSBZ";
    //限时背包
    public readonly static string getMx = "jhd/index.php/FuLi/getMx";
    /// <summary>
    /// This path and getQianDaoList below share FuLi; getKaiFuQianDaoList and
    /// getKaiFuQianDaoJiangLi near the end are separate actions carrying a KaiFu prefix.
    /// </summary>
    public readonly static string getQianDaoJiangLi = "jhd/index.php/FuLi/getQianDaoJiangLi";
    public readonly static string getQianDaoList = "jhd/index.php/FuLi/getQianDaoList";
    //签到
    public readonly static string lqblgz = "jhd/index.php/Option/lqblgz";
    //领取战功
    public readonly static string clearAllSq = "jhd/index.php/Option/clearAllSq";
    //天赋升级
    public readonly static string upTianFu = "jhd/index.php/UserInfo/upTianFu";
    //个人成就
    public readonly static string getChengJiuInfo = "jhd/index.php/UserInfo/getChengJiuInfo";
    //获取天赋信息
    public readonly static string getTianFuInfo = "jhd/index.php/UserInfo/getTianFuInfo";
    //升级概率
    public readonly static string upGongLv = "jhd/index.php/Option2/upGongLv";
    //获取当前超进化概率
    public readonly static string doGood = "jhd/index.php/Option2/doGood";
    //冒险等级信息
    public readonly static string getMaoXianGlvInfo = "jhd/index.php/Option2/getMaoXianGlvInfo";
    //冒险概率更新
    public readonly static string getMaoXianGlv = "jhd/index.php/Option2/getMaoXianGlv";

    /// <summary>
    /// Option2 group, like getChouQuInfo and exchangeCdKey on the next two lines.
    /// </summary>
    public readonly static string chouQuJiYin = "jhd/index.php/Option2/chouQuJiYin";                //抽取机缘
    public readonly static string getChouQuInfo = "jhd/index.php/Option2/getChouQuInfo";            //获取抽取机缘界面信息
    public readonly static string exchangeCdKey = "jhd/index.php/Option2/exchangeCdKey";            //领取CDKey礼包

    /// <summary>
    /// Option2 group, shared with getMonsterInfo and unlockMonsterTuJian below.
    /// </summary>
    public readonly static string getMonsterTuJian = "jhd/index.php/Option2/getMonsterTuJian";

    public readonly static string getMonsterInfo = "jhd/index.php/Option2/getMonsterInfo"; //获取怪物详细信息
                                                                                            //解锁怪物图鉴
    public readonly static string unlockMonsterTuJian = "jhd/index.php/Option2/unlockMonsterTuJian";

    public readonly static string drawLiBao = "jhd/index.php/Option2/drawLiBao"; //领取主页青花魔瓷信息


    //活跃度
    public readonly static string getHuoYueList = "jhd/index.php/Option2/getHuoYueList";
    /// <summary>
    /// Option2 group, shared with getHuoYueList above and lqHuoYueSinger and lqMainTaskJl below.
    /// </summary>
    public readonly static string getHuoYueBaoXiang = "jhd/index.php/Option2/getHuoYueBaoXiang";
    public readonly static string lqHuoYueSinger = "jhd/index.php/Option2/lqHuoYueSinger";
    public readonly static string lqMainTaskJl = "jhd/index.php/Option2/lqMainTaskJl";
    /// <summary>
    /// In this run only this path goes to WpAndMonStore; the fields around it use Option2.
    /// </summary>
    public readonly static string destroyCkwp = "jhd/index.php/WpAndMonStore/destroyCkwp";
    /// <summary>
    /// rongLian and rongLianJy near the end are separate Option2 actions that differ by the 'Jy'
    /// suffix.
    /// </summary>
    public readonly static string rongLian = "jhd/index.php/Option2/rongLian";
    //充值验证
    public readonly static string jhPlayResult = "jhd/index.php/AlipayJh/jhPlayResult";

    //同灵PK
    public readonly static string createTLRoom = "jhd/index.php/TongLing/createTLRoom";
    /// <summary>
    /// TongLing group; tlBattle further down is a different TongLing action.
    /// </summary>
    public readonly static string tlPk = "jhd/index.php/TongLing/tlPk";  //进入pk

    /// <summary>
    /// openBaoXiang and openZhongJiBaoXiang on the next line are separate TongLing actions; the
    /// second adds 'ZhongJi' to the segment.
    /// </summary>
    public readonly static string openBaoXiang = "jhd/index.php/TongLing/openBaoXiang";
    public readonly static string openZhongJiBaoXiang = "jhd/index.php/TongLing/openZhongJiBaoXiang";

    /// <summary>
    /// The segment keeps the field's 'tl' prefix ('tlReady'), unlike tlTRRoom on the next line.
    /// </summary>
    public readonly static string tlReady = "jhd/index.php/TongLing/tlReady";
    /// <summary>
    /// The segment is just 'TRRoom' under TongLing; jtTRRoom and blTRRoom use the same segment
    /// under JunTuan and FactionFight, so only the group tells the three apart.
    /// </summary>
    public readonly static string tlTRRoom = "jhd/index.php/TongLing/TRRoom";

    /// <summary>
    /// Monster group; this path and the nine after it all use it, until exitTLRoom returns to
    /// TongLing.
    /// </summary>
    public readonly static string getMonBaoZi = "jhd/index.php/Monster/getMonBaoZi";  //获取宝子的信息
    public readonly static string addBaoZi = "jhd/index.php/Monster/addBaoZi";        //添加宝子
    /// <summary>
    /// reloadAttToOk and reloadAtt, a few lines down, are distinct paths; one is a prefix of the
    /// other, so a substring search for 'reloadAtt' matches both.
    /// </summary>
    public readonly static string reloadAttToOk = "jhd/index.php/Monster/reloadAttToOk";   //更新宝子信息
    public readonly static string selectYuanFenInfo = "jhd/index.php/Monster/selectYuanFenInfo"; //选择宝子对应的怪物
    public readonly static string reloadYuanFen = "jhd/index.php/Monster/reloadYuanFen";         //确定怪物和宝子的缘分
    public readonly static string checkMonSkilIsBd = "jhd/index.php/Monster/checkMonSkilIsBd";         //启动怪物时检测技能是否绑定到宝子上
    public readonly static string upBaoZi = "jhd/index.php/Monster/upBaoZi";        //放上宝子
    public readonly static string reloadAtt = "jhd/index.php/Monster/reloadAtt";    //加点
    public readonly static string bianSe = "jhd/index.php/Monster/bianSe";  //变色
    public readonly static string deleteBaoZi = "jhd/index.php/Monster/deleteBaoZi";  //删除宝子
    /// <summary>
    /// From here through tlReLoad the paths are back in the TongLing group.
    /// </summary>
    public readonly static string exitTLRoom = "jhd/index.php/TongLing/exitTLRoom"; //退出同灵房间
    public readonly static string selectTLRoom = "jhd/index.php/TongLing/selectTLRoom";  //随机选择同灵房间
    public readonly static string inTLRoom = "jhd/index.php/TongLing/inTLRoom"; //加入同灵房间
    public readonly static string tlBattle = "jhd/index.php/TongLing/tlBattle";     //同灵PK
    public readonly static string tlReLoad = "jhd/index.php/TongLing/tlReLoad"; //同灵重连

    /// <summary>
    /// xingLogin and xingLogin2 below are separate Command actions told apart only by the trailing
    /// '2'.
    /// </summary>
    public readonly static string xingLogin = "jhd/index.php/Command/xingLogin";   // 创角
    public readonly static string xingLogin2 = "jhd/index.php/Command/xingLogin2";
    /// <summary>
    /// Command/login is a different path from JhSDKUtils.loginUrl, which the Android login callback
    /// posts to under sdk/vivo.
    /// </summary>
    public readonly static string login = "jhd/index.php/Command/login"; // 登录
    public readonly static string getServers = "jhd/index.php/Command/getServers";      // 获取服务器列表
    /// <summary>
    /// Command group, the last entry in the run that starts at xingLogin.
    /// </summary>
    public readonly static string xingRegister = "jhd/index.php/Command/xingRegister";
    /// <summary>
    /// The field name is all lowercase 'zhuangbei' while the segment is 'zhuangBei'; zhuangBeiUp on
    /// the next line keeps the camel case in both places.
    /// </summary>
    public readonly static string zhuangbei = "jhd/index.php/Monster/zhuangBei";  //装备
    public readonly static string zhuangBeiUp = "jhd/index.php/Monster/zhuangBeiUp"; // 装备升级
    /// <summary>
    /// setNickName and updateNickName further down are separate UserInfo actions.
    /// </summary>
    public readonly static string setNickName = "jhd/index.php/UserInfo/setNickName"; //设置昵称
    public readonly static string createMonster = "jhd/index.php/Monster/createMonster"; //创建怪物
    /// <summary>
    /// Shop group, unlike the Monster and UserInfo paths just above it.
    /// </summary>
    public readonly static string useWuPin = "jhd/index.php/Shop/useWuPin"; // 使用物品

    //获取装备信息
    public readonly static string getZhuangBeiInfo = "jhd/index.php/Shop/getZhuangBeiInfo";
    //物品大师
    public readonly static string getRealZhuangBeiInfo = "jhd/index.php/Shop/getRealZhuangBeiInfo";

    /// <summary>
    /// PkInfo group, as are addPkPostion, removePkPostion and maoxian below.
    /// </summary>
    public readonly static string shiwulianStudy = "jhd/index.php/PkInfo/shiwulianStudy";  //进入实物练怪物界面
    /// <summary>
    /// The field and the path both use the spelling 'Postion', so a search for 'Position' finds
    /// neither; removePkPostion does the same.
    /// </summary>
    public readonly static string addPkPostion = "jhd/index.php/PkInfo/addPkPostion"; // 插入备战区怪物

    public readonly static string removePkPostion = "jhd/index.php/PkInfo/removePkPostion";  // 移除出备战区怪物
    public readonly static string maoxian = "jhd/index.php/PkInfo/maoxian"; // 开始pk

    /// <summary>
    /// Shop group; this path and the next three share it.
    /// </summary>
    public readonly static string getShopList = "jhd/index.php/Shop/getShopList";
    public readonly static string gouMaiForZuanShi = "jhd/index.php/Shop/gouMaiForZuanShi";
    /// <summary>
    /// chuShou and chuShouMons further down are separate Shop actions.
    /// </summary>
    public readonly static string chuShou = "jhd/index.php/Shop/chuShou";
    public readonly static string gouMaiForJinBi = "jhd/index.php/Shop/gouMaiForJinBi";
    /// <summary>
    /// Chat group for this path and the next two; the friend-message paths below also use Chat.
    /// </summary>
    public readonly static string getMessage = "jhd/index.php/Chat/getMessage";
    public readonly static string sendMessage = "jhd/index.php/Chat/sendMessage";
    /// <summary>
    /// The segment repeats the field's spelling 'getNotFityMessage' exactly.
    /// </summary>
    public readonly static string getNotFityMessage = "jhd/index.php/Chat/getNotFityMessage";
    /// <summary>
    /// Option group for the three DaoMu fields starting here.
    /// </summary>
    public readonly static string getDaoMuData = "jhd/index.php/Option/getDaoMuData";
    /// <summary>
    /// The field name and the segment both start with an uppercase 'D', unlike most fields in this
    /// class.
    /// </summary>
    public readonly static string DaoMuing = "jhd/index.php/Option/DaoMuing";
    public readonly static string reloadDaoMu = "jhd/index.php/Option/reloadDaoMu";
    public readonly static string studySk = "jhd/index.php/Monster/studySk"; //学习技能不用悟性
    //获取怪物信息
    public readonly static string getSingerMonsterInfo = "jhd/index.php/Monster/getSingerMonsterInfo";
    //发送好友信息
    public readonly static string sendFirendMsg = "jhd/index.php/Chat/sendFirendMsg";
    //获取好友消息
    public readonly static string getFirendMessage = "jhd/index.php/Chat/getFirendMessage";
    //加好友
    public readonly static string addFirend = "jhd/index.php/Chat/addFirend";
    //删除好友
    public readonly static string deFirend = "jhd/index.php/Chat/deFirend";
    //分享物品
    public readonly static string getMsgWp = "jhd/index.php/Chat/getMsgWp";
    //查看别人的信息
    public readonly static string canUsInfo = "jhd/index.php/Chat/canUsInfo";

    public readonly static string getJinJiChangInfo = "jhd/index.php/PkInfo/getJinJiChangInfo"; //请求主页的竞技场的信息
    public readonly static string jinJiChangPk = "jhd/index.php/PkInfo/jinJiChangPk"; //竞技场pk
    public readonly static string shiWuLianPk = "jhd/index.php/PkInfo/shiWuLianPk"; //实物练pk
    public readonly static string friendPk = "jhd/index.php/PkInfo/friendPk"; //好友pk
    public readonly static string attackFriend = "jhd/index.php/PkInfo/attackFriend"; //单挑任意玩家
    public readonly static string fenPeiShuXing = "jhd/index.php/Monster/fenPeiShuXing"; //请求加点
    public readonly static string fanzhiMonster = "jhd/index.php/Monster/fanzhiMonster"; //放生怪物
    public readonly static string xingGeConver = "jhd/index.php/Monster/xingGeConver"; //性格商品能量转化
    public readonly static string monSkBangDing = "jhd/index.php/Monster/monSkBangDing"; //技能绑定和解绑
    public readonly static string changeHead = "jhd/index.php/UserInfo/changeHead"; //玩家更换头像

    //出售怪物
    public readonly static string chuShouMons = "jhd/index.php/Shop/chuShouMons";

    public readonly static string getShopMonList = "jhd/index.php/Shop/getShopMonList"; //列出出售怪物所属列表
    public readonly static string gouMaiMons = "jhd/index.php/Shop/gouMaiMons"; //购买怪物
    public readonly static string getPriceZuanShi = "jhd/index.php/Shop/getPriceZuanShi"; //钻石商店
    /// <summary>
    /// AlipayJh group, the same group as jhPlayResult above.
    /// </summary>
    public readonly static string createOrder = "jhd/index.php/AlipayJh/createOrder"; //获取支付防伪码
    public readonly static string getToDayTiMus = "jhd/index.php/JhActivitys/getToDayTiMus"; //答题题目
    public readonly static string daTiMu = "jhd/index.php/JhActivitys/daTiMu";  //答题奖励领取

    public readonly static string getDanTiaoZhiWangInfo = "jhd/index.php/JhActivitys/getDanTiaoZhiWangInfo";  //单挑之王
    public readonly static string danTiaoPk = "jhd/index.php/JhActivitys/danTiaoPk";  //单挑之王pk

    //获取兑换商店物品
    public readonly static string getDantiaoShopList = "jhd/index.php/JhActivitys/getDantiaoShopList";

    public readonly static string exchangeDantiao = "jhd/index.php/JhActivitys/exchangeDantiao";  //单挑之王兑换
    public readonly static string topMonsterForDanTiao = "jhd/index.php/JhActivitys/topMonsterForDanTiao";  //单挑之王置顶


    //千层塔
    public readonly static string getQianChengInfo = "jhd/index.php/QianCengTa/getQianChengInfo";
    /// <summary>
    /// QianCengTa group; getQianChengInfo above spells 'Cheng' in both field and path, while this
    /// path and the next two spell 'Ceng'.
    /// </summary>
    public readonly static string topMonsterForQianCeng = "jhd/index.php/QianCengTa/topMonsterForQianCeng";

    /// <summary>
    /// QianCengTa group, shared with the paths just above and below.
    /// </summary>
    public readonly static string getQianCengJiangLi = "jhd/index.php/QianCengTa/getQianCengJiangLi";
    public readonly static string qianCengPk = "jhd/index.php/QianCengTa/qianCengPk";


    public readonly static string getPaiHangData = "jhd/index.php/Option/getPaiHangData";  //战力排行

    /// <summary>
    /// JhActivitys group, not the Option group used by the tribe paths that follow.
    /// </summary>
    public readonly static string qiangDuoHuSong = "jhd/index.php/JhActivitys/qiangDuoHuSong";

    //部落
    public readonly static string buLuoList = "jhd/index.php/Option/buLuoList";
    /// <summary>
    /// Like buLuoList above, this path and every tribe path down to renMingBuLuo sit in the Option
    /// group.
    /// </summary>
    public readonly static string blQiangDuo = "jhd/index.php/Option/blQiangDuo";     //强夺部落
    public readonly static string selectCanGongXian = "jhd/index.php/Option/selectCanGongXian";
    public readonly static string buyGoods = "jhd/index.php/Option/buyGoods";

    public readonly static string getQiangDuoList = "jhd/index.php/Option/getQiangDuoList";       //查看抢夺列表

    /// <summary>
    /// shenQingBuLuo and buLuoShenQing below are distinct actions whose segments put the same two
    /// words in reverse order.
    /// </summary>
    public readonly static string shenQingBuLuo = "jhd/index.php/Option/shenQingBuLuo";       //查看抢夺列表

    public readonly static string createBl = "jhd/index.php/Option/createBl";       //创建部落

    public readonly static string buLuoChengYuan = "jhd/index.php/Option/buLuoChengYuan";       //请求部落成员信息

    public readonly static string tiChuBuLuo = "jhd/index.php/Option/tiChuBuLuo";       //踢出部落

    public readonly static string buLuoShenQing = "jhd/index.php/Option/buLuoShenQing";       //查看部落申请成员列表
    public readonly static string buLuoInfo = "jhd/index.php/Option/buLuoInfo"; //查看部落主页信息

    public readonly static string jianShe = "jhd/index.php/Option/jianShe"; //建设部落

    //同意拒绝玩家进入部落
    public readonly static string optShenQing = "jhd/index.php/Option/optShenQing";
    public readonly static string exitBuLuo = "jhd/index.php/Option/exitBuLuo";       //退出部落

    //任命部落
    public readonly static string renMingBuLuo = "jhd/index.php/Option/renMingBuLuo";

    //更改昵称
    public readonly static string updateNickName = "jhd/index.php/UserInfo/updateNickName";

    //查看第一次抓取怪物推荐的logo
    public readonly static string getFirstPkLogo = "jhd/index.php/UserInfo/getFirstPkLogo";

    //怪物传承怪物
    public readonly static string buZhuaMons = "jhd/index.php/Monster/buZhuaMons";

    //改变怪物名称
    public readonly static string changeMonName = "jhd/index.php/Monster/changeMonName";
    //下架怪物
    public readonly static string xianjiMos = "jhd/index.php/Monster/xianjiMos";
    //怪物转生
    public readonly static string zhuanSheng = "jhd/index.php/Monster/zhuanSheng";
    //抢夺军团
    public readonly static string getRanShaoJunTuan = "jhd/index.php/JhActivitys/getRanShaoJunTuan";

    /// <summary>
    /// JhActivitys group, paired with getRanShaoJunTuan above.
    /// </summary>
    public readonly static string ranShaoJunTuanPk = "jhd/index.php/JhActivitys/ranShaoJunTuanPk";

    /// <summary>
    /// JhActivitys group, shared by the three huSong fields; qiangDuoHuSong above is a separate
    /// JhActivitys action.
    /// </summary>
    public readonly static string getHuSongList = "jhd/index.php/JhActivitys/getHuSongList"; //护送次数
    public readonly static string huSong = "jhd/index.php/JhActivitys/huSong";
    public readonly static string getHuSongJL = "jhd/index.php/JhActivitys/getHuSongJL"; //护送奖励
                                                                                         //获取护送排位信息
    public readonly static string getPaiWeiUpInfo = "jhd/index.php/JhActivitys/getPaiWeiUpInfo";
    //领取段位奖励

    public readonly static string LqDuanWeiJl = "jhd/index.php/JhActivitys/LqDuanWeiJl";
    //升级排位所属怪物信息

    public readonly static string upPaiweMons = "jhd/index.php/JhActivitys/upPaiweMons";
    //噬夜星灵pk
    public readonly static string paiWeiPk = "jhd/index.php/JhActivitys/paiWeiPk";

    /**
	 * 领地系统
	 */
    public readonly static string occupyLingDi = "jhd/index.php/LingDi/occupyLingDi";

    /// <summary>
    /// LingDi group, shared with occupyLingDi above and getLingDiReword below.
    /// </summary>
    public readonly static string getLingDiList = "jhd/index.php/LingDi/getLingDiList";

    /// <summary>
    /// The segment is spelled 'getLingDiReword' exactly as the field is.
    /// </summary>
    public readonly static string getLingDiReword = "jhd/index.php/LingDi/getLingDiReword";


    // 获取活动
    public readonly static string getActivity = "jhd/index.php/FuLi/getFuLiList";
    // 每日充值领取
    public readonly static string getDailyCZLq = "jhd/index.php/FuLi/getDailyCZLq";
    // 活动消耗钻石领取
    public readonly static string getHdXhzsLq = "jhd/index.php/FuLi/getHdXhzsLq";
    // 充值赠送领取
    public readonly static string getSWLLq = "jhd/index.php/FuLi/getSWLLq";
    // 闯关排行奖励领取
    public readonly static string getMxLq = "jhd/index.php/FuLi/getMxLq";
    // 获取累计充值奖励
    public readonly static string getLJCZActivity = "jhd/index.php/FuLi/getSumChongZhi";
    // 领取累计充值奖励
    public readonly static string getLqLJCZ = "jhd/index.php/FuLi/getSumChongZhiJl";


    // 获取兑换活动信息
    public readonly static string getExchangeActivity = "jhd/index.php/FuLi/fuli_duiHuan";
    // 获取兑换活动购买url
    public readonly static string getExchangeUrl = "jhd/index.php/FuLi/fuli_duiHuan_gouMai";

    // 获取每日享用信息中的食物url
    public readonly static string getLunchInfoUrl = "jhd/index.php/FuLi/getFoodInfo";
    // 获取每日享用福利的url
    public readonly static string getLunch = "jhd/index.php/FuLi/eatFood";

    // 获取祈福信息
    public readonly static string getWishInfoUrl = "jhd/index.php/FuLi/getWishInfo";
    // 请求好运转动图片
    public readonly static string getWishImgsUrl = "jhd/index.php/FuLi/doWish";
    // 获取祈福的奖励
    public readonly static string getWishPrize = "jhd/index.php/FuLi/getWishWp";


    // 强夺部落的获取出城
    public readonly static string blExitRoom = "jhd/index.php/FactionFight/exitRoom";
    // 创建部落港匹配房间
    public readonly static string blCreateFactionRoom = "jhd/index.php/FactionFight/createFactionRoom";
    // 进入部落港战斗
    public readonly static string blBattle = "jhd/index.php/FactionFight/Battle";
    // 部落港战斗房间
    public readonly static string blTRRoom = "jhd/index.php/FactionFight/TRRoom";
    // 部落港选择户
    public readonly static string blselectRoom = "jhd/index.php/FactionFight/selectRoom";
    // 部落港加入房间
    public readonly static string blinRoom = "jhd/index.php/FactionFight/inRoom";
    // 部落港重连房间
    public readonly static string blReLoad = "jhd/index.php/FactionFight/ReLoad";
    // 部落港准备
    public readonly static string blReady = "jhd/index.php/FactionFight/blReady";
    // 部落港自动开图
    public readonly static string blOpenMap = "jhd/index.php/FactionFight/blOpenMap";
    // 部落港手动关闭地图
    public readonly static string blCloseMap = "jhd/index.php/FactionFight/blCloseMap";
    // 进入部落港战斗
    public readonly static string goBlPK = "jhd/index.php/FactionFight/goBlPK";

    //寻宝仓库查看物品
    public readonly static string wupinCK = "jhd/index.php/WpAndMonStore/getWpInfo";

    //寻宝仓库查看怪物
    public readonly static string monCK = "jhd/index.php/WpAndMonStore/getMonInfo";

    //寻宝仓库拿身上物品
    public readonly static string storeThings = "jhd/index.php/WpAndMonStore/StoreThings";

    // 获取身上背包的物品
    public readonly static string getStoreThings = "jhd/index.php/WpAndMonStore/getStoreThings";
    //把物品收进背包
    public readonly static string wpCkSj = "jhd/index.php/WpAndMonStore/WpCkSj";

    //把怪物收进背包
    public readonly static string swCkSj = "jhd/index.php/WpAndMonStore/SwCkSj";

    //部落仓库信息
    public readonly static string getBlCkInfo = "jhd/index.php/WpAndMonStore/getBlCkInfo";
    //获取职位列表和部落的队伍
    public readonly static string hGChengYuan = "jhd/index.php/WpAndMonStore/hGChengYuan";
    //部落物品分配
    public readonly static string zengSongTCY = "jhd/index.php/WpAndMonStore/zengSongTCY";

    // 部落防守pk查看防守
    public readonly static string defendBattle = "jhd/index.php/PkInfo/defendBattle";
    // 获取部落防守信息
    public readonly static string getDefend = "jhd/index.php/PkInfo/getDefendInfo";
    // 下架防守阵型
    public readonly static string downBattle = "jhd/index.php/PkInfo/downBattle";

    //动物塔棋界面
    public readonly static string getYXInfo = "jhd/index.php/XiaoYouXi/getYXInfo";
    //动物棋Pk
    public readonly static string riskGame = "jhd/index.php/XiaoYouXi/riskGame";
    //提交动物棋分数
    public readonly static string postYXScore = "jhd/index.php/XiaoYouXi/postYXScore";

    //获取用户称号
    public readonly static string getUserCh = "jhd/index.php/ChenHao/getUserCh";
    //获取称号
    public readonly static string getChInfo = "jhd/index.php/ChenHao/getCHInfo";
    //使用称号
    public readonly static string useCh = "jhd/index.php/ChenHao/useCh";
    //取消称号
    public readonly static string cancelCh = "jhd/index.php/ChenHao/cancelCh";
    //                 创建军团
    public readonly static string createJTRoom = "jhd/index.php/JunTuan/createJTRoom";
    //退出军团
    public readonly static string jtExitRoom = "jhd/index.php/JunTuan/jtExitRoom";
    //随机匹配军团
    public readonly static string selectJTRoom = "jhd/index.php/JunTuan/selectJTRoom";
    //加入军团
    public readonly static string jtinRoom = "jhd/index.php/JunTuan/jtInRoom";
    //进入军团战斗
    public readonly static string jtBattle = "jhd/index.php/JunTuan/jtBattle";
    //准备军团
    public readonly static string jtReady = "jhd/index.php/JunTuan/jtReady";
    //军团战斗房间
    public readonly static string jtTRRoom = "jhd/index.php/JunTuan/TRRoom";
    //重连军团
    public readonly static string jtReLoad = "jhd/index.php/JunTuan/jtReLoad";
    //自动开图
    public readonly static string jtOpenMap = "jhd/index.php/JunTuan/jtOpenMap";
    //手动关闭地图
    public readonly static string jtCloseMap = "jhd/index.php/JunTuan/jtCloseMap";
    //进入军团战斗
    public readonly static string goJTPK = "jhd/index.php/JunTuan/goJTPK";
    /// <summary>
    /// FuLi group; distinct from getQianDaoList, which lacks the KaiFu prefix.
    /// </summary>
    public readonly static string getKaiFuQianDaoList = "jhd/index.php/FuLi/getKaiFuQianDaoList"; //开服签到列表
    public readonly static string getKaiFuQianDaoJiangLi = "jhd/index.php/FuLi/getKaiFuQianDaoJiangLi";//开服领取奖励

    public readonly static string getKaiFuAllInfo = "jhd/index.php/FuLi/getKaiFuAllInfo";//获取开服所有相关信息
    /// <summary>
    /// MapStarJl group, shared only with sureStarLq on the next line.
    /// </summary>
    public readonly static string getMapStarJlInfo = "jhd/index.php/MapStarJl/getMapStarJlInfo";
    public readonly static string sureStarLq = "jhd/index.php/MapStarJl/sureStarLq";
    public readonly static string getBzdhInfo = "jhd/index.php/FuLi/getBzdhInfo"; //补足兑换信息
    /// <summary>
    /// FuLi group, paired with getBzdhInfo above.
    /// </summary>
    public readonly static string sureBzdh = "jhd/index.php/FuLi/sureBzdh";
    /// <summary>
    /// Chat group, like getMessage and the friend-message paths above.
    /// </summary>
    public readonly static string getRedPointMsg = "jhd/index.php/Chat/getRedPointMsg";
    /// <summary>
    /// Option2 group; rongLian, earlier, is the path without 'Jy'.
    /// </summary>
    public readonly static string rongLianJy = "jhd/index.php/Option2/rongLianJy";


    //以欲之境信息
    public readonly static string getYiYuInfo = "jhd/index.php/PkInfo/getYiYuInfo";
    /// <summary>
    /// PkInfo group, paired with getYiYuInfo above; getYiYuPos further down uses Option2 instead.
    /// </summary>
    public readonly static string pkWithYiYu = "jhd/index.php/PkInfo/pkWithYiYu";

    //获取主页信息
    public readonly static string getKofInfo = "jhd/index.php/Kof/getKofInfo";
    //Kof开始战斗
    public readonly static string kofBattle = "jhd/index.php/Kof/kofBattle";
    //Kof开始匹配
    public readonly static string startKoftMatch = "jhd/index.php/Kof/startKoftMatch";
    //Kof重新连接战场
    public readonly static string kofReLoad = "jhd/index.php/Kof/kofReLoad";
    //装备碎片
    public readonly static string getZBTJ = "jhd/index.php/Option2/getZBTJ";
    //获取部落boss信息
    public readonly static string getBuLuoBossInfo = "jhd/index.php/Option/getBuLuoBossInfo";
    /// <summary>
    /// Option group, paired with getBuLuoBossInfo above.
    /// </summary>
    public readonly static string pkBlBoss = "jhd/index.php/Option/pkBlBoss";
    /// <summary>
    /// Unlike getYiYuInfo and pkWithYiYu, which use PkInfo, this YiYu path is in Option2.
    /// </summary>
    public readonly static string getYiYuPos = "jhd/index.php/Option2/getYiYuPos";

    //查看组阵信息
    public readonly static string getZfInfo = "jhd/index.php/PkInfo/getZfInfo";
    //守城和进攻组阵
    public readonly static string userZf = "jhd/index.php/PkInfo/userZf";
    /// <summary>
    /// PkInfo group, alongside getZfInfo, userZf and getcapZfInfo; getcapZfInfo keeps its lowercase
    /// 'cap' in the path.
    /// </summary>
    public readonly static string capChangeZf = "jhd/index.php/PkInfo/capChangeZf";

    //获取抢城战信息
    public readonly static string getcapZfInfo = "jhd/index.php/PkInfo/getcapZfInfo";
}
