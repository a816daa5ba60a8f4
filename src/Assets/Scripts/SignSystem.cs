/*
 * Shows a sign-in reward panel. openSign checks the adventure level, hides the panel and fetches
 * the list; getQianDaoList_resultHandler fills each SignItem slot, masks the days already signed
 * and moves selectTf to the first unsigned slot. sign posts the claim and, on success, shows the
 * rewards and calls close. close destroys the panel and, when opened at login, continues to the
 * KaiFuSignSystem dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class SignItem:MonoBehaviour{
	public Image wupin;
	public Image maskImg;
	public Text signedText;
	public Text signedName;
	public Text signedTime;
	public GameObject yiXing;//异性
}

public class SignSystem : MonoBehaviour {
	public List<SignItem> signItemLists;
	private bool isLogin;
	public Transform selectTf;

	public void openSign(bool isLogin){
		// Below level 18 the panel is destroyed without a request; the message appears only for a
		// manual open.
		if(AppGlobal.UM.maoxianLevel < 18){
			if(!isLogin){
				AppGlobal.UM.messageRect.showMessage("冒险等级达到18级后开启连续签到！");
			}
			Destroy(gameObject);
			return;
		}
		// Stays hidden until the reply decides whether to show it.
		this.gameObject.SetActive(false);
		this.isLogin = isLogin;

		if(!isLogin) AppGlobal.UM.loding.showLoding();
		HtppUtil ht = new HtppUtil();
		WWWForm wf = new WWWForm();
		
		ht.resultHandler += getQianDaoList_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.getQianDaoList,wf);
	}
	
	void getQianDaoList_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		//判断是否有网络
		if(www.error!=null)
		{
			this.close();
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		//判断服务器是否有返回数据
		if(jd==null)
		{
			this.close();
			Debug.Log("json空的");
			return;
		}
		
		string state = (jd["state"]).ToString();
		if(state!="1"){
			this.close();
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		
		jd = jd["data"];
		JsonData userData = jd["userData"];
		string isLq = (userData["isLq"]).ToString();
		// Already claimed: the marker is hidden, and a login open closes at once.
		if(isLq=="1"){
			selectTf.gameObject.SetActive(false);
			if(this.isLogin){
				this.close();
				return;
			}
		}
		gameObject.SetActive(true);
		int signedDays = int.Parse((userData["qDay"]).ToString());

		JsonData awardInfo = jd["list"];
		bool selectNotPlaced = true;

		// Slot i uses awardInfo[i]; slots before qDay are masked and selectTf goes to the first
		// slot after them, so qDay 3 masks slots 0-2 and marks slot 3.
		for(int i = 0;i<signItemLists.Count;i++){
			signItemLists[i].wupin.overrideSprite = JhUtils.getWuPiIcon((awardInfo[i]["wpId"]).ToString(),false);
			string wpId = (awardInfo[i]["wpId"]).ToString();
			// wpId is a per-iteration local, so each slot's button opens its own item.
			signItemLists[i].GetComponent<Button>().onClick.AddListener( () => {
				AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
			});

			signItemLists[i].signedText.text = "×"+(awardInfo[i]["wpCount"]).ToString();
			if(i<signedDays){
				signItemLists[i].maskImg.gameObject.SetActive(true);
			}else{
				if(selectNotPlaced){
					selectNotPlaced = !selectNotPlaced;
					selectTf.SetParent(signItemLists[i].transform,false);
				}
			}
		}
	}

    public void close() {

        if (this.isLogin)
        {
            KaiFuSignSys ksSys = Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem");
            KaiFuSignSys KSG = Instantiate(ksSys);
            KSG.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
            KSG.openSign(this.isLogin);
        }
        Destroy(this.gameObject);
    }
	
	public void sign(){
		sign1();
	}
	
	#region 签到
	void sign1(){
		//显示loading
		AppGlobal.UM.loding.showLoding();
		
		HtppUtil ht = new HtppUtil();
		WWWForm wf = new WWWForm();
		
		ht.resultHandler += Dwon1_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.getQianDaoJiangLi,wf);
	}
	
	void Dwon1_resultHandler(WWW www,JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		//判断是否有网络
		if(www.error!=null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		//判断服务器是否有返回数据
		if(jd==null)
		{
			Debug.Log("json空的");
			return;
		}
		
		string state = (jd["state"]).ToString();

		// On failure the panel stays open and shows the server message.
		if(state!="1"){
			AppGlobal.UM.messageRect.showMessage((jd["msg"]).ToString());
			return;
		}
		AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
		this.close();
	}
	#endregion
}
