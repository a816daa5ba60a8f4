/*
 * Shows the player's items in a fixed grid of 64 slots with two tabs. One tab holds unattached
 * items of type "装备" or "基因" (guaiWuId "0"), the other holds every item of any other type.
 * initBackPacks rebuilds both tabs from UserInfoJH.userWupinList and fills the grid through
 * openDaoju or openZhuangbei. Clicking a slot fills the description dialog and records the item
 * state that the use and sell paths later read. Using an item either redirects to another panel,
 * asks for a monster first, or posts an encrypted request whose reply refreshes local data, the
 * grid and the currency labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
public class Backpacks: MonoBehaviour
{
	public GameObject gaiMingGm;
	public UIUtilManager UM;
	public Scrollbar scrollbar;
	public Text desTxtbt;
	public Text desChuShouBt;
	public Text desTypt;
	public Text desDescript;
	public Text desName;
	public Text desGod;
	public Image desWpTitleImage;
	public GameObject desDialog;
	public Transform backPackParent;
	public Image propBtImage;
	public Image equipmentBtImage;
	public GameObject createMoester;
	public GameObject monsterDG;
	public SelectShuLianDu selectShuLianGm;
	public WuPinGmselect wupinItemGm;
	public GameObject daomuGM;
	public GameObject fanZhiGm;
	public GameObject chongzhiGm;
	public GameObject useCtGm;
	public Text useCtTitle;
	public InputField useCtNumTxt;
	/// <summary>
	/// Key into UserInfoJH.userWupinList of the last clicked item; set by wuPinClick and read by
	/// the quantity, use and sell paths.
	/// </summary>
	private string currentUsWpId;
	/// <summary>
	/// Template id of the clicked item; dialogOkClickOk compares it as a string and also parses it
	/// with int.Parse, which throws if it is not an integer.
	/// </summary>
	private string currentWpId;
    public Text zbPinZhiTxt;
    public Sprite wupDefault;
    /// <summary>
    /// The 64 slot components made in Awake; Start and wuPinClick assume slot i is child i of
    /// backPackParent.
    /// </summary>
    private WuPinGmselect[] backpacks;
    /// <summary>
    /// Type string of the clicked item; it picks branches in dialogOkClickOk when no id-specific
    /// branch matched first.
    /// </summary>
    private string zbType = "道具";
    /// <summary>
    /// Items of every type other than "装备" and "基因", keyed by uWpId; rebuilt by initBackPacks.
    /// </summary>
    private Dictionary<string, WupinData> daoju;
    /// <summary>
    /// Equipment and gene items whose guaiWuId is "0", keyed by uWpId; attached ones are in neither
    /// dictionary and are not shown.
    /// </summary>
    private Dictionary<string, WupinData> zhuangbei;
    /// <summary>
    /// Tab currently shown; both result handlers rebuild into this same tab.
    /// </summary>
    private bool isDaoju = true;
    /// <summary>
    /// "-1" means no monster chosen; it is sent as usMid with every use request.
    /// </summary>
    private string selectedUsMid = "-1";
    /// <summary>
    /// Monster picker made by showSelectMons; the result handler calls noClick on it after a
    /// monster-consuming use.
    /// </summary>
    private CoMonSelectUI comSelectUI;
    private evolution evolutionAnim;

	/// <summary>
	/// Creates the slots once for the panel's lifetime; a null usWpId marks an empty slot, which
	/// wuPinClick checks before reading the item.
	/// </summary>
	private void Awake()
	{
        this.backpacks = new WuPinGmselect[64];
        this.daoju = new Dictionary<string, WupinData>();
        this.zhuangbei = new Dictionary<string, WupinData>();
        for (int i = 0; i < 64; i++)
        {
            WuPinGmselect wuPinGmselect = UnityEngine.Object.Instantiate<WuPinGmselect>(this.wupinItemGm);
            this.backpacks[i] = wuPinGmselect;
            wuPinGmselect.usWpId = null;
            // Passing false keeps the prefab's local layout instead of its world position.
            wuPinGmselect.transform.SetParent(this.backPackParent, false);
        }
	}
    /// <summary>
    /// Only items placed in a dictionary here can appear in the grid. Dictionary.Add throws if two
    /// items share a uWpId.
    /// </summary>
    private IEnumerator initBackPacks(bool isOpenDJ = false, bool isScorll = false)
	{
        // Because this yield comes first, StartCoroutine returns at once and the rebuild runs next
        // frame, so a caller's later changes to userWupinList in the same frame are seen.
        yield return null;
        this.zhuangbei.Clear();
        this.daoju.Clear();
        WuPinGmselect[] array = this.backpacks;
        for (int i = 0; i < array.Length; i++)
        {
            WuPinGmselect wuPinGmselect = array[i];
            // Count labels start hidden; the tab fill shows them again only for counts above 1.
            wuPinGmselect.wpNum.gameObject.SetActive(false);
        }
        foreach (WupinData current in UserInfoJH.userWupinList.Values)
        {
            if (current.type == "装备" || current.type == "基因")
            {
                if (current.guaiWuId == "0")
                {
                    this.zhuangbei.Add(current.uWpId, current);
                }
            }
            else
            {
                this.daoju.Add(current.uWpId, current);
            }
        }
        if (isOpenDJ)
        {
            this.openDaoju();
        }
        else
        {
            this.openZhuangbei();
        }
        // Waits one more frame after filling before the scrollbar is moved.
        yield return null ;
        if (isScorll)
        {
            this.scrollbar.value = 1f;
        }

    }

	private void OnEnable()
	{
		// Every time the panel is shown it opens the item tab and resets the scrollbar.
		base.StartCoroutine(this.initBackPacks(true, true));
	}

	private void OnDisable()
	{
		// Only the dictionaries are cleared; the slots keep their content until the next rebuild.
		this.zhuangbei.Clear();
		this.daoju.Clear();
	}

	private void Start()
	{
        // Wires each slot button to wuPinClick with its own index.
        int childCount = this.backPackParent.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Button slotButton = this.backPackParent.GetChild(i).GetComponent<Button>();
            // The loop variable is shared by all iterations, so the closure needs this copy;
            // capturing i would pass childCount to every click.
            int index = i;
            slotButton.onClick.AddListener(delegate
            {
                this.wuPinClick(index);
            });
        }
	}

	public void dialogOkClick()
	{
		this.desDialog.SetActive(false);
        // Item ids that ask for a quantity when more than one unit is held; every other item is
        // used with a count of 1.
        List<string> list = new List<string>
		                    {
			"12",
			"1004",
			"13",
			"1006",
			"1000",
			"1001",
			"1002",
			"1003",
			"1008",
			"1016",
			"1100"
		};
        // Example: id "13" with count 5 opens the prompt preset to "1"; with count 1 it skips the
        // prompt and uses one unit.
        if (list.Contains(this.currentWpId) && UserInfoJH.userWupinList[this.currentUsWpId].count > 1)
        {
            this.useCtNumTxt.text = "1";
            this.useCtTitle.text = "请设置要使用<color=yellow>" + UserInfoJH.userWupinList[this.currentUsWpId].name + "</color>的数量";
            this.useCtGm.SetActive(true);
        }
        else
        {
            this.useCtNumTxt.text = "1";
            this.dialogOkClickOk();
        }
	}

	/// <summary>
	/// Fills the quantity field with the whole held count of the clicked item.
	/// </summary>
	public void maxCt()
	{
		this.useCtNumTxt.text = UserInfoJH.userWupinList[this.currentUsWpId].count.ToString();
	}

	/// <summary>
	/// Reached from the description dialog, the quantity prompt, or battleEnter after a monster is
	/// picked. Specific ids are tested before types, so an item with id "9" takes that branch
	/// whatever its type. Most branches only show a message or open another panel and hide this
	/// one; only "道具" items reach the server request.
	/// </summary>
	public void dialogOkClickOk()
	{
        // The entry can be gone if an earlier use removed its last units through removeUserWuPin.
        if (!UserInfoJH.userWupinList.ContainsKey(this.currentUsWpId))
        {
            AppGlobal.UM.messageRect.showMessage("该物品已经用完！");
        }
        else
        {
            // The field must hold an integer; int.Parse throws otherwise. Example: count 3 and
            // input 5 shows a message, resets the field to "3" and leaves the prompt open.
            if (int.Parse(this.useCtNumTxt.text) > UserInfoJH.userWupinList[this.currentUsWpId].count)
            {
                this.UM.messageRect.showMessage("你没有这么多道具噢！");
                this.useCtNumTxt.text = UserInfoJH.userWupinList[this.currentUsWpId].count.ToString();
            }
            else
            {
                // The prompt closes only once the quantity fits the held count.
                this.useCtGm.SetActive(false);
                if (this.currentWpId == "1010")
                {
                    this.UM.messageRect.showMessage("使用方法：打开好友列表->点击好友头像->强行PK");
                }
                else if (this.currentWpId == "1009")
                {
                    this.UM.messageRect.showMessage("该道具不能直接使用，请在冒险关卡进行小游戏时自动使用");
                }
                else if (this.currentWpId == "1013")
                {
                    this.UM.messageRect.showMessage("该道具不能直接使用，请在技能面板点击绑定技能");
                    this.UM.setActiveForAnim(this.monsterDG, true, 0f, true);
                    base.gameObject.SetActive(false);
                }
                else if (this.currentWpId == "2004")
                {
                    this.UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择换个颜色");
                    this.UM.setActiveForAnim(this.monsterDG, true, 0f, true);
                    base.gameObject.SetActive(false);
                }
                else if (this.currentWpId == "2005")
                {
                    this.UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择重置缘分");
                    this.UM.setActiveForAnim(this.monsterDG, true, 0f, true);
                    base.gameObject.SetActive(false);
                }
                else if (this.currentWpId == "2003")
                {
                    this.UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择刷新成长");
                    this.UM.setActiveForAnim(this.monsterDG, true, 0f, true);
                    base.gameObject.SetActive(false);
                }
                else if (this.currentWpId == "2002")
                {
                    this.UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择转生");
                    this.UM.setActiveForAnim(this.monsterDG, true, 0f, true);
                    base.gameObject.SetActive(false);
                }
                else if (this.currentWpId == "2000")
                {
                    this.UM.messageRect.showMessage("这个物品充满了神秘力量，只有当碰到与之有缘的生物时才会展现它的效果（野外碰到生物时，可以捕捉）");
                }
                else if (this.currentWpId == "2001")
                {
                    this.UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择转换性格");
                    this.UM.setActiveForAnim(this.monsterDG, true, 0f, true);
                    base.gameObject.SetActive(false);
                }
                else
                {
                    if (this.currentWpId == "9")
                    {
                        base.gameObject.SetActive(false);
                        this.UM.setActiveForAnim(this.gaiMingGm, true, 0f, true);
                    }
                    else if (this.currentWpId == "19")
                    {
                        this.UM.setActiveForAnim(this.daomuGM, true, 0f, true);
                        base.gameObject.SetActive(false);
                    }
                    else if (this.zbType == "细胞")
                    {
                        this.UM.setActiveForAnim(this.createMoester, true, 0f, true);
                        base.gameObject.SetActive(false);
                    }
                    else if (this.zbType == "盘古石" || this.currentWpId == "10")
                    {
                        this.UM.setActiveForAnim(this.monsterDG, true, 0f, true);
                        base.gameObject.SetActive(false);
                    }
                    else if (this.zbType == "孢子")
                    {
                        this.UM.setActiveForAnim(this.monsterDG, true, 0f, true);
                        base.gameObject.SetActive(false);
                        this.UM.messageRect.showMessage("点击生物模型,打开孢子页面进行植入！");
                    }
                    else if (this.currentWpId == "15")
                    {
                        this.UM.setActiveForAnim(this.createMoester, true, 0f, true);
                        this.UM.setActiveForAnim(this.fanZhiGm, true, 0f, true);
                        base.gameObject.SetActive(false);
                    }
                    else if (this.currentWpId == "14")
                    {
                        // Ids "14" and "1005" hand over to SelectShuLianDu in mode 0 or 1; that
                        // panel sends the request and its reply also goes to hu_resultHandler.
                        this.selectShuLianGm.openSelect(this.currentUsWpId, 0);
                    }
                    else if (this.currentWpId == "1005")
                    {
                        this.selectShuLianGm.openSelect(this.currentUsWpId, 1);
                    }
                    else
                    {
                        if (this.currentWpId == "1015")
                        {
                            // Found by its scene path; returning here means no server request is
                            // sent.
                            GameObject.Find("Window/ScenceWinowMain/fuLi").GetComponent<ShowFuli>().showFuliPanel(13);
                            base.gameObject.SetActive(false);
                            return;
                        }
                        // These ids, 7001–7007 and 5001 need a target monster: with none chosen
                        // the picker opens and battleEnter calls back into this method with the
                        // choice.
                        if (this.currentWpId == "1101" || this.currentWpId == "1102" || this.currentWpId == "1103")
                        {
                            if (this.selectedUsMid == "-1")
                            {
                                this.showSelectMons();
                                return;
                            }
                        }
                        int wpId = int.Parse(this.currentWpId);
                        if (wpId >= 7001 && wpId <= 7007)
                        {
                            if (this.selectedUsMid == "-1")
                            {
                                this.showSelectMons();
                                return;
                            }
                        }
                        if (this.currentWpId == "5001")
                        {
                            if (this.selectedUsMid == "-1")
                            {
                                this.showSelectMons();
                                return;
                            }
                        }
                        // All three fields are encrypted with AppGlobal.MMKey; usMid stays "-1"
                        // for items that need no monster. The loading overlay stays until the
                        // handler closes it.
                        if (this.zbType == "道具")
                        {
                            HtppUtil htppUtil = new HtppUtil();
                            WWWForm wWWForm = new WWWForm();
                            wWWForm.AddField("uwpId", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
                            wWWForm.AddField("useCt", JHCodeUtil.Encrypt(useCtNumTxt.text, AppGlobal.MMKey));
                            wWWForm.AddField("usMid", JHCodeUtil.Encrypt(selectedUsMid, AppGlobal.MMKey));
                            htppUtil.resultHandler += new HtppUtil.ResultEvent(this.hu_resultHandler);
                            htppUtil.post(AppGlobal.SERVER_IP + ServerAction.useWuPin, wWWForm);
                            this.UM.loding.showLoding();
                        }
                        // Equipment and gene items open the monster panel instead of sending a
                        // request.
                        if (this.zbType == "装备" || this.zbType == "基因")
                        {
                            this.UM.setActiveForAnim(this.monsterDG, true, 0f, true);
                            base.gameObject.SetActive(false);
                        }
                    }
                }


            }
        }
	}

	/// <summary>
	/// Shared by this panel and SelectShuLianDu. A msg of "-1" means nothing to show.
	/// </summary>
	public void hu_resultHandler(WWW www, JsonData jd)
	{
		this.UM.loding.closeLoding();
		if (www.error != null)
		{
			this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		}
		else if (jd == null)
		{
			Debug.Log("json空的");
		}
		else
		{
			int state = JHJsonUtils.optionInt(jd, "state");
            if (jd["msg"].ToString() != "-1")
            {
                this.UM.messageRect.showMessage(jd["msg"].ToString());
            }
			// The rebuild is deferred to the next frame, so the item removal below happens before
			// it reads userWupinList.
			if (this.isDaoju)
			{
				base.StartCoroutine(this.initBackPacks(true, false));
			}
			else
			{
				base.StartCoroutine(this.initBackPacks(false, false));
			}
			// A positive state is success: rCount units of the used item are removed first.
			// Several states then update one value and return early, so the wpData and newMos
			// handling below runs only for other states.
			if (state > 0)
			{
				int number = JHJsonUtils.optionInt(jd, "rCount");
				JHDataTools.removeUserWuPin(this.currentUsWpId, number);
				if (state == 12 || state == 1004)
				{
                    this.UM.TiLi = jd["tiLi"].ToString();
                    return;
				}
				else if (state == 13)
				{
					this.UM.playAudio(this.UM.audioManager.b_god, false);
                    this.UM.jinBi.text = jd["jinbi"].ToString();
                    return;
				}
				else if (state == 1006 || state == 2012)
				{
                    this.UM.zuanShi.text = jd["zuanshi"].ToString();
                    return;
				}
				else if (state == 14)
				{
                    UserInfoJH.ShuLianDus = jd["shulianArr"];
                    return;
				}
				else if (state == 1007)
				{
					// showWuPin takes a list, so the single item is wrapped in a JSON array.
					JsonData wps = new JsonData();
                    wps.Add(jd["wpData"]);
					this.UM.wuPinJLDig.showWuPin(wps);
					return;
				}
				else if (state == 1008)
				{
                    JHDataTools.updateMonExp(jd["newMos"]);
                    return;
				}
				else if (state == 1100)
				{
					this.UM.playAudio(this.UM.audioManager.b_god, false);
                    this.UM.mingWang = jd["mingWang"].ToString();
                    return;
				}
				else if (state == 5001)
				{
                    // The consumed monster is removed locally and the picker is closed; execution
                    // continues below.
                    UserInfoJH.userMonsters.Remove(this.selectedUsMid);
                    this.comSelectUI.noClick();
				}
                if (this.currentWpId == "1101" || this.currentWpId == "1102" || this.currentWpId == "1103")
                {
                    UserInfoJH.userMonsters.Remove(this.selectedUsMid);
                }
				// The animation must start before the removal, since ShowEvolution reads the
				// monster's mid from userMonsters.
				if (int.Parse(this.currentWpId) >= 7001 && int.Parse(this.currentWpId) <= 7007)
				{
                    this.ShowEvolution(UserInfoJH.userMonsters[this.selectedUsMid].mid, this.currentWpId, jd["newSkId"].ToString(), jd["remsg"].ToString());
					UserInfoJH.userMonsters.Remove(this.selectedUsMid);
                    comSelectUI.noClick() ;
				}
                // A returned item opens the reward dialog; otherwise any returned monster is added
                // to the user's monsters.
                JsonData wpData = JHJsonUtils.optionJson(jd, "wpData");
				if (wpData != null)
				{
					JsonData wps = new JsonData();
					wps.Add(wpData);
					this.UM.wuPinJLDig.showWuPin(wps);
				}
				else
				{
                    JsonData newMos = JHJsonUtils.optionJson(jd, "newMos");
					if (newMos != null)
					{
						JHDataTools.addUsMonster(newMos);
					}
				}
			}
		}
	}

	/// <summary>
	/// An empty slot has a null usWpId and only logs. Otherwise the clicked item's key, type and
	/// template id are stored for the use and sell paths, and the dialog is filled.
	/// </summary>
	public void wuPinClick(int index)
	{
        this.currentUsWpId = this.backpacks[index].usWpId;
        if (this.currentUsWpId == null)
        {
            Debug.Log("该位置没有物品");
        }
        else
        {
            WupinData wupinData = UserInfoJH.userWupinList[this.backpacks[index].usWpId];
            this.zbType = wupinData.type;
            this.currentWpId = wupinData.wpId;
            string zhuangBeiShuXing = JHDataTools.getZhuangBeiShuXing(wupinData);
            string equippedMark = string.Empty;
            // Marks items attached to a monster, which is any guaiWuId other than "0".
            if (wupinData.guaiWuId != "0")
            {
                equippedMark = "(已装备)";
            }
            this.desName.text = wupinData.name + equippedMark;
            // A buy price of 0 is shown as "-".
            if (wupinData.gouMaiGod == 0)
            {
                this.desGod.text = "购价:-";
            }
            else
            {
                this.desGod.text = "购价:" + wupinData.gouMaiGod.ToString();
            }
            this.zbPinZhiTxt.text = JhDataInfo.getZhuangBeiPinJi(wupinData.wpLevel);
            this.desTypt.text = "类型:" + wupinData.type;
            this.desDescript.text = wupinData.description + "\n<color=#0EFF00FF>" + zhuangBeiShuXing + "</color>";
            if (wupinData.type == "盘古石")
            {
                // The second '|'-separated field is a skill id; "x|-1" gives "-1" and adds
                // nothing. Split without a '|' leaves one element, and [1] throws.
                string skillId = wupinData.skils.Split(new char[]{'|'})[1];
                if (skillId != "-1")
                {
                    this.desDescript.text = this.desDescript.text + "(" + UserInfoJH.Skills[skillId].race + ")\n" + UserInfoJH.Skills[skillId].description;
                }
            }
            // Copies the sprite from the slot's "wuPinIcon" child, so every slot prefab needs that
            // child.
            this.desWpTitleImage.overrideSprite = this.backPackParent.GetChild(index).Find("wuPinIcon").GetComponent<Image>().sprite;
            this.desDialog.SetActive(true);
        }
	}

	/// <summary>
	/// Clearing stops at the first slot already showing wupDefault, treating every slot after it as
	/// empty; the fill below writes items contiguously from slot 0.
	/// </summary>
	public void openDaoju()
	{
		this.desTxtbt.text = "使用";
		this.isDaoju = true;
		this.propBtImage.enabled = true;
		this.equipmentBtImage.enabled = false;
		for (int i = 0; i < 64; i++)
		{
			Image image = this.backpacks[i].wpBt.image;
			if (image.sprite != this.wupDefault)
			{
				image.sprite = this.wupDefault;
			}
			else
			{
				break;
			}
			this.backpacks[i].wpNum.gameObject.SetActive(false);
			this.backpacks[i].usWpId = null;
			this.backpacks[i].wpName.text = string.Empty;
		}
		int slot = 0;
		foreach (WupinData current in this.daoju.Values)
		{
			// At most 64 items are shown; with 70 items, slots 0–63 are filled and six are left
			// out.
			if (slot > 63)
			{
				break;
			}
			Image image2 = this.backpacks[slot].wpBt.image;
			image2.sprite = JhUtils.getWuPiIcon(current.wpId, false);
			this.backpacks[slot].wpName.text = current.name;
			this.backpacks[slot].usWpId = current.uWpId;
			if (current.count > 1)
			{
				this.backpacks[slot].wpNum.text = current.count.ToString();
				backpacks[slot].wpNum.gameObject.SetActive(true);
			}
			slot++;
		}
	}

	/// <summary>
	/// Same fill as openDaoju, but all 64 slots are cleared without stopping early.
	/// </summary>
	public void openZhuangbei()
	{
        this.isDaoju = false;
        this.desTxtbt.text = "装备";
		this.propBtImage.enabled = false;
		this.equipmentBtImage.enabled = true;
        for (int i = 0; i < 64; i++)
        {
            Image image = this.backpacks[i].wpBt.image;
            if (image.sprite != this.wupDefault)
            {
                image.sprite = this.wupDefault;
            }
            this.backpacks[i].wpNum.gameObject.SetActive(false);
            this.backpacks[i].usWpId = null;
            this.backpacks[i].wpName.text = string.Empty;
        }
        int slot = 0;
        foreach (WupinData current in this.zhuangbei.Values)
        {
            if (slot >= 64)
            {
                break;
            }
            Image image2 = this.backpacks[slot].wpBt.image;
            image2.sprite = JhUtils.getWuPiIcon(current.wpId, false);
            this.backpacks[slot].wpName.text = current.name;
            this.backpacks[slot].usWpId = current.uWpId;
            if (current.count > 1)
            {
                this.backpacks[slot].wpNum.text = current.count.ToString();
                this.backpacks[slot].wpNum.gameObject.SetActive(true);
            }
            slot++;
        }
	}

	/// <summary>
	/// Items with wpLevel above 3 need confirmation, with goChuShou as the confirm callback. Level
	/// 4 prompts, while level 3 sells at once.
	/// </summary>
	public void chushou()
	{
        if (UserInfoJH.userWupinList[this.currentUsWpId].wpLevel > 3)
        {
            this.UM.dialogisOK.openDialog("该物品极其珍贵，确定卖出？", "卖出", "取消", new DialogisOK.DialogDelegate(this.goChuShou), null);
        }
        else
        {
            this.goChuShou();
        }
	}

	/// <summary>
	/// Sends only the encrypted item key; the reply goes to maichu_resultHandler.
	/// </summary>
	private void goChuShou()
	{
		this.UM.loding.showLoding();
		HtppUtil htppUtil = new HtppUtil();
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("id", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
		htppUtil.resultHandler += new HtppUtil.ResultEvent(this.maichu_resultHandler);
		htppUtil.post(AppGlobal.SERVER_IP + ServerAction.chuShou, wWWForm);
	}

	private void maichu_resultHandler(WWW www, JsonData jd)
	{
		this.UM.loding.closeLoding();
		if (www.error != null)
		{
			this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		}
		else if (jd == null)
		{
			Debug.Log("json空的");
		}
		else
		{
            // The server message is shown whatever the state. On state "1" one unit is removed
            // locally, the same tab is rebuilt and the gold label is updated.
            this.UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() == "1")
			{
				this.UM.playAudio(this.UM.audioManager.b_god, false);
                JHDataTools.removeUserWuPin(this.currentUsWpId, 1);
				if (this.isDaoju)
				{
					base.StartCoroutine(this.initBackPacks(true, false));
				}
				else
				{
					base.StartCoroutine(this.initBackPacks(false, false));
				}
                string text = jd["jinbi"].ToString();
				this.UM.jinBi.text = text;
			}
		}
	}

	/// <summary>
	/// Resets the choice before loading the "dialog/selectMo" prefab under this panel. battleEnter
	/// is the confirm callback and closeSelectMons the close callback.
	/// </summary>
	private void showSelectMons()
	{
		this.selectedUsMid = "-1";
		this.comSelectUI = UnityEngine.Object.Instantiate<CoMonSelectUI>(UnityEngine.Resources.Load<CoMonSelectUI>("dialog/selectMo"));
		this.comSelectUI.transform.SetParent(base.transform, false);
        this.comSelectUI.showComSelectUI(new CoMonSelectUI.coMonSelcttOk(this.battleEnter), new UnityEngine.Events.UnityAction(this.closeSelectMons), "请选择生物");
	}

	/// <summary>
	/// The animation is parented under "Window/dialog", so it stays visible when this panel is
	/// hidden.
	/// </summary>
	private void ShowEvolution(string monId, string wpId, string skillId, string msg)
	{
		this.evolutionAnim = UnityEngine.Object.Instantiate<evolution>(UnityEngine.Resources.Load<evolution>("dialog/EnhancedAnim"));
		this.evolutionAnim.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
		this.evolutionAnim.AnimBegin(monId, wpId, skillId, msg);
	}

	/// <summary>
	/// "-1" means nothing was picked; any other id re-runs dialogOkClickOk, which now passes the
	/// monster check.
	/// </summary>
	public void battleEnter(string selectId)
	{
		this.selectedUsMid = selectId;
		if (this.selectedUsMid == "-1")
		{
			AppGlobal.UM.messageRect.showMessage("您还未选择生物！");
		}
		else
		{
			this.dialogOkClickOk();
		}
	}

	/// <summary>
	/// Clearing the choice makes the next monster-bound use open the picker again.
	/// </summary>
	public void closeSelectMons()
	{
		this.selectedUsMid = "-1";
	}
}
