/*
 * Drives a shop screen with two request flows. select posts an item category, and hu_resultHandler
 * rebuilds itemContent with alternating row prefabs. monsterClick posts a page and an order code,
 * and huMo_resultHandler builds rows of player-listed monsters. Clicking an item row fills the
 * info page and keeps the item id and that row's Text objects, which goumai and
 * goumai_resultHandler use to buy and then refresh that row. isZuanshi, set by select, picks the
 * price fields, purchase endpoint and balance text; every response handler first closes the
 * loading overlay and stops on a network error or null JSON.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ShopManager : MonoBehaviour {
	#region 字段及属性

	//组件-------------------------------
	public UIUtilManager UM;
	#endregion
    public GameObject saiXuanGm;
	public Text saiXuanTagTxt;
	public GameObject canPaiMaiLqGm;
	public ShopMonsterInfo SMI;

	/// <summary>
	/// Set by select, true only for the "zuanshi" category; it chooses the price field shown in
	/// rows, the purchase endpoint and which balance text the purchase reply updates.
	/// </summary>
	private bool isZuanshi;
	/// <summary>
	/// Zero-based page sent with the monster list; the tag text shows it plus one.
	/// </summary>
	private int currentPage;
	/// <summary>
	/// Entry count of the last monster-list reply; nextPage compares it with 20 to decide whether
	/// to go back to page 0.
	/// </summary>
	private int lostMoItemCount;

	public string currentUserMid;
	

	public GameObject title1,title2;
	public ShopItemData shopItem,shopItem2;
	public Transform itemContent;
	public GameObject infoPage;
	public Image itImg;
	public Text itName,itPice,itDesc;
	public string currentId;
	/// <summary>
	/// Category that init requests when the component is enabled; showShop overwrites it
	/// beforehand.
	/// </summary>
	private string action = "daoju";
	/// <summary>
	/// Order code posted with each monster-list request; 8 matches the "全部" label in saiXuan.
	/// </summary>
	private int orderByType = 8;
	/// <summary>
	/// Label saved by saiXuan so monsterClick can append the page number to a plain label rather
	/// than to a previous suffix.
	/// </summary>
	private string crrentType = "全部";
	/// <summary>
	/// One-shot flag for the guide triggers at the end of hu_resultHandler; each trigger clears it
	/// after firing.
	/// </summary>
	public bool isSecendXiBao;
	public GameObject isJinBiIcon,isZuanShiIcon;

	public InputField wpCountTxt;
	/// <summary>
	/// Text objects of the last clicked item row, kept so a successful gold purchase rewrites that
	/// row's prices.
	/// </summary>
	private Text currentZhangfuTxt;
	private Text currentChushouTxt;
	private Text currentGouMaiTxt;
	public GameObject chongZhiGm;

	/// <summary>
	/// Each activation resets to gold mode and reloads the list for the stored action, so showShop
	/// must set action before the object becomes active.
	/// </summary>
	void OnEnable(){
		this.init();
	}
	void OnDisable(){
	}

	//固定方法------------------------------------------
	public void init(){
		this.isZuanshi = false;
		this.select(action);
	}

	//显示商店
	public void showShop(bool isZuanshi){
		// Only stores the category; the request itself is made by init from OnEnable, which reads
		// action.
		if(isZuanshi)
			action = "zuanshi";
		else
			action = "daoju";

		UM.setActiveForAnim(this.gameObject,true);
	}

	public void nextPage(){
		// The page is advanced first, then reset to 0 if the last reply had fewer than 20 entries;
		// after a reply of 20, page 2 becomes 3, after a reply of 7 it goes back to 0 with a
		// notice.
		currentPage ++;
		if(lostMoItemCount<20){
			currentPage = 0;
            UM.messageRect.showMessage("已经没有更多了");
		}
		monsterClick(currentPage);
	}

	public void saiXuan(int type){
        // The request is sent before the label is set: monsterClick writes the previous crrentType
        // plus page into the tag, then the switch overwrites it with the new label.
        saiXuanGm.SetActive(false);
		orderByType = type;
		monsterClick(0);
		switch(type){
		case 0:
			saiXuanTagTxt.text = "我的";
                break;
		case 1:
			saiXuanTagTxt.text = "异形";
                break;
		case 2:
			saiXuanTagTxt.text = "评分↓";
                break;
		case 3:
			saiXuanTagTxt.text = "评分↑";
                break;
		case 4:
			saiXuanTagTxt.text = "价格↓";
                break;
		case 5:
			saiXuanTagTxt.text = "价格↑";
                break;
		case 6:
			saiXuanTagTxt.text = "等级↓";
                break;
		case 7:
			saiXuanTagTxt.text = "等级↑";
                break;
		case 8:
			saiXuanTagTxt.text = "全部";
                break;
		case 9:
			saiXuanTagTxt.text = "龙族";
                break;
		case 10:
			saiXuanTagTxt.text = "娜迦";
                break;
		case 11:
			saiXuanTagTxt.text = "兽族";
                break;
		case 12:
			saiXuanTagTxt.text = "精灵";
                break;
		case 13:
			saiXuanTagTxt.text = "亡灵";
                break;
		case 14:
			saiXuanTagTxt.text = "巨岩";
                break;
		case 15:
			saiXuanTagTxt.text = "普通";
                break;
		}

		// A type outside 0-15 leaves the page-suffixed text from monsterClick, and that text
		// becomes crrentType.
		crrentType = saiXuanTagTxt.text;
	}

	/// <summary>
	/// Switches the header to the monster view and loads the unfiltered list with order code 8.
	/// </summary>
	public void monsterItemClick(){
		this.title1.SetActive(false);
		this.title2.SetActive(true);
		this.saiXuan(8);
	}

	public GameObject pgTitleShowObj;
	public Text pgTagTxt;

	/// <summary>
	/// Page and order code are encrypted with AppGlobal.MMKey before posting; huMo_resultHandler
	/// receives the reply.
	/// </summary>
	public void monsterClick(int page){
		pgTitleShowObj.SetActive(false);
		this.UM.playBtClickAudio("click");

		this.currentPage = page;

		// With crrentType "全部" and page 0 this shows "全部(1)".
		this.saiXuanTagTxt.text = crrentType+"("+(this.currentPage+1)+")";

		UM.loding.showLoding();

		HtppUtil ht = new HtppUtil();
		WWWForm wf = new WWWForm();
		wf.AddField("page",JHCodeUtil.Encrypt(currentPage.ToString(),AppGlobal.MMKey));
		wf.AddField("orderByType",JHCodeUtil.Encrypt(orderByType.ToString(),AppGlobal.MMKey));
		
		// Each request uses its own HtppUtil, so this subscription applies only to this reply.
		ht.resultHandler += huMo_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.getShopMonList,wf);
	}

	void huMo_resultHandler(WWW www,JsonData jd)
	{
		UM.loding.closeLoding();
		//判断是否有网络
		if(www.error!=null)
		{
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		//判断服务器是否有返回数据
		if(jd==null)
		{
			Debug.Log("json空的");
			return;
		}

		//请求成功
		if((jd["canPaiMaiLq"]).ToString()=="1"){
			canPaiMaiLqGm.SetActive(true);
		}else{
			canPaiMaiLqGm.SetActive(false);
		}

		//移出原来item
		for(int i = 0;i < itemContent.childCount;i++){
			Destroy(itemContent.GetChild(i).gameObject);
		}
		JsonData datas = jd["data"];
        ShopItemData item = null;
		// Rows are built while the content is hidden; setActiveForAnim shows it again at the end.
		itemContent.gameObject.SetActive(false);
		lostMoItemCount = datas.Count;
		// An empty page resets currentPage to 0 and shows a notice.
		if(lostMoItemCount == 0){
			currentPage = 0;
            UM.messageRect.showMessage("已经没有更多了");
		}

		for(int i = 0;i < datas.Count;i ++){
			JsonData doData = datas[i];

			// Alternates prefabs starting with shopItem2: rows 0, 2, 4 use shopItem2 and rows 1, 3
			// use shopItem.
			if(item!=shopItem2){
				item = shopItem2;
			}else{
				item = shopItem;
			}
            ShopItemData itemGO = Instantiate(item);
			
			itemGO.transform.SetParent(itemContent,false);


			Text name = itemGO.nameTxt;
			Text goumai = itemGO.goumai;
			Text chushou = itemGO.maichu;
			goumai.text = (doData["price"]).ToString();
			// Level is appended in parentheses, so name "X" with level 5 shows "X(5)".
			name.text = (doData["name"]).ToString() +"("+doData["level"]+")";
			chushou.text = (doData["nickName"]).ToString();

            itemGO.zhangfu.text = JhDataInfo.getPingJia(float.Parse((doData["pingJia"]).ToString()));

			Image sp = itemGO.wupinIcon;
			// Copied into a per-iteration local so each row's listener captures its own userMid.
			string uerMeId = (doData["userMid"]).ToString();

            Sprite sprite = JhUtils.getMonseterIcon((doData["mid"]).ToString());
			sp.overrideSprite = sprite;
			// The click stores the id that goGouMaiMonster posts and asks SMI to load that
			// monster's details.
			itemGO.bt.onClick.AddListener( () => {
				currentUserMid = uerMeId;
				SMI.getMonsterInfo(uerMeId);
			});
		}

		UM.setActiveForAnim(itemContent.gameObject,true);
	}
	//选择物品类型
	public void select(string type){
		UM.playBtClickAudio("click");
		canPaiMaiLqGm.SetActive(false);
		title2.SetActive(false);
		title1.SetActive(true);
		isJinBiIcon.SetActive(false);
		pgTitleShowObj.SetActive(false);

		if(type=="gushu"){
			pgTitleShowObj.SetActive(true);
			pgTagTxt.text = "全部";
		}
		isZuanShiIcon.SetActive(false);
		// Only "zuanshi" switches to diamond mode; every other category uses gold, which also
		// decides which price field hu_resultHandler reads.
		if(type=="zuanshi"){
			this.isZuanshi = true;
			isZuanShiIcon.SetActive(true);
		}else{
			isJinBiIcon.SetActive(true);
			this.isZuanshi = false;
		}

		//显示loading
		UM.loding.showLoding();

		HtppUtil ht = new HtppUtil();
		WWWForm wf = new WWWForm();
		wf.AddField("type",JHCodeUtil.Encrypt(type,AppGlobal.MMKey));
		ht.resultHandler += hu_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.getShopList,wf);
	}

	void hu_resultHandler(WWW www,JsonData jd){
		UM.loding.closeLoding();
		//判断是否有网络
		if(www.error!=null)
		{
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		//判断服务器是否有返回数据
		if(jd==null)
		{
			Debug.Log("json空的");
			return;
		}

		//请求成功

		for(int i = 0;i < itemContent.childCount;i++){
			Destroy(itemContent.GetChild(i).gameObject);
		}

		JsonData datas = jd["data"];
        ShopItemData item = null;
		itemContent.gameObject.SetActive(false);

		for(int i = 0;i < datas.Count;i ++){
			JsonData doData = datas[i];
			// Same alternation as the monster list: shopItem2, shopItem, shopItem2, and so on.
			if(item!=shopItem2){
				item = shopItem2;
			}else{
				item = shopItem;
			}
            ShopItemData itemGO = Instantiate(item);
			
			itemGO.transform.SetParent(itemContent,false);

			Text name = itemGO.nameTxt;
			Text goumai = itemGO.goumai;
			Text chushou = itemGO.maichu;
			Text zhangfu = itemGO.zhangfu;

			Image sp = itemGO.wupinIcon;
            // Per-row values live in locals so each click listener uses its own row's data.
            string wpId = (doData["wpid"]).ToString();
            string wddType = (doData["typeId"]).ToString();
            string skils = (doData["skils"]).ToString();

            // The item icon is always shown on the info page, while gushu rows show a skill icon
            // in the list instead.
            Sprite spWuPin = JhUtils.getWuPiIcon(wpId,false);
            if(wddType=="gushu"){
                // The second '|' field is the skill id: "0|12" uses skill icon 12, while "-1"
                // falls back to item icon "6001".
                string skilId = skils.Split('|')[1];
                if(skilId != "-1"){
                    sp.overrideSprite = JhUtils.getSkillIcon(skilId);
                }else{
                    sp.overrideSprite = JhUtils.getWuPiIcon("6001", true);
                }
            }else{
                sp.overrideSprite = spWuPin;
            }
            
			string des = (doData["description"]).ToString();

            name.text = (doData["name"]).ToString();

			int p = 0;

			// Gold rows show 80% of price, truncated: price 99 gives (int)79.2 = 79. Diamond rows
			// leave the sell and zhangfu texts as the prefab has them.
			if(!isZuanshi){
				p = int.Parse((doData["price"]).ToString());
				chushou.text = ((int)(p*0.8F)).ToString();
				zhangfu.text = (doData["zhangfu"]).ToString()+"%";
			}else{
				p = int.Parse((doData["zuanShi"]).ToString());
			}

			goumai.text = p+"";

			itemGO.bt.onClick.AddListener( () => {
                // Opening the info page resets the quantity to 1 and records this row's Text
                // objects for goumai_resultHandler.
                wpCountTxt.gameObject.SetActive(true);
                wpCountTxt.text = "1";

                currentGouMaiTxt = goumai;
				currentChushouTxt = chushou;
				currentZhangfuTxt = zhangfu;

				itName.text = name.text;
				itPice.text = goumai.text;
				itDesc.text = des;
                // For gushu, the skill's race and description from UserInfoJH.Skills are appended;
                // skill id "-1" adds nothing.
                if(wddType=="gushu"){
                    string skilId = skils.Split('|')[1];
                    if(skilId != "-1"){
                        itDesc.text = itDesc.text+"\n【"+UserInfoJH.Skills[skilId].race+"】<color=#00AAFFFF>"+UserInfoJH.Skills[skilId].description+"</color>";
                    }
                }

                // jiyin items hide the quantity field and list the name of every skill after the
                // first field; "0|3|7" appends the names for ids 3 and 7.
                if(wddType=="jiyin"){
                    wpCountTxt.gameObject.SetActive(false);
                    string[] skilIDs = skils.Split('|');
                    if(skilIDs.Length>1){
                        itDesc.text += "\n<color=#B2B2B2FF>附带技能:</color><color=#00AAFFFF>\n";
                        for(int ip = 1;ip<skilIDs.Length;ip++){
                            itDesc.text += "【"+UserInfoJH.Skills[skilIDs[ip]].name+"】";
                        }
                        itDesc.text += "</color>";
                    }
                }

				// goumai posts currentId, so the buy button depends on a row having been clicked.
				currentId = wpId;
				itImg.overrideSprite = spWuPin;
				infoPage.SetActive(true);
			});
		}

		UM.setActiveForAnim(itemContent.gameObject,true);

		// The guide checks read datas[0], so an empty list stops here.
		if(datas.Count == 0){
			return;
		}

		//判断是否触发了新手引导
		//首兽新手引导
		if((datas[0]["typeId"]).ToString()=="xibao"){
			if(!this.isZuanshi){
				if(AppGlobal.UM.maoxianLevel == 10){
					if(isSecendXiBao){
						AppGlobal.UM.newPlayerGuide.ChoiceNormalXiBao();
						isSecendXiBao = false;
					}
				}
			}
		}

		if((datas[0]["typeId"]).ToString()=="gushu"){
			if(!this.isZuanshi){
				if(AppGlobal.UM.maoxianLevel == 17){
					if(isSecendXiBao){
						AppGlobal.UM.newPlayerGuide.ShowPanGuPanel();
						isSecendXiBao = false;
					}
				}
			}
		}
	}

	public void goumai(){
        // Quantity must parse as an integer in 1-100. A parse failure or out-of-range value shows
        // the message, resets the field to "1" and sends nothing, so "0" and "101" are rejected
        // and "100" is sent.
        int count = 1;
        try{
            count = int.Parse(wpCountTxt.text);
        }catch{
            UM.messageRect.showMessage("数量错误，应该在1-100");
            wpCountTxt.text = "1";
            return;
        }

        if(count>100 || count<1){
            UM.messageRect.showMessage("数量错误，应该在1-100");
            wpCountTxt.text = "1";
            return;
        }
		infoPage.SetActive(false);
		// The endpoint follows isZuanshi, the mode of the list that produced currentId.
		string goAction = ServerAction.gouMaiForJinBi;
		if(this.isZuanshi){
			goAction = ServerAction.gouMaiForZuanShi;
		}

		UM.loding.showLoding();

		HtppUtil ht = new HtppUtil();
		WWWForm wf = new WWWForm();

		wf.AddField("id",JHCodeUtil.Encrypt(currentId,AppGlobal.MMKey));
        wf.AddField("gmCount", JHCodeUtil.Encrypt(count.ToString(), AppGlobal.MMKey));
		ht.resultHandler += goumai_resultHandler;
		ht.post(AppGlobal.SERVER_IP+goAction,wf);
	}

	void goumai_resultHandler(WWW www,JsonData jd)
	{
		UM.loding.closeLoding();
		//判断是否有网络
		if(www.error!=null)
		{
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		//判断服务器是否有返回数据
		if(jd==null)
		{
			Debug.Log("json空的");
			return;
		}

		string state = (jd["state"]).ToString();
		UM.messageRect.showMessage((jd["msg"]).ToString());

		// Any state other than "1" hides the shop and opens chongZhiGm after showing the server
		// message.
		if(state!="1"){
			//购买货币不足
			gameObject.SetActive(false);
			UM.setActiveForAnim(chongZhiGm,true,0,true);
		}else{
			//购买成功
			JHDataTools.addUserWuPin(jd["wpInfo"]);
            UM.playAudio(UM.audioManager.b_god, false);
			if(this.isZuanshi){
				UM.zuanShi.text = (jd["zuanshi"]).ToString();
			}else{
				UM.jinBi.text = (jd["jinbi"]).ToString();

				string zhangfu = (jd["zhangfu"]).ToString();
				int p = int.Parse((jd["price"]).ToString());
				this.currentGouMaiTxt.text = p.ToString();
				this.currentChushouTxt.text = ((int)(p*0.8F)).ToString();
				this.currentZhangfuTxt.text = zhangfu+"%";
			}
		}

	}

	//购买怪兽
	public void goumaiMon(){
		// goGouMaiMonster is passed to the confirmation dialog as its callback.
		UM.dialogisOK.openDialog("确定执行该操作?","购买","取消",goGouMaiMonster,null);
	}

	void goGouMaiMonster(){
		// Refuses to post when no monster id is stored.
		if(this.currentUserMid==null){
			UM.messageRect.showMessage("操作错误");
			return;
		}

		UM.loding.showLoding();
		
		HtppUtil ht = new HtppUtil();
		WWWForm wf = new WWWForm();
		
		wf.AddField("userMid",JHCodeUtil.Encrypt(this.currentUserMid,AppGlobal.MMKey));
		// The price sent is whatever SMI's price text currently shows.
		wf.AddField("newPrice",JHCodeUtil.Encrypt(SMI.currentPriceTxt.text,AppGlobal.MMKey));
		ht.resultHandler += goumaiMonster_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.gouMaiMons,wf);
	}

	void goumaiMonster_resultHandler(WWW www,JsonData jd)
	{
		UM.loding.closeLoding();
		//判断是否有网络
		if(www.error!=null)
		{
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		//判断服务器是否有返回数据
		if(jd==null)
		{
			Debug.Log("json空的");
			return;
		}
		string state = (jd["state"]).ToString();
		UM.messageRect.showMessage((jd["msg"]).ToString());
		// State "2" shows the message in a dialog, updates diamonds and replaces both SMI price
		// texts with the server price, then returns without adding a monster.
		if(state=="2"){
			UM.dialogisOK.openDialog((jd["msg"]).ToString(),"确定","取消",null,null);
			UM.zuanShi.text = (jd["zuanshi"]).ToString();
			SMI.currentPriceTxt.text = (jd["price"]).ToString();
			SMI.moInfoZuanshiTxt.text = (jd["price"]).ToString();
			return;
		}

		// State "1" adds the monster under its userMoId, updates diamonds, closes SMI's panel and
		// reloads page 0 with the current order code.
		if(state=="1"){//成功
			Monsters itemMoni = JHDataTools.getMonster(jd["mos"]);
			UserInfoJH.userMonsters.Add(itemMoni.userMoId,itemMoni);
			UM.zuanShi.text = (jd["zuanshi"]).ToString();

			SMI.mInfo.SetActive(false);

			monsterClick(0);
		}
	}

	#region 购买系统按钮
	public GameObject pgSaiXuanObj;

	/// <summary>
	/// Sets the breed label, then requests the gushu category with id as gstype; hu_resultHandler
	/// builds the rows, but the header and currency state set by select stay unchanged. Ids differ
	/// from saiXuan's codes, e.g. 1 here is "娜迦", 10 there.
	/// </summary>
	public void PGSaiXuan(int id){
		pgSaiXuanObj.SetActive(false);
		switch(id){
			case 0:
			pgTagTxt.text = "全部";
				break;
			case 1:
			pgTagTxt.text = "娜迦";
				break;
			case 2:
			pgTagTxt.text = "精灵";
				break;
			case 3:
			pgTagTxt.text = "巨岩";
				break;
			case 4:
			pgTagTxt.text = "龙族";
				break;
			case 5:
			pgTagTxt.text = "兽族";
				break;
			case 6:
			pgTagTxt.text = "亡灵";
				break;
			case 7:
			pgTagTxt.text = "普通";
				break;
		}
		UM.loding.showLoding();

		HtppUtil ht = new HtppUtil();
		WWWForm wf = new WWWForm();
		wf.AddField("type",JHCodeUtil.Encrypt("gushu",AppGlobal.MMKey));
		wf.AddField("gstype",JHCodeUtil.Encrypt(id.ToString(),AppGlobal.MMKey));
		ht.resultHandler += hu_resultHandler;
		ht.post(AppGlobal.SERVER_IP+ServerAction.getShopList,wf);
	}
	#endregion

	#region 积分商店

	public void openJFShop(){
		// Loads the prefab from Resources, parents it under "Window/dialog" keeping local layout,
		// then calls initShop.
		JiFenShop jiFS = Resources.Load<JiFenShop>("dialog/jiFenShop");
		JiFenShop jiFSGM = Instantiate(jiFS);
		jiFSGM.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
		jiFSGM.initShop();
	}
	#endregion

	#region 购买系统拍卖
	public void lingQuPaiMaiMonsters(){
		UM.loding.showLoding();
		
		HtppUtil ht = new HtppUtil();
		WWWForm wf = new WWWForm();
		
		ht.resultHandler += lingQuPaiMaiMonsters_resultHandler;
		// Posts an empty form; the reply decides which monsters are added.
		ht.post(AppGlobal.SERVER_IP+ServerAction.lingQuPaiMaiMonsters,wf);
	}

	void lingQuPaiMaiMonsters_resultHandler(WWW www,JsonData jd)
	{
		UM.loding.closeLoding();
		//判断是否有网络
		if(www.error!=null)
		{
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		//判断服务器是否有返回数据
		if(jd==null)
		{
			Debug.Log("json空的");
			return;
		}
		//请求成功
		canPaiMaiLqGm.SetActive(false);
		string state = (jd["state"]).ToString();
		UM.messageRect.showMessage((jd["msg"]).ToString());
		
		// On state "1" each entry of monsterArrs goes through JHDataTools.addUsMonster; an empty
		// array adds nothing.
		if(state=="1"){
			JsonData mDatas = jd["monsterArrs"];
			if(mDatas.Count>0){
				for(int i = 0;i<mDatas.Count;i++){
					JHDataTools.addUsMonster(mDatas[i]);
				}
			}
		}
	}
	#endregion
}
