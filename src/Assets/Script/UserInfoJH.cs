/// <summary>
/// Plain data classes made of auto-properties with no behaviour, holding friend, creature, skill,
/// VIP-tier and item records; many numeric-looking values are stored as strings.
/// </summary>
public class FriendInfo
{

	public string userId{ get; set; }

	public string nickName{ get; set; }

	public bool isFriend{ get; set; }

	public string headId{ get; set; }

	public string level{ get; set; }

	public string vipLevel{ get; set; }
}

/// <summary>
/// Creature record. The growth values (liliangAdd, moliAdd, minjieAdd), pingJia, czLv and baojish
/// are floats and the other stats are ints, while flags such as isBY, canRest and jinJie are
/// strings.
/// </summary>
public class Monsters
{


	/// 生命
	public int shengming{ get; set; }

	/// 魔法
	public int mofa{ get; set; }

	public int level{ get; set; }

	public string userMoId{ get; set; }

	public string name{ get; set; }

	/// 力量
	public int liliang{ get; set; }

	public int moli{ get; set; }

	public int minjie{ get; set; }

	/// 近战攻击
	public int sAttack{ get; set; }

	/// 护甲
	public int sHujia{ get; set; }

	/// 法术抗性
	public int sFakang{ get; set; }

	public int speed{ get; set; }

	public string Skills{ get; set; }

	public float liliangAdd{ get; set; }

	public float moliAdd{ get; set; }

	public float minjieAdd{ get; set; }

	public string mid{ get; set; }

	public string zhongzu{ get; set; }

	public int exp{ get; set; }

	public int needExp{ get; set; }

	public int baoji{ get; set; }

	public string isBY{ get; set; }

	public int pkPostion{ get; set; }

	public int lingQi{ get; set; }

	public int teGong{ get; set; }

	public string byColor{ get; set; }

	public int huiGen{ get; set; }

	public string xingGeId{ get; set; }

	public int akJhValue{ get; set; }

	public float pingJia{ get; set; }

	public float czLv{ get; set; }

	public float baojish{ get; set; }

	public int canJPCount{ get; set; }

	public string canRest{ get; set; }

	public string jinJie{ get; set; }

	public int pkValue{ get; set; }
}

/// <summary>
/// Every property is a string, including mp and jiLv, so callers must parse them before doing
/// arithmetic.
/// </summary>
public class SkilsData
{
	public string id{ get; set; }

	public string name{ get; set; }

	public string race{ get; set; }

	public string description{ get; set; }

	public string mp{ get; set; }

	public string jiLv{ get; set; }

	public string shiji{ get; set; }

	public string zhongzu{ get; set; }

	public string isZhuDong{ get; set; }
}

/// <summary>
/// One VIP tier: its level, the needRmb amount tied to it, and a description.
/// </summary>
public class VipLvInfo
{

	public int vipLevel{ get; set; }

	public int needRmb{ get; set; }

	public string des{ get; set; }
}

/// <summary>
/// Item record keeping two separate identifiers, uWpId and wpId. Its stat bonuses mirror those of
/// Monsters, with xixue and baojish held as floats.
/// </summary>
public class WupinData
{

	public string uWpId{ get; set; }

	public string wpId{ get; set; }

	public string iconId{ get; set; }

	public string name{ get; set; }

	public string description{ get; set; }

	public string type{ get; set; }

	public int liliang{ get; set; }

	public int moli{ get; set; }

	public int minjie{ get; set; }

	/// 近战物攻
	public int attack{ get; set; }

	public int hujia{ get; set; }

	public int fakang{ get; set; }

	public int speed{ get; set; }

	public string skils{ get; set; }

	public int shengming{ get; set; }

	public int baoji{ get; set; }

	public int mofa{ get; set; }

	public string guaiWuId{ get; set; }

	public int gouMaiGod{ get; set; }

	/// <summary>
	/// count is an int, unlike the string fields used for identifiers and type.
	/// </summary>
	public int count{ get; set; }

	public int wpLevel{ get; set; }

	public int teGong{ get; set; }

	public float xixue{ get; set; }

	public int akJhValue{ get; set; }

	public int lingQi{ get; set; }

	//暴击伤害
	public float baojish{ get; set; }

}
