/*
 * Shows a daily task panel and its reward boxes, using data from the server. Each time the object
 * is enabled, init posts a request, and hu_resultHandler builds one row per task. It sums the
 * activity points and sets the slider, the title and the five box sprites. Box claims go through
 * openBox, then GetBoxReward, then getHuoYueJl. Those steps share maxBoxNum (boxes reached) and
 * usLvNum (boxes claimed) and need boxes claimed in order. Separately, ChackRewardNum and
 * ShowRewardTipsPanel read HttpGetMsg's red-point data to count and list other claimable rewards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using cn.sharesdk.unity3d;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

public class HuoYue : MonoBehaviour {
	public JsonData data = new JsonData();
	GameObject riChangPanel;
	GameObject rewardTipsPanel;
	public Transform TipsList;
    public Transform canGetEffect;
	Transform window;
	HttpGetMsg HGM;
	Transform boxParent;
	JsonData boxDataList;    //宝箱数据
	GameObject boxRewardShowPanel;   //宝箱奖励显示界面
	Transform rewardParent;
	public Button wpItem;
	Text rewardText;
	Button getRewardBt;
	public Sprite[] opendedImgs;      //宝箱图片（已领取）
	public Sprite[] notOpendedImgs;      //宝箱图片（未领取）
	public GameObject item;
	public GameObject getRewardItem;
	public Text rewardNum;
	public Transform itemParent;
	public Slider sl;
	public Button[] baoXiangs;
	/// <summary>
	/// Fixed at five slots and filled in Awake from the children of "heshuo", so that object must
	/// have at most five children.
	/// </summary>
	private Transform [] boxList=new Transform[5];
	/// <summary>
	/// Number of boxes whose threshold the summed points reach, computed as points / 30 in
	/// hu_resultHandler.
	/// </summary>
	int maxBoxNum;     //可开宝箱数量
	/// <summary>
	/// Number of boxes already claimed, taken from the server's usLv; because claims go in order,
	/// it is also the index of the next box to claim.
	/// </summary>
	int usLvNum;      //玩家开启的宝箱数量
	/// <summary>
	/// Task row whose claim request is in flight; lqHuoYueSinger_resultHandler reads it, so a
	/// second click before the reply replaces it.
	/// </summary>
	Transform currentBt;
	/// <summary>
	/// One-shot flag: the first matching guide step clears it, so at most one guide step starts
	/// until something sets it again.
	/// </summary>
	public bool haveYinDao;
	public Sprite overImg;
	public Text titleTxt;
	public GameObject firendGm,daoMuGm,daTiGm,huSongGm,lingDiGm,paiWeiGm,qianCengTaGm,ranshaoGm,tongLingGm,chuangZaoGm,MapGm,huSong;
	private static Dictionary<string, int> ty;

	void Awake()
    {
		riChangPanel= GameObject.Find("Window/dialog/riChang");
		rewardTipsPanel=transform.Find("rewardTipsPanel").gameObject;
		window=GameObject.Find("Window").transform;
		boxParent=transform.Find("heshuo");
		HGM=GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();
		boxRewardShowPanel = transform.Find("BoxRewardShow").gameObject;
		rewardParent = boxRewardShowPanel.transform.Find("bg/content");
		rewardText = boxRewardShowPanel.transform.Find("bg/Tip").GetComponent<Text>();
		getRewardBt = boxRewardShowPanel.transform.Find("bg/close").GetComponent<Button>();
		for (int a = 0; a < boxParent.childCount; a++)
        {
           boxList[a]=boxParent.GetChild(a);
           // Copying the loop variable gives each listener its own index; capturing a directly
           // would make every box open the index left after the loop ends.
           int n = a;
			boxList[a].GetComponent<Button>().onClick.AddListener(delegate{ openBox(n); });
        }
    }
	void OnEnable()
	{
		// The server list is fetched on every enable; OnDisable destroys the rows, so the rows are
		// not duplicated.
		init ();
		rewardNum.text = ChackRewardNum ().ToString ();
		if (ChackRewardNum() <= 0) {
			rewardNum.transform.parent.gameObject.SetActive (false);
		} else {
			rewardNum.transform.parent.gameObject.SetActive (true);
		}
	}

	void OnDisable()
    {
		// Destroy takes effect at the end of the frame, so children stay in place and indexing up
		// to childCount visits each of them.
		for (int a = 0; a < itemParent.childCount; a++)
        {
            Destroy(itemParent.GetChild(a).gameObject);
        }
		for (int a = 0; a < baoXiangs.Length; a++)
        {
			// Resets every box to its unopened sprite; notOpendedImgs needs at least as many
			// entries as baoXiangs.
			baoXiangs[a].image.overrideSprite= notOpendedImgs[a];
        }
    }
    
	void init()
	{
		// The loading indicator opened here is closed first thing in hu_resultHandler.
		AppGlobal.UM.loding.showLoding();
		HtppUtil http = new HtppUtil();
		WWWForm w1 = new WWWForm ();
		http.resultHandler += new HtppUtil.ResultEvent (hu_resultHandler);
		http.post (AppGlobal.SERVER_IP+ServerAction.getHuoYueList,w1);
	}

	void hu_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		// A network error or null JSON hides the whole panel. A state other than "1" only shows
		// the message and leaves the panel open with no rows.
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			gameObject.SetActive (false);
			return;
		}

		if (jd == null) {
			Debug.Log ("json空的");
			gameObject.SetActive (false);
			return;
		}

		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		JsonData ts = jd ["data"];
		// List of claimed entries; a finished task counts as claimed when some entry's hyType
		// equals its evtName.
		JsonData lq = jd ["lqArrs"];
		// Sum of ct * addHuoYue over all tasks; for example, tasks at 3×10 and 2×5 give 40 points.
		int hyCt = 0;
		List<Transform> overList = new List<Transform> ();
		// Rows are added in reverse server order. Claimable rows are then moved to the top and
		// claimed rows to the bottom, leaving incomplete rows in between.
		for (int a = ts.Count - 1; a >= 0; a--) {   //展示任务
			Transform gm = Instantiate (item).transform;
			gm.SetParent (itemParent, false);
			gm.Find ("title").GetComponent<Text> ().text = ts[a]["des"].ToString();
			gm.Find ("jl/ct").GetComponent<Text> ().text ="×"+ ts [a] ["jinBi"].ToString ();
			int ct = JHJsonUtils.optionInt (ts [a], "ct");
			// ct falls back through optionInt, but maxCt goes through int.Parse, so every task
			// must carry a numeric maxCt.
			int maxCt = int.Parse (ts [a] ["maxCt"].ToString ());
			hyCt = hyCt + (ct * JHJsonUtils.optionInt (ts [a], "addHuoYue"));
			gm.Find ("jindu").GetComponent<Text> ().text = ts [a] ["ct"]+ "/" + ts [a] ["maxCt"];
            gm.Find("addHuoYue").GetComponent<Text>().text = ts[a]["addHuoYue"].ToString();
			string type =  ts [a] ["evtName"].ToString ();
			// An unfinished task's button jumps to the matching game screen through goTask.
			if (ct < maxCt) {   //未达成
				Button currentbt2 = gm.Find ("bt").GetComponent<Button> ();
				currentbt2.onClick.AddListener (delegate {
					goTask (type);
				});
			} else if (ct >= maxCt) {   //达成
				bool y = false;
                for (int b = 0; b < lq.Count; b++)
                {
					if (lq [b] ["hyType"].ToString () == type)
                    {
						y = true;
						break;
                    }
                }
				if (y)      //已经领取
                {
					overList.Add (gm);
					gm.Find ("bt").GetComponent<Button> ().image.overrideSprite = overImg;
					gm.Find ("bt").GetChild(0).GetComponent<Text> ().text = "已领取";
                }
                else{
					// Claimable rows move to the top as they are met. Since the loop runs
					// backwards, the earliest server entry ends up highest.
					gm.transform.SetAsFirstSibling();
					gm.Find("bt").GetChild(0).GetComponent<Text>().text = "可领取";
					Button currentbt1 = gm.Find("bt").GetComponent<Button>();
					currentbt1.onClick.AddListener(delegate
					{
						lQhuoYue(type, gm);
					});
                }
			}
		}
		// Claimed rows move to the end only after the loop, so they also sit below rows created
		// after them.
		for (int a = 0; a < overList.Count; a++) {   //显示任务
			overList [a].SetAsLastSibling ();
		}

		// initMask puts its row first, so the main task row sits above all daily rows.
		initMask (jd ["taskData"]);
		sl.value = hyCt;
		titleTxt.text = "今日活跃:" + hyCt;
        // usLv is used as a loop bound over baoXiangs and opendedImgs, so it must not exceed
        // either length.
        int usLv = int.Parse(jd["usLv"].ToString());   //用户宝箱等级
		boxDataList = jd["huoYueList"];
		for (int b = 0; b < usLv; b++)     //改变已经领取过的宝箱图片为开启了的
        {
			baoXiangs [b].image.overrideSprite = opendedImgs [b];
        }
		// Integer division: 95 points give 3 reachable boxes, and 29 give none.
		maxBoxNum = hyCt / 30;
		usLvNum = usLv;
        refreshEffect(usLv, maxBoxNum);

        // Each guide step needs both its adventure level and the flag; clearing the flag stops any
        // later check from also firing.
        if (AppGlobal.UM.maoxianLevel == 12 && haveYinDao) {
			haveYinDao = false;
			AppGlobal.UM.newPlayerGuide.huoYueStart ();
		}
		if (AppGlobal.UM.maoxianLevel == 14 && haveYinDao) {
			haveYinDao = false;
			AppGlobal.UM.newPlayerGuide.RenWu2Nd ();
		}
		if (AppGlobal.UM.maoxianLevel == 15 && haveYinDao) {
			haveYinDao = false;
			AppGlobal.UM.newPlayerGuide.RenWu3rd ();
		}
	}
	/// <summary>
	/// A null taskData adds no row. Otherwise wp is split on '*': the first part picks the icon and
	/// the second is shown as the count, so the string needs both parts.
	/// </summary>
	void initMask(JsonData taskData){
		if (taskData != null) {
			string[] wwp = taskData ["wp"].ToString ().Split ('*');
			Transform gm = Instantiate (item).transform;
			gm.transform.SetParent (itemParent, false);
			gm.SetAsFirstSibling ();
			gm.Find ("jl").GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon (wwp [0], true);
			gm.Find ("jl/ct").GetComponent<Text> ().text = "×" + wwp [1];
			gm.Find ("title").GetComponent<Text> ().text = "[主线]<color=#35FD50FF>"+ taskData ["tName"].ToString ()+"</color>";
			gm.Find ("jindu").GetComponent<Text> ().text = taskData ["ct"] + "/" + taskData ["needCt"];
			string canGet = taskData ["canLq"].ToString ();
			Button bt = gm.Find ("bt").GetComponent<Button> ();
			// Only canLq "1" makes the button claim the reward; any other value turns it into a
			// button that shows des in a dialog.
			if (canGet == "1") {
				bt.transform.GetChild (0).GetComponent<Text> ().text = "可领取";
                bt.onClick.AddListener(lqMainTask);
			} else {
				string des = taskData ["des"].ToString ();
				bt.transform.GetChild (0).GetComponent<Text> ().text = "说明";
                bt.onClick.AddListener(delegate {
                    AppGlobal.UM.dialogisOK.openDialog(des, "知道了", "关闭", null, null);
                });
			}
		}
	}
	/// <summary>
	/// Posts an empty form; the reply is handled in lqMainTaskJl_resultHandler.
	/// </summary>
	void lqMainTask(){
		AppGlobal.UM.loding.showLoding ();
		HtppUtil http = new HtppUtil();
		WWWForm w1 = new WWWForm ();
		http.resultHandler += new HtppUtil.ResultEvent (lqMainTaskJl_resultHandler);
		http.post (AppGlobal.SERVER_IP+ServerAction.lqMainTaskJl,w1);
	}
	void lqMainTaskJl_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}

		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// The server message is shown whether or not the claim succeeded.
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () != "1") {
			return;
		}
		AppGlobal.UM.wuPinJLDig.showWuPin (jd ["wpData"]);
		// Assumes the main task row is still the first child, as initMask placed it. That row is
		// replaced by the next main task from the reply's data.
		Destroy (itemParent.GetChild (0).gameObject);
		initMask (jd ["data"]);
	}

	void lQhuoYue(string type,Transform t){
		currentBt = t;
		AppGlobal.UM.loding.showLoding ();
		HtppUtil http = new HtppUtil();
		WWWForm w1 = new WWWForm ();
		// The task type is sent encrypted with AppGlobal.MMKey rather than as plain text.
		w1.AddField ("typeId", JHCodeUtil.Encrypt (type, AppGlobal.MMKey));
		http.resultHandler += new HtppUtil.ResultEvent (lqHuoYueSinger_resultHandler);
		http.post (AppGlobal.SERVER_IP+ServerAction.lqHuoYueSinger,w1);
	}
	void lqHuoYueSinger_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}

		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		if (jd ["state"].ToString () != "1") {
			return;
		}
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_god, false);
		// Marks the row stored in currentBt as claimed and moves it to the end of the list,
		// matching the order hu_resultHandler gives claimed rows.
		currentBt.Find ("bt").GetComponent<Button> ().image.overrideSprite = overImg;
		currentBt.Find ("bt").GetChild(0).GetComponent<Text> ().text = "已领取";
		currentBt.SetAsLastSibling ();
		// Adds the reply's adJb to the displayed coin text, which must parse as an int.
		AppGlobal.UM.jinBi.text = ((int.Parse (AppGlobal.UM.jinBi.text)) + (int.Parse (jd ["adJb"].ToString ()))).ToString ();
	}

	void goTask(string type){
		// The panel hides itself before opening the target screen. An unknown type therefore just
		// closes this panel, and some types only show a hint.
		gameObject.SetActive (false);
		AppGlobal.UM.setParent (GameObject.Find ("Window/dialog").transform);
		switch (type) {
		case "daoMu":
			riChangPanel.GetComponent<RiChang>().openDaoMu(daoMuGm);
			break;
		case "daTi":
			riChangPanel.GetComponent<RiChang>().openDaTi(daTiGm);
			break;
		case "huSong":
			riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSongGm);
			break;
		case "lingDi":
			riChangPanel.GetComponent<RiChang>().openLingDi(lingDiGm);
			break;
		case "paiWei":
			riChangPanel.GetComponent<RiChang>().openPaiWei(paiWeiGm);
			break;
		case "qianCengTa":
			riChangPanel.GetComponent<RiChang>().openQianCeng(qianCengTaGm);
			break;
		case "ranShaoJunTuan":
			riChangPanel.GetComponent<RiChang>().opeRanShao(ranshaoGm);
			break;
		case "tongLing":
			riChangPanel.GetComponent<RiChang>().opeTongLing("dialog/tongling");
			break;
		case "yiYu":
			AppGlobal.UM.messageRect.showMessage ("每个整点会在随机地图刷新异域使者,击败他们即可获得奖励！");
			break;
		case "firendPk":
			AppGlobal.UM.setActiveForAnim (firendGm, true);
			break;
		case "chuangZao":
			AppGlobal.UM.setActiveForAnim (chuangZaoGm, true);
			break;
		case "maoXian":
			AppGlobal.UM.setActiveForAnim (MapGm, true);
			break;
		case "moShou":
			riChangPanel.GetComponent<RiChang>().opeMoShou("dialog/sgjuntuan");
			break;
		case "qiangHuSong":
			riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSong);
			break;
		case "qiangZiYuan":
			// Three tribe-related types each create a fresh copy of the tribe dialog under
			// Window/dialog and show a hint about where to go.
			GameObject lqBuluo1 = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
			lqBuluo1.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
			AppGlobal.UM.messageRect.showMessage("加入部落后,选择【资源攻占】，抢夺其他部落玩家！从而完成任务！");
			break;
		case "juanXian":
			GameObject lqBuluo2 = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
			lqBuluo2.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
			AppGlobal.UM.messageRect.showMessage("加入部落后,选择【建设】，即可进入建设面板进行建设！从而完成任务！");
			break;
		case "blBoss":
			GameObject lqBuluo3 = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
			lqBuluo3.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
			AppGlobal.UM.messageRect.showMessage("加入部落后,选择【部落BOSS】，挑战后！即可完成任务！");
			break;
		case "SmallGame":
			AppGlobal.UM.messageRect.showMessage ("每个冒险地图都有一款特别游戏的小游戏，去试一试吧！");
			break;
		}
	}
    private void refreshEffect(int haveLv,int maxLv)
    {
        // Both counts are clamped to the five boxes. Because the effect shows only when maxLv >
        // haveLv, haveLv is at most 4 when used as an index.
        if(maxLv >= 5)
        {
            maxLv = 5;
        }
        if(haveLv >= 5)
        {
            haveLv = 5;
        } 
        if (maxLv > haveLv )
        {
            canGetEffect.gameObject.SetActive(true);
			// The effect goes onto the next unclaimed box; for example, 2 claimed and 4 reached
			// puts it on boxList[2].
			canGetEffect.SetParent(boxList [haveLv], false);
        }else
        {
            canGetEffect.gameObject.SetActive(false);
        }
    }
    public void openBox(int num)
    {
        // The panel opens even when boxDataList is empty, and in that case no items or claim
        // listener are added.
        boxRewardShowPanel.SetActive(true);
        if (boxDataList.Count > 0)
        {
            // The label is the box's threshold, for example index 0 shows 30 and index 4 shows
            // 150.
            rewardText.text = (num + 1) * 30 + "活跃度宝箱奖励";
            JsonData rewardData = boxDataList[num];
            // Each box entry is a JSON object whose keys are item ids and whose values are counts;
            // it is read through LitJson's IDictionary view.
            System.Collections.IDictionary rewardDatakeys = rewardData;
            foreach (string key in rewardDatakeys.Keys)
            {
                string WpId = key;
                string WpNum = rewardDatakeys[key].ToString();
                Button item = Instantiate(wpItem);
                item.transform.SetParent(rewardParent, false);
                item.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(WpId, false); ;
                item.transform.Find("Num").GetComponent<Text>().text = WpNum;
                item.onClick.AddListener(delegate
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(WpId);
                });
            }
            // Removing the old listeners makes the claim button act only on the most recently
            // opened box.
            getRewardBt.onClick.RemoveAllListeners();
            getRewardBt.onClick.AddListener(delegate
            {
                GetBoxReward(num);
            });
        }
    }
    /// <summary>
    /// Sorts the click into one of four cases, and every branch closes the panel. With 3 boxes
    /// reached and 1 claimed: box 0 is already claimed, box 1 is claimed now, box 2 waits on box 1,
    /// and box 3 lacks points.
    /// </summary>
    void GetBoxReward(int BoxNum)
    {
        if (BoxNum > maxBoxNum - 1)                                                  //宝箱对应活跃度未达到
        {
            AppGlobal.UM.messageRect.showMessage("对不起，你的活跃度不足，赶紧去完成任务吧！");
            CloseBox();
        }
        else if (BoxNum <= maxBoxNum - 1 && BoxNum == usLvNum)     //达到宝箱对应活跃值且宝箱未领取
        {
            getHuoYueJl();
            CloseBox();
        }
        else if(BoxNum <= usLvNum - 1)                                 //宝箱已领取
        {
            AppGlobal.UM.messageRect.showMessage("对不起，你已领取该宝箱物品，不能重复领取");
            CloseBox();
        }
        else if (BoxNum <= maxBoxNum - 1 && BoxNum > usLvNum)     //宝箱满足领取条件但是前面还没领取
        {
            AppGlobal.UM.messageRect.showMessage("你前面的宝箱还没领取呢，快去领取吧！");
            CloseBox();
        }
    }

    /// <summary>
    /// Clearing the reward icons lets the next openBox start from an empty list.
    /// </summary>
    public void CloseBox()
    {
        for (int j = 0; j < rewardParent.childCount; j++)     //重置奖励界面
        {
         Destroy(rewardParent.GetChild(j).gameObject);
        }
		AppGlobal.UM.closeGmScritp.closeGM (boxRewardShowPanel);
    }

    #region 领取活跃度宝箱
    /// <summary>
    /// No box index is sent, so the server decides which box is claimed.
    /// </summary>
    public void getHuoYueJl() {
		AppGlobal.UM.loding.showLoding ();
		HtppUtil http = new HtppUtil();
		WWWForm w1 = new WWWForm ();
		http.resultHandler += new HtppUtil.ResultEvent (getHuoYueBaoXiang_resultHandler);
		http.post (AppGlobal.SERVER_IP+ServerAction.getHuoYueBaoXiang,w1);
	}
	void getHuoYueBaoXiang_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}

		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		AppGlobal.UM.wuPinJLDig.showWuPin (jd ["wps"]);
        // The server's usLv replaces usLvNum, so later GetBoxReward checks use the updated claim
        // count.
        int usLv = int.Parse(jd["usLv"].ToString());   //用户宝箱等级
		usLvNum = usLv;   //用户宝箱等级修改
		for (int b = 0; b < usLv; b++)     //改变已经领取过的宝箱图片为开启了的
        {
			baoXiangs [b].image.overrideSprite = opendedImgs [b];
        }
        // maxBoxNum is still the value from the last list load, because claiming a box does not
        // change the points.
        refreshEffect(usLv, maxBoxNum);
	}
	#endregion

	/// <summary>
	/// Rebuilds the reward-tips list from HttpGetMsg's red-point data, one row per positive key or
	/// per non-empty hDResult. Each row button closes both panels and opens the matching screen.
	/// </summary>
	public void ShowRewardTipsPanel()
	{
		rewardNum.text = ChackRewardNum().ToString();
		if (ChackRewardNum() <= 0)
		{
			rewardNum.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			rewardNum.transform.parent.gameObject.SetActive(true);
		}

		for (int i = 0; i < TipsList.childCount; i++)
		{
			Destroy(TipsList.GetChild(i).gameObject);
		}
		// Most row buttons also call RefreshReward so the key reads zero afterwards; the hDResult
		// and blgzResult buttons do not.
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "cJResult") > 0)
		{
			Transform item = Instantiate(getRewardItem).transform;
			item.transform.SetParent(TipsList, false);
			item.Find("Place").GetComponent<Text>().text = "可领取成就奖励";
			item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(delegate {
				CloseHuoYue();
				AppGlobal.UM.showGmScritp.showGM(window.Find("dialog/chengJiu").gameObject);
				RefreshReward("cJResult");
			});
		}
		// hDResult is a JSON collection and counts as claimable when it has any entries.
		if (JHJsonUtils.optionJson(HGM.getRedPointData, "hDResult") != null && HGM.getRedPointData["hDResult"].Count >0)
		{
			Transform item = Instantiate(getRewardItem).transform;
			item.transform.SetParent(TipsList, false);
			item.Find("Place").GetComponent<Text>().text = "可领取福利活动奖励";
			item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(delegate {
				CloseHuoYue();
				GameObject.Find("Window/ScenceWinowMain/fuLi").GetComponent<ShowFuli>().showFuliPanel(0);
			});
		}

		if (JHJsonUtils.optionInt(HGM.getRedPointData, "lDResult") > 0)
		{
			Transform item = Instantiate(getRewardItem).transform;
			item.transform.SetParent(TipsList, false);
			item.Find("Place").GetComponent<Text>().text = "可领取领地奖励";
			item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(delegate {
				CloseHuoYue();
				riChangPanel.GetComponent<RiChang>().openLingDi(lingDiGm);
				RefreshReward("lDResult");
			});
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "hSResult") > 0)
		{
			Transform item = Instantiate(getRewardItem).transform;
			item.transform.SetParent(TipsList, false);
			item.Find("Place").GetComponent<Text>().text = "可领取护送财宝奖励";
			item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(delegate {
				CloseHuoYue();
				riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSongGm);
				RefreshReward("hSResult");
			});
		}

		if (JHJsonUtils.optionInt(HGM.getRedPointData, "xLResult") > 0)
		{
			Transform item = Instantiate(getRewardItem).transform;
			item.transform.SetParent(TipsList, false);
			item.Find("Place").GetComponent<Text>().text = "可领取新训练宠物";
			item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(delegate {
				CloseHuoYue();
				AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
				AppGlobal.UM.instenceGm("dialog/jiaoPei");
				RefreshReward("xLResult");
			});
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "jYResult") > 0)
		{
			Transform item = Instantiate(getRewardItem).transform;
			item.transform.SetParent(TipsList, false);
			item.Find("Place").GetComponent<Text>().text = "可免费进行提取";
			item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(delegate {
				CloseHuoYue();
				AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
				AppGlobal.UM.instenceGm("dialog/jiYinTiQu");
				AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/tiqu").transform);
				RefreshReward("jYResult");
			});
		}

		if (JHJsonUtils.optionInt(HGM.getRedPointData, "blgzResult") > 0)
		{
			Transform item = Instantiate(getRewardItem).transform;
			item.transform.SetParent(TipsList, false);
			item.Find("Place").GetComponent<Text>().text = "可领取部落工资";
			item.Find("ReceiveBt").GetComponent<Button>().onClick.AddListener(delegate {
				CloseHuoYue();
				AppGlobal.UM.setParent(GameObject.Find("Window/dialog").transform);
				AppGlobal.UM.instenceGm("dialog/buluo");
				AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/buluo").transform);
			});
		}

        
		AppGlobal.UM.showGmScritp.showGM(rewardTipsPanel);
	}


	/// <summary>
	/// Zeroes the key locally and restarts HttpGetMsg's polling after 15 to 29 seconds, since the
	/// int Random.Range excludes its upper bound. It also removes the tip marker from the toolbar
	/// button.
	/// </summary>
	private void RefreshReward(string dataStr)
	{
		int Time = Random.Range(15, 30);
		HGM.setRedPointData(dataStr, "0");
		// Stops the coroutine stored in HGM.cortine, so that field must refer to the running poll
		// before a new one starts.
		HGM.StopCoroutine(HGM.cortine);
		HGM.StartCoroutine(HGM.getRedPointMsg(Time));
		AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/NamalTools/Tools/huoyue").transform);
	}

	private void CloseHuoYue()
	{
		for (int i = 0; i < TipsList.childCount; i++)
		{
			Destroy(TipsList.GetChild(i).gameObject);
		}
		// The tips panel closes without animation and this panel closes with it.
		AppGlobal.UM.closeGmScritp.closeGmNotAnim(rewardTipsPanel);
		AppGlobal.UM.closeGmScritp.closeGM(gameObject);
	}

	/// <summary>
	/// Checks the same seven conditions as ShowRewardTipsPanel, so the badge number equals the rows
	/// it builds; both must change together.
	/// </summary>
	private int ChackRewardNum()
	{
		int num = 0;
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "cJResult") > 0)
		{
			num += 1;
		}
		if (JHJsonUtils.optionJson(HGM.getRedPointData, "hDResult") != null && HGM.getRedPointData["hDResult"].Count > 0)
		{
			num += 1;
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "lDResult") > 0)
		{
			num += 1;
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "hSResult") > 0)
		{
			num += 1;
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "xLResult") > 0)
		{
			num += 1;
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "jYResult") > 0)
		{
			num += 1;
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "blgzResult") > 0)
		{
			num += 1;
		}
		return num;
	}
}
