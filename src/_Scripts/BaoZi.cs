/*
 * Manages the slots of the monster in MonsterSelect.currentUserMosId. showBaoZi fetches the slot
 * data, and getMonBaoZi_resultHandler fills baoIdList and each slot's image, level and bonus text.
 * baoziClick records a 1-based baoIndex and opens either the baoziItem panel for a filled slot or
 * the selection panel for an empty one; updateBaoZi, removeBaoZi and selectBaoZiEnter confirm
 * through a dialog before posting. Each success handler stores the returned monster in
 * UserInfoJH.userMonsters, reselects it in MS and calls showBaoZi again to redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
public class BaoZi : MonoBehaviour {
	public Image[] baoziImgArr;
	public Sprite defaultPaoImg;
	/// <summary>
	/// Item id per slot, null when the slot is empty; Awake sizes it to 6, so baoziImgArr must not
	/// hold more than six images.
	/// </summary>
	string[] baoIdList;
	/// <summary>
	/// Set from outside; while true, an empty second slot at maoxianLevel 20 starts the guide,
	/// after which the flag is cleared.
	/// </summary>
	public  bool isFirstBaoZi = false;
	public GameObject selectBaoZiGm;
	public GameObject baoziItem;
	/// <summary>
	/// 1-based slot number set by baoziClick; the other methods read baoIdList[baoIndex-1] and send
	/// the value unchanged.
	/// </summary>
	int baoIndex =0;
	public Text baoziTitle;
	public Transform selectBaoZiParent;
	public MonsterSelect MS;
	/// <summary>
	/// Item id chosen in the selection panel, or -1 when none is chosen; all three posts send it.
	/// </summary>
	int currentBaoZiId = -1;

	public void Awake () {
		baoIdList = new string[6];	
	}

	public void showBaoZi () {
		gameObject.SetActive(true);
		AppGlobal.UM.loding.showLoding();
		HtppUtil hu = new HtppUtil();
		WWWForm form= new WWWForm();
		form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
		hu.resultHandler += new HtppUtil.ResultEvent(getMonBaoZi_resultHandler);
		hu.post(AppGlobal.SERVER_IP+ServerAction.getMonBaoZi, form);
	}

	void getMonBaoZi_resultHandler(WWW www, JsonData jd)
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
		if (jd["state"].ToString() != "1")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		// Slots are cleared first so a slot missing from the new data reads as empty.
		for (int i = 0; i < baoIdList.Length; i++) {
			baoIdList[i] = null;
		}
		Dictionary<string,int> attDic =new Dictionary<string, int>();
		attDic.Add ("3000",30);
		attDic.Add ("3001",30);
		attDic.Add ("3002",30);
		attDic.Add ("3003",180);
		attDic.Add ("3004",6);
		attDic.Add ("3005",35);
		attDic.Add ("3006",20);
		attDic.Add ("3007",9);
		JsonData jDate = jd ["data"];
		for (int i = 0; i < baoziImgArr.Length; i++) {
			// Slot i is read from key p1, p2 and so on; a value has the form id|level, and a null
			// value means an empty slot.
			JsonData wp = jDate ["p" + (i + 1)];
			if (wp != null) {
				string[] arrWpIdLv = wp.ToString ().Split ('|');
				baoIdList [i] = arrWpIdLv [0]; 
				baoziImgArr [i].overrideSprite=JhUtils.getWuPiIcon(arrWpIdLv[0],false);
				Text levelTx = baoziImgArr[i].transform.parent.GetChild (1).GetComponent<Text> ();
				levelTx.text = "Lv" + arrWpIdLv [1];
				levelTx.gameObject.SetActive(true);

				Text attTx = baoziImgArr[i].transform.parent.Find ("att").GetComponent<Text> ();
				attTx.gameObject.SetActive (true);
				string[] baoNameArr = new string[]{"攻击","防御","法抗","生命","魔法","特攻","灵气","速度"};
				// The label index is the id minus 3000, and the bonus is the attDic value times
				// the level: "3004|3" gives label index 4 and 6 × 3 = 18. Both lookups need ids
				// 3000 to 3007.
				attTx.text = baoNameArr [int.Parse (arrWpIdLv [0]) - 3000] + "+" + (attDic [arrWpIdLv [0]] * int.Parse (arrWpIdLv [1])).ToString ();
			} else {
				baoziImgArr[i].overrideSprite = defaultPaoImg;
				baoziImgArr [i].transform.parent.GetChild (1).gameObject.SetActive (false);
				baoziImgArr [i].transform.parent.Find ("att").gameObject.SetActive (false);
				//第一次打开
				if (i == 1 && AppGlobal.UM.maoxianLevel == 20 && isFirstBaoZi) {
					AppGlobal.UM.newPlayerGuide.FirstOpenBaoZi ();
					isFirstBaoZi = false;
				}
			}

		}
	}

	void upBaoZi(){
		AppGlobal.UM.loding.showLoding();
		HtppUtil hu = new HtppUtil();
		WWWForm form= new WWWForm();
		form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
		form.AddField("baoId", JHCodeUtil.Encrypt(currentBaoZiId.ToString(), AppGlobal.MMKey));
		form.AddField("baoIndex", JHCodeUtil.Encrypt(baoIndex.ToString(), AppGlobal.MMKey));
		hu.resultHandler += new HtppUtil.ResultEvent(upBaoZi_resultHandler);
		hu.post(AppGlobal.SERVER_IP+ServerAction.upBaoZi, form);
	}
	
	void upBaoZi_resultHandler(WWW www, JsonData jd)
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
		
		if (jd["state"].ToString() != "1")
		{
			return;
		}
		// The consumed items are removed, with the count taken from rmWpCount, before the cached
		// monster is replaced.
		JHDataTools.removeUserWuPin(jd["rmWpId"].ToString(),JHJsonUtils.optionInt(jd,"rmWpCount"));      
		Monsters mon=JHDataTools.getMonster(jd["newMons"]);
		UserInfoJH.userMonsters[mon.userMoId]=mon;
		MS.moSelect(MonsterSelect.currentUserMosId);
		// The slots are requested again so the view shows the server's new state.
		showBaoZi();
	}

	public void updateBaoZi(){
		string[] baoNameArr = new string[]{"攻击","防御","法抗","生命","魔法","特攻","灵气","速度"};
		// baoziClick on a filled slot must come first, because the name comes from
		// baoIdList[baoIndex-1].
		AppGlobal.UM.dialogisOK.openDialog("是否升级"+baoNameArr [int.Parse (baoIdList [baoIndex-1]) - 3000]+"孢子？",
		                                   "升级", "取消",
		                                   upBaoZi, null);
	}
	public void removeBaoZi(){
		string[] baoNameArr = new string[]{"攻击","防御","法抗","生命","魔法","特攻","灵气","速度"};
		AppGlobal.UM.dialogisOK.openDialog("是否【销毁】！！！"+baoNameArr [int.Parse (baoIdList [baoIndex-1]) - 3000]+"孢子？",
		                                   "销毁", "取消",
		                                   deleteBaoZi, null);
	}

	void deleteBaoZi(){
		AppGlobal.UM.loding.showLoding();
		HtppUtil hu = new HtppUtil();
		WWWForm form= new WWWForm();
		form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
		form.AddField("baoId", JHCodeUtil.Encrypt(currentBaoZiId.ToString(), AppGlobal.MMKey));
		form.AddField("baoIndex", JHCodeUtil.Encrypt(baoIndex.ToString(), AppGlobal.MMKey));
		hu.resultHandler += new HtppUtil.ResultEvent(deleteBaoZi_resultHandler);
		hu.post(AppGlobal.SERVER_IP+ServerAction.deleteBaoZi, form);
	}
	
	void deleteBaoZi_resultHandler(WWW www, JsonData jd)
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
		
		if (jd["state"].ToString() != "1")
		{
			return;
		}
		// Unlike the add and upgrade handlers, this one removes no inventory item.
		Monsters mon=JHDataTools.getMonster(jd["newMons"]);
		UserInfoJH.userMonsters[mon.userMoId]=mon;
		MS.moSelect(MonsterSelect.currentUserMosId);
		showBaoZi();
	}
	public void baoziClick(int index){
		// Stored 1-based: clicking index 0 sends baoIndex 1 and reads baoIdList[0].
		baoIndex = index + 1;
		if (baoIdList [index] != null) {
			AppGlobal.UM.setActiveForAnim(baoziItem,true);
			string[] baoNameArr = new string[]{"攻击","防御","法抗","生命","魔法","特攻","灵气","速度"};
			baoziTitle.text=baoNameArr[int.Parse (baoIdList [baoIndex-1])-3000]+"孢子";
		} else {
			//打开选择孢子界
			currentBaoZiId = -1;
			initSelectBaoZi();
			AppGlobal.UM.setActiveForAnim(selectBaoZiGm,true);
		}
	}

	void initSelectBaoZi(){
		string[] baoNameArr = new string[]{"攻击","防御","法抗","生命","魔法","特攻","灵气","速度"};
		// Every row first shows count 0; child i must match id 3000 + i.
		for (int i = 0; i < selectBaoZiParent.childCount; i++) {
			selectBaoZiParent.GetChild(i).GetChild(0).GetComponent<Text>().text=baoNameArr[i]+"×0";
		}
		foreach(WupinData wd in UserInfoJH.userWupinList.Values)
		{
			int wpid= int.Parse(wd.wpId);
			// Only ids 3000 to 3007 are shown, each with the first two characters of the item name
			// and its count.
			if(wpid>=3000&&wpid<(3000+8))
			{
				selectBaoZiParent.GetChild(wpid-3000).GetChild(0).GetComponent<Text>().text=wd.name.Substring(0,2)+"×"+wd.count;
			}
		}
	}

	public void selectBaoZi(int index){
		currentBaoZiId=index;
		AppGlobal.UM.selectTf.gameObject.SetActive(true);
		// index here is an item id, so id 3002 selects child 2 and becomes currentBaoZiId.
		AppGlobal.UM.selectTf.position=selectBaoZiParent.GetChild(index-3000).transform.position;

	}

	public void BaoZiEnterOK(){
		if (currentBaoZiId == -1) {
			AppGlobal.UM.messageRect.showMessage("请选择需要移植的孢子！");
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HtppUtil hu = new HtppUtil();
		WWWForm form= new WWWForm();
		form.AddField("userMid", JHCodeUtil.Encrypt(MonsterSelect.currentUserMosId, AppGlobal.MMKey));
		form.AddField("baoId", JHCodeUtil.Encrypt(currentBaoZiId.ToString(), AppGlobal.MMKey));
		form.AddField("baoIndex", JHCodeUtil.Encrypt(baoIndex.ToString(), AppGlobal.MMKey));

		hu.resultHandler += new HtppUtil.ResultEvent(addBaoZi_resultHandler);
		hu.post(AppGlobal.SERVER_IP+ServerAction.addBaoZi, form);
		// The selection panel closes right after the request is sent, not after the response
		// arrives.
		closeSelectBaoZi ();
	}

	public void selectBaoZiEnter(){
		if (currentBaoZiId == -1) {
			AppGlobal.UM.messageRect.showMessage("请选择需要移植的孢子！");
			return;
		}
		// Confirmation comes first; BaoZiEnterOK then repeats the -1 check.
		AppGlobal.UM.dialogisOK.openDialog("孢子植入后无法取下，是否植入？",
		                                   "植入","取消",
		                                   BaoZiEnterOK, null);
	}

	void addBaoZi_resultHandler(WWW www, JsonData jd)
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
		
		if (jd["state"].ToString() != "1")
		{
			return;
		}
		// Exactly one item with rmWpId is removed on a successful add.
		JHDataTools.removeUserWuPin(jd["rmWpId"].ToString(),1);      
		Monsters mon=JHDataTools.getMonster(jd["newMons"]);
		UserInfoJH.userMonsters[mon.userMoId]=mon;
		MS.moSelect(MonsterSelect.currentUserMosId);
		showBaoZi();
	}


	public void closeSelectBaoZi(){
		AppGlobal.UM.setActiveForAnim(selectBaoZiGm,false);
		// This also hides the shared selection marker placed by selectBaoZi.
		AppGlobal.UM.selectTf.gameObject.SetActive(false);
	}
}
