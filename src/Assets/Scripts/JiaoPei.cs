/*
 * Runs a panel where the player hangs up one of their own creatures, browses a paged list of other
 * creatures, sends a pairing request to one, and later claims a new creature. Each server action
 * posts an encrypted WWWForm through HtppUtil to a matching *_resultHandler. Every handler closes
 * the loading indicator, stops on a network error or null JSON, and then branches on the "state"
 * string. Successful responses go through updateUI, which rebuilds the list and resets haveHangUp,
 * currentShowMonId and currentCount; lQSW, getBackSW, clickShowSelfMon and nextPage read these
 * fields. A per-second coroutine renders the cold countdown, and successful claims open the
 * SureRefresh overlay comparing three stats.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class JiaoPei : MonoBehaviour {

    private Transform playerMon;
	
	public Transform jiaoPeiItem;
	public Transform jpParent;
	/// <summary>
	/// Set by updateUI whenever playerData is non-empty; lQSW and getBackSW refuse to send a
	/// request while it is false.
	/// </summary>
	private bool haveHangUp;
    private Text showLookText;
    private Text stateText;
    private Text listTips;
    
    /// <summary>
    /// Page index sent by getMonInfo; reset to 0 after every successful state change so the list
    /// reloads from the start.
    /// </summary>
    private int currentPage = 0;
    /// <summary>
    /// Entry count of the last loaded page; nextPage uses it to decide whether another page can
    /// exist.
    /// </summary>
    private int currentCount = 0;
	
	private GameObject jiaopeiUi;
	private Image model1;
	private Image model2;
	private Image WaitModel;
	private Text jpleftTime;
	/// <summary>
	/// Remaining seconds shown by updateTime; reloaded from the response's "second" value whenever
	/// training is reported as active.
	/// </summary>
	private int cold;
	
	/// <summary>
	/// Lets the "nothing hung up" prompt appear at most once per enable, so paging does not show it
	/// again.
	/// </summary>
	private bool canShowdialog;
	private GameObject sureRefreshObj;
	private Text jpShow;
	
	/// <summary>
	/// Looping squash animation for the SureRefresh image; it is built paused here and started in
	/// showSureRefresh.
	/// </summary>
	private Sequence sq;
	private GameObject propt;

    private string currentUserMid = "-1";    // 当前配对生物ID
    private string currentShowMonId = "-1";  // 当前显示挂上的生物ID

    private Button lingQuBt;  // 领取训练生物按钮

    private CoMonSelectUI comSelectUI;

    void Awake()
    {
        playerMon = transform.Find("bg/playerMon");
        showLookText = transform.Find("bg/JPAndXZ/Text").GetComponent<Text>();
		jiaopeiUi = transform.Find ("bg/jiaopeitu").gameObject;
		jpleftTime = jiaopeiUi.transform.Find ("Text").GetComponent<Text> ();
		model1 = jiaopeiUi.transform.Find ("Image/model1").GetComponent<Image> ();
		model2 = jiaopeiUi.transform.Find ("Image/model2").GetComponent<Image> ();
		jpShow = transform.Find ("bg/jpShow").GetComponent<Text> ();
		sureRefreshObj = transform.Find ("SureRefresh").gameObject;
		propt = transform.Find ("bg/propt").gameObject;
        lingQuBt = transform.Find("bg/lingQu").GetComponent<Button>();
        stateText = transform.Find("bg/jiaopeitu/title").GetComponent<Text>();

        WaitModel = playerMon.Find("img").GetComponent<Image>();

        listTips = transform.Find("bg/propt/jpShow").GetComponent<Text>();

        // The two DOScale steps each run for t seconds, squashing Y to 0.98 and back, and
        // SetLoops(-1) repeats them forever. t is drawn once per instance from 0.3 to 0.8 seconds.
        Transform pan = sureRefreshObj.transform.Find ("bg/pan/Image");
		sq = DOTween.Sequence ();
		float t = Random.Range (0.3f, 0.8f);
		Tweener tu = pan.DOScale (new Vector3 (1, 0.98f, 1), t);
		sq.Append (tu);
		tu = pan.DOScale (new Vector3 (1, 1, 1), t);
		sq.Append (tu);
		sq.Pause ();
		sq.SetLoops (-1);
		// The model images get endless Yoyo Y-scale tweens with slightly different durations, so
		// they pulse out of step.
		model1.rectTransform.DOScaleY (0.98f, t + 0.5f).SetLoops (-1, LoopType.Yoyo);
		model2.rectTransform.DOScaleY (0.97f, t + 0.9f  ).SetLoops (-1, LoopType.Yoyo);

		WaitModel.rectTransform.DOScaleY (0.98f, t + 0.5f).SetLoops (-1, LoopType.Yoyo);
	}
	
	/// <summary>
	/// Runs on every enable: it resets the prompt flag and page, restarts the countdown coroutine
	/// (Unity stops coroutines on disable), and reloads page 0.
	/// </summary>
	void OnEnable(){
		canShowdialog = true;
		currentPage = 0;
		StartCoroutine ("updateTime");
		getMonInfo ();
	}

	public void close(){
		AppGlobal.UM.destroyGm (this.gameObject);
	}
	
	/// <summary>
	/// Worked example with cold = 3725: h = 1, m = 125 / 60 = 2 and s = 5, shown as 01时02分05秒. The
	/// decrement happens after the one-second wait and stops at 0.
	/// </summary>
	IEnumerator updateTime(){
		while (true) {
			int h = cold / 3600;
			int m = (cold % 3600) / 60;
			int s = cold % 60;
			jpleftTime.text = "剩余时间\n"+h.ToString ("D2") + "时" + m.ToString ("D2") + "分" + s.ToString ("D2") + "秒";
			yield return new WaitForSeconds (1.0f);
			if (cold > 0) {
				cold--;
			}
		}
	}
	
	// 查询生物配对信息
	// 查询我的生物信息
	void getMonInfo(){
		AppGlobal.UM.loding.showLoding();
		HtppUtil httpU = new HtppUtil ();
		WWWForm fm = new WWWForm ();
		// The page number is sent encrypted with AppGlobal.MMKey, as every request field in this
		// class is.
		fm.AddField ("page", JHCodeUtil.Encrypt (this.currentPage.ToString(), AppGlobal.MMKey));
		httpU.resultHandler += selectJiaoPeiInfo_resultHandler;
		httpU.post (AppGlobal.SERVER_IP + ServerAction.selectJiaoPeiInfo, fm);
	}
	
	void selectJiaoPeiInfo_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if (jd ["state"].ToString () == "1") {
            
			// updateUI must run first because it hides the model images and resets the title. The
			// training branch below then turns them back on; in the reverse order, the training
			// view would be wiped out.
			updateUI (jd);
            
			JsonData pldata = jd ["playerData"];
            // A first playerData entry with a non-zero isJp means training is under way, so the
            // countdown, both models and the claim button are shown.
            if (pldata.Count > 0 && JHJsonUtils.optionInt(pldata[0], "isJp") != 0)
            {
				cold = JHJsonUtils.optionInt(jd, "second");
                stateText.text = "训练中";
				jpleftTime.gameObject.SetActive (true);
				model1.gameObject.SetActive (true);
				model2.gameObject.SetActive (true);
				model1.overrideSprite = JhUtils.getMonseterModel (pldata [0] ["imageId"].ToString ());
				model2.overrideSprite = JhUtils.getMonseterModel (pldata [0] ["imageId"].ToString ());
				model1.SetNativeSize ();
				model2.SetNativeSize ();
                lingQuBt.gameObject.SetActive(true);
			}
			// The prompt appears only when nothing is hung up and the flag is still set. Choosing
			// confirm opens the creature picker through showSelect.
			if (pldata.Count == 0 && this.canShowdialog) {
				this.canShowdialog = false;
				AppGlobal.UM.dialogisOK.openDialog ( "你暂未选择生物训练，是否挂上生物选择训练对象？" , "确定", "取消", showSelect, null);
			}
		} else {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}
	
	// 生物信息更新
	void updateUI(JsonData jd){
		// 清理已有配对生物信息
		clear ();
        stateText.text = "空缺";
        jpleftTime.gameObject.SetActive(false);
		model1.gameObject.SetActive (false);
		model2.gameObject.SetActive (false);
		JsonData madatas = jd ["data"];
		JsonData pldata = jd ["playerData"];
		// 我挂上的生物配对信息
		
		playerMon.gameObject.SetActive (false);
		jpShow.gameObject.SetActive (true);
        showLookText.text = "发布训练生物";
		haveHangUp = false;
        currentShowMonId = "-1";
        listTips.text = "暂无合适生物";
        lingQuBt.gameObject.SetActive(false);
        if (pldata.Count != 0)
        {
			haveHangUp = true;
            jpShow.gameObject.SetActive(false);
			// A non-zero agree value marks a pending invitation. The tip set here is replaced
			// below if isJp shows that training has already started.
			if (JHJsonUtils.optionInt (pldata [0], "agree") != 0) {
				listTips.text = "正在发起训练邀请\n可选择取回取消邀请";
			}
			// When isJp is 0, the hung-up creature is still waiting, so its model and growth stats
			// are shown and currentShowMonId is recorded for clickShowSelfMon.
			if (JHJsonUtils.optionInt (pldata [0], "isJp") == 0) {
				stateText.text = "等待训练";
				string mid = pldata [0] ["MonId"].ToString ();
                playerMon.gameObject.SetActive(true);
				playerMon.Find ("img").GetComponent<Image> ().overrideSprite = JhUtils.getMonseterModel (pldata [0] ["imageId"].ToString ());
				playerMon.Find ("img").GetComponent<Image> ().SetNativeSize ();
                this.currentShowMonId = mid;
                playerMon.Find("li").GetComponent<Text>().text = "力量成长:" + pldata[0]["liliangAdd"].ToString();
                playerMon.Find("min").GetComponent<Text>().text = "敏捷成长:" + pldata[0]["minjieAdd"].ToString();
                playerMon.Find("mo").GetComponent<Text>().text = "魔力成长:" + pldata[0]["moliAdd"].ToString();

                playerMon.Find("leftJpNum").GetComponent<Text>().text = "已训练次数:" + pldata[0]["canJPCount"].ToString();
			} else {
				listTips.text = "训练中，不能配对其他生物";
                lingQuBt.gameObject.SetActive(true);
			}
		}
		// 用户配对信息
        currentCount = madatas.Count;
		propt.SetActive (false);
        if (madatas.Count == 0)
        {
			propt.SetActive (true);
			return;
		}
        for (int i = 0; i < madatas.Count; i++)
        {
			Transform mo = Instantiate (jiaoPeiItem);
			// mid is declared inside the loop body, so each item's two click lambdas capture that
			// item's own id rather than the last one.
			string mid = madatas [i] ["MonId"].ToString ();
			mo.SetParent (jpParent, false);
			mo.Find ("img").GetComponent<Image> ().overrideSprite = JhUtils.getMonseterIcon (madatas [i] ["imageId"].ToString ());
			mo.GetComponent<Button> ().onClick.AddListener (() => {
				AppGlobal.UM.canMonsterInfo.getMonsterInfo (mid);
			});
			mo.Find ("name").GetComponent<Text> ().text = madatas [i] ["nickName"].ToString ();
			mo.Find ("li").GetComponent<Text> ().text = madatas [i] ["liliangAdd"].ToString ();
			mo.Find ("min").GetComponent<Text> ().text = madatas [i] ["minjieAdd"].ToString ();
			mo.Find ("mo").GetComponent<Text> ().text = madatas [i] ["moliAdd"].ToString ();
			mo.Find ("jiaoPei").GetComponent<Button> ().onClick.AddListener (() => {
				jpWithMonId(mid);
			});
		}
	}
	
	void clear(){
		// Unity's Destroy is deferred to the end of the frame, so iterating the children while
		// destroying them is fine. Old items still exist during the frame in which new ones are
		// added.
		foreach (Transform jpo in jpParent) {
			Destroy (jpo.gameObject);
		}
	}
	
    // 挂上|训练生物
	public void JPAndXZ(){
		this.showSelect ();
	}

	// 查看自己生物信息
	public void clickShowSelfMon(){
		
        // Passes "-1" through when no waiting creature is shown.
        AppGlobal.UM.canMonsterInfo.getMonsterInfo (this.currentShowMonId);
	}
	
	
    /// <summary>
    /// Loads the picker prefab from Resources and parents it under this panel. A chosen id goes to
    /// hangUpJpCW and closing goes to closeSelectMons. The instance is kept so
    /// hangUpCW_resultHandler can call noClick on it.
    /// </summary>
    void showSelect()
    {
        currentUserMid = "-1";
		comSelectUI=Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        comSelectUI.showComSelectUI(hangUpJpCW, closeSelectMons,"请选择生物");
    }
	
	public void closeSelectMons(){
		currentUserMid = "-1";

    }

    public void hangUpJpCW(string id)
    {
        currentUserMid = id;
        // "-1" is the value for "no creature chosen", the same value showSelect and
        // closeSelectMons reset to.
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择训练生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil httpU = new HtppUtil();
        WWWForm fm = new WWWForm();
        fm.AddField("MonId", JHCodeUtil.Encrypt(currentUserMid,AppGlobal.MMKey));
        httpU.resultHandler += hangUpCW_resultHandler;
        httpU.post(AppGlobal.SERVER_IP + ServerAction.hangUpJPCW, fm);
    }

    // 挂上训练生物，训练邀请
	void hangUpCW_resultHandler(WWW www ,JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		// State 1 means the creature was hung up, so it leaves the local userMonsters collection.
		// State 2 also removes it and then adds the creature returned in "mos" under its userMoId.
		if (jd ["state"].ToString () == "1") {
			updateUI (jd);
			UserInfoJH.userMonsters.Remove (currentUserMid);
			this.currentPage = 0;
		}
		if (jd ["state"].ToString () == "2") {
			updateUI (jd);
			UserInfoJH.userMonsters.Remove (currentUserMid);
			Monsters mo=JHDataTools.getMonster(jd["mos"]);
			UserInfoJH.userMonsters.Add (mo.userMoId, mo);
			this.currentPage = 0;
		}
		// Reached for any parsed response, but not after a network error or null JSON, which
		// return early.
		comSelectUI.noClick ();
	}

	/// <summary>
	/// A page with fewer than 20 entries is treated as the last one. For example, with currentCount
	/// 20 the next page is requested; with 7 the page resets to 0, a message is shown, and the
	/// first page reloads.
	/// </summary>
	public void nextPage(){
		currentPage++;
        if (currentCount<20)
        {
            currentPage = 0;
            AppGlobal.UM.messageRect.showMessage("已经没有更多了");
        }
		getMonInfo ();
	}
	
	// 与某生物配对
	void jpWithMonId(string monId){
		AppGlobal.UM.loding.showLoding();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		form.AddField ("MonId", JHCodeUtil.Encrypt(monId,AppGlobal.MMKey));
		ht.resultHandler += JpCWInfo_resultHandler;
		ht.post (AppGlobal.SERVER_IP + ServerAction.QQJp, form);
	}
	
	void JpCWInfo_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}

		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
        if (jd["state"].ToString() == "1")
        {
            listTips.text = "正在训练中";// 训练中
            currentPage = 0;
            JsonData pldata= jd["playerData"];//自己数据
            // updateUI is called before the training visuals are set for the same reason as in
            // selectJiaoPeiInfo_resultHandler: it would otherwise hide them.
            updateUI(jd);
            cold = JHJsonUtils.optionInt(jd, "second");
            stateText.text = "训练中";
            jpleftTime.gameObject.SetActive(true);
            model1.gameObject.SetActive(true);
            model2.gameObject.SetActive(true);
            model1.overrideSprite = JhUtils.getMonseterModel(pldata[0]["imageId"].ToString());
            model2.overrideSprite = JhUtils.getMonseterModel(pldata[0]["imageId"].ToString());
            model1.SetNativeSize();
            model2.SetNativeSize();
            lingQuBt.gameObject.SetActive(true);
        }
	}

	// 快速领取新生物
	public void lQSW(){
		if (!haveHangUp) {
			AppGlobal.UM.messageRect.showMessage("没有发布生物,无法领取生物!");
			return;
		}
		goLQSW(0);
	}
	
	/// <summary>
	/// type 0 is the normal claim; any other value is the paid claim. It requires the diamond count
	/// shown in AppGlobal.UM.zuanShi to be at least 50 before anything is sent.
	/// </summary>
	void goLQSW(int type = 0){
		if (type!=0 && int.Parse(AppGlobal.UM.zuanShi.text.ToString())<50) {
			AppGlobal.UM.messageRect.showMessage("你身上的钻石不足50,无法快速领取,可以充值购买钻石!");
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HtppUtil ht = new HtppUtil ();
		WWWForm form = new WWWForm ();
		form.AddField ("zuanShi", JHCodeUtil.Encrypt(type.ToString(),AppGlobal.MMKey));
		ht.resultHandler += lQSW_resultHandler;
		ht.post (AppGlobal.SERVER_IP + ServerAction.lQSW, form);	
	}
	
	void lQSW_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		// State 2 means it is too early: "msg" holds the minutes left. For example, 135 gives h =
		// 2 and min = 15 (2时15分), while 45 omits the hours part. Confirming retries with
		// goLQSW(1).
		if(jd["state"].ToString()=="2"){
			int m=JHJsonUtils.optionInt(jd,"msg");
			int h=m/60;
			int min=m%60;
			string tips="还差";
			if(h!=0){
				tips+=h+"时";
			}
			tips+=min+"分才能领取新生物,是否花费50钻石立即领取生物!";
			
			AppGlobal.UM.dialogisOK.openDialog(tips,"确定", "取消", delegate {goLQSW(1);}, null);
		}else{
			
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			// States 1 and 3 both return a new creature, which is added locally. Then the list is
			// rebuilt and the overlay shows the "ori" and "change" stat triples. State 3 also
			// subtracts "cost" from the displayed diamond count.
			if(jd["state"].ToString()=="1" || jd["state"].ToString()=="3"){
				Monsters mo=JHDataTools.getMonster(jd["mos"]);
				UserInfoJH.userMonsters.Add(mo.userMoId,mo);
				updateUI(jd);
				currentPage=0;
				float[] origi={float.Parse(jd["ori"][0].ToString()),float.Parse(jd["ori"][1].ToString()),float.Parse(jd["ori"][2].ToString())};
				float[] changed={float.Parse(jd["change"][0].ToString()),float.Parse(jd["change"][1].ToString()),
					float.Parse(jd["change"][2].ToString())};
				string monId=JHJsonUtils.optionString(jd,"imageId");
				string skId=JHJsonUtils.optionString (jd, "ski");
				showSureRefresh(origi,changed,monId,skId);
				if(jd["state"].ToString()=="3"){
					int cost=JHJsonUtils.optionInt(jd,"cost");
					AppGlobal.UM.zuanShi.text=(int.Parse(AppGlobal.UM.zuanShi.text.ToString())-cost).ToString();
				}
			}
		}
	}
	
	void showSureRefresh(float[] origi,float[] changed ,string monid,string skId){			
		AppGlobal.UM.setActiveForAnim(this.sureRefreshObj,true);
		Image monImg=sureRefreshObj.transform.Find("bg/pan/Image").GetComponent<Image>();
		monImg.overrideSprite=JhUtils.getMonseterModel(monid);
		monImg.SetNativeSize();
		this.sq.Play();
		// The skill block is hidden and pc.skid cleared first, so a skill from an earlier showing
		// does not linger. A skill id of "0" means there is no skill.
		sureRefreshObj.transform.Find("bg/ski").gameObject.SetActive(false);
		PKCanMoInfoDown pc=sureRefreshObj.transform.Find("bg/ski/border").GetComponent<PKCanMoInfoDown>();
		pc.skid=null;
		if(skId!="0"){
			sureRefreshObj.transform.Find("bg/ski").gameObject.SetActive(true);
			monImg=sureRefreshObj.transform.Find("bg/ski/border/Image").GetComponent<Image>();
			pc.skid=skId;
			monImg.overrideSprite=JhUtils.getSkillIcon(skId);
		}
		
		sureRefreshObj.transform.Find ("bg/strengthInfo/strengthOri").GetComponent<Text> ().text= "<color=#"+JhDataInfo.getMonsterAttColor(origi[0])+">"+origi[0].ToString ("F1")+"</color>";
		sureRefreshObj.transform.Find ("bg/quickInfo/quickInfoOri").GetComponent<Text> ().text = "<color=#"+JhDataInfo.getMonsterAttColor(origi[1])+">"+origi[1].ToString ("F1")+"</color>";
		sureRefreshObj.transform.Find ("bg/magicInfo/magicOri").GetComponent<Text> ().text = "<color=#"+JhDataInfo.getMonsterAttColor(origi[2])+">"+origi[2].ToString ("F1")+"</color>";
		Text ch=sureRefreshObj.transform.Find ("bg/strengthInfo/strengthChange").GetComponent<Text> ();
		ch.text = "<color=#"+JhDataInfo.getMonsterAttColor(changed[0])+">"+changed[0].ToString ("F1")+"</color>";
		// Indexes 0, 1 and 2 are handled the same way for the three stat rows. For example,
		// original 3.2 and changed 4.0 give a green ↑0.8; changed 2.5 gives -0.7, which Abs turns
		// into a red ↓0.7. An exact 0 is shown in green with no arrow.
		float cv = changed [0] - origi [0];
		string po = string.Empty;
		
		if (cv >=0f) {
			if(cv==0f){
				po="(<color=#38F94AFF>"+cv.ToString("F1")+"</color>)";
			}else{
				po="(<color=#38F94AFF>↑"+cv.ToString("F1")+"</color>)";
			}
			
		} else {
			cv=System.Math.Abs(cv);
			
			po="(<color=#DF7171FF>↓"+cv.ToString("F1")+"</color>)";
		}
		ch.transform.parent.Find ("cg").GetComponent<Text> ().text = po;
		ch = sureRefreshObj.transform.Find ("bg/quickInfo/quickInfoChange").GetComponent<Text> ();
		ch.text = "<color=#"+JhDataInfo.getMonsterAttColor(changed[1])+">"+changed[1].ToString ("F1")+"</color>";
		cv = changed [1] - origi [1];
		po = string.Empty;
		if (cv >= 0f) {
			if(cv==0f){
				po="(<color=#38F94AFF>"+cv.ToString("F1")+"</color>)";
			}else{
				po="(<color=#38F94AFF>↑"+cv.ToString("F1")+"</color>)";
			}
		} else {
			cv=System.Math.Abs(cv);
			po="(<color=#DF7171FF>↓"+cv.ToString("F1")+"</color>)";
		}
		ch.transform.parent.Find ("cg").GetComponent<Text> ().text = po;
		ch=sureRefreshObj.transform.Find ("bg/magicInfo/magicInfoChange").GetComponent<Text> ();
        ch.text = "<color=#"+JhDataInfo.getMonsterAttColor(changed[2])+">"+changed[2].ToString ("F1")+"</color>";
		cv = changed [2] - origi [2];
		po = string.Empty;
		
		if (cv >=0f) {
			if(cv==0f){
				po="(<color=#38F94AFF>"+cv.ToString("F1")+"</color>)";
			}else{
				po="(<color=#38F94AFF>↑"+cv.ToString("F1")+"</color>)";
			}
		} else {
			cv=System.Math.Abs(cv);
			po="(<color=#DF7171FF>↓"+cv.ToString("F1")+"</color>)";
		}
		
		ch.transform.parent.Find ("cg").GetComponent<Text> ().text = po;
	}

    // 取回挂上训练的生物
    public void getBackSW()
    {
        if (!haveHangUp)
        {
            AppGlobal.UM.messageRect.showMessage("没有发布生物,无法取回生物!");
            return;
        }
        // The form is sent with no fields, so the server has to identify the hung-up creature
        // itself.
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm form = new WWWForm();
        ht.resultHandler += getBackSW_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.getBackSW, form);
    }

    void getBackSW_resultHandler(WWW www, JsonData jd)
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

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // On success, the returned creature is added back into userMonsters and the panel is
        // rebuilt without a hung-up creature.
        if (jd["state"].ToString() == "1")
        {
            
            currentPage = 0;
            Monsters mo = JHDataTools.getMonster(jd["mos"]);
            UserInfoJH.userMonsters.Add(mo.userMoId, mo);
            updateUI(jd);
        }
    }
	
}
