/*
 * Shows a leaderboard panel. Awake builds twenty reusable rows and wires the four top-level
 * category buttons; each button reveals a range of second-level buttons and loads a default board.
 * init sets the title, stores the requested type in currentType and posts it, encrypted, to the
 * server. pkDwon_resultHandler later reads currentType to pick column headers and value
 * formatting, then fills one row per returned entry. Rows get click handlers that open a player
 * view through SeeUserInfo or a monster view through AppGlobal.UM.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
public class PaiHangBang : MonoBehaviour
{
	/// <summary>
	/// Found under Window/useInfo in Awake; clicks on player rows call its showUsInfo.
	/// </summary>
	SeeUserInfo sui;
	public Button[] firstLeftBts;
	public Transform scondBtParent;
	/// <summary>
	/// Collected from scondBtParent's children in Awake; the category handlers show and hide these
	/// by index, so child order decides which group each button belongs to.
	/// </summary>
	Button[] scondLeftBts;
	public UIUtilManager UM;
	public Text titleTxt;
	/// <summary>
	/// Set by init before the request is sent and read by the response handler, so headers and
	/// formatting follow the latest init call.
	/// </summary>
	public string currentType;
	List<Text> ItemRankTexts = new List<Text> ();
	List<Image> ItemRankImages = new List<Image> ();
	public Transform itemParent;
	public GameObject item;
	public Text t1;
	public Text t3;
	public Text t2;
	// Use this for initialization
	void Awake ()
	{
		sui = GameObject.Find ("Window").transform.Find ("useInfo").GetComponent <SeeUserInfo> ();
		// Creates twenty rows up front; the response handler reuses them by child index rather
		// than instantiating one per entry.
		for (int i = 0; i < 20; i++) {
			GameObject itemTmp = Instantiate (item)as GameObject;
			itemTmp.transform.SetParent (itemParent, false);
			ItemRankTexts.Add (itemTmp.transform.Find ("mingci").GetComponent <Text> ());
			ItemRankImages.Add (itemTmp.transform.Find ("mingciIcon").GetComponent <Image> ());
			ItemRankTexts [i].text = (i + 1).ToString ();
			// Ranks 1 to 3 show the icon loaded from Resources PaiHang/1 to PaiHang/3 and hide the
			// number; every later rank hides the icon and keeps the number.
			if (i <= 2) {
				ItemRankTexts [i].transform.gameObject.SetActive (false);
				string url = string.Format ("PaiHang/{0}", i + 1);
				ItemRankImages [i].overrideSprite = Resources.Load <Sprite> (url);
			} else {
				ItemRankImages [i].transform.gameObject.SetActive (false);
			}
		}
		scondLeftBts = scondBtParent.GetComponentsInChildren <Button> ();

		InitLeftBt ();
	}

	void OnEnable ()
	{
		// Each enable reloads the default board and shows second-level buttons 0 to 5 only, while
		// the first category button shows 0 to 6.
		init ("shiwulian");

		for (int i = 0; i < scondLeftBts.Length; i++) {
			if (i <= 5) {
				scondLeftBts [i].gameObject.SetActive (true);
			} else {
				scondLeftBts [i].gameObject.SetActive (false);
			}
		}
	}

	public void init (string type)
	{
		// Types outside these cases leave the title as it was, but they are still stored and sent
		// to the server.
		switch (type) {
		case "shiwulian":
			titleTxt.text = "食物链";
			break;
		case "jinjichang":
			titleTxt.text = "竞技场";
			break;
		case "paiwei":
			titleTxt.text = "排位";
			break;
		case "buluo":
			titleTxt.text = "部落";
			break;
		case "shengwu":
			titleTxt.text = "生物榜";
			break;
		case "qianceng":
			titleTxt.text = "千层塔";
			break;
		case "chengjiu":
			titleTxt.text = "成就";
			break;
		case "shouHuG":
			titleTxt.text = "守护战争";
			break;

		case "shiZhe":
			titleTxt.text = "适者生存";
			break;

		case "congLin":
			titleTxt.text = "穿越丛林";
			break;
		case "tujian":
			titleTxt.text = "图鉴";
			break;
		case "yiyu":
			titleTxt.text = "异域";
			break;
		case "bingQi":
			titleTxt.text = "兵器之争";
			break;
		case "moShou":
			titleTxt.text = "上古魔兽";
			break;
		case "TanChiShe":
			titleTxt.text = "贪吃蛇";
			break;
		case "SanXiao":
			titleTxt.text = "消消乐";
			break;
		case "Bomb":
			titleTxt.text = "疯狂炸弹";
			break;
		case "blzz":
			titleTxt.text = "部落战争";
			break;
		case "shouLing":
			titleTxt.text = "种族首领";
			break;

		}
		currentType = type;
		// The loading overlay stays up until pkDwon_resultHandler closes it, which that handler
		// does first on every path.
		UM.loding.showLoding ();
		HtppUtil pkDwon = new HtppUtil ();

		WWWForm form = new WWWForm ();
		form.AddField ("type", JHCodeUtil.Encrypt (type, AppGlobal.MMKey));

		pkDwon.resultHandler += new HtppUtil.ResultEvent (pkDwon_resultHandler);
		pkDwon.post (AppGlobal.SERVER_IP + ServerAction.getPaiHangData, form);
	}

	void InitLeftBt ()
	{
		// Each top-level button shows a fixed index range of second-level buttons, then loads that
		// group's default board: 0 to 6, then 7 and 8, then 9 to 11, then 12 onward.
		firstLeftBts [0].onClick.AddListener (delegate() {
			for (int i = 0; i < scondLeftBts.Length; i++) {
				if (i <= 6) {
					scondLeftBts [i].gameObject.SetActive (true);
				} else {
					scondLeftBts [i].gameObject.SetActive (false);
				}
			}
			init ("shiwulian");
		});

		firstLeftBts [1].onClick.AddListener (delegate() {
			for (int i = 0; i < scondLeftBts.Length; i++) {
				if (i == 7 || i == 8) {
					scondLeftBts [i].gameObject.SetActive (true);
				} else {
					scondLeftBts [i].gameObject.SetActive (false);
				}
			}
			init ("buluo");
		});

		firstLeftBts [2].onClick.AddListener (delegate() {
			for (int i = 0; i < scondLeftBts.Length; i++) {
				if (i > 8 && i < 12) {
					scondLeftBts [i].gameObject.SetActive (true);
				} else {
					scondLeftBts [i].gameObject.SetActive (false);
				}
			}
			init ("yiyu");
		});

		firstLeftBts [3].onClick.AddListener (delegate() {
			for (int i = 0; i < scondLeftBts.Length; i++) {
				if (i >= 12) {
					scondLeftBts [i].gameObject.SetActive (true);
				} else {
					scondLeftBts [i].gameObject.SetActive (false);
				}
			}
			init ("shouHuG");
		});

	}

	void pkDwon_resultHandler (WWW www, JsonData jd)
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
		// When state is not "1" nothing is changed, so the previous rows stay visible.
		if (jd ["state"].ToString () == "1") {
			// Every row is first hidden, stripped of listeners and made non-interactive, so rows
			// beyond the new data count, and rows without val4, keep no older click target.
			for (int i = 0; i < itemParent.childCount; i++) {
				itemParent.GetChild (i).gameObject.SetActive (false);
				Button b = itemParent.GetChild (i).GetComponent <Button> ();
				b.onClick.RemoveAllListeners ();
				b.interactable = false;

			}
			// Header defaults come first, then each matching type overrides some or all of the
			// three columns.
			t1.text = "数据";
			t2.text = "玩家昵称";
			t3.text = "-";
			if (currentType == "shengwu") {
				t1.text = "怪物昵称";
				t3.text = "评分";

			}
			if (currentType == "paiwei") {
				t1.text = "段位";
			}
			if (currentType == "buluo") {
				t1.text = "建设度";
				t2.text = "部落名";
				t3.text = "等级";

			}
			if (currentType == "qianceng") {
				t1.text = "层数";
				t2.text = "玩家昵称";
				t3.text = "-";
			}
			if (currentType == "tujian") {
				t1.text = "图鉴数";
				t2.text = "玩家昵称";
				t3.text = "-";
			}
			if (currentType == "chengjiu") {
				t1.text = "成就点";
				t2.text = "玩家昵称";
				t3.text = "-";
			}
			if (currentType == "yiyu") {
				t1.text = "击杀";
				t2.text = "玩家昵称";
				t3.text = "-";
			}
			if (currentType == "shouHuG" || currentType == "Bomb" || currentType == "shiZhe" || currentType == "congLin" || currentType == "bingQi" || currentType == "TanChiShe" || currentType == "SanXiao") {
				t1.text = "分数";
				t2.text = "玩家昵称";
				t3.text = "-";
			}
			if (currentType == "moShou") {
				t1.text = "魔兽总星级";
				t2.text = "玩家昵称";
				t3.text = "-";
			}
			if (currentType == "blzz") {
				t1.text = "积分";
				t2.text = "部落名称";
				t3.text = "等级";
			}
			if (currentType == "shouLing") {
				t1.text = "种族";
				t2.text = "玩家昵称";
				t3.text = "战绩";
			}

			JsonData json = jd ["data"];
			// Entry i fills the i-th child of itemParent, so the rank shown is the entry's
			// position in data plus one.
			for (int i = 0; i < json.Count; i++) {
				GameObject ob = itemParent.GetChild (i).gameObject;
				ob.SetActive (true);
				Text mingci = ob.transform.Find ("mingci").GetComponent <Text> ();
				mingci.text = (i + 1).ToString ();
				Text val1 = ob.transform.Find ("val1").GetComponent <Text> ();
				if (currentType == "paiwei") {
					// val1 holds a rank index that is turned into a tier name plus a step, using
					// the same arithmetic as PaiWei.getDuanWei. For example, 7 gives tier 1 and
					// 7%5+1=3, so the step is 6-3=3. For 30, tier 6 is clamped to 5 and the step
					// 30-24=6 gives 6-6=0, which is raised to 1.
					int parseId = int.Parse (json [i] ["val1"].ToString ());
					int duanweiNums = parseId / 5;
					int duanwei = parseId % 5 + 1;
					if (duanweiNums > 5) {
						duanweiNums = 5;
						duanwei = parseId - 24;
					}
					duanwei = 6 - duanwei;
					if (duanwei < 1) {
						duanwei = 1;
					}

					string dw = PaiWei.DUAN_WEIS [duanweiNums] + duanwei;
					val1.text = dw;
				} else {
					//只显示数字
					val1.text = json [i] ["val1"].ToString ();
				}
				Text val2 = ob.transform.Find ("val2").GetComponent <Text> ();
				val2.text = json [i] ["val2"].ToString ();
				Text val3 = ob.transform.Find ("val3").GetComponent <Text> ();


				// A missing val3 shows "-". For the tribe-related types, val3 is parsed as a float
				// and truncated, so "12.0" shows 12.
				if (json [i] ["val3"] != null) {
					if (currentType == "buluo" || currentType == "blzz" || currentType == "shouLing") {
						//部落等级为int
						int s = (int)float.Parse (json [i] ["val3"].ToString ());
						val3.text = s.ToString ();
					} else {
						val3.text = json [i] ["val3"].ToString ();
					}
				} else {
					val3.text = "-";
				}
				// Only entries with val4 become clickable; valId is declared inside the loop, so
				// each listener keeps its own id.
				if (json [i] ["val4"] != null) {

					Button bt = ob.GetComponent <Button> ();
					bt.interactable = true;
					string valId = json [i] ["val4"].ToString ();
					// shengwu rows open monster info; every other type opens user info.
					if (currentType == "shengwu") {
						bt.onClick.AddListener (delegate {
							AppGlobal.UM.canMonsterInfo.getMonsterInfo (valId);
						});
					} else {
						bt.onClick.AddListener (delegate {
							sui.showUsInfo (valId);
						});
					}
				}
			}
		}
	}
}
