/*
 * Runs the dig screen, a grid of nine tiles. Enabling it calls init, whose coroutine waits one
 * frame, resets the tiles and requests the dig data. The reply draws each tile ("-1" opened, "0"
 * empty, anything else an item icon), then goAnim runs the shuffle animation and sets isDaoMu.
 * Only after that does openDaoMu accept taps. Each dig posts the 1-based tile index; on success
 * the tile is marked opened and showWuPin reveals the result after a delay, and once all nine are
 * opened the screen reloads through init. reloadDaomu asks the server for a new layout.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class KaoGu : MonoBehaviour {
	
	public Animator anim;
	public bool isDaoMu;
	public Text daomuMsgTxt;
	public Sprite defaultImg;
	public Sprite openEdImg;
	public Sprite notNullImg;
	public UIUtilManager UM;
	public Text baoTuTxt;
	public Image[] muImgs;
	public Text xinYunTxt;
	/// <summary>
	/// Shared between openDaoMu and its reply and reveal coroutine; it is set before the request is
	/// posted.
	/// </summary>
	private int currentIndex;
	/// <summary>
	/// Parallel to the first nine muImgs; each flag marks a tile that can no longer be dug.
	/// </summary>
	private bool[] isOpened = new bool[9];
	public GameObject waEffect;

	void OnEnable(){
		
		isDaoMu = false;
		init ();
	}

	void OnDisable()
	{
		AppGlobal.UM.newPlayerGuide.isKaoGuGoing=false;
	}

	public void init(){
		StartCoroutine("initCon");
	}
	
	IEnumerator initCon()
	{
		yield return null;
		isDaoMu = false;
		for (int i = 0; i < 9; i++) {
			muImgs [i].overrideSprite = defaultImg;
			isOpened[i]=false;
		}
		UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		WWWForm wf = new WWWForm ();
		hu.resultHandler += hu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.getDaoMuData, wf);

		// Shows zero until the reply overwrites the count.
		baoTuTxt.text = " × " + "0";
	}
	
	void hu_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			this.gameObject.SetActive (false);
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
		} else {
			if (jd == null) {
				Debug.Log ("json空的");
				this.gameObject.SetActive (false);
				return;
			}

			baoTuTxt.text = " × " + jd ["BTcount"].ToString ();
			xinYunTxt.text="幸运值:"+jd["xinYun"];
			JsonData dmJd = jd ["dmdata"];
			// Entries map to tiles by position; tiles past dmJd.Count keep the default image set
			// in initCon.
			for (int i = 0; i < dmJd.Count; i++) {
				string state = dmJd [i].ToString ();
				switch (state) {
				case "-1":
					muImgs [i].overrideSprite = openEdImg;
					isOpened[i]=true;
					muImgs [i].transform.GetChild (0).gameObject.SetActive(false);
					break;
				case "0":
					muImgs [i].overrideSprite = notNullImg;
					muImgs [i].transform.GetChild (0).gameObject.SetActive(false);
					break;
				default:		
					muImgs [i].overrideSprite = JhUtils.getWuPiIcon (dmJd [i].ToString ());
					muImgs [i].transform.GetChild (0).gameObject.SetActive(true);
					break;
				}
			}
			StartCoroutine (goAnim ());
		}
	}
	public void hideWp()
	{
		// Opened tiles keep their openEdImg; every other tile goes back to defaultImg with its
		// child hidden.
		for (int i = 0; i < 9; i++) {
			if (!isOpened[i]) {
				muImgs [i].overrideSprite = defaultImg;
				muImgs [i].transform.GetChild (0).gameObject.SetActive(false);
			}
		}
	}
	public IEnumerator goAnim ()
	{
		// pingBi stays active for the whole one-second sequence and is switched off at the end.
		AppGlobal.UM.pingBi.SetActive (true);
		yield return new WaitForSeconds (0.4f);
		anim.SetTrigger ("random");
		yield return new WaitForSeconds (0.6f);
		// openDaoMu ignores taps until this point.
		isDaoMu = true;
		UM.loding.closeLoding ();
		if(AppGlobal.UM.newPlayerGuide.isKaoGuGoing)
		{
			List<TalkContentModel> talks=new List<TalkContentModel>();
			talks.Add(new TalkContentModel{
				nickName="指引者",
				content="每一处墓地的首次挖掘消耗一张藏宝图，每多挖掘一次消耗的藏宝图多增加一张",
				headId="2",
				isLeft=false
			});
			
			talks.Add(new TalkContentModel{
				nickName="指引者",
				content="考古前要研究好有没有极品宝藏，不要浪费藏宝图喔！",
				headId="2",
				isLeft=false
			});
			AppGlobal.UM.TK.startTk(talks,()=>{
				AppGlobal.UM.newPlayerGuide.addEvent(muImgs[0].GetComponent<Button>(),()=>{
					AppGlobal.UM.newPlayerGuide.clearClick();
				},0.13f);
			});
			
		}
		AppGlobal.UM.pingBi.SetActive (false);
	}
	public void openDaoMu (int index)
	{
		// Taps before the animation finishes, or on tiles already opened, are ignored without a
		// request.
		if (!isDaoMu) {
			return;
		}
		if(isOpened[index])
		{
			return;
		}
		currentIndex = index;
		
		// The server index is 1-based, so tile 0 is sent as 1.
		index++;

		// The dig effect is spawned under the tile before the reply arrives, whatever the outcome.
		GameObject ani=GameObject.Instantiate(waEffect);
		ani.transform.SetParent(muImgs [currentIndex].transform,false);


		// Cleared by showWuPin on success, or directly in the reply handler on other outcomes.
		UM.pingBi.SetActive (true);
		HtppUtil hu = new HtppUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("index", index);
		hu.resultHandler += openDaoMuResult_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.DaoMuing, wf);
	}
	
	void openDaoMuResult_resultHandler (WWW www, JsonData jd)
	{
		if (www.error != null) {
			this.gameObject.SetActive (false);
			UM.pingBi.SetActive (false);
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			AppGlobal.UM.newPlayerGuide.isKaoGuGoing=false;
		} else {
			if (jd == null) {
				Debug.Log ("json空的");
				this.gameObject.SetActive (false);
				UM.pingBi.SetActive (false);
				AppGlobal.UM.newPlayerGuide.isKaoGuGoing=false;
				return;
			}
			string state=jd["state"].ToString();
			// State "3" shows the message and reloads the whole grid through init.
			if(state=="3")
			{
				UM.messageRect.showMessage (jd ["msg"].ToString ());
				init();
				UM.pingBi.SetActive (false);
				AppGlobal.UM.newPlayerGuide.isKaoGuGoing=false;
				return;
			}
			if (state == "1") {
				xinYunTxt.text="幸运值:"+jd["xinYun"];
				daomuMsgTxt.text=jd["msg"].ToString();
				baoTuTxt.text = " × " + jd ["ct"].ToString ();
				// Removes needBaoTu units of the item userWpId from local inventory.
				JHDataTools.removeUserWuPin(jd["userWpId"].ToString(),int.Parse(jd["needBaoTu"].ToString()));
				isOpened[currentIndex]=true;
				int wid=int.Parse(jd["wpId"].ToString());
				StartCoroutine(showWuPin(wid));
				// A positive wid is an item added to inventory; otherwise the jinbi label is
				// refreshed.
				if (wid > 0) {
					JHDataTools.addUserWuPin (jd ["wupin"]);

				} else {
					//金币
					UM.jinBi.text =jd["jinbi"].ToString();
				}
			} else {
				//藏宝图不够
				UM.messageRect.showMessage (jd ["msg"].ToString ());
				// Any state other than "1" or "3" shows the message and opens exchange dialog
				// "19", whose callback reloads the grid.
				UM.diamondExchangeUICtrl.openDialog ("19", () => {
					init ();
				});
				UM.pingBi.SetActive (false);
			}
			// A guided first dig hands control back to the guide after the reply.
			if(AppGlobal.UM.newPlayerGuide.isKaoGuGoing)
			{
				AppGlobal.UM.newPlayerGuide.isKaoGuGoing=false;
				AppGlobal.UM.newPlayerGuide.KaoGuClick();
			}
		}
	}

	private IEnumerator showWuPin(int wid)
	{
		yield return new WaitForSeconds(0.5f);
		muImgs [currentIndex].transform.GetChild (0).gameObject.SetActive (false);
		UM.playAudio (UM.audioManager.b_Hint, false);
		if(wid > 0){
			// wid + string.Empty turns the id into the string key for the icon lookup.
			muImgs [currentIndex].overrideSprite = JhUtils.getWuPiIcon (wid +string.Empty);
			muImgs [currentIndex].transform.GetChild (0).gameObject.SetActive (wid > 0);
		}
		// 0 shows the empty tile and -1 the opened tile; other negative values keep the current
		// sprite.
		if(wid==0){
			muImgs[currentIndex].overrideSprite=notNullImg;
		}
		if(wid==-1){
			muImgs [currentIndex].overrideSprite = openEdImg;
		}
		yield return new WaitForSeconds(0.5f);
		UM.pingBi.SetActive (false);
		// After the reveal, a grid with all nine tiles opened reloads through init.
		checkOpenAll ();
	}
	//检测9个藏宝图是否全部打开
	private void checkOpenAll()
	{
		for (int i = 0; i < 9; i++) {
			if(!isOpened[i])
			{
				return;
			}
		}
		init ();
		return;
	}
	//重置藏宝图
	public void reloadDaomu()
	{
		UM.loding.showLoding ();
		HtppUtil hu = new HtppUtil ();
		WWWForm wf = new WWWForm ();
		hu.resultHandler += reloadMu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.reloadDaoMu, wf);
	}
	
	void reloadMu_resultHandler (WWW www, JsonData jd)
	{
		if (www.error != null) {
			UM.loding.closeLoding ();
			this.gameObject.SetActive (false);
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
		} else {
			if (jd == null) {
				UM.loding.closeLoding ();
				Debug.Log ("json空的");
				this.gameObject.SetActive (false);
				return;
			}
			// The message and count update before the state check, so they appear even when the
			// reload is refused.
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			baoTuTxt.text = " × " + jd ["ct"].ToString ();
			string state=jd["state"].ToString();
				// State "2" leaves the tiles untouched and offers exchange dialog "19" instead.
				if (state == "2") {
					UM.diamondExchangeUICtrl.openDialog ("19", () => {
					init ();
				});
				UM.loding.closeLoding ();
				return;
			}
			JsonData dmJd = jd ["data"];
			// A successful reload consumes one unit of usWpId.
			JHDataTools.removeUserWuPin (jd ["usWpId"].ToString (), 1);
			for (int i = 0; i < dmJd.Count; i++) {
				string ss = dmJd [i].ToString ();
				switch (ss) {
				case "-1":
					muImgs [i].overrideSprite = openEdImg;
					isOpened[i]=true;
					muImgs [i].transform.GetChild (0).gameObject.SetActive(false);
					break;
				case "0":
					muImgs [i].overrideSprite = notNullImg;
					muImgs [i].transform.GetChild (0).gameObject.SetActive(false);
					break;
				default:	
					muImgs [i].overrideSprite = JhUtils.getWuPiIcon (dmJd [i].ToString ());
					muImgs [i].transform.GetChild (0).gameObject.SetActive(true);
					break;
				}
				// This runs after the switch, so every listed tile ends up not opened, even "-1"
				// tiles; hideWp then resets all of them to defaultImg.
				isOpened[i]=false;
			}
			// The loading overlay stays up until goAnim closes it about one second later.
			StartCoroutine (goAnim ());
		}
	}
}
