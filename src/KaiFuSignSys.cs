/*
 * Runs the opening sign-in reward panel. openSign refuses below adventure level 18, hides the
 * panel and requests the list. The isLogin flag suppresses the loading overlay and some messages.
 * The list handler closes the panel on failure and otherwise calls refresh, which makes the panel
 * visible again. refresh fills each reward slot and wires its sign button by comparing the slot
 * index with today's index qDay: today, earlier days (claimable with a make-up confirmation) or
 * future days (masked). sign posts the chosen day; its reply grants items or a monster, then
 * either closes the panel or reloads the list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Events;

public class KaiFuSignSys : MonoBehaviour
{

	/// <summary>
	/// signItemLists and signs are parallel by index; refresh reads list keys and userData flags
	/// for every entry of signItemLists.
	/// </summary>
	public List<SignItem> signItemLists;

	public Button[] signs;

	public Sprite[] signImage;

	private bool isLogin;

	public Transform selectTf;

	//签到系统打开处理
	public void openSign (bool isLogin)
	{
		if (AppGlobal.UM.maoxianLevel < 18) {
			AppGlobal.UM.messageRect.showMessage ("冒险等级达到18级后开启开服礼包！");
			Destroy (this.gameObject);
			return;
		}
		// Stays hidden until refresh activates it, so a failed or rejected load never shows the
		// panel.
		this.gameObject.SetActive (false);
		this.isLogin = isLogin;
		// On the login path no overlay is shown, though the reply handler still calls closeLoding.
		if (!isLogin) {
			AppGlobal.UM.loding.showLoding ();
		}
		openActSign ();
	}

	//获取活动签到列表
	private void openActSign ()
	{
		HtppUtil request = new HtppUtil ();
		request.resultHandler += getKaiFuQianDaoList_resultHandler;
		request.post (AppGlobal.SERVER_IP + ServerAction.getKaiFuQianDaoList, new WWWForm ());
	}

	void getKaiFuQianDaoList_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			close ();
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			close ();
			Debug.Log ("json空的");
			return;
		}
		// State "2" still fills the panel and shows the server message when opened by hand; when
		// opened at login the panel just closes.
		if (jd ["state"].ToString () == "2") {
			if (!isLogin) {
				AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
				refresh (jd);
			} else {
				close ();
			}
			return;
		}
		// Any state other than "1" or "2" ends with the panel closed.
		if (jd ["state"].ToString () != "1") {
			if (!isLogin) {
				AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			}
			close ();
			return;
		}
		refresh (jd);

	}

	//刷新界面
	private void refresh (JsonData jd)
	{
		// canLQ is today's 0-based slot. For example, qDay 2 makes slot 2 claimable, slots 0 and 1
		// claimed or make-up, and slots 3 onward masked.
		int canLQ = JHJsonUtils.optionInt (jd, "qDay");
		jd = jd ["data"];
		JsonData ud = jd ["userData"];
		this.gameObject.SetActive (true);
		JsonData listJd = jd ["list"];
		for (int i = 0; i < signItemLists.Count; i++) {
			// The list is keyed from "1" but userData from "qDay0", so slot 0 reads list["1"] and
			// userData["qDay0"].
			string key = (i + 1).ToString ();
			JsonData wpItemJd = listJd [key];
			int isWp = JHJsonUtils.optionInt (wpItemJd, "isWp");
			int cDay = i;
			signItemLists [i].signedName.text = wpItemJd ["name"].ToString ();
			// refresh runs again after every claim, so old listeners are removed first to avoid
			// stacking.
			signItemLists [i].GetComponent<Button> ().onClick.RemoveAllListeners ();
			if (isWp == 1) {
				signItemLists [i].wupin.overrideSprite = JhUtils.getWuPiIcon (wpItemJd ["lqId"].ToString ());
				string wpId = wpItemJd ["lqId"].ToString ();
				signItemLists [i].GetComponent<Button> ().onClick.AddListener (() => {
					AppGlobal.UM.zhuangBeiDes.openZbInfo (wpId);
				});
				signItemLists [i].signedText.text = "X" + wpItemJd ["count"];
			} else {
				signItemLists [i].wupin.overrideSprite = JhUtils.getMonseterIcon (wpItemJd ["lqId"].ToString ());
				signItemLists [i].yiXing.SetActive (true);
				string mname = wpItemJd ["name"].ToString ();
				int eday = i;
				signItemLists [i].GetComponent<Button> ().onClick.AddListener (() => {
					AppGlobal.UM.messageRect.showMessage (mname + "(<color=yellow>异形</color>)是非常稀有的生物,注册第" + (eday + 1) + "天即可获取!");
				});
				// Non-item rewards always show a count of one.
				signItemLists [i].signedText.text = "X" + 1;

			}
			//已领取
			int isLQz = int.Parse (ud ["qDay" + i].ToString ());

			signs [i].onClick.RemoveAllListeners ();
			if (i == canLQ) {
				signItemLists [i].maskImg.gameObject.SetActive (false);

				if (isLQz == 0) {
					signs [i].onClick.AddListener (() => {
						sign (cDay);
					});
					signs [i].GetComponent<Image> ().overrideSprite = signImage [0];
					// Later iterations overwrite selectTf, so when canLQ is within the list,
					// today's slot decides where it ends up and whether it shows.
					selectTf.gameObject.SetActive (true);
					selectTf.SetParent (signItemLists [i].transform, false);
					signs [i].transform.GetChild (0).GetComponent<Text> ().text = "领取";

				} else {
					signs [i].onClick.AddListener (() => {
						AppGlobal.UM.messageRect.showMessage ("你已领取今日奖励");
					});
					signs [i].GetComponent<Image> ().overrideSprite = signImage [1];
					selectTf.gameObject.SetActive (false);
					signs [i].transform.GetChild (0).GetComponent<Text> ().text = "已领取";
				}
			} else if (i < canLQ) {
				signItemLists [i].maskImg.gameObject.SetActive (false);
				if (isLQz == 0) {
					signs [i].onClick.AddListener (() => {
						// The confirm only displays the cost; on acceptance the same sign request
						// as a normal claim is sent.
						AppGlobal.UM.dialogisOK.openDialog ("是否花费20钻石补签!", "确定", "取消",
							() => {
								this.sign (cDay);
							});
					});
					signs [i].GetComponent<Image> ().overrideSprite = signImage [0];
					selectTf.SetParent (signItemLists [i].transform, false);
					signs [i].transform.GetChild (0).GetComponent<Text> ().text = "补签";

				} else {
					signs [i].onClick.AddListener (() => {
						AppGlobal.UM.messageRect.showMessage ("你已领第" + (cDay + 1) + "天奖励!");
					});
					signs [i].GetComponent<Image> ().overrideSprite = signImage [1];
					selectTf.gameObject.SetActive (false);
					signs [i].transform.GetChild (0).GetComponent<Text> ().text = "已领取";

				}
			} else {
				// Future slots only show a message; their label still reflects the claimed flag.
				signs [i].onClick.AddListener (() => {
					AppGlobal.UM.messageRect.showMessage ("签到还没有到第" + (cDay + 1) + "天!");
				});
				if (isLQz == 0) {
					signs [i].transform.GetChild (0).GetComponent<Text> ().text = "领取";
				} else {
					signs [i].transform.GetChild (0).GetComponent<Text> ().text = "已领取";
				}
				signs [i].GetComponent<Image> ().overrideSprite = signImage [1];
				signItemLists [i].maskImg.gameObject.SetActive (true);
			}
		}
	}

	//关闭界面
	public void close ()
	{
		Destroy (this.gameObject);
	}

	//签到
	//cday:0开始
	public void sign (int cDay)
	{

		sign2 (cDay);

	}

	private void sign2 (int cDay)
	{
		AppGlobal.UM.loding.showLoding ();
		HtppUtil request = new HtppUtil ();
		WWWForm wf = new WWWForm ();	
		// The day is sent encrypted and 0-based, matching the slot index.
		wf.AddField ("cDay", JHCodeUtil.Encrypt (cDay.ToString (), AppGlobal.MMKey));
		request.resultHandler += Dwon2_resultHandler;
		request.post (AppGlobal.SERVER_IP + ServerAction.getKaiFuQianDaoJiangLi, wf);
	}

	void Dwon2_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
		} else {
			if (jd == null) {
				Debug.Log ("json空的");
				return;
			}
			// State "0" shows the server message and leaves the panel as it is, with no refresh.
			if (jd ["state"].ToString () == "0") {
				AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
				return;

			}
			if (jd ["state"].ToString () == "1") {
				AppGlobal.UM.wuPinJLDig.showWuPin (jd ["wps"]);
			}
			if (jd ["state"].ToString () == "2") {
				JsonData mdJd = jd ["mos"];
				Monsters m = JHDataTools.getMonster (mdJd);
				UserInfoJH.userMonsters.Add (m.userMoId, m);
				AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			}
			// The diamond label is updated for every non-zero state, including states other than
			// "1" and "2".
			AppGlobal.UM.zuanShi.text = JHJsonUtils.optionString (jd, "zuanshi");
			// When needXhzs is zero the panel closes; otherwise openActSign reloads the list,
			// which runs refresh again.
			if (JHJsonUtils.optionInt (jd, "needXhzs") == 0) {
				close ();
			} else {
				openActSign ();
			}

		}
	}
}
