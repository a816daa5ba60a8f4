/*
 * Drives the ranked-match screen. On enable it requests the player's rank info and shows current
 * and highest tier, win rate and the two ranked slots. Choosing a slot opens a monster selector
 * whose confirm callback posts the slot index and monster id; the reply refreshes both slots and
 * closes the selector. piPei requests a match, hands the result to PKControl, fills its reward
 * panel and reloads rank info after one second. lingQuJLClick claims a tier reward and, for
 * diamonds, adds the amount to the shown balance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
public class PaiWei : MonoBehaviour
{
	/// <summary>
	/// 段位从青铜1 开始
	/// </summary>
	public static readonly string[] DUAN_WEIS = new string[]{ "青铜", "白银", "黄金", "铂金", "钻石", "王者"};
	public UIUtilManager UM;
	public PaiWeiModel pa1;
	public PaiWeiModel pa2;
	public Text duanWeiTxt;
	public Text shengLvTxt;
	public Text sumTxt;
	public Text lishiZuiGaoTxt;
	public Image duanWeiIcon;
	public Sprite wenhaoIcon;
	/// <summary>
	/// Slot index set by modelClick and sent as p when a monster is confirmed.
	/// </summary>
	int currentSelectType;
	/// <summary>
	/// "-1" means no monster is chosen; it is reset each time the selector opens or closes.
	/// </summary>
	string currentUserMid="-1";
	CoMonSelectUI comSelectUI;
	public PKControl PC;
	// Use this for initialization
	
	void OnEnable ()
	{
		// Hides the first-breakthrough message left over from an earlier match before reloading.
		PC.JL.msgTxt.gameObject.SetActive (false);
		UM.loding.showLoding ();
		init ();

	}

	public void init ()
	{
		HtppUtil getPaiWeiUpInfo = new HtppUtil ();
		WWWForm form = new WWWForm ();
		getPaiWeiUpInfo.resultHandler += new HtppUtil.ResultEvent (qiangDuoHuSong_resultHandler);
		getPaiWeiUpInfo.post (AppGlobal.SERVER_IP + ServerAction.getPaiWeiUpInfo, form);
	}

	void qiangDuoHuSong_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			//连接失败
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			//信息获取失败
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		// duanwei and maxduanwei are rank indices. getDuanWei turns each into a tier index and a
		// step, and the tier index also picks the icon under duanweiIcon/.
		int nowDuanWei = int.Parse (jd ["duanwei"].ToString ());
		int[] nowd = getDuanWei (nowDuanWei);
		string dw = DUAN_WEIS [nowd [0]] + nowd [1];
		duanWeiIcon.overrideSprite = Resources.Load <Sprite> ("duanweiIcon/" + nowd [0]);
		duanWeiIcon.SetNativeSize ();
		duanWeiTxt.text = "当前段位:" + dw;
		initP (jd ["p1"].ToString (), pa1);
		initP (jd ["p2"].ToString (), pa2);
		int hsDuanWei = int.Parse (jd ["maxduanwei"].ToString ());
		int[] hsd = getDuanWei (hsDuanWei);
		dw = DUAN_WEIS [hsd [0]] + hsd [1];
		lishiZuiGaoTxt.text = "历史最高:" + dw;
		int sheng = int.Parse (jd ["sheng"].ToString ());
		int bai = int.Parse (jd ["bai"].ToString ());
		sumTxt.text = "总场次:\n" + (sheng + bai).ToString ();
		// The win rate is truncated: 3 wins and 1 loss give 300/4 = 75%. With no games played, the
		// text keeps its earlier value.
		if (sheng + bai > 0) {
			float f = (sheng * 100f) / (sheng + bai);
			int shenlv = (int)f;
			shengLvTxt.text = "胜率:" + shenlv + "%";
		}

	}
	
	/// <summary>
	/// Returns {tier index, step}. Every five indices form one tier, with steps counting down from
	/// 5 to 1: 0 gives {0,5} and 4 gives {0,1}. Indices 25 to 29 give tier 5 with steps 5 to 1.
	/// From 30 on, the tier stays 5 and the step becomes 6 minus (index-24), floored at 1.
	/// </summary>
	int[] getDuanWei (int duanwei)
	{
		int duanweiNums = duanwei / 5;
		int duanweinum = duanwei % 5 + 1;
		if (duanweiNums > 5) {
			duanweiNums = 5;
			duanweinum = duanwei - 24;
		}
		duanweinum = 6 - duanweinum;
		if (duanweinum < 1) {
			duanweinum = 1;
		}
		return new int[]{ duanweiNums,duanweinum};
	}
	
	void initP (string p, PaiWeiModel pai)
	{
		// p is a key into the player's own monsters; an unknown key shows the question-mark sprite
		// and leaves the name and level texts unchanged.
		if (UserInfoJH.userMonsters.ContainsKey (p)) {
			//有这个生物
			Monsters omo = UserInfoJH.userMonsters [p];
			pai.moName.text = omo.name;
			pai.model.overrideSprite = JhUtils.getMonseterModel (omo.mid);
			pai.model.SetNativeSize ();
			// Only isBY "1" applies the colour material; otherwise the material is cleared, so a
			// reused slot keeps no previous tint.
			if (omo.isBY == "1") {
				JhDataInfo.setByColor (omo.byColor, pai.model);
			} else {
				pai.model.material = null;
			}
			pai.lv.text = "等级:" + omo.level + "评分:" + omo.pingJia;
		} else {
			pai.model.overrideSprite = wenhaoIcon;
		}
	}

	public void modelClick (int index)
	{
		currentUserMid = "-1";
		currentSelectType = index;
		showChoose ();
	}

	public void showChoose ()
	{
		currentUserMid = "-1";
		// A new selector is created on each open and kept in comSelectUI so the upload reply can
		// close it.
		comSelectUI = Instantiate (Resources.Load <CoMonSelectUI> ("dialog/selectMo"))as CoMonSelectUI;
		comSelectUI.transform.SetParent (transform, false);
		comSelectUI.showComSelectUI (enterSelect, modelSelectClose, "请选择生物");
	}

	public void modelSelectClose ()
	{
		currentUserMid = "-1";
	}

	public void enterSelect (string id)
	{
		currentUserMid = id;
		// The selector passes "-1" when nothing was picked.
		if (currentUserMid == "-1") {
			//在这里判断  如果还未选择 提示
			UM.messageRect.showMessage ("您还未选择出战生物！");
			return;
		}
		UM.loding.showLoding ();
		HtppUtil getPaiWeiUpInfo = new HtppUtil ();
		WWWForm form = new WWWForm ();
		form.AddField ("p", JHCodeUtil.Encrypt (currentSelectType + "", AppGlobal.MMKey));
		form.AddField ("userMid", JHCodeUtil.Encrypt (currentUserMid, AppGlobal.MMKey));
		getPaiWeiUpInfo.resultHandler += new HtppUtil.ResultEvent (upPaiweMons_resultHandler);
		getPaiWeiUpInfo.post (AppGlobal.SERVER_IP + ServerAction.upPaiweMons, form);
	}

	void upPaiweMons_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			//连接失败
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			//信息获取失败
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}


		initP (jd ["p1"].ToString (), pa1);
		initP (jd ["p2"].ToString (), pa2);
		// Closes the selector from the latest showChoose once both slots are refreshed.
		comSelectUI.noClick ();
	}

	public void piPei ()
	{
		UM.loding.showLoding ();
		HtppUtil paiWeiPk = new HtppUtil ();
		WWWForm form = new WWWForm ();
		
		paiWeiPk.resultHandler += new HtppUtil.ResultEvent (paiWeiPk_resultHandler);
		paiWeiPk.post (AppGlobal.SERVER_IP + ServerAction.paiWeiPk, form);
	}

	void paiWeiPk_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			//连接失败
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			//信息获取失败
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}

		// Reset to -1 before startPK; the screen stays blocked by pingBi until IeShowPaiMing
		// clears it.
		PC.currentMaoXianLv = -1;
		UM.pingBi.SetActive (true);
		UM.jinBi.text = jd ["god"].ToString ();


		// Own nickname first, then the opponent's nickname from the reply.
		string[] names = new string[2]{ UM.nickName.text, jd ["ppnickName"].ToString () };
		PC.startPK (jd, names, null, -1, 0);

		PC.JL.gameObject.SetActive (true);
		
		
		PC.JL.expTxt.text = "经验+0";
		PC.JL.jinbiTxt.text = "金币+" + jd ["jinbi"];
		JsonData wpdata = jd ["wpData"];
		// Without wpData the item slot's parent is hidden. With it, the item is added to the
		// player's items and shown along with the first-breakthrough message.
		if (wpdata == null) {
			PC.JL.wpImg.transform.parent.gameObject.SetActive (false);
		}
		if (wpdata != null) {
			PC.JL.msgTxt.gameObject.SetActive (true);
			PC.JL.msgTxt.text = "首次突破";
			JHDataTools.addUserWuPin (wpdata);
			PC.JL.setWp (wpdata ["wupinId"].ToString (), wpdata ["name"].ToString (), wpdata ["wpCount"].ToString ());
		}
		
		StartCoroutine (IeShowPaiMing ());
	}
	
	IEnumerator IeShowPaiMing ()
	{
		// After one second the block is lifted and rank info is reloaded to show the new result.
		yield return new WaitForSeconds (1);
		UM.pingBi.SetActive (false);
		init ();
	}


	/// <summary>
	/// 领取段位奖励
	/// </summary>
	public void lingQuJLClick ()
	{
		UM.loding.showLoding ();
		HtppUtil LqDuanWeiJl = new HtppUtil ();
		WWWForm form = new WWWForm ();

		LqDuanWeiJl.resultHandler += new HtppUtil.ResultEvent (LqDuanWeiJl_resultHandler);
		LqDuanWeiJl.post (AppGlobal.SERVER_IP + ServerAction.LqDuanWeiJl, form);
	}

	void LqDuanWeiJl_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			//连接失败
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			//信息获取失败
			Debug.Log ("json空的");
			return;
		}
		// The server message is shown on success and failure alike.
		UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () != "1") {
			return;
		}
		// Only diamond rewards update a displayed balance, by parsing the current text and adding
		// num.
		if (jd ["type"].ToString () == "钻石") {
			AppGlobal.UM.zuanShi.text = (int.Parse (AppGlobal.UM.zuanShi.text) + JHJsonUtils.optionInt (jd, "num")).ToString ();
		}
	}
}
