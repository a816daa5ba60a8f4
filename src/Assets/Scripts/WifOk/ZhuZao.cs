/*
 * Runs a forge panel in two modes: casting, which turns five equipment items of one level into a
 * new item, and fusing, which turns two copies of one gene into a new gene. Clicking a slot calls
 * addWuPin, which either empties a filled slot or opens a list built by refreshUI. Clicking an
 * entry there goes through showWpInfo to selectedWupin, which toggles it into tempSubmitDic at a
 * free slot. enterClick moves those picks into submitDic and shows the cost, and goHeCheng posts
 * submitDic. On success the handler updates the local bag and plays an effect coroutine that
 * resets the panel midway.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
public class ZhuZao : MonoBehaviour
{

    public AudioClip datieAudio;
    private Button castingBt;
    private Button fuseBt;
    private Image castingBtImage;
    private Image fuseBtImage;
    private Text tipText;
    private Text submitBtText;
    private Image MonImage;
    private GameObject castingListPanel;
    private GameObject fuseListPanel;
    private Image resultJiYin;
    private Text ShuXing;
    private GameObject Effect;
    private GameObject effectMask;
    /// <summary>
    /// -1 means no level filter; it is set from the last shown item and cleared when no slot or
    /// pick remains.
    /// </summary>
    private int currentLv = -1;//当前选择的等级
	/// <summary>
	/// Empty means any gene is listed; once set, fuse mode lists only genes with this wpId, so both
	/// picks match.
	/// </summary>
	private string currentJYId =string.Empty;//当前选择的基因id
    /// <summary>
    /// Chooses the slot array, item type, server action and effect; true is casting.
    /// </summary>
    private bool isZhuangBei = true;//默认铸造状态
    public AudioClip successAudio;
    public Image[] addZBButtons;
    public Image[] addJYButtons;
    //存储提交的参数
    public Dictionary<int, string> submitDic = new Dictionary<int, string>();//提交到服务器的字典
    /// <summary>
    /// Picks made in the open list, keyed the same way; enterClick copies new keys from here into
    /// submitDic.
    /// </summary>
    public Dictionary<int, string> tempSubmitDic = new Dictionary<int, string>();//当前选择的物品字典
    /// <summary>
    /// Slot the next pick goes into; -1 until a slot is clicked.
    /// </summary>
    private int temp_Index = -1;
   

    public Text needGodTxt;
    public GameObject selectZbGm;
    public Sprite defaultWpIcon;
    public Sprite defaultOverImg;
    public Image overImg;
    public Text nameTxt;
    public Text pingjiaTxt;
    public Text desTxt;
    public Transform wuPinParent;
    public WuPinGmselect wpItem;
    /// <summary>
    /// uWpId of the item last shown in the detail view; reset to "-1" each time the list opens.
    /// </summary>
    public string currentWpId="-1";
    void Start()
    {
        castingBt = transform.Find("Synthesis/castingBt").GetComponent<Button>();
        fuseBt = transform.Find("Synthesis/fuseBt").GetComponent<Button>();
        castingBtImage = castingBt.GetComponent<Image>();
        fuseBtImage = fuseBt.GetComponent<Image>();
        tipText = transform.Find("Synthesis/shuoming/shuoming").GetComponent<Text>();
        submitBtText = transform.Find("Synthesis/submit/Text").GetComponent<Text>();
        MonImage = transform.Find("Synthesis/MonImage").GetComponent<Image>();
        castingListPanel = transform.Find("Synthesis/castingList").gameObject;
        fuseListPanel = transform.Find("Synthesis/fuseList").gameObject;
		// Scales the monster image's Y to 1.05 over 2 seconds and back, looping without end.
		MonImage.rectTransform.DOScaleY (1.05f, 2).SetLoops (-1, LoopType.Yoyo).SetEase(Ease.Linear);
		MonImage.overrideSprite = JhUtils.getMonseterModel("12");
        resultJiYin = fuseListPanel.transform.Find("result/zb2").GetComponent<Image>();
        castingBt.onClick.AddListener(Casting);
        fuseBt.onClick.AddListener(Fuse);
        ShuXing = transform.Find("Synthesis/ShuXing").GetComponent<Text>();
        Effect = transform.Find("Synthesis/Effect").gameObject;
        effectMask = transform.Find("Synthesis/EffectMask").gameObject;
    }
    private void Fuse()
    {
        isZhuangBei = false;
        // The chosen tab turns white and grows to 200 high while the other turns grey at 165, both
        // over 0.3 seconds.
        castingBtImage.DOColor(new Color(90f / 255, 90f / 255, 90f / 255, 1f), 0.3f);
        castingBtImage.rectTransform.DOSizeDelta(new Vector2(60f, 165f), 0.3f);
        fuseBtImage.DOColor(new Color(255 / 255f, 255 / 255f, 255 / 255f, 1), 0.3f);
        fuseBtImage.rectTransform.DOSizeDelta(new Vector2(60f, 200f), 0.3f);
        castingListPanel.SetActive(false);
        fuseListPanel.SetActive(true);
        submitBtText.text = "融合";
		tipText.text = "合成说明:\n\u0003\u0003\u0003\n使用相同的两个基因进行融合，可以合成一个新的同种基因，有概率出现新技能，且有低概率获得双技能(商店购买的基因无法融合)。";
        // Clears all slots and picks so materials chosen in one mode never carry over into the
        // other.
        reLoad();
    }
    private void Casting()
    {
        isZhuangBei = true;
        // Same tab animation as Fuse with the two buttons swapped.
        castingBtImage.DOColor(new Color(255 / 255f, 255 / 255f, 255 / 255f, 1), 0.3f);
        castingBtImage.rectTransform.DOSizeDelta(new Vector2(60f, 200f), 0.3f);
        fuseBtImage.DOColor(new Color(90f / 255, 90f / 255, 90f / 255, 1f), 0.3f);
        fuseBtImage.rectTransform.DOSizeDelta(new Vector2(60f, 165f), 0.3f);
        castingListPanel.SetActive(true);
        fuseListPanel.SetActive(false);
        submitBtText.text = "铸造";
		tipText.text = "合成说明:\n\n使用5个同等级的装备，可以合成一个随机该等级装备，有概率提升装备等级(无法提升到SSS)。";
        reLoad();
    }
    public void goHeCheng()//提交铸造或者融合
    {
        if (isZhuangBei)
        {
            // Only the entry count is checked here; the level and gene filters during selection
            // keep the entries alike.
            if (submitDic.Count < 5)
            {
                AppGlobal.UM.messageRect.showMessage("请添加满5个同等级材料");
                return;
            }
        }
        else
        {
            if (submitDic.Count < 2)
            {
                AppGlobal.UM.messageRect.showMessage("请添加2相同基因");
                return;
            }
        }
        string submitCode = string.Empty;
        // Reads keys 0 to Count-1 in order, so the filled slots must be exactly those indices; for
        // example, uWpIds A and B in slots 0 and 1 give "A|B|".
        for (int p = 0; p < submitDic.Count; p++)
        {
            submitCode += submitDic[p] + "|";
        }
        AppGlobal.UM.playAudio(datieAudio, false);
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm wf = new WWWForm();
        // Both modes send the same field and share one handler; only the server action differs.
        if (isZhuangBei)
        {
            wf.AddField("wpInfo", JHCodeUtil.Encrypt(submitCode, AppGlobal.MMKey));
            http.resultHandler += rongLian_resultHandler;
            http.post(AppGlobal.SERVER_IP + ServerAction.rongLian, wf);
        }
        else
        {
            wf.AddField("wpInfo", JHCodeUtil.Encrypt(submitCode, AppGlobal.MMKey));
            http.resultHandler += rongLian_resultHandler;
            http.post(AppGlobal.SERVER_IP + ServerAction.rongLianJy, wf);
        }
     
    }

  

    private void rongLian_resultHandler(WWW www, LitJson.JsonData jd)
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
        // The server message is shown whether or not the request succeeded.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            //先移除消耗物品
            foreach (string wpId in submitDic.Values)
            {
                JHDataTools.removeUserWuPin(wpId, 1);
            }
            // The new item is added first, since the coroutine looks it up in userWupinList by its
            // id.
            JHDataTools.addUserWuPin(jd["wpData"]);
            // The mask stays on until the last step of the effect coroutine.
            effectMask.SetActive(true);
            if (isZhuangBei)
            {
                StartCoroutine(CastingEffect(jd["wpData"]));
            }
            else
            {
                StartCoroutine(FuseEffect(jd["wpData"]));
            }
            AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
			AppGlobal.UM.playAudio (successAudio);
        }
    }
	//铸造特效
    private IEnumerator CastingEffect(LitJson.JsonData wuPinId)
    {
        Effect.SetActive(true);
        // Casting turns on List1, List3 and List5 while FuseEffect turns them off, so both modes
        // share one Effect object.
        Effect.transform.Find("List1").gameObject.SetActive(true);
        Effect.transform.Find("List3").gameObject.SetActive(true);
        Effect.transform.Find("List5").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        // Slots reset 0.5 seconds in, the result shows 0.7 seconds later, and the effect hides
        // after one more second.
        reLoad();               
        yield return new WaitForSeconds(0.7f);
        overImg.overrideSprite = JhUtils.getWuPiIcon(wuPinId["wupinId"].ToString());
        WupinData wpd = UserInfoJH.userWupinList[wuPinId["id"].ToString()];
        // Name, grade and attributes come from the local bag entry that the handler just added.
        ShuXing.text = "<color=yellow><size=28>" + wpd.name + "【" + JhDataInfo.getZhuangBeiPinJi(wpd.wpLevel) + "】</size></color>\n" + JHDataTools.getZhuangBeiShuXing(wpd);
        yield return new WaitForSeconds(1f);       
        Effect.SetActive(false);
        effectMask.SetActive(false);
    }
    //融合特效
    private IEnumerator FuseEffect(LitJson.JsonData wuPinId) {
        Effect.SetActive(true);
        Effect.transform.Find("List1").gameObject.SetActive(false);
        Effect.transform.Find("List3").gameObject.SetActive(false);
        Effect.transform.Find("List5").gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        reLoad();
        yield return new WaitForSeconds(0.7f);
        // Fusion shows its result in the gene result image instead of overImg and leaves out the
        // grade.
        resultJiYin.overrideSprite = JhUtils.getWuPiIcon(wuPinId["wupinId"].ToString());
        WupinData wpd = UserInfoJH.userWupinList[wuPinId["id"].ToString()];
        ShuXing.text = "<color=yellow><size=28>" + wpd.name + "</size></color>\n" + JHDataTools.getZhuangBeiShuXing(wpd);
        yield return new WaitForSeconds(1f);
        Effect.SetActive(false);
        effectMask.SetActive(false);
    }
    public void addWuPin(int index)//添加装备或者基因
    {
        // Any result shown from a previous run is cleared as soon as a slot is touched.
        overImg.overrideSprite = defaultOverImg;
        resultJiYin.overrideSprite = defaultOverImg;
        ShuXing.text = string.Empty;
        // A click on a filled slot empties it in both dictionaries, so the list no longer marks
        // that item as picked.
        if (submitDic.ContainsKey(index))
        {
            submitDic.Remove(index);
            tempSubmitDic.Remove(index);
            if (isZhuangBei)
            {
                addZBButtons[index].overrideSprite = defaultWpIcon;
            }
            else
            {
                addJYButtons[index].overrideSprite = defaultWpIcon;
            }
            // Emptying the last slot lifts the level and gene filters.
            if (submitDic.Count == 0)
            {
                currentLv = -1;
				currentJYId=string.Empty;
            }
        }
        else
        {
            // temp_Index moves to the clicked slot only if no pick already holds it; otherwise
            // selectedWupin searches onward for a free slot.
            if (!tempSubmitDic.ContainsKey(index)) {
                temp_Index = index;
            }
            initSelectZb();
        }
    }
    void OnDisable()
    {
        // Hiding the panel drops every selection.
        reLoad();
    }
    public void reLoad()//重新加载界面还原初始状态
    {
        needGodTxt.text = "需要：-金币";
        currentLv = -1;
		currentJYId=string.Empty;
        submitDic.Clear();
        for (int p = 0; p < addZBButtons.Length; p++)
        {
            addZBButtons[p].overrideSprite = defaultWpIcon;
        }
        for (int l = 0; l < addJYButtons.Length; l++)
        {
            addJYButtons[l].overrideSprite = defaultWpIcon;
        }
        overImg.overrideSprite = defaultOverImg;
        resultJiYin.overrideSprite = defaultOverImg;
        ShuXing.text = string.Empty;
        tempSubmitDic.Clear();
        temp_Index = -1;
        nameTxt.text = "名称";
        desTxt.text = "描述";
        pingjiaTxt.text = "-";
        tempSubmitDic.Clear();
    }
    //选择要合成的材料
    private void initSelectZb()
    {
        // currentWpId is reset so no item counts as shown until one is clicked.
        AppGlobal.UM.setActiveForAnim(selectZbGm, true);
		currentWpId="-1";
        refreshUI();
    }
	//选择要合成的材料
	private void selectedWupin(string WuPinId){
		// Clicking an item that is already picked unpicks it; the first key holding that uWpId is
		// found and removed.
		if(tempSubmitDic.ContainsValue(WuPinId))
		{
			int deteleP=0;
			foreach (int keyP in tempSubmitDic.Keys)
			{
				if(tempSubmitDic[keyP].Equals(WuPinId)){
					deteleP=keyP;
					break;
				}
			}
			tempSubmitDic.Remove(deteleP);
			if (tempSubmitDic.Count == 0)
			{
				currentLv = -1;
				currentJYId=string.Empty;
			}
		}
		else
		{
            if (isZhuangBei)
            {
                // The slot array length is the cap on picks in each mode.
                if (tempSubmitDic.Count >= addZBButtons.Length)
                {
                    AppGlobal.UM.messageRect.showMessage("不能超过5个材料!");
                    return;
                }                
                if (tempSubmitDic.Count < addZBButtons.Length)
                {
                    // Steps forward from temp_Index past taken slots, wrapping to 0, for at most
                    // five steps; with 5 slots, a start at 3 and slots 3 and 4 taken, it tries 4,
                    // then 0, and adds at 0.
                    for (int jj = 0; tempSubmitDic.ContainsKey(temp_Index) && jj < 5;jj++)
                    {
                        temp_Index++;
                        if (temp_Index >= addZBButtons.Length)
                        {
                            temp_Index = 0;
                        }                        
                    }
                }
            }
            else
            {
                if (tempSubmitDic.Count >= addJYButtons.Length)
                {
                    AppGlobal.UM.messageRect.showMessage("不能超过2个基因!");
                    return;
                }
                if (tempSubmitDic.Count < addJYButtons.Length)
                {
                    // Same search for fusion, limited to two steps.
                    for (int j = 0; tempSubmitDic.ContainsKey(temp_Index) && j < 2; j++)
                    {
                        temp_Index++;
                        if (temp_Index >= addJYButtons.Length)
                        {
                            temp_Index = 0;
                        }
                    }
                }
            }
            tempSubmitDic.Add(temp_Index, WuPinId);            
		}
		refreshUI ();
	}

    /// <summary>
    /// 动态加载背包所有物品
    /// </summary>
    private void refreshUI(){
		//初始化显示列表
		JhDataInfo.clearAllGm(wuPinParent);
        // The list is rebuilt on every pick, so the selected marks always follow tempSubmitDic.
        if (isZhuangBei)
        {
            foreach (WupinData wd in UserInfoJH.userWupinList.Values)
            {
                // Lists equipment with guaiWuId "0" at the current level, or at any level before
                // the first pick, and skips items already confirmed into a slot.
                if (currentLv == -1 || currentLv == wd.wpLevel)
                {
                    if (wd.type == "装备" && wd.guaiWuId == "0" && !submitDic.ContainsValue(wd.uWpId))
                    {
                        WuPinGmselect wps = GameObject.Instantiate(wpItem);
                        wps.transform.SetParent(wuPinParent, false);
                        wps.wpNum.text = JhDataInfo.getZhuangBeiPinJi(wd.wpLevel);
                        wps.wpBt.image.sprite = JhUtils.getWuPiIcon(wd.wpId);
                        if (tempSubmitDic.ContainsValue(wd.uWpId))
                        {
                            wps.selected.gameObject.SetActive(true);
                        }
                        else
                        {
                            wps.selected.gameObject.SetActive(false);
                        }
                        // A copy is captured for each item so each button's handler shows its own
                        // item.
                        WupinData wdTemp = wd;
                        wps.wpBt.onClick.AddListener(() => {
                            showWpInfo(wdTemp);
                        });
                    }
                }
            }
        }
        else
        {
            foreach (WupinData wd in UserInfoJH.userWupinList.Values)
            {
				// Only genes with the same wpId as the last one shown are listed, so both fusion
				// picks are the same gene.
				if(currentJYId==string.Empty||currentJYId==wd.wpId)
                {
					if (wd.type == "基因" && wd.guaiWuId == "0" && !submitDic.ContainsValue(wd.uWpId))
                    {
                        WuPinGmselect wps = GameObject.Instantiate(wpItem);
                        wps.transform.SetParent(wuPinParent, false);
                        wps.wpNum.text = string.Empty;
                        wps.jYname.gameObject.SetActive(true);
                        wps.jYname.text = wd.name;
                        wps.wpBt.image.sprite = JhUtils.getWuPiIcon(wd.wpId);
                        if (tempSubmitDic.ContainsValue(wd.uWpId))
                        {
                            wps.selected.gameObject.SetActive(true);
                        }
                        else
                        {
                            wps.selected.gameObject.SetActive(false);
                        }                        
                        WupinData wdTemp = wd;
                        wps.wpBt.onClick.AddListener(
						() => {
                            // Genes with gouMaiGod above 0 are listed but refuse to be picked.
                            if (wdTemp.gouMaiGod > 0) {
                                AppGlobal.UM.messageRect.showMessage("该基因为商店购买的基因，无法参与合成操作!");
                                return;
                            }                            
                            showWpInfo(wdTemp);
                        });
                    }
                }
            }
        }

    }
	private void showWpInfo(WupinData wdd){
		// Showing an item also picks or unpicks it, and sets the level and gene filters from it
		// before refreshUI runs again.
		currentWpId=wdd.uWpId;
		currentJYId=wdd.wpId;
		nameTxt.text = wdd.name;
        if (isZhuangBei)
        {
            pingjiaTxt.text = JhDataInfo.getZhuangBeiPinJi(wdd.wpLevel);
        }
        else
        {
            pingjiaTxt.text = string.Empty;
        }
        string tempStr = JHDataTools.getZhuangBeiShuXing(wdd);
		desTxt.text = wdd.description+"\n<color=#0EFF00FF>"+tempStr+"</color>";        
        // The level is read from the bag by uWpId, and the list then narrows to that level.
        currentLv = UserInfoJH.userWupinList[currentWpId].wpLevel;
        selectedWupin(currentWpId);
	}
    public void closeSelectZb() {
        selectZbGm.SetActive(false);
        JhDataInfo.clearAllGm(wuPinParent);
        // Closing the list clears every slot, including those already confirmed.
        reLoad();
    }
    public void enterClick() {
		if (tempSubmitDic.Count == 0) {
			AppGlobal.UM.messageRect.showMessage ("请选择要添加的装备");
			return;
		}
		// Only keys not yet confirmed are copied; tempSubmitDic is kept, so confirmed items still
		// count toward the pick cap.
		foreach (var tempP in tempSubmitDic) {
			if (!submitDic.ContainsKey (tempP.Key)) {
				submitDic.Add (tempP.Key, tempP.Value);
                if (isZhuangBei)
                {
                    addZBButtons[tempP.Key].overrideSprite = JhUtils.getWuPiIcon(UserInfoJH.userWupinList[tempP.Value].wpId);
                }
                else
                {
                    addJYButtons[tempP.Key].overrideSprite = JhUtils.getWuPiIcon(UserInfoJH.userWupinList[tempP.Value].wpId);
                }                
			}			
		}
        if (isZhuangBei)
        {
            // The cost is indexed by level minus one, so levels 1 to 6 map to these sums; for
            // example, level 2 costs 3000.
            int[] needGolds = { 300, 3000, 5000, 20000, 60000, 200000 };
            needGodTxt.text = "需要:" + needGolds[currentLv - 1] + "金币";
        }
        else
        {
            // Fusion always costs 10000.
            needGodTxt.text = "需要:" + 10000 + "金币";
        }
        selectZbGm.SetActive(false);
		//清空显示列表
		JhDataInfo.clearAllGm(wuPinParent);
    }
}
