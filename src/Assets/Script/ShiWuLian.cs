/*
 * Drives a level-challenge screen whose current level is kept as a string in UM.level.text. On
 * enable it switches the background music and fills the info text and the mingWang slider from
 * that level. tiaoZhan checks adventure-progress gates and posts a challenge. goPK_resultHandler
 * applies the server's result and then starts the fight through PC.startPK with pkOver as the
 * callback. After a win, pkOver refreshes the display, opens a congratulation dialog and starts a
 * guide step tied to the new level.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;

public class ShiWuLian : MonoBehaviour
{
	public UIUtilManager UM;

	public Text currentShiwuLeve;
	public Text shiwulianTxt;
	public Slider MWNSlider;
	public GameObject FameTipsPanel;
	public Button[] getFameList;
	public PKControl PC;
	public Text PkReslutTxt;
	/// <summary>
	/// Written by goPK_resultHandler when the server reports a win, and read later by pkOver once
	/// the fight has ended.
	/// </summary>
	public bool isSl = false;
	public Talk TK;
	public GameObject buZhenGm;
	public InitScenceWindowMain ISWM;
	/// <summary>
	/// Listeners are added once here rather than in OnEnable, so showing the panel again does not
	/// stack duplicate handlers.
	/// </summary>
	void Start ()
	{
		SetFameTieps ();
	}

	void OnEnable ()
	{
		UM.playBackMusic (UM.audioManager.bg_shiWuLian);
		initShiSwuLianTxt ();
	}

	/// <summary>
	/// Hiding the result text here keeps an old win message from appearing on the next visit.
	/// </summary>
	void OnDisable ()
	{
		UM.playBackMusic (UM.audioManager.bg_Default);
		PkReslutTxt.gameObject.SetActive (false);
	}

	/// <summary>
	/// Builds the info text from the current level. The next deployment cap is 2, 3, 4 or 5 for
	/// levels 1, 3, 10 or 19, and UM.maxShangZhen otherwise. Example for level 4: creature cap
	/// 4*2+2 = 10, talent cap (4+1)*2 = 10, proficiency cap (4+1)/2+1 = 3 with integer division.
	/// </summary>
	void initShiSwuLianTxt ()
	{
		// int.Parse throws FormatException if UM.level.text is not an integer.
		int intLevel = int.Parse (UM.level.text);
		string id = "1";
		if (intLevel == 1) {
			id = "2";
		} else  if (intLevel == 3) {
			id = "3";
		} else if (intLevel == 10) {
			id = "4";
		} else if (intLevel == 19) {
			id = "5";
		} else {
			id = UM.maxShangZhen;
		}

		currentShiwuLeve.text = "当前食物链:<color=yellow>" + UM.level.text +
			"</color>段\n下一段生物等级上限:" + (intLevel * 2 + 2) +
			"\n下一段最大上阵数:" + id +
			"\n下一级天赋等级上限:" + ((intLevel + 1) * 2) +
			"\n下一级熟练度上限:" + ((intLevel + 1) / 2 + 1);

		shiwulianTxt.text = UM.level.text;

        
		int mingWang = int.Parse (AppGlobal.UM.mingWang);
	    float needMingw = UserInfoJH.mingWangNeed[int.Parse(UM.level.text)];
        // Floor of 10 on the requirement. For example, a requirement of 0 becomes 10, so 25
        // mingWang gives 2.5, which Unity's Slider clamps to its maximum.
        if (needMingw < 10) {
            needMingw = 10;
        }
		MWNSlider.value = mingWang / needMingw;
		if (mingWang >= needMingw) {
			MWNSlider.transform.Find ("MingWangText").GetComponent<Text> ().text = "名望满足 允许挑战\n" + mingWang + "/" + needMingw;
		} else {
			MWNSlider.transform.Find ("MingWangText").GetComponent<Text> ().text = "名望不足 无法挑战\n" + mingWang + "/" + needMingw;
		}
	}

	private void MaoXianWarning (int lv)
	{
		AppGlobal.UM.messageRect.showMessage ("请先通过冒险关卡" + lv);
	}

	/// <summary>
	/// Wires three buttons by index, so getFameList needs at least three entries. Button 0 closes
	/// this screen and opens Window's maps child. Button 1 opens the huoyue child of Window/dialog.
	/// Button 2 loads the dialog/jiFenShop prefab, instantiates it under Window/dialog and calls
	/// initShop.
	/// </summary>
	private void SetFameTieps ()
	{

		getFameList [0].onClick.AddListener (() => {
          
			AppGlobal.UM.closeGmScritp.closeGM (gameObject);
			FameTipsPanel.SetActive (false);
			AppGlobal.UM.showGmScritp.showGM (GameObject.Find ("Window").transform.Find ("maps").gameObject);
		}
		);
		getFameList [1].onClick.AddListener (() => {
          
			AppGlobal.UM.closeGmScritp.closeGM (gameObject);
			FameTipsPanel.SetActive (false);
			AppGlobal.UM.showGmScritp.showGM (GameObject.Find ("Window/dialog").transform.Find ("huoyue").gameObject);

		}
		);

		getFameList [2].onClick.AddListener (() => {
			FameTipsPanel.SetActive (false);
            JiFenShop jfs = Resources.Load<JiFenShop>("dialog/jiFenShop");
            JiFenShop jiFenShop = Object.Instantiate (jfs);
			// Passing false keeps the prefab's local layout instead of preserving its world
			// position.
			jiFenShop.transform.SetParent (GameObject.Find ("Window/dialog").transform, false);
			jiFenShop.initShop ();
          
		});
	}

	/// <summary>
	/// Only levels 1 and 2 are gated: they need maoxianLevel of at least 2 and 5. Otherwise an
	/// empty form is posted, and the loading overlay stays up until goPK_resultHandler closes it.
	/// </summary>
	public void tiaoZhan ()
	{
        switch (UM.level.text)
        {
            case "1"://小飞龙
                if (AppGlobal.UM.maoxianLevel < 2) {
                    MaoXianWarning(1);
                    return;
                }

                break;
            case "2"://神殿
                if (AppGlobal.UM.maoxianLevel < 5)
                {
                    MaoXianWarning(4);
                    return;
                }
                break;

        }
		UM.loding.showLoding ();
		HtppUtil http = new HtppUtil ();
		WWWForm wf = new WWWForm ();
		http.resultHandler += goPK_resultHandler;
		http.post (AppGlobal.SERVER_IP + ServerAction.shiWuLianPk, wf);
	}

	//挑战结果
	void goPK_resultHandler (WWW www, JsonData jd)
	{
		// Closed first so the overlay is cleared on every exit path.
		UM.loding.closeLoding ();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		// State "3" must be checked before the general non-"1" branch, which would also catch it.
		// It opens FameTipsPanel instead of the exchange dialog.
		if (jd ["state"].ToString () == "3") {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			FameTipsPanel.SetActive (true);
			return;
		}
		if (jd ["state"].ToString () != "1") {
			UM.diamondExchangeUICtrl.openDialog("1004");
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		UM.TiLi = jd ["tili"].ToString ();

		// Fight labels use the level read here, before a win overwrites UM.level.text, so they
		// show the level before the fight.
		string[] nn = new string[2] {
			UM.nickName.text,
			"食物链Lv" + UM.level.text
		};
		// Reset on every result so an earlier win does not carry into pkOver.
		isSl = false;
		if (jd ["shengli"].ToString () == "1") {
			isSl = true;
			// On a win, the new level comes from the server rather than from a local increment.
			UM.level.text = jd ["shiwuLevel"].ToString ();
			PkReslutTxt.gameObject.SetActive (true);
			PkReslutTxt.text = "生物等级上限+2   ";

			// An addPkCount of "0" leaves the deployment cap alone; any other value replaces
			// UM.maxShangZhen.
			if (jd ["addPkCount"].ToString () != "0") {
				UM.maxShangZhen = jd ["addPkCount"].ToString ();
				PkReslutTxt.text +="生物出战数+1,可以上阵<color=yellow>" + UM.maxShangZhen + "</color>只生物拉";
			}
            //添加通知_食物链升级
            JhSDKUtils.doSetData("levelup");
		} else {
			PkReslutTxt.gameObject.SetActive (false);
		}
		// currentMaoXianLv is -1 here but 0 in shiwulianStudy. Passing pkOver defers the display
		// refresh and the win handling until the fight ends.
		PC.currentMaoXianLv = -1;
		PC.startPK (jd, nn, pkOver, -1);
		// These checks use the level after any update above. The steps for levels 3 to 5 fire on
		// any result, while level 6 also needs a win.
		if (int.Parse (UM.level.text) == 3) {
			AppGlobal.UM.newPlayerGuide.TalkInShiWuLian2Begin ();
		}
        if (int.Parse(UM.level.text) == 4)
        {
			AppGlobal.UM.newPlayerGuide.TalkInShiWuLian3Begin();
        }
        if (int.Parse(UM.level.text) == 5)
        {
			AppGlobal.UM.newPlayerGuide.TalkInShiWuLian4Begin();
        }
        if (int.Parse(UM.level.text) == 6 && jd["shengli"].ToString() == "1")
        {
            AppGlobal.UM.newPlayerGuide.InShiWuLian5Begin();
        }
        
	}

	//挑战结束回调
	public void pkOver ()
	{
		// Refreshes the display first, so the caps and slider already reflect a new level before
		// the dialog opens.
		initShiSwuLianTxt ();
		if (isSl) {
            // The dialog reuses PkReslutTxt.text, so it lists the same gains shown on screen. The
            // checks below each start the guide step for one new level; a level with no check,
            // such as 9, starts none.
            AppGlobal.UM.dialogisOK.openDialog ("恭喜你，成功达到食物链:" + UM.level.text + " ," + PkReslutTxt.text, "确定", "取消", null,null);
            if (UM.level.text == "2")
            {
                AppGlobal.UM.newPlayerGuide.firstOverShiWuLian();
            }
            if (UM.level.text == "3")
            {
                AppGlobal.UM.newPlayerGuide.Over2ToShiWuLian3();
            }
            if (UM.level.text == "4")
            {
                AppGlobal.UM.newPlayerGuide.Over3ToShiWuLian4();
            }
            if (UM.level.text == "5")
            {
                AppGlobal.UM.newPlayerGuide.OverShiWuLian4();
            }

            if (UM.level.text == "6")
            {
                AppGlobal.UM.newPlayerGuide.OverShiWuLian5();
            }
            if (UM.level.text == "7")
            {
                AppGlobal.UM.newPlayerGuide.huSongCaiBao();
            }
            if (UM.level.text == "8")
            {
                AppGlobal.UM.newPlayerGuide.ReadyToBuLuo();
            }
            if (UM.level.text == "10")
            {
                AppGlobal.UM.newPlayerGuide.DaTi();
            }
            if (UM.level.text == "23")
            {

                AppGlobal.UM.newPlayerGuide.tongLing();
            }
            if (UM.level.text == "15")
            {
                AppGlobal.UM.newPlayerGuide.lingdiZhiZheng();
            }
            if (UM.level.text == "19")
            {
                AppGlobal.UM.newPlayerGuide.ChallengeGoodFreind();
            }
            if (UM.level.text == "22")
            {
                AppGlobal.UM.newPlayerGuide.WordTalk();
            }
            if (UM.level.text == "24")
            {
                AppGlobal.UM.newPlayerGuide.paiWei();
            }
            if (UM.level.text == "25")
            {
                AppGlobal.UM.newPlayerGuide.zhanDouDaoDi();
            }
            if (UM.level.text == "26")
            {
                AppGlobal.UM.newPlayerGuide.qianCengTa();
            }
            if (UM.level.text == "27")
            {
                AppGlobal.UM.newPlayerGuide.ranShaoJunTuan();
            }
            if (UM.level.text == "29")
            {
                AppGlobal.UM.newPlayerGuide.FirstToRongHe();
            }
            if (UM.level.text == "30")
            {
                AppGlobal.UM.newPlayerGuide.DanTiaoZhiWang();
            }
            if (UM.level.text == "32")
            {
                AppGlobal.UM.newPlayerGuide.ShangGuMoShou();
            }
		}
	}

	/// <summary>
	/// Posts an empty form to a separate action. The fight it starts gets no pkOver callback, so
	/// the level, isSl and the display are left unchanged.
	/// </summary>
	public void shiwulianStudy ()
	{
		UM.loding.showLoding ();
		HtppUtil http = new HtppUtil ();
		WWWForm wf = new WWWForm ();
		http.resultHandler += shiwulianStudy_resultHandler;
		http.post (AppGlobal.SERVER_IP + ServerAction.shiwulianStudy, wf);
	}

	void shiwulianStudy_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// Unlike goPK_resultHandler, every state other than "1" only shows the server message.
		if (jd ["state"].ToString () != "1") {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}

		// The first label comes from the server's bNickName instead of the player's own nickname.
		string[] nn = new string[2] {
			jd ["bNickName"].ToString (),
			"食物链Lv" + UM.level.text
		};
		PC.currentMaoXianLv = 0;
		PC.startPK (jd, nn);
	}

}
