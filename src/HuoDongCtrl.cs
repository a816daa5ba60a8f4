/*
 * Builds an activity window: after a short delay it asks the server for the activity list, makes
 * one left-hand button per open activity, and fetches and fills the matching right-hand panel when
 * a button is clicked. Every request goes through a new HtppUtil whose resultHandler receives the
 * WWW and the parsed JsonData. Most handlers close the shared loading overlay, reject network
 * errors, null JSON and a state other than "1", then build rows from prefabs out of "id*count"
 * reward strings joined by '|', moving claimed rows to the end. The wish and timed-capture panels
 * keep countdown state in fields, updated by a coroutine and by InvokeRepeating.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// Lives on the window object itself. ExitPanel, the recharge shortcuts and the timed-capture
/// button all end with Destroy(gameObject), which removes the whole window and every panel under
/// it.
/// </summary>
public class HuoDongCtrl: MonoBehaviour {
	public Button panelColseButton;
	/// <summary>
	/// leftParent holds the generated activity buttons. HideRightPanels deactivates every child of
	/// rightMask on each switch, so each activity panel is expected to sit under rightMask.
	/// </summary>
	public Transform leftParent,rightMask,rightLunchUI,rightChargeUI,rightExchangeUI, rightWishUI,aggUI,danBiUI, LJXHUI, SWLUI, MXUI, XSBZUI,duiHuanPanel;
	private AssetManager aManager;
	public GameObject hd_leftButton;
	public GameObject hd_rightChargeItem;
	public GameObject hd_DanBiCZItem;
	public GameObject hd_LJXHItem;
	public GameObject hd_SWLItem;
	public GameObject hd_MXItem;
	public GameObject hd_DuiHuanItem;
	/// <summary>
	/// Picks the activity opened first. 0 means the first open activity in server order; any other
	/// value is turned into its decimal string and used directly as the activity type id.
	/// </summary>
	public int huoDongNum;
	/// <summary>
	/// Supplies CZJM, the recharge screen shown when a row sends the player to recharge, and
	/// goldSp, the gold icon used by the exchange panel.
	/// </summary>
	public ShowFuli showFuli;

	/// <summary>
	/// These wish widgets are cached by getWishResult and reused by DoWish, getWishPrizeResult and
	/// showTime, so the wish panel has to be loaded once before those run.
	/// </summary>
	private Image wishImage1, wishImage2;
	private bool isLingQu = false;
	private Text WishButtonText, leftTimeText;
	private Text diamondNumText;
	/// <summary>
	/// Static, so it outlives this window: the first-activity guide talk is triggered at most once
	/// while the program runs, however often the window is reopened.
	/// </summary>
	private static bool firstFuLi = true;
	private static Dictionary<string, int> tu;

	/// <summary>
	/// Remaining wish wait in minutes; showTime lowers it by one every 60 seconds and stops once it
	/// goes below zero.
	/// </summary>
	private int minute = 0;

	private Text XSBZShowTxt, XSBZShowTxt2;
	/// <summary>
	/// Start and end of the daily timed-capture window, as hours of the day with a fraction, e.g.
	/// 20.5 for 20:30; getXSBZResult sets them and updateTime reads them every second.
	/// </summary>
	private float st1;
	private float end1;

	/// <summary>
	/// Caches the AssetManager instance, which initPanel checks, then starts the delayed activity
	/// request.
	/// </summary>
	void Start() {
		aManager = AssetManager.instance;
		StartCoroutine(getActivity());
	}

	/// <summary>
	/// Type ids of the open activities, in the order their buttons were made; updateContent opens
	/// element 0 when huoDongNum is 0.
	/// </summary>
	List<string> huoDongIds = new List<string>();

	/// <summary>
	/// Hands the successful activity response to initPanel as a coroutine, so the list is built on
	/// a later frame rather than inside the network callback.
	/// </summary>
	void show(JsonData jd) {
		StartCoroutine(initPanel(jd));
	}

	/// <summary>
	/// Waits half a second, then posts an empty form. The loading overlay shown here is closed at
	/// the top of activityMsg_resultHandler.
	/// </summary>
	IEnumerator getActivity() {
		yield return new WaitForSeconds(0.5f);
		HtppUtil activityMsg = new HtppUtil();
		activityMsg.resultHandler += activityMsg_resultHandler;
		WWWForm wf = new WWWForm();
		AppGlobal.UM.loding.showLoding();
		activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getActivity, wf);
	}

	//大厅初始化
	private void activityMsg_resultHandler(WWW www, JsonData jd) {
		// Closing the overlay before any check means it is dismissed on every return path below,
		// including the error ones.
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}

		// A state of "1" is success and builds the window; any other state only shows the server's
		// msg text.
		if ((jd["state"]).ToString() == "1") {
			show(jd);
		} else {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
		}
	}

	/// <summary>
	/// WaitForSeconds(0) still resumes on a later frame; the list is built only if Start has
	/// already cached the AssetManager instance.
	/// </summary>
	IEnumerator initPanel(JsonData jd) {
		yield return new WaitForSeconds(0);
		if (aManager != null) {
			updateContent(jd);
		}
	}

	/// <summary>
	/// Empties the shared activity red-point list before destroying the window, so the badges are
	/// gone the next time the list is read from HttpGetMsg.
	/// </summary>
	public void ExitPanel() {

		//清除福利红点
		JsonData temp = JHJsonUtils.optionJson(GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData, "hDResult");
		if (temp != null) {
			temp.Clear();
			GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["hDResult"] = temp;
		}

		Destroy(gameObject);
	}

	//更新按钮
	private void updateContent(JsonData jd) {
		// Old buttons are removed before rebuilding; Destroy takes effect at the end of the frame,
		// so new buttons share the parent with the old ones until then.
		deleLeftPanels();
		JsonData curData = jd["data"];

		// Red-point entries whose "key" equals an activity type get a badge on that activity's
		// button.
		JsonData allRedPoints = JHJsonUtils.optionJson(GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData, "hDResult");
		for (int i = 0; i < curData.Count; i++) {
			JsonData itemData = curData[i];
			string huoDongName = (itemData["huodong"]).ToString();
			string isOpen = (itemData["isOpen"]).ToString();
			string id = (itemData["type"]).ToString();
			// Only entries with isOpen "1" get a button and an entry in huoDongIds, so closed
			// activities can still be reached only through a nonzero huoDongNum.
			if (isOpen.Equals("1")) {
				GameObject hd_left = Instantiate(hd_leftButton);
				hd_left.transform.SetParent(leftParent, false);
				Text left_text = hd_left.transform.Find("Text").GetComponent<Text>();
				left_text.text = huoDongName;
				Image hd_todayIcon = hd_left.transform.Find("Image").GetComponent<Image>();
				// The icon sprite comes from Resources at "Fuli/" plus the type id, e.g. "Fuli/3"
				// for type 3.
				hd_todayIcon.overrideSprite = Resources.Load<Sprite>("Fuli/" + id);
				Button btn = hd_left.GetComponent<Button>();
				// tempName and id are declared inside the loop, so each click lambda captures its
				// own activity rather than the last one in the list.
				string tempName = huoDongName;
				huoDongIds.Add(id);
				btn.onClick.AddListener(() => {
					doClick(id);
					print("ItName=" + tempName);
				});
				if (allRedPoints != null) {
					for (int j = 0; j < allRedPoints.Count; j++) {
						if (JHJsonUtils.optionString(allRedPoints[j], "key") == id) {
							// The badge is placed at a fixed offset and scale on the button. A
							// second matching entry with the same key adds a second badge and a
							// second removal listener.
							AppGlobal.UM.ShowTipsHas(hd_left.transform, new Vector3(114, -24, 0), new Vector3(0.9f, 0.9f, 1));
							// This extra listener removes the badge on the first click; it runs
							// together with the doClick listener added above.
							btn.onClick.AddListener(delegate {
								AppGlobal.UM.DestoryTipsHas(btn.transform);
							});
						}
					}
				}
			}
		}
		// The first-activity guide talk runs only when the adventure level is exactly 22 and it
		// has not yet run in this session.
		if (AppGlobal.UM.maoxianLevel == 22 && firstFuLi) {
			AppGlobal.UM.newPlayerGuide.TalkInFistFuLi();
			firstFuLi = false;
		}
		// With huoDongNum 0 and open types ["3","1"], this calls doClick("3"); with huoDongNum 7
		// it calls doClick("7") whether or not type 7 was open. The 0 case needs at least one open
		// activity in huoDongIds.
		if (huoDongNum == 0) {
			doClick(huoDongIds[huoDongNum]);
		} else {
			doClick(huoDongNum.ToString());
		}
	}


	/// <summary>
	/// Public entry point used by the left buttons, by updateContent and by getWishPrizeResult to
	/// reload a panel.
	/// </summary>
	public void doClick(string hdId) {
		getRightInfoMessageByAcName(hdId);
	}
	//右边为按钮对应相应的物品
	private void getRightInfoMessageByAcName(string hdId) {
		// Shows the overlay and hides every right panel before the switch. Cases that send no
		// request (5, 11, 12) close the overlay themselves; the others rely on their result
		// handler to close it.
		WWWForm wf = new WWWForm();
		AppGlobal.UM.loding.showLoding();
		HtppUtil htpp = new HtppUtil();
		HideRightPanels();
		switch (hdId) {
		case "3":
			// Rows from an earlier visit are destroyed before the request, so a reload does not
			// stack new rows on old ones; cases 6 to 9 and 13 clear their lists the same way.
			Transform content = rightChargeUI.Find("scrollRect/content");
			foreach (Transform item in content) {
				Destroy(item.gameObject);
			}
			htpp.resultHandler += TotalChargeRightInfoResult;
			htpp.post(AppGlobal.SERVER_IP + ServerAction.getLJCZActivity, wf);
			rightChargeUI.gameObject.SetActive(true);
			break;
		// The exchange, lunch, wish and timed-capture panels reuse fixed child slots instead of
		// generated rows, so nothing is cleared for them.
		case "4":
			htpp.resultHandler += ExchangInTimeRightInfoResult;
			htpp.post(AppGlobal.SERVER_IP + ServerAction.getExchangeActivity, wf);
			rightExchangeUI.gameObject.SetActive(true);
			break;
		case "1":
			htpp.resultHandler += getFreeLunchResult;
			htpp.post(AppGlobal.SERVER_IP + ServerAction.getLunchInfoUrl, wf);
			rightLunchUI.gameObject.SetActive(true);
			break;
		case "2":
			htpp.resultHandler += getWishResult;
			htpp.post(AppGlobal.SERVER_IP + ServerAction.getWishInfoUrl, wf);
			rightWishUI.gameObject.SetActive(true);
			break;
		// A static panel with no request; its button is expected to call fuHuaEggClick.
		case "5":
			aggUI.gameObject.SetActive(true);
			AppGlobal.UM.loding.closeLoding();
			break;
		case "6"://单笔充值
			Transform content2 = danBiUI.Find("GameObject/content");
			foreach (Transform item in content2) {
				Destroy(item.gameObject);
			}
			htpp.resultHandler += getDanBiResult;
			htpp.post(AppGlobal.SERVER_IP + ServerAction.getDailyCZ, wf);
			danBiUI.gameObject.SetActive(true);
			break;
		case "7"://累计消耗
			Transform content3 = LJXHUI.Find("GameObject/content");
			foreach (Transform item in content3) {
				Destroy(item.gameObject);
			}
			htpp.resultHandler += getLJXHResult;
			htpp.post(AppGlobal.SERVER_IP + ServerAction.getHdXhzs, wf);
			LJXHUI.gameObject.SetActive(true);
			break;
		case "8"://食物链
			Transform content4 = SWLUI.Find("GameObject/content");
			foreach (Transform item in content4) {
				Destroy(item.gameObject);
			}
			htpp.resultHandler += getSWLResult;
			htpp.post(AppGlobal.SERVER_IP + ServerAction.getSWL, wf);
			SWLUI.gameObject.SetActive(true);
			break;
		case "9"://冒险
			Transform content5 = MXUI.Find("GameObject/content");
			foreach (Transform item in content5) {
				Destroy(item.gameObject);
			}
			htpp.resultHandler += getMXResult;
			htpp.post(AppGlobal.SERVER_IP + ServerAction.getMx, wf);
			MXUI.gameObject.SetActive(true);
			break;
		case "10"://限时捕捉
			htpp.resultHandler += getXSBZResult;
			htpp.post(AppGlobal.SERVER_IP + ServerAction.getXSBZ, wf);
			XSBZUI.gameObject.SetActive(true);
			break;
		case "11": //签到
			AppGlobal.UM.loding.closeLoding();
			// The sign-in dialogs are created from Resources prefabs and parented under
			// Window/dialog, outside this window, so they stay open if this window is destroyed.
			SignSystem Sign = Instantiate<SignSystem>(Resources.Load<SignSystem>("dialog/SignSystem"));
			Sign.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
			Sign.openSign(false);
			break;
		case "12": //开服平台签到
			AppGlobal.UM.loding.closeLoding();
			KaiFuSignSys Sign2 = Instantiate<KaiFuSignSys>(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
			Sign2.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
			Sign2.openSign(false);
			break;
		case "13": //兑换
			Transform content7 = duiHuanPanel.Find("GameObject/content");
			foreach (Transform item in content7) {
				Destroy(item.gameObject);
			}
			htpp.resultHandler += getDuiHuanResult;
			htpp.post(AppGlobal.SERVER_IP + ServerAction.getBzdhInfo, wf);
            duiHuanPanel.gameObject.SetActive(true);
            break;
		}
	}

	//COOL孵化
	public void fuHuaEggClick() {
		// Posts an empty form to the hatch endpoint; agg_result handles the reply.
		AppGlobal.UM.loding.showLoding();//发送请求时显示加载框
		HtppUtil huodong = new HtppUtil();
		huodong.resultHandler += agg_result;
		huodong.post(AppGlobal.SERVER_IP + ServerAction.fuHuaAgg, new WWWForm());
	}
	//显示COOL孵化成功
	private void agg_result(WWW www, JsonData jd) {
		// Result of the hatch request. The overlay is closed first so every path below leaves it
		// hidden.
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		// The server message is shown before the state check, so it appears on both success and
		// failure; only success adds the monsters from "newMos".
		AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
		if ((jd["state"]).ToString() != "1") {
			return;
		}
		///获取返回数据库当前用户的怪物列表
		JHDataTools.addUsMonster(jd["newMos"]);
	}

	//累计充值界面
	private void TotalChargeRightInfoResult(WWW www, JsonData jd) {
		// Builds the cumulative-recharge list, one row per tier in sumChongZhiData, comparing the
		// player's total against each tier's tagetRmb.
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((jd["state"]).ToString() != "1") {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		Transform hdZdCz = rightChargeUI.Find("scrollRect/content");
		// The total is parsed as a float and shown rounded with F0, e.g. 99.6 becomes "当前充值:100元".
		float totalRechargeMoney = float.Parse((jd["rechargeRMB"]).ToString());
		Text totalRechargeTxt = rightChargeUI.Find("Image/chongzhiTxt").GetComponent<Text>();
		totalRechargeTxt.text = "当前充值:" + string.Format("{0:F0}", totalRechargeMoney) + "元";
		JsonData czJlData = jd["sumChongZhiData"];
		// Rows already claimed are collected here and moved to the end of the list after each row
		// is added.
		List<GameObject> emptys = new List<GameObject>();
		for (int i = 0; i < czJlData.Count; i++) {
			JsonData czItemData = czJlData[i];
			int hdid = JHJsonUtils.optionInt(czItemData, "id");
			float tagetRmb = float.Parse((czItemData["tagetRmb"]).ToString());
			int jlIconId1 = 0;
			int jlIconCount1 = 0;
			int jlIconId2 = 0;
			int jlIconCount2 = 0;
			int jlIconId3 = 0;
			int jlIconCount3 = 0;
			int jlIconId4 = 0;
			int jlIconCount4 = 0;
			// Each jl key holds "id*count", e.g. "1001*5" gives item 1001 shown as "x5"; a missing
			// key leaves id 0, which hides that reward slot below.
			if (JHJsonUtils.optionString(czItemData, "jl1") != null) {
				jlIconId1 = int.Parse(JHJsonUtils.optionString(czItemData, "jl1").Split('*')[0]);
				jlIconCount1 = int.Parse(JHJsonUtils.optionString(czItemData, "jl1").Split('*')[1]);
			}
			if (JHJsonUtils.optionString(czItemData, "jl2") != null) {
				jlIconId2 = int.Parse(JHJsonUtils.optionString(czItemData, "jl2").Split('*')[0]);
				jlIconCount2 = int.Parse(JHJsonUtils.optionString(czItemData, "jl2").Split('*')[1]);
			}
			if (JHJsonUtils.optionString(czItemData, "jl3") != null) {
				jlIconId3 = int.Parse(JHJsonUtils.optionString(czItemData, "jl3").Split('*')[0]);
				jlIconCount3 = int.Parse(JHJsonUtils.optionString(czItemData, "jl3").Split('*')[1]);
			}
			if (JHJsonUtils.optionString(czItemData, "jl4") != null) {
				jlIconId4 = int.Parse(JHJsonUtils.optionString(czItemData, "jl4").Split('*')[0]);
				jlIconCount4 = int.Parse(JHJsonUtils.optionString(czItemData, "jl4").Split('*')[1]);
			}
			int jlIconId5 = 0;
			int isLq = JHJsonUtils.optionInt(czItemData, "isLq");
			// Each tier row is a fresh prefab copy, and the reward icon buttons open the item
			// description for their item id.
			GameObject hd_rightCZ = Instantiate(hd_rightChargeItem);
			hd_rightCZ.transform.SetParent(hdZdCz, false);
			Image hd_cz_img1 = hd_rightCZ.transform.Find("Image").GetComponent<Image>();
			if (jlIconId1 != 0) {
				hd_cz_img1.overrideSprite = JhUtils.getWuPiIcon(jlIconId1 + "", false);
				hd_cz_img1.GetComponent<Button>().onClick.AddListener(() => {
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId1 + "");
				});
				Text jl_txt1 = hd_cz_img1.transform.Find("num").GetComponent<Text>();
				jl_txt1.text = "x" + jlIconCount1 + "";
			} else {
				hd_cz_img1.gameObject.SetActive(false);
			}
			Image hd_cz_img2 = hd_rightCZ.transform.Find("Image (1)").GetComponent<Image>();
			if (jlIconId2 != 0) {
				hd_cz_img2.overrideSprite = JhUtils.getWuPiIcon(jlIconId2 + "", false);
				hd_cz_img2.GetComponent<Button>().onClick.AddListener(() => {
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId2 + "");
				});
				Text jl_txt2 = hd_cz_img2.transform.Find("num").GetComponent<Text>();
				jl_txt2.text = "x" + jlIconCount2 + "";
			} else {
				hd_cz_img2.gameObject.SetActive(false);
			}
			Image hd_cz_img3 = hd_rightCZ.transform.Find("Image (2)").GetComponent<Image>();
			if (jlIconId3 != 0) {
				hd_cz_img3.overrideSprite = JhUtils.getWuPiIcon(jlIconId3 + "", false);
				hd_cz_img3.GetComponent<Button>().onClick.AddListener(() => {
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId3 + "");
				});
				Text jl_txt3 = hd_cz_img3.transform.Find("num").GetComponent<Text>();
				jl_txt3.text = "x" + jlIconCount3 + "";
			} else {
				hd_cz_img3.gameObject.SetActive(false);
			}
			Image hd_cz_img4 = hd_rightCZ.transform.Find("Image (3)").GetComponent<Image>();
			if (jlIconId4 != 0) {
				hd_cz_img4.overrideSprite = JhUtils.getWuPiIcon(jlIconId4 + "", false);
				hd_cz_img4.GetComponent<Button>().onClick.AddListener(() => {
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId4 + "");
				});
				Text jl_txt4 = hd_cz_img4.transform.Find("num").GetComponent<Text>();
				jl_txt4.text = "x" + jlIconCount4 + "";
			} else {
				hd_cz_img4.gameObject.SetActive(false);
			}
			Image hd_cz_img5 = hd_rightCZ.transform.Find("Image (4)").GetComponent<Image>();
			if (jlIconId5 != 0) {
				hd_cz_img5.overrideSprite = JhUtils.getWuPiIcon(jlIconId5 + "", false);
				hd_cz_img5.GetComponent<Button>().onClick.AddListener(() => {
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId5 + "");
				});
			} else {
				hd_cz_img5.gameObject.SetActive(false);
			}
			Text czbg_txt = hd_rightCZ.transform.Find("czbg/Text").GetComponent<Text>();
			czbg_txt.text = tagetRmb.ToString() + "元";
			Button czBtn = hd_rightCZ.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = hd_rightCZ.transform.Find("Button").GetComponent<Image>();
			// Once the total reaches the target, isLq 0 means claimable and anything else means
			// claimed, greyed and moved down; below the target the button keeps the prefab's own
			// text.
			if (totalRechargeMoney >= tagetRmb) {
				if (isLq == 0) {
					btnDes.text = "可领取";
				} else {
					btnDes.text = "已领取";
					btnImg.color = Color.gray;
					emptys.Add(hd_rightCZ);
				}
			}
			// The click decides at click time: target reached and unclaimed posts a claim; target
			// reached and claimed only logs; below target opens the recharge screen and destroys
			// this window.
			czBtn.onClick.AddListener(() => {
				if (totalRechargeMoney >= tagetRmb) {
					if (isLq == 0) {
						print("领取");
						WWWForm wf = new WWWForm();
						AppGlobal.UM.loding.showLoding();//发送请求时显示加载框
						// The tier id is sent as "hid", encrypted with AppGlobal.MMKey.
						wf.AddField("hid", JHCodeUtil.Encrypt(hdid + "", AppGlobal.MMKey));
						HtppUtil czlq = new HtppUtil();
						czlq.resultHandler += (tempWWW, tempJd) => {
							AppGlobal.UM.loding.closeLoding();
							if (tempWWW.error != null) {
								AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
								return;
							}
							if (jd == null) {
								Debug.Log("json空的");
								return;
							}
							if ((tempJd["state"]).ToString() != "1") {
								AppGlobal.UM.messageRect.showMessage((tempJd["msg"]).ToString());
								return;
							}
							//领取物品
							AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
							// After a successful claim the button is greyed and loses all its
							// listeners, so further clicks on this row do nothing.
							btnDes.text = "已领取";
							btnImg.color = Color.gray;
							czBtn.transform.SetAsLastSibling();
							czBtn.onClick.RemoveAllListeners();
						};
						czlq.post(AppGlobal.SERVER_IP + ServerAction.getLqLJCZ, wf);
					} else {
						print("不能够领取");
					}
				} else {
					showFuli.CZJM.SetActive(true);
					Destroy(gameObject);
				}
			});
			// This runs after every row is added; moving each claimed row to the end leaves
			// claimed rows below unclaimed ones, in their original order, once the last row is
			// placed.
			foreach (GameObject item in emptys) {
				item.transform.SetAsLastSibling();
			}
		}
	}

	//限时兑换界面
	private void ExchangInTimeRightInfoResult(WWW www, JsonData jd) {
		// Fills fixed exchange slots Item1, Item2 and so on under the exchange panel rather than
		// creating rows.
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((jd["state"]).ToString() != "1") {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		// The panel's own diamond and gold labels start as copies of the global header texts.
		GameObject hd_obj = rightExchangeUI.gameObject;
		Text leftTopDiamondNum = hd_obj.transform.Find("Diamond/Button/Text").GetComponent<Text>();
		leftTopDiamondNum.text = AppGlobal.UM.zuanShi.text;
		Text leftTopGoldNum = hd_obj.transform.Find("Gold/Button/Text").GetComponent<Text>();
		leftTopGoldNum.text = AppGlobal.UM.jinBi.text;
		JsonData hdData = jd["data"];
		// Starts at 1 and stops before hdData.Count, so a data object with 4 entries fills slots
		// from keys w1, w2 and w3 into Item1 to Item3.
		for (int i = 1; i < hdData.Count; i++) {
			string content = (hdData["w" + i]).ToString();
			string itemName = "Item" + i;
			string itemDiamondName = itemName + "/diamondNum";
			Text diamondTxt = hd_obj.transform.Find(itemDiamondName).GetComponent<Text>();
			// "-1" marks a sold-out slot; only its price label changes.
			if (content == "-1") {
				diamondTxt.text = "已经售完";
			} else {
				// A slot string is "wpId|price|priceType|title", e.g. "2001|50|price|X" gives item
				// 2001 costing 50 with the gold icon and title X.
				string[] sellObject = content.Split('|');
				int id = i;
				string wpId = sellObject[0];
				string price = sellObject[1];
				string pricetType = sellObject[2];
				string itemTitle = sellObject[3];
				string BtnIteName = itemName + "/Button";
				Button exchangeButton = hd_obj.transform.Find(BtnIteName).GetComponent<Button>();
				// The slots persist between visits, so old listeners are removed first to keep one
				// purchase listener per button.
				exchangeButton.onClick.RemoveAllListeners();
				exchangeButton.onClick.AddListener(() => {
					WWWForm wf = new WWWForm();
					AppGlobal.UM.loding.showLoding();//发送请求时显示加载框
					// The slot index i, not the item id, is sent as the encrypted "id".
					wf.AddField("id", JHCodeUtil.Encrypt(id + "", AppGlobal.MMKey));
					HtppUtil exchg = new HtppUtil();
					exchg.resultHandler += (tempWWW, tempJd) => {
						AppGlobal.UM.loding.closeLoding();
						if (tempWWW.error != null) {
							AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
							return;
						}
						if (jd == null) {
							Debug.Log("json空的");
							return;
						}
						if ((tempJd["state"]).ToString() != "1") {
							AppGlobal.UM.messageRect.showMessage((tempJd["msg"]).ToString());
						} else {
							diamondTxt.text = "已经售完";
							//添加物品
							AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
							//刷新左上角钻石和金币
							AppGlobal.UM.zuanShi.text = (tempJd["zuanShi"]).ToString();
							AppGlobal.UM.jinBi.text = (tempJd["jinbi"]).ToString();
							leftTopDiamondNum.text = AppGlobal.UM.zuanShi.text;
							leftTopGoldNum.text = AppGlobal.UM.jinBi.text;
						}
					};
					exchg.post(AppGlobal.SERVER_IP + ServerAction.getExchangeUrl, wf);
				});
				string tileIteName = itemName + "/title";
				Text titleTxt = hd_obj.transform.Find(tileIteName).GetComponent<Text>();
				titleTxt.text = itemTitle;
				string powerIteName = itemName + "/diamond";
				Image diamond = hd_obj.transform.Find(powerIteName).GetComponent<Image>();
				// Only the type "price" swaps in the gold sprite; any other type keeps the
				// prefab's diamond icon.
				if (pricetType == "price") {
					diamond.overrideSprite = showFuli.goldSp;
				}
				diamondTxt.text = price;
				string framIteName = itemName + "/Image (2)";
				Image itm = hd_obj.transform.Find(framIteName).GetComponent<Image>();
				itm.overrideSprite = JhUtils.getWuPiIcon(wpId, false);
				itm.GetComponent<Button>().onClick.RemoveAllListeners();
				itm.GetComponent<Button>().onClick.AddListener(() => {
					AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
				});
			}
		}
	}

	//领取午餐界面
	private void getFreeLunchResult(WWW www, JsonData jd) {
		// Sets up the free-lunch panel from "canEat", where 1 means food can be claimed now.
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((jd["state"]).ToString() != "1") {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		int canEat = JHJsonUtils.optionInt(jd, "canEat");//能否吃
		GameObject hd_obj = rightLunchUI.gameObject;
		Transform hd_Fishfood = hd_obj.transform.Find("food");
		//使用DoTween对这个图片进行上下缩放
		Sequence mySequence = DOTween.Sequence();
		// Each step lasts a random 0.3 to 0.8 seconds; with LoopType.Yoyo and -1 loops the food
		// keeps pulsing between 0.99 and 1 in Y until the tween is killed.
		float times = UnityEngine.Random.Range(0.3f, 0.8f);
		mySequence.Append(hd_Fishfood.DOScaleY(0.99f, times));
		mySequence.Append(hd_Fishfood.DOScaleY(1f, times));
		mySequence.SetLoops(-1, LoopType.Yoyo);
		mySequence.Insert(1, null);

		Button getLunch = hd_obj.transform.Find("GetLunch").GetComponent<Button>();
		// The lunch button persists between visits, so its old listener is removed before a new
		// one is added.
		getLunch.onClick.RemoveAllListeners();
		//已经领取过了，或者不能领取
		if (canEat != 1) {
			getLunch.GetComponentInChildren<Text>().text = "已经领取";
			getLunch.GetComponent<Image>().color = Color.gray;
		} else {
			getLunch.GetComponentInChildren<Text>().text = "领取食物";
			getLunch.GetComponent<Image>().color = new Color(1, 1, 1, 1);
		}
		// The click uses the canEat value captured when the panel was built; a value other than 1
		// only shows a message and sends nothing.
		getLunch.onClick.AddListener(() => {
			if (canEat != 1) {
				AppGlobal.UM.messageRect.showMessage("你这个点已经领取过体力了噢！");
				return;
			}
			WWWForm wf = new WWWForm();
			AppGlobal.UM.loding.showLoding();//发送请求时显示加载框

			HtppUtil lunch = new HtppUtil();
			lunch.resultHandler += (tempWWW, tempJd) => {
				AppGlobal.UM.loding.closeLoding();
				if (tempWWW.error != null) {
					AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
					return;
				}
				if (jd == null) {
					Debug.Log("json空的");
					return;
				}
				if ((tempJd["state"]).ToString() != "1") {
					AppGlobal.UM.messageRect.showMessage((tempJd["msg"]).ToString());
					return;
				}
				getLunch.GetComponentInChildren<Text>().text = "已经领取";
				getLunch.GetComponent<Image>().color = Color.gray;
				// On success the global stamina text is replaced with the server's "tiLi" value
				// and the server message is shown in a dialog.
				AppGlobal.UM.TiLi = ((tempJd["tiLi"]).ToString());
				AppGlobal.UM.dialogisOK.openDialog((tempJd["msg"]).ToString(), "好的", "退出");
			};
			lunch.post(AppGlobal.SERVER_IP + ServerAction.getLunch, wf);
		});
	}

	//愿望转盘界面
	private void getWishResult(WWW www, JsonData jd) {
		// Builds the wish panel from one of three states: "0" is an error, "1" means a wish is
		// pending with two items and "t" minutes left, and "2" means a free wish can be made now.
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		GameObject hd_object = rightWishUI.gameObject;
		// Reparenting under rightMask keeps the wish panel among the panels HideRightPanels
		// switches off.
		hd_object.transform.SetParent(rightMask, false);
		// The widgets are cached before the state check, so even a state "0" reply leaves them
		// ready for DoWish and getWishPrizeResult.
		diamondNumText = hd_object.transform.Find("GetWishUI/info").GetComponent<Text>();
		wishImage1 = hd_object.transform.Find("GetWishUI/WishImage1").GetComponent<Image>();
		wishImage2 = hd_object.transform.Find("GetWishUI/WishImage2").GetComponent<Image>();
		leftTimeText = hd_object.transform.Find("GetWishUI/OutTime").GetComponent<Text>();
		Button getbuttton = hd_object.transform.Find("GetWishUI/WishButton").GetComponent<Button>();
		WishButtonText = getbuttton.GetComponentInChildren<Text>();

		if ((jd["state"]).ToString() == "0") {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		// In state "1" a wait of zero or less shows the ready text at once instead of starting the
		// countdown.
		if ((jd["state"]).ToString() == "1") {
			JsonData data = jd["data"];
			string wpAr_1 = JHJsonUtils.optionString(data, "wpId1");
			string wpAr_2 = JHJsonUtils.optionString(data, "wpId2");
			wishImage1.overrideSprite = JhUtils.getWuPiIcon(wpAr_1, false);
			wishImage1.GetComponent<Button>().onClick.RemoveAllListeners();
			wishImage1.GetComponent<Button>().onClick.AddListener(() => {
				AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr_1);
			});
			wishImage2.overrideSprite = JhUtils.getWuPiIcon(wpAr_2, false);
			wishImage2.GetComponent<Button>().onClick.RemoveAllListeners();
			wishImage2.GetComponent<Button>().onClick.AddListener(() => {
				AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr_2);
			});
			leftTimeText.text = JHJsonUtils.optionInt(data, "t") + "";
			minute = JHJsonUtils.optionInt(data, "t");
			isLingQu = false;
			WishButtonText.text = "刷新愿望";
			diamondNumText.text = "刷新愿望需花费20钻石";
			// The coroutine is started by name so it can be stopped by the same name; stopping
			// first keeps two countdowns from lowering minute at once.
			if (minute > 0) {
				StopCoroutine("showTime");
				StartCoroutine("showTime");
			} else {
				leftTimeText.text = string.Format("可以领取愿望了");
			}
		}
		//可领取
		if ((jd["state"]).ToString() == "2") {
			// A free wish is available: both item icons fall back to the default icon until DoWish
			// fills them.
			isLingQu = true;
			WishButtonText.text = "立即许愿";
			leftTimeText.text = string.Format("剩余时间{0:D2}:{1:D2}", 0, 0);
			diamondNumText.text = "当前可以免费许愿";
			wishImage1.overrideSprite = AppGlobal.UM.defaultSkIcon;
			wishImage2.overrideSprite = AppGlobal.UM.defaultSkIcon;
		}
		// With isLingQu true the button makes a free wish right away; otherwise a confirmation
		// dialog for the 20-diamond refresh calls refreshWish on confirm.
		getbuttton.onClick.RemoveAllListeners();
		getbuttton.onClick.AddListener(() => {
			if (isLingQu) {
				WWWForm wf = new WWWForm();
				AppGlobal.UM.loding.showLoding();//发送请求时显示加载框
				HtppUtil wishSK = new HtppUtil();
				wishSK.resultHandler += DoWish;
				wishSK.post(AppGlobal.SERVER_IP + ServerAction.getWishImgsUrl, wf);
			} else {
				AppGlobal.UM.dialogisOK.openDialog("正在许愿中,刷新许愿需要20钻石!", "刷新愿望", "取消", refreshWish);
			}
		});
		// The claim button always posts the prize request; the server decides whether a prize is
		// due.
		Button getPrize = hd_object.transform.Find("GetWishUI/GetWishButton").GetComponent<Button>();
		getPrize.onClick.RemoveAllListeners();
		getPrize.onClick.AddListener(() => {
			WWWForm wf = new WWWForm();
			AppGlobal.UM.loding.showLoding();//发送请求时显示加载框

			HtppUtil wishReward = new HtppUtil();
			wishReward.resultHandler += getWishPrizeResult;
			wishReward.post(AppGlobal.SERVER_IP + ServerAction.getWishPrize, wf);
		});
	}

	//刷新愿望
	private void refreshWish() {
		// Sends the same request as the free-wish path; both end in DoWish.
		WWWForm wf = new WWWForm();
		AppGlobal.UM.loding.showLoding();//发送请求时显示加载框
		HtppUtil wishSK = new HtppUtil();
		wishSK.resultHandler += DoWish;
		wishSK.post(AppGlobal.SERVER_IP + ServerAction.getWishImgsUrl, wf);
	}

	/// <summary>
	/// Applies a new wish: fills both item icons, updates the global diamond text from "zuanshi",
	/// takes the new wait from "minute" and restarts the countdown.
	/// </summary>
	private void DoWish(WWW tempWWW, JsonData tempJd) {
		AppGlobal.UM.loding.closeLoding();
		if (tempWWW.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (tempJd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((tempJd["state"]).ToString() == "0") {
			AppGlobal.UM.messageRect.showMessage((tempJd["msg"]).ToString());
			return;
		}
		// "wpArr" needs at least two entries, each with a "wpId", for the two wish slots.
		JsonData data = tempJd["wpArr"];
		string wpAr1 = JHJsonUtils.optionString(data[0], "wpId");
		string wpAr2 = JHJsonUtils.optionString(data[1], "wpId");
		wishImage1.overrideSprite = JhUtils.getWuPiIcon(wpAr1, false);
		wishImage1.GetComponent<Button>().onClick.RemoveAllListeners();
		wishImage1.GetComponent<Button>().onClick.AddListener(() => {
			AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr1);
		});
		wishImage2.overrideSprite = JhUtils.getWuPiIcon(wpAr2, false);
		wishImage2.GetComponent<Button>().onClick.RemoveAllListeners();
		wishImage2.GetComponent<Button>().onClick.AddListener(() => {
			AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr2);
		});
		AppGlobal.UM.zuanShi.text = ((tempJd["zuanshi"]).ToString());
		isLingQu = false;
		minute = JHJsonUtils.optionInt(tempJd, "minute");
		isLingQu = false;
		diamondNumText.text = "刷新愿望需花费20钻石";
		WishButtonText.text = "刷新许愿";
		StopCoroutine("showTime");
		StartCoroutine("showTime");
	}

	//领取愿望奖励
	private void getWishPrizeResult(WWW www, JsonData tempJd) {
		// After a successful claim the granted items from "wpData" are shown, then doClick("2")
		// reloads the wish panel from the server so its state matches.
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (tempJd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((tempJd["state"]).ToString() == "0") {
			AppGlobal.UM.messageRect.showMessage((tempJd["msg"]).ToString());
			return;
		}
		isLingQu = true;
		WishButtonText.text = "立即许愿";
		//领获得物品
		AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wpData"]);
		diamondNumText.text = "当前可以免费许愿";
		// Reloading hides all right panels and shows the overlay again until getWishResult
		// answers.
		doClick("2");
	}

	/// <summary>
	/// Destroys every generated activity button under leftParent.
	/// </summary>
	private void deleLeftPanels() {
		foreach (Transform item in leftParent) {
			Destroy(item.gameObject);
		}
	}

	/// <summary>
	/// Deactivates every child of rightMask, including panels shown by other cases, before a single
	/// panel is turned back on.
	/// </summary>
	private void HideRightPanels() {
		foreach (Transform item in rightMask) {
			item.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Shows the wish countdown as hours and minutes, e.g. minute 125 shows "02时05分"; it does
	/// nothing if leftTimeText was never cached.
	/// </summary>
	IEnumerator showTime() {
		if (leftTimeText) {
			// 00时00分 stays up for a full minute; the ready text appears only after minute drops to
			// -1.
			while (minute >= 0) {
				int h = (minute / 60);
				int min = (minute % 60);
				leftTimeText.text = string.Format("领取愿望倒计时{0:D2}时{1:D2}分", h, min);
				yield return new WaitForSeconds(60);
				minute--;
			}
			leftTimeText.text = string.Format("可以领取愿望了");
		}
	}

	/// <summary>
	/// Builds the single-recharge list; each tier in data1 is keyed by its money amount, and data2
	/// lists the amounts already claimed.
	/// </summary>
	private void getDanBiResult(WWW www, JsonData jd) {
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((jd["state"]).ToString() != "1") {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		Transform hdDbCz = danBiUI.Find("GameObject/content");
		// The date range is filled only when timeData[0] has both starttime and lastTime; each is
		// parsed with DateTime.Parse and shown as yyyy-MM-dd.
		if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null) {
			Text kssj = danBiUI.Find("Explain/shuom").GetComponent<Text>();
			kssj.text = DateTime.Parse((jd["timeData"][0]["starttime"]).ToString()).ToString("yyyy-MM-dd") + "日-" + DateTime.Parse((jd["timeData"][0]["lastTime"]).ToString()).ToString("yyyy-MM-dd") + "日";
		}
		JsonData curData1 = jd["data1"];
		List<GameObject> emptys = new List<GameObject>();
		for (int i = 0; i < curData1.Count; i++) {
			JsonData itemData = curData1[i];
			int money = JHJsonUtils.optionInt(itemData, "money");
			// "czjl" holds up to five rewards like "1001*5|1002*1", one per slot Image1 to Image5.
			string[] wps = JHJsonUtils.optionString(itemData, "czjl").Split('|');
			// A user_id of 0 makes the row a recharge prompt; any other value lets the claim state
			// decide.
			int uidExist = JHJsonUtils.optionInt(itemData, "user_id");
			// The claim state is 1 when the tier's money appears as czMoney in data2, and 0
			// otherwise.
			int lqStatus = WhetherLqczByid(money, jd["data2"]);
			GameObject hd_rdbCZ = Instantiate(hd_DanBiCZItem);
			hd_rdbCZ.transform.SetParent(hdDbCz, false);
			// Slots past the number of rewards are hidden; a reward with id 0 still shows its
			// count but keeps the prefab icon and gets no click.
			for (int j = 0; j < 5; j++) {
				Image hd_cz_img1 = hd_rdbCZ.transform.Find("Image" + (j + 1)).GetComponent<Image>();
				Text jl_txt1 = hd_cz_img1.transform.Find("num").GetComponent<Text>();
				jl_txt1.text = string.Empty;
				if (j < wps.Length) {
					string jlid = wps[j].Split('*')[0];
					string jlCt = wps[j].Split('*')[1];
					int jlIconId1 = int.Parse(jlid);
					jl_txt1.text = "X" + jlCt;
					if (jlIconId1 != 0) {
						hd_cz_img1.overrideSprite = JhUtils.getWuPiIcon(jlIconId1 + "", false);
						hd_cz_img1.GetComponent<Button>().onClick.AddListener(() => {
							AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId1 + "");
						});
					}
				} else {
					hd_cz_img1.gameObject.SetActive(false);
				}
			}
			Text czbg_txt = hd_rdbCZ.transform.Find("czbg/Text").GetComponent<Text>();
			czbg_txt.text = money.ToString() + "元";
			Button czBtn = hd_rdbCZ.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = hd_rdbCZ.transform.Find("Button").GetComponent<Image>();

			if (uidExist == 0) {
				btnDes.text = "充值";
				czBtn.onClick.AddListener(() => {
					showFuli.CZJM.SetActive(true);
					Destroy(gameObject);
					AppGlobal.UM.messageRect.showMessage("充值该笔订单才能领取奖励!");
				});
			} else if (lqStatus == 0) {
				// Claimable rows are pulled to the top, and claimed rows are pushed to the bottom
				// after the loop.
				hd_rdbCZ.transform.SetAsFirstSibling();
				btnDes.text = "领取";
				czBtn.onClick.AddListener(() => {
					WWWForm wf = new WWWForm();
					AppGlobal.UM.loding.showLoding();//发送请求时显示加载框
					// The tier is identified to the server by its money amount, encrypted as
					// "hid".
					wf.AddField("hid", JHCodeUtil.Encrypt(money + "", AppGlobal.MMKey));
					HtppUtil czlq = new HtppUtil();
					czlq.resultHandler += (tempWWW, tempJd) => {
						AppGlobal.UM.loding.closeLoding();
						if (tempWWW.error != null) {
							AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
							return;
						}
						if (jd == null) {
							Debug.Log("json空的");
							return;
						}
						if ((tempJd["state"]).ToString() != "1") {
							AppGlobal.UM.messageRect.showMessage((tempJd["msg"]).ToString());
							return;
						}
						btnDes.text = "已领取";
						btnImg.color = Color.gray;
						czBtn.transform.SetAsLastSibling();
						czBtn.onClick.RemoveAllListeners();
						AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
					};
					czlq.post(AppGlobal.SERVER_IP + ServerAction.getDailyCZLq, wf);
				});
			} else {
				btnDes.text = "已领取";
				btnImg.color = Color.gray;
				emptys.Add(hd_rdbCZ);
			}
		}
		// Claimed rows are moved once, after all rows exist, so they end up below every other row
		// in their original order.
		foreach (GameObject item in emptys) {
			item.transform.SetAsLastSibling();
		}
	}

	/// <summary>
	/// Returns 1 if any entry's czMoney equals the given amount, else 0; an empty list returns 0 at
	/// once.
	/// </summary>
	private int WhetherLqczByid(int id, JsonData json) {
		if (json.Count <= 0) {
			return 0;
		}
		for (int i = 0; i < json.Count; i++) {
			JsonData obj = json[i];
			if (JHJsonUtils.optionInt(obj, "czMoney") == id) {
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Builds the cumulative-spending list: each row in data1 has a diamond threshold
	/// "xiaohaozuanshi", and data2 lists the row ids already claimed.
	/// </summary>
	private void getLJXHResult(WWW www, JsonData jd) {
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((jd["state"]).ToString() != "1") {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		Transform hdLjxh = LJXHUI.Find("GameObject/content");
		if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null) {
			Text shuom = LJXHUI.Find("Explain/shuom").GetComponent<Text>();
			shuom.text = DateTime.Parse((jd["timeData"][0]["starttime"]).ToString()).ToString("yyyy-MM-dd") + "日-" + DateTime.Parse((jd["timeData"][0]["lastTime"]).ToString()).ToString("yyyy-MM-dd") + "日";
		}
		JsonData curData1 = jd["data1"];
		// The spent amount is taken as an absolute value, so "xiaoHao" of -350 and 350 both show
		// and compare as 350.
		int XhNum = Mathf.Abs(JHJsonUtils.optionInt(jd, "xiaoHao"));
		Text curXhTxt = LJXHUI.Find("Explain/dia/Button/Text").GetComponent<Text>();
		curXhTxt.text = XhNum.ToString();
		List<GameObject> emptys = new List<GameObject>();
		for (int i = 0; i < curData1.Count; i++) {
			JsonData itemData = curData1[i];
			int type = JHJsonUtils.optionInt(itemData, "id");
			string[] wps1 = JHJsonUtils.optionString(itemData, "xhzsjl").Split('|');
			int xhMoney = JHJsonUtils.optionInt(itemData, "xiaohaozuanshi");
			// Claimed status matches the row's "id" against the "type" field of data2 entries.
			int lqStatus = WhetherLqxhByid(type, jd["data2"]);
			GameObject hd_rdbCZ = Instantiate(hd_LJXHItem);
			hd_rdbCZ.transform.SetParent(hdLjxh, false);
			for (int j = 0; j < 5; j++) {
				Image hd_cz_img1 = hd_rdbCZ.transform.Find("Image" + (j + 1)).GetComponent<Image>();
				Text jl_txt1 = hd_cz_img1.transform.Find("num").GetComponent<Text>();
				jl_txt1.text = string.Empty;
				if (j < wps1.Length) {
					string jlid = wps1[j].Split('*')[0];
					string jlCt = wps1[j].Split('*')[1];
					int jlIconId = int.Parse(jlid);
					jl_txt1.text = "X" + jlCt;
					if (jlIconId != 0) {
						hd_cz_img1.overrideSprite = JhUtils.getWuPiIcon(jlIconId + "", false);
						hd_cz_img1.GetComponent<Button>().onClick.AddListener(() => {
							AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId + "");
						});
					}
				} else {
					hd_cz_img1.gameObject.SetActive(false);
				}
			}
			Text czbg_txt = hd_rdbCZ.transform.Find("czbg/Text").GetComponent<Text>();
			czbg_txt.text = xhMoney + "";
			Button czBtn = hd_rdbCZ.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = hd_rdbCZ.transform.Find("Button").GetComponent<Image>();
			// The threshold is checked before the claimed state, so a row below the threshold
			// shows insufficient spending even if data2 lists it, and it stays in place.
			if (XhNum < xhMoney) {
				btnDes.text = "消耗不够";
				btnImg.color = Color.gray;
			} else if (lqStatus == 0) {
				btnDes.text = "领取";
				czBtn.onClick.AddListener(() => {
					WWWForm wf = new WWWForm();
					AppGlobal.UM.loding.showLoding();//发送请求时显示加载框
					// The row id is sent encrypted as "hid".
					wf.AddField("hid", JHCodeUtil.Encrypt(type + "", AppGlobal.MMKey));
					HtppUtil lqXH = new HtppUtil();
					lqXH.resultHandler += (tempWWW, tempJd) => {
						AppGlobal.UM.loding.closeLoding();
						if (tempWWW.error != null) {
							AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
							return;
						}
						if (jd == null) {
							Debug.Log("json空的");
							return;
						}
						if ((tempJd["state"]).ToString() != "1") {
							AppGlobal.UM.messageRect.showMessage((tempJd["msg"]).ToString());
							return;
						}
						btnDes.text = "已领取";
						btnImg.color = Color.gray;
						czBtn.transform.SetAsLastSibling();
						czBtn.onClick.RemoveAllListeners();
						AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
					};
					lqXH.post(AppGlobal.SERVER_IP + ServerAction.getHdXhzsLq, wf);
				});
			} else {
				btnDes.text = "已领取";
				btnImg.color = Color.gray;
				emptys.Add(hd_rdbCZ);
			}
		}
		foreach (GameObject item in emptys) {
			item.transform.SetAsLastSibling();
		}
	}

	/// <summary>
	/// Returns 1 if any entry's "type" equals the given row id, else 0; an empty list returns 0.
	/// </summary>
	private int WhetherLqxhByid(int id, JsonData json) {
		if (json.Count <= 0) {
			return 0;
		}
		for (int i = 0; i < json.Count; i++) {
			JsonData obj = json[i];
			if (JHJsonUtils.optionInt(obj, "type") == id) {
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Builds the food-chain list, one row per required level in data1, each with a shared reward,
	/// a competitive reward and a limited number of claims.
	/// </summary>
	private void getSWLResult(WWW www, JsonData jd) {
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((jd["state"]).ToString() != "1") {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null) {
			Text shuom = SWLUI.Find("Explain/shuom").GetComponent<Text>();
			shuom.text = DateTime.Parse((jd["timeData"][0]["starttime"]).ToString()).ToString("yyyy-MM-dd") + "日-" + DateTime.Parse((jd["timeData"][0]["lastTime"]).ToString()).ToString("yyyy-MM-dd") + "日";
		}
		Transform hdSWL = SWLUI.Find("GameObject/content");
		JsonData curData1 = jd["data1"];
		JsonData curData2 = jd["data2"];
		// The recharge total is truncated to an int, so 0.5 counts as 0 and leads to the recharge
		// prompt below.
		int rechageRMB = (int)float.Parse((jd["rechargeRMB"]).ToString());
		List<GameObject> emptys = new List<GameObject>();
		//已经领取的进行记录
		Dictionary<string, int> lvLength = new Dictionary<string, int>();
		// lvLength maps each lvType to its claim count "ct"; Dictionary.Add throws if data2
		// repeats a lvType.
		for (int j = 0; j < curData2.Count; j++) {
			JsonData itemData2 = curData2[j];
			string lv = JHJsonUtils.optionString(itemData2, "lvType");
			int count = JHJsonUtils.optionInt(itemData2, "ct");
			lvLength.Add(lv, count);

		}
		for (int i = 0; i < curData1.Count; i++) {
			JsonData itemData = curData1[i];
			string[] allWps = JHJsonUtils.optionString(itemData, "allJl").Split('|');//全民奖励
			string[] jzWps = JHJsonUtils.optionString(itemData, "jls").Split('|');//进阶奖励
			int isQmLqed = JHJsonUtils.optionInt(itemData, "lqqm");//全民是否领取
			int isJzLqed = JHJsonUtils.optionInt(itemData, "lqjz");//进阶是否领取
			GameObject hd_swlCZ = Instantiate(hd_SWLItem);
			hd_swlCZ.transform.SetParent(hdSWL, false);
			string powerNum = JHJsonUtils.optionString(itemData, "lv");
			int maxCt = JHJsonUtils.optionInt(itemData, "maxCt");

			Text czbg_txt = hd_swlCZ.transform.Find("czbg/Text").GetComponent<Text>();
			czbg_txt.text = powerNum;

			Text SWLLNum = hd_swlCZ.transform.Find("num/Text").GetComponent<Text>();
			int SWLOutCount = 0;
			// Levels absent from data2 keep a count of 0.
			if (lvLength.ContainsKey(powerNum)) {
				lvLength.TryGetValue(powerNum, out SWLOutCount);
			}
			// The shown count is capped at the maximum, e.g. 12 claims with maxCt 10 shows
			// "10/10".
			SWLLNum.text = (SWLOutCount > maxCt ? maxCt : SWLOutCount) + "/" + maxCt;

			// Two slots each for the shared rewards "allJl" under qmjl and the competitive rewards
			// "jls" under jzjl; extra entries beyond two are ignored.
			for (int j = 0; j < 2; j++) {
				Image qm_img1 = hd_swlCZ.transform.Find("qmjl/Image" + (j + 1)).GetComponent<Image>();
				Text jl_txt1 = qm_img1.transform.Find("num").GetComponent<Text>();
				jl_txt1.text = string.Empty;
				if (j < allWps.Length) {
					string jlid = allWps[j].Split('*')[0];
					string jlCt = allWps[j].Split('*')[1];
					int jlIconId1 = int.Parse(jlid);
					jl_txt1.text = "X" + jlCt;
					if (jlIconId1 != 0) {
						qm_img1.overrideSprite = JhUtils.getWuPiIcon(jlIconId1 + "", false);
						qm_img1.GetComponent<Button>().onClick.AddListener(() => {
							AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId1 + "");
						});
					}
				} else {
					qm_img1.gameObject.SetActive(false);
				}
			}
			for (int j = 0; j < 2; j++) {
				Image jz_img1 = hd_swlCZ.transform.Find("jzjl/Image" + (j + 1)).GetComponent<Image>();
				Text jl_txt1 = jz_img1.transform.Find("num").GetComponent<Text>();
				jl_txt1.text = string.Empty;
				if (j < jzWps.Length) {
					string jlid = jzWps[j].Split('*')[0];
					string jlCt = jzWps[j].Split('*')[1];
					int jlIconId1 = int.Parse(jlid);
					jl_txt1.text = "X" + jlCt;
					if (jlIconId1 != 0) {
						jz_img1.overrideSprite = JhUtils.getWuPiIcon(jlIconId1 + "", false);
						jz_img1.GetComponent<Button>().onClick.AddListener(() => {
							AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId1 + "");
						});
					}
				} else {
					jz_img1.gameObject.SetActive(false);
				}
			}

			Button czBtn = hd_swlCZ.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = hd_swlCZ.transform.Find("Button").GetComponent<Image>();

			// The player's level is parsed from the global level label, so that label must hold a
			// plain integer.
			int swlLv = int.Parse(AppGlobal.UM.level.text);
			int needLv = int.Parse(powerNum);
			// A row counts as claimed if either reward was taken; otherwise a level below the
			// requirement greys it and moves it down.
			if (isQmLqed == 0 && isJzLqed == 0) {
				if (swlLv < needLv) {
					btnDes.text = "食物链不够";
					btnImg.color = Color.gray;
					emptys.Add(hd_swlCZ);
				} else {
					btnDes.text = "领取奖励";
					czBtn.onClick.AddListener(() => {
						if (swlLv < needLv) {
							AppGlobal.UM.messageRect.showMessage("食物链等级不够!");
							return;
						}
						// While claims remain and the player has no recharge, a dialog offers to
						// take the shared reward or open the recharge screen; with recharge, or
						// with no claims left, the claim is sent directly.
						if (maxCt - SWLOutCount > 0) {
							if (rechageRMB > 0) {
								LQSWL(needLv, jd, btnDes, btnImg, czBtn, SWLLNum, maxCt, SWLOutCount);
							} else {
								AppGlobal.UM.dialogisOK.openDialog("充值任意金额可以领取更好的竞争奖励,是否充值？", "领取全民奖励", "充值", () => {
									LQSWL(needLv, jd, btnDes, btnImg, czBtn, SWLLNum, maxCt, SWLOutCount);
								}, () => {
									showFuli.CZJM.SetActive(true);
									Destroy(gameObject);
								});
							}
						} else {
							LQSWL(needLv, jd, btnDes, btnImg, czBtn, SWLLNum, maxCt, SWLOutCount);
						}
					});
				}
			} else {
				btnDes.text = "已领取";
				btnImg.color = Color.gray;
				emptys.Add(hd_swlCZ);
			}
		}
		foreach (GameObject item in emptys) {
			item.transform.SetAsLastSibling();
		}
	}

	/// <summary>
	/// Sends the required level as the encrypted "hid". SWLOutCount is a copy, so the increment on
	/// success only changes this row's label, e.g. "3/10" becomes "4/10", without the cap applied
	/// when building.
	/// </summary>
	private void LQSWL(int needLv, JsonData jd, Text btnDes, Image btnImg, Button czBtn, Text SWLLNum, int maxCt, int SWLOutCount) {
		WWWForm wf = new WWWForm();
		AppGlobal.UM.loding.showLoding();//发送请求时显示加载框
		wf.AddField("hid", JHCodeUtil.Encrypt(needLv + "", AppGlobal.MMKey));
		HtppUtil swlBtn = new HtppUtil();
		swlBtn.resultHandler += (tempWWW, tempJd) => {
			AppGlobal.UM.loding.closeLoding();
			if (tempWWW.error != null) {
				AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
				return;
			}
			if (jd == null) {
				Debug.Log("json空的");
				return;
			}
			if ((tempJd["state"]).ToString() != "1") {
				AppGlobal.UM.messageRect.showMessage((tempJd["msg"]).ToString());
				return;
			}
			SWLOutCount++;
			SWLLNum.text = SWLOutCount + "/" + maxCt;
			btnDes.text = "已领取";
			btnImg.color = Color.gray;
			czBtn.transform.SetAsLastSibling();
			czBtn.onClick.RemoveAllListeners();
			AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
		};
		swlBtn.post(AppGlobal.SERVER_IP + ServerAction.getSWLLq, wf);
	}

	/// <summary>
	/// Builds the adventure-level list; each row's "uid" is 0 while its reward is unclaimed.
	/// </summary>
	private void getMXResult(WWW www, JsonData jd) {
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((jd["state"]).ToString() != "1") {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		Transform hdMx = MXUI.Find("GameObject/content");
		if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null) {
			Text shuom = MXUI.Find("Explain/shuom").GetComponent<Text>();
			shuom.text = DateTime.Parse((jd["timeData"][0]["starttime"]).ToString()).ToString("yyyy-MM-dd") + "日-" + DateTime.Parse((jd["timeData"][0]["lastTime"]).ToString()).ToString("yyyy-MM-dd") + "日";
		}
		JsonData curData = jd["data"];
		List<GameObject> emptys = new List<GameObject>();
		for (int i = 0; i < curData.Count; i++) {
			JsonData itemData = curData[i];
			int mxLv = JHJsonUtils.optionInt(itemData, "mxLv");
			string[] wps1 = JHJsonUtils.optionString(itemData, "mxJl").Split('|');
			// Rows that are unclaimed and already reached by the player's adventure level get a
			// claim listener; unreached rows are greyed but stay in place.
			int uid = JHJsonUtils.optionInt(itemData, "uid");
			GameObject hd_swlCZ = Instantiate(hd_MXItem);
			hd_swlCZ.transform.SetParent(hdMx, false);
			for (int j = 0; j < 5; j++) {
				Image hd_cz_img1 = hd_swlCZ.transform.Find("Image" + (j + 1)).GetComponent<Image>();
				Text jl_txt1 = hd_cz_img1.transform.Find("num").GetComponent<Text>();
				jl_txt1.text = string.Empty;
				if (j < wps1.Length) {
					string jlid = wps1[j].Split('*')[0];
					string jlCt = wps1[j].Split('*')[1];
					int jlIconId1 = int.Parse(jlid);
					jl_txt1.text = "X" + jlCt;
					if (jlIconId1 != 0) {
						hd_cz_img1.overrideSprite = JhUtils.getWuPiIcon(jlIconId1 + "", false);
						hd_cz_img1.GetComponent<Button>().onClick.AddListener(() => {
							AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId1 + "");
						});
					}
				} else {
					hd_cz_img1.gameObject.SetActive(false);
				}
			}
			Text czbg_txt = hd_swlCZ.transform.Find("czbg/Text").GetComponent<Text>();
			czbg_txt.text = mxLv + "";
			Button czBtn = hd_swlCZ.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = hd_swlCZ.transform.Find("Button").GetComponent<Image>();
			if (uid == 0) {
				if (AppGlobal.UM.maoxianLevel >= mxLv) {
					btnDes.text = "领取奖励";
					czBtn.onClick.AddListener(() => {
						WWWForm wf = new WWWForm();
						AppGlobal.UM.loding.showLoding();//发送请求时显示加载框
						// The adventure level of the row is sent encrypted as "hid".
						wf.AddField("hid", JHCodeUtil.Encrypt(mxLv + "", AppGlobal.MMKey));
						HtppUtil mxBtn = new HtppUtil();
						mxBtn.resultHandler += (tempWWW, tempJd) => {
							AppGlobal.UM.loding.closeLoding();
							if (tempWWW.error != null) {
								AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
								return;
							}
							if (jd == null) {
								Debug.Log("json空的");
								return;
							}
							if ((tempJd["state"]).ToString() != "1") {
								AppGlobal.UM.messageRect.showMessage((tempJd["msg"]).ToString());
								return;
							}
							btnDes.text = "已领取";
							btnImg.color = Color.gray;
							czBtn.transform.SetAsLastSibling();
							czBtn.onClick.RemoveAllListeners();
							AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
						};
						mxBtn.post(AppGlobal.SERVER_IP + ServerAction.getMxLq, wf);
					});
				} else {
					btnDes.text = "冒险不足";
					btnImg.color = Color.gray;
				}

			} else {
				btnDes.text = "已领取";
				btnImg.color = Color.gray;
				emptys.Add(hd_swlCZ);
			}
		}
		foreach (GameObject item in emptys) {
			item.transform.SetAsLastSibling();
		}
	}

	/// <summary>
	/// Sets up the timed-capture panel: the date range, a daily time window from start1 and end1,
	/// and a one-second timer that switches between the running and not-started texts.
	/// </summary>
	private void getXSBZResult(WWW www, JsonData jd) {
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((jd["state"]).ToString() != "1") {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		Text hdShuom = XSBZUI.Find("Explain/leftTimeEx/chongzhiTxt").GetComponent<Text>();
		hdShuom.text = DateTime.Parse((jd["timeData"][0]["starttime"]).ToString()).ToString("yyyy-MM-dd") + "日-" + DateTime.Parse((jd["timeData"][0]["lastTime"]).ToString()).ToString("yyyy-MM-dd") + "日";
		Text hdShuom2 = XSBZUI.Find("Explain/leftTimeEx2/chongzhiTxt").GetComponent<Text>();
		JsonData data = jd["data"];
		// Fractional hours become hour and minute, e.g. 20.5 gives 20 and 30; the minute part is
		// truncated, not rounded.
		st1 = float.Parse((data["start1"]).ToString());
		int shour = (int)st1;
		int smin = (int)((st1 - shour) * 60);
		end1 = float.Parse((data["end1"]).ToString());
		int ehour = (int)end1;
		int emin = (int)((end1 - ehour) * 60);
		// Minutes are padded to two digits, e.g. 8.25 shows as 8点15分.
		hdShuom2.text = "(每天" + shour + "点" + smin.ToString("D2") + "分—" + ehour + "点" + emin.ToString("D2") + "分）";
		XSBZShowTxt = XSBZUI.Find("Explain/leftTimeEx3/chongzhiTxt").GetComponent<Text>();
		XSBZShowTxt2 = XSBZUI.Find("Explain/leftTimeEx3/leftTime").GetComponent<Text>();

		// The panel's button only closes the whole window.
		Button czBtn = XSBZUI.transform.Find("MXBtn").GetComponent<Button>();
		czBtn.onClick.RemoveAllListeners();
		czBtn.onClick.AddListener(() => {
			Destroy(gameObject);
		});

		// Cancelling first stops an earlier timer from a previous visit; the new one runs
		// updateTime at once and then every second.
		CancelInvoke("updateTime");
		InvokeRepeating("updateTime", 0, 1);
    }
    
    /// <summary>
    /// Checks the exchange-list reply and hands it to refreshBZUI, which is also used after an
    /// exchange succeeds.
    /// </summary>
    private void getDuiHuanResult(WWW www, JsonData jd){
        AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if ((jd["state"]).ToString() != "1") {
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
        }
        refreshBZUI(jd);
    }

    /// <summary>
    /// Rebuilds the equipment exchange list: each row shows a target item "tagWpid" and up to four
    /// required materials in wp1 to wp4, each "wpId|count".
    /// </summary>
    private void refreshBZUI(JsonData jd)
    {
        // Rows are destroyed here as well, because maichu_resultHandler calls this without going
        // through the panel switch.
        Transform hdLjxh = duiHuanPanel.Find("GameObject/content");
        foreach (Transform item in hdLjxh) {//清空原物品
            Destroy(item.gameObject);
        }
        JsonData curData = jd["data"];
        // demandIds is shared and cleared per row, so it holds only the current row's required
        // items when compared with canMake.
        List<string> demandIds = new List<string>();
        for (int i = 0; i < curData.Count; i++) {
                demandIds.Clear();
                JsonData itemData = curData[i];

                string targetObjectId = JHJsonUtils.optionString(itemData, "tagWpid");
                string id = JHJsonUtils.optionString(itemData, "id");
				GameObject hd_duihuan = Instantiate(hd_DuiHuanItem);
				hd_duihuan.transform.SetParent(hdLjxh, false);


				Image iconImg = hd_duihuan.transform.Find("targetIcon").GetComponent<Image>();
				
                iconImg.overrideSprite = JhUtils.getWuPiIcon(targetObjectId, false);
				iconImg.GetComponent<Button>().onClick.AddListener(()=>{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(targetObjectId);
				});
                // Material icons are taken from the children of DemandObject, one per requirement
                // slot.
                Image[] demandICons = new Image[4];
                for(int j= 0;j<hd_duihuan.transform.Find("DemandObject").childCount;j++){
                     demandICons[j] = hd_duihuan.transform.Find("DemandObject").GetChild(j).GetComponent<Image>();
                }
                
                Button changebtn = hd_duihuan.transform.Find("Button").GetComponent<Button>();
                
                // canMake counts requirements fully covered by the player's inventory; the button
                // is enabled only when it equals the number of listed requirements, so a row with
                // none is enabled.
                int canMake = 0;
                for(int k=0;k<4;k++)
                {
                    // A missing wp key or a string without a '|' leaves that slot as the prefab
                    // has it.
                    string curtype = JHJsonUtils.optionString(itemData, "wp"+(k+1));
                    if(curtype!=null)
                    {
                        string[] wps = curtype.Split('|');
                        if(wps.Length>=2)
                        {
                           demandIds.Add(wps[0]);
                           demandICons[k].overrideSprite = JhUtils.getWuPiIcon(wps[0], false);
                           // wps is declared inside the loop, so each icon's click opens its own
                           // item.
                           demandICons[k].GetComponent<Button>().onClick.AddListener(()=>{
					            AppGlobal.UM.zhuangBeiDes.openZbInfo(wps[0]);
				            });   
                             demandICons[k].gameObject.SetActive(true);
                             demandICons[k].color = new Color(0.6f,0.6f,0.6f,1);
                             demandICons[k].transform.Find("num").GetComponent<Text>().text = "<color=#F0FF00FF>缺"+wps[1]+"</color>";
                           // Looks up the item in the local inventory; an item the player does not
                           // own keeps the lighter grey and the full "缺" count set just above.
                           foreach(WupinData curWp in UserInfoJH.userWupinList.Values)
                           {
                               if(curWp.wpId == wps[0])
                               {
                                   // E.g. a need of 5 with 6 owned shows "满足5个" in full colour;
                                   // with 3 owned it shows "缺2" darker grey.
                                   if(curWp.count>=int.Parse(wps[1]))
                                   {
                                        demandICons[k].color = new Color(1,1,1,1);
                                        demandICons[k].transform.Find("num").GetComponent<Text>().text = "<color=#08FF00FF>满足"+int.Parse(wps[1])+"个</color>";
                                        canMake++;
                                   }
                                   else
                                   {
                                        demandICons[k].color = new Color(0.4f,0.4f,0.4f,1);
                                       demandICons[k].transform.Find("num").GetComponent<Text>().text = "<color=#F0FF00FF>缺"+(int.Parse(wps[1])-curWp.count)+"</color>";
                                   }
                                   break;
                               }
                           }

                        }
                    }

                }
                
                // The exchange is sent only after the player confirms the dialog warning that all
                // materials are consumed.
                if (canMake == demandIds.Count) {
                    changebtn.onClick.AddListener(() => {
                            AppGlobal.UM.dialogisOK.openDialog("是否兑换装备，你将会失去所有兑换材料",
                                "兑换", "不兑换", () => {
                                ExchangeObj(id);
                            });
                        }
                    );
                }
                else {
                    // GetComponentInChildren also checks the button object itself, so the first
                    // Image found there is the one greyed.
                    changebtn.GetComponentInChildren<Text>().text="材料不足";
                    changebtn.GetComponentInChildren<Image>().color = UnityEngine.Color.gray;
                }                
            }
    }

    /// <summary>
    /// Posts the row's id encrypted with AppGlobal.MMKey to the exchange endpoint.
    /// </summary>
    private void ExchangeObj(string id)
    {
            AppGlobal.UM.loding.showLoding();//发送请求时显示加载框
            HtppUtil maichu = new HtppUtil();
            WWWForm wf = new WWWForm();
            wf.AddField ("id",JHCodeUtil.Encrypt (id+"",AppGlobal.MMKey));
            maichu.resultHandler += maichu_resultHandler;
            maichu.post(AppGlobal.SERVER_IP + ServerAction.sureBzdh, wf);
            }
            
            /// <summary>
            /// Result of an exchange: on success the consumed materials are removed from the local
            /// inventory, the rewards are shown and the list is rebuilt from this reply.
            /// </summary>
            void maichu_resultHandler (WWW www,JsonData jd)
            {
                AppGlobal.UM.loding.closeLoding();
                if (www.error != null)
                {
                    AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
                    return;
                }
                if (jd == null)
                {
                    Debug.Log("json空的");
                    return;
                }
	
                if ((jd["state"]).ToString () == "1")
	 	{
                // Each "dele" entry gives an item id and count to remove; removing them before
                // refreshBZUI lets the rebuilt rows count the new inventory.
                JsonData deleData = jd["dele"];
                    for(int i=0;i<deleData.Count;i++)
                    {
                        string deleWpId = JHJsonUtils.optionString(deleData[i], "id");
                        int deleCount =JHJsonUtils.optionInt(deleData[i], "ct");
                        JHDataTools.removeUserWuPin(deleWpId,deleCount);
                    }
                    AppGlobal.UM.wuPinJLDig.showWuPin(jd["wuPins"]);
                    // The reply must carry the same "data" list as the initial request, since the
                    // rows are rebuilt from it.
                    refreshBZUI(jd);
	}
	else
	{
		AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
	}
     }    

    /// <summary>
    /// Runs every second once the timed-capture panel has loaded; it does nothing until
    /// XSBZShowTxt2 is cached.
    /// </summary>
    private void updateTime() {
		if (XSBZShowTxt2 != null) {
			// AppGlobal.loginTime is parsed as a count of seconds; adding eight hours and taking
			// the remainder of 86400 gives seconds into the day after that shift.
			long loginTime = long.Parse(AppGlobal.loginTime);
			loginTime += 3600 * 8;
			loginTime %= 86400;
			// The window is inclusive at both ends, e.g. st1 20 and end1 22 cover seconds 72000 to
			// 79200 of the shifted day.
			if (st1 * 3600 <= loginTime && loginTime <= end1 * 3600) {
				XSBZShowTxt.text = "限时捕捉已经开始！本轮剩余时间：";
				// Remaining seconds are split into hours, minutes and seconds, e.g. 73800 into a
				// 20 to 22 window leaves 5400 and shows 01:30:00.
				loginTime = (long)(3600 * end1 - loginTime);
				int h = (int)(loginTime / 3600);
				long temphm = (loginTime % 3600);
				int m = (int)(temphm / 60);
				int s = (int)(temphm % 60);
				if (!XSBZShowTxt2.gameObject.activeSelf) {
					XSBZShowTxt2.gameObject.SetActive(true);
				}
				XSBZShowTxt2.text = "本轮活动剩余时间<color=green>:</color>" + h.ToString("D2") + "<color=green>:</color>" + m.ToString("D2") + "<color=green>:</color>" + s.ToString("D2");
			} else {
				if (XSBZShowTxt2.gameObject.activeSelf) {
					XSBZShowTxt2.gameObject.SetActive(false);
				}
				XSBZShowTxt.text = "活动尚未开始";
			}
        }

	}
}
