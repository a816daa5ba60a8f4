/*
 * Runs a two-tab storage screen that moves items and creatures between a paged warehouse held on
 * the server and the player's locally cached inventory. Opening the screen selects the item tab.
 * Each tab switch or warehouse page change posts an encrypted page/type form, and its reply
 * handler rebuilds the warehouse grid from the reply's "result" array and the backpack grid from
 * the UserInfoJH collections. Clicking a slot stores its id in currentId and opens StoreDialog,
 * whose confirm callback posts a store or take request. On success the handler redraws the
 * warehouse from the reply, updates the local collections and re-pages the backpack. Asking for a
 * warehouse page above the unlocked count starts a diamond-priced unlock flow instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class StoreHouse : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned for every item slot in both grids. Creature slots clone model instead.
    /// </summary>
    public WuPinGmselect wupinItemGm;
    public CkswModel model;
    public Transform cangKuParent, backPackParent;
    public Sprite wupDefault;
    public Text pageText;
    public StoreDialog sDialog;
    public Text ckTitle;
    public Transform[] btnTrs;
    public GridLayoutGroup ckLayOut, backLayOut;
    private Image wPBtImage, monBtImage;
    public Sprite currentBtImage, unlockBtImage, lockBtImage;
    public Image[] cangKuBtImages;

    /// <summary>
    /// These values are sent as the request "type" field and compared with the reply's "type", so
    /// they must match what the server uses.
    /// </summary>
    private string[] types = { "wupin", "monster" };
    /// <summary>
    /// Stays empty until the first successful load reply and is set only in the load handlers, so a
    /// failed request leaves the previous tab active.
    /// </summary>
    private string currentType = string.Empty;
    /// <summary>
    /// Slot objects of the current backpack page in grid order; the fill loops index it by position
    /// within the page.
    /// </summary>
    private List<GameObject> backChilds = new List<GameObject>();
    /// <summary>
    /// "-1" means nothing is selected; readyToStore and getThingsFromCK refuse to open the dialog
    /// while it holds this value.
    /// </summary>
    private string currentId = "-1";
    /// <summary>
    /// 1-based warehouse page. It is also sent with store and take requests so that the reply
    /// carries this page's contents for redrawing.
    /// </summary>
    private int currentPage = 1;
    /// <summary>
    /// Number of unlocked warehouses, read from the server's "maxpage"; unlocking stops at 5,
    /// matching the five page buttons.
    /// </summary>
    private int _maxckpage = 1;
    private int currentBackPackPage = 1;
    /// <summary>
    /// Slots per page: 28 in the backpack grid and 16 in the warehouse grid, for both tabs.
    /// </summary>
    private int wpbackPackNum = 28, wpckNum = 16;
    private int swbackPackNum = 28, swckNum = 16;
    /// <summary>
    /// Total eligible backpack items, counted by initWuPinBackPack and used for the item page
    /// count.
    /// </summary>
    private int canWpCt = 0;

    void OnEnable()
    {
        // The button images are fetched before clickWP because the load handlers toggle them.
        wPBtImage = btnTrs[0].GetComponent<Image>();
        monBtImage = btnTrs[1].GetComponent<Image>();
        // If the screen is re-enabled while the item tab is already current, clickWP returns at
        // once and nothing is reloaded.
        clickWP();
    }

    public void clickWP()
    {
        // Already on the item tab, so no request is sent.
        if (currentType == types[0])
        {
            // 打开当前界面
            return;
        }
        //请求
        currentPage = 1;
        initWupin("1", this.types[0]);
    }

    public void clickMon()
    {
        if (currentType == types[1])
        {
            // 打开当前界面
            return;
        }
        //請求
        currentPage = 1;
        initMon("1", this.types[1]);
    }

    void reloadBack()
    {
        int pageNum = 0;
        if (currentType == types[0])
        {
            // Ceiling division. With 30 items and 28 per page, 30 % 28 = 2, so the page count is
            // 30 / 28 + 1 = 2 and the label reads "1/2".
            pageNum = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : canWpCt / wpbackPackNum + 1;
        }
        else
        {
            int modCt = getMonCount();
            pageNum = modCt % swbackPackNum == 0 ? modCt / swbackPackNum : modCt / swbackPackNum + 1;
        }
        // With no eligible entries the count is 0, which is shown as one page.
        if (pageNum <= 0) { pageNum = 1; }
        pageText.text = currentBackPackPage + "/" + pageNum;
    }

    /// <summary>
    /// currentBtNum is 1-based and indexes cangKuBtImages, so it must be between 1 and 5. For
    /// example, with max 3 and current 2: buttons 0 and 2 get the unlocked sprite at height 85,
    /// button 1 becomes the tall 110 current button, and buttons 3 and 4 are locked at 85.
    /// </summary>
    void initCangKuBtImage(int maxBtNum, int currentBtNum = 1)
    {
        for (int i = 0; i < 5; i++)
        {
            if (i < maxBtNum)
            {
                cangKuBtImages[i].overrideSprite = unlockBtImage;
                // The current button is skipped here so that it is not shrunk before it is resized
                // to 110 below.
                if (i != currentBtNum - 1)
                    cangKuBtImages[i].rectTransform.DOSizeDelta(new Vector2(45, 85), 0.3f).SetEase(Ease.OutSine);
            }
            else
            {
                cangKuBtImages[i].overrideSprite = lockBtImage;
                cangKuBtImages[i].rectTransform.DOSizeDelta(new Vector2(45, 85), 0.3f).SetEase(Ease.OutSine);
            }
        }
        cangKuBtImages[currentBtNum - 1].overrideSprite = currentBtImage;
        cangKuBtImages[currentBtNum - 1].rectTransform.DOSizeDelta(new Vector2(45, 110), 0.3f).SetEase(Ease.OutSine);
    }

    void initWupin(string page, string type)
    {
        // Every result handler closes this loading overlay first, whatever the outcome.
        AppGlobal.UM.loding.showLoding();

        HtppUtil htpp = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("page", JHCodeUtil.Encrypt(page, AppGlobal.MMKey));
        form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        // The handler is attached before posting so the reply cannot be missed.
        htpp.resultHandler += this.wupinCK_resultHandler;
        htpp.post(AppGlobal.SERVER_IP + ServerAction.wupinCK, form);
    }

    void wupinCK_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // Checks run in order: network error, then missing JSON, then a state other than "1"
        // (which shows the server's msg). Tab state changes only after all three pass.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        currentType = types[0];
        // Each successful warehouse load resets the backpack to its first page.
        currentBackPackPage = 1;
        ckTitle.text = "物品仓库";
        wPBtImage.enabled = true;
        monBtImage.enabled = false;

        _maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
        // The page buttons are redrawn before the grids, using the new maxpage and the page that
        // was just requested.
        initCangKuBtImage(_maxckpage, currentPage);
        initWuPinCk(jd);
        initWuPinBackPack();
        reloadBack();
    }

    void initMon(string page, string type)
    {
        AppGlobal.UM.loding.showLoding();

        HtppUtil htpp = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("page", JHCodeUtil.Encrypt(page, AppGlobal.MMKey));
        form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        htpp.resultHandler += this.monCK_resultHandler;
        htpp.post(AppGlobal.SERVER_IP + ServerAction.monCK, form);
    }

    void monCK_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        currentType = this.types[1];
        currentBackPackPage = 1;
        ckTitle.text = "生物仓库";
        wPBtImage.enabled = false;
        monBtImage.enabled = true;

        _maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
        initCangKuBtImage(_maxckpage, currentPage);
        initMonCk(jd);
        initMonBackPack();
        reloadBack();
    }

    void clearCangKu()
    {
        foreach (Transform child in cangKuParent)
        {
            Destroy(child.gameObject);
        }
    }

    void clearBackPack()
    {
        foreach (Transform child in backPackParent)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Always builds 16 slots. The first result.Count slots are filled; the rest keep the default
    /// sprite and get no click listener. Entries past the sixteenth are not shown.
    /// </summary>
    void initWuPinCk(JsonData jd)
    {
        clearCangKu();
        JsonData jsonArray = jd["result"];
        for (int i = 0; i < wpckNum; i++)
        {
            #region 循环体
            // usWpId and the count label are cleared so that empty slots carry no id.
            WuPinGmselect gm = Instantiate(wupinItemGm) as WuPinGmselect;
            gm.usWpId = null;
            gm.transform.SetParent(cangKuParent, false);
            gm.wpBt.image.sprite = wupDefault;
            gm.wpNum.gameObject.SetActive(false);
            if (i < jsonArray.Count)
            {
                JsonData json = jsonArray[i];
                WupinData wpData = JHDataTools.getWuPinObj(json);

                string id = json["ckid"].ToString();
                string wpid = json["wupinId"].ToString();
                string name = json["name"].ToString();
                string des = json["description"].ToString() + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing(wpData) + "</color>";
                if (wpData.type == "盘古石")
                {
                    // skils is split on '|' and its second part is used as a key into
                    // UserInfoJH.Skills; "-1" means no skill is attached.
                    string sillStr = wpData.skils.Split('|')[1];
                    if (sillStr != "-1")
                    {
                        des += "(" + UserInfoJH.Skills[sillStr].race + ")\n" + UserInfoJH.Skills[sillStr].description;
                    }
                }

                string grade = JhDataInfo.getZhuangBeiPinJi(wpData.wpLevel);
                string type = "类型:" + wpData.type;
                string gold = string.Empty;
                string goumai = json["gouMaiGod"].ToString();
                // A purchase price of "0" is shown as a dash.
                if (goumai == "0")
                {
                    gold = "购价:-";
                }
                else
                {
                    gold = "购价:" + goumai;
                }
                int ct = JHJsonUtils.optionInt(json, "count");

                gm.usWpId = id;
                gm.wpBt.image.overrideSprite = JhUtils.getWuPiIcon(wpid);
                gm.wpName.gameObject.SetActive(true);
                gm.wpName.text = name;
                bool show = false;
                // The count label is shown only for stacks larger than one, and the same flag is
                // passed to the dialog.
                if (ct > 1)
                {
                    gm.wpNum.gameObject.SetActive(true);
                    show = true;
                }
                gm.wpNum.text = ct.ToString();
                Button button = gm.GetComponent<Button>();
                // The closure captures this iteration's locals, so each slot opens the dialog with
                // its own values. The warehouse ckid becomes currentId, and that is what getThings
                // sends.
                button.onClick.AddListener(delegate ()
                {
                    currentId = id;
                    getThingsFromCK(wpid, name, des, grade, type, gold, show, null);
                });
            }
            #endregion
        }
    }

    /// <summary>
    /// Builds a full page of empty slots first. It then walks userWupinList in enumeration order,
    /// skipping entries whose guaiWuId is not "0", and fills only the eligible entries whose
    /// running index falls in [start, end). On page 2, start is 28 and end is 56, so the 30th
    /// eligible item (forCount 29) goes into slot 1.
    /// </summary>
    void initWuPinBackPack()
    {
        clearBackPack();
        backChilds.Clear();
        for (int i = 0; i < wpbackPackNum; i++)
        {
            WuPinGmselect gm = Instantiate(wupinItemGm) as WuPinGmselect;
            gm.usWpId = null;
            gm.transform.SetParent(backPackParent, false);
            gm.wpBt.image.sprite = wupDefault;
            gm.wpNum.gameObject.SetActive(false);
            backChilds.Add(gm.gameObject);
        }

        int forCount = 0;
        int currentStart = wpbackPackNum * (currentBackPackPage - 1);
        int currentEnd = wpbackPackNum * currentBackPackPage;
        foreach (WupinData wpData in UserInfoJH.userWupinList.Values)
        {
            if (wpData.guaiWuId != "0")
            {
                continue;
            }
            if (forCount < currentEnd && forCount >= currentStart)
            {
                int index = forCount - currentStart;
                WuPinGmselect gm = backChilds[index].GetComponent<WuPinGmselect>();
                gm.usWpId = wpData.uWpId;
                gm.wpBt.image.overrideSprite = JhUtils.getWuPiIcon(wpData.wpId);
                gm.wpName.text = wpData.name;
                gm.wpName.gameObject.SetActive(true);
                if (wpData.count > 1)
                {
                    gm.wpNum.text = wpData.count.ToString();
                    gm.wpNum.gameObject.SetActive(true);
                }
                Button button = gm.GetComponent<Button>();
                button.onClick.AddListener(delegate ()
                {
                    // This reads the backpack key (usWpId) rather than a catalogue id, because
                    // readyToStore looks currentId up in userWupinList.
                    currentId = gm.usWpId;
                    readyToStore();
                });
            }
            // This counter advances for every eligible item, not only the ones shown, so it ends
            // at the total eligible count.
            forCount++;
        }
        canWpCt = forCount;
        reloadBack();
    }

    /// <summary>
    /// Same layout as the item warehouse, but with 16 creature slots.
    /// </summary>
    void initMonCk(JsonData jd)
    {
        clearCangKu();
        JsonData jsonArray = jd["result"];
        for (int i = 0; i < swckNum; i++)
        {
            CkswModel model = Instantiate(this.model) as CkswModel;
            model.transform.SetParent(cangKuParent, false);
            model.modelButtn.image.overrideSprite = wupDefault;
            if (i < jsonArray.Count)
            {
                JsonData json = jsonArray[i];
                // The entry's "id" field is overwritten with "0" before it is parsed; the parsed
                // Monsters object is used only by the dialog.
                json["id"] = "0";
                Monsters monster = JHDataTools.getMonster(json);
                string id = json["ckid"].ToString();
                string name = json["name"].ToString();
                int level = JHJsonUtils.optionInt(json, "level");
                string mid = json["mid"].ToString();
                model.moName.text = name;
                model.lv.text = "Lv" + level;
                model.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon(mid);
                model.model.SetActive(true);
                // float.Parse throws if pingJia is not numeric.
                model.moPinZhi.text = JhDataInfo.getPingJia(float.Parse(json["pingJia"].ToString()));
                // These text fields stay empty for creatures; the dialog receives the Monsters
                // object instead.
                string des = string.Empty;
                string grade = string.Empty;
                string type = string.Empty;
                string gold = string.Empty;
                model.modelButtn.onClick.AddListener(delegate ()
                {
                    currentId = id;
                    getThingsFromCK(mid, name, des, grade, type, gold, false, monster);
                });
            }
        }
    }

    /// <summary>
    /// Creatures with pkPostion greater than 0 are skipped, using the same rule as getMonCount, so
    /// the slot indexes and the page count agree. Unlike the item version, this method does not
    /// update a stored count or the page label.
    /// </summary>
    void initMonBackPack()
    {
        clearBackPack();
        backChilds.Clear();
        for (int i = 0; i < swbackPackNum; i++)
        {
            CkswModel model = Instantiate(this.model) as CkswModel;
            model.transform.SetParent(backPackParent, false);
            model.modelButtn.image.overrideSprite = wupDefault;
            backChilds.Add(model.gameObject);
        }

        int forCount = 0;
        int currentStart = swbackPackNum * (currentBackPackPage - 1);
        int currentEnd = swbackPackNum * currentBackPackPage;
        foreach (Monsters monster in UserInfoJH.userMonsters.Values)
        {
            if (monster.pkPostion > 0)
            {
                continue;
            }
            if (forCount < currentEnd && forCount >= currentStart)
            {
                int index = forCount - currentStart;
                CkswModel model = backChilds[index].GetComponent<CkswModel>();
                model.moName.text = monster.name;
                model.lv.text = "Lv" + monster.level;
                model.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon(monster.mid);
                string id = monster.userMoId;
                model.model.SetActive(true);
                model.moPinZhi.text = JhDataInfo.getPingJia(monster.pingJia);
                model.modelButtn.onClick.AddListener(delegate ()
                {
                    currentId = id;
                    readyToStore();
                });
            }
            forCount++;
        }
    }

    //点击3，跳转页数
    public void nextCK(int cangKuNum)
    {
        if (cangKuNum > _maxckpage)
        {
            this.cangkushengji();
            return;
        }
        if (currentPage == cangKuNum)
        {
            return;
        }
        currentPage = cangKuNum;
        Debug.Log("111" + this.currentType);
        //请求
        switch (this.currentType)
        {
            case "wupin":
                initWupin(currentPage.ToString(), this.currentType);
                break;
            case "monster":
                initMon(currentPage.ToString(), this.currentType);
                break;
        }
    }

    public void nextBackPack()
    {
        int pageNum = 0;
        if (currentType == types[0])
        {
            pageNum = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : canWpCt / wpbackPackNum + 1;
        }
        else
        {
            int modCt = getMonCount();
            pageNum = modCt % swbackPackNum == 0 ? modCt / swbackPackNum : modCt / swbackPackNum + 1;
        }
        // The page is incremented first and then clamped. With 2 pages, going from page 2 to page
        // 3 is pulled back to 2 with a message, and the grid is not rebuilt.
        currentBackPackPage += 1;
        if (currentBackPackPage > pageNum)
        {
            currentBackPackPage = pageNum;
            AppGlobal.UM.messageRect.showMessage("已经是背包最后一页了!");
            return;
        }
        pageText.text = currentBackPackPage + "/" + pageNum;
        if (currentType == types[0])
        {
            this.initWuPinBackPack();
        }
        else
        {
            this.initMonBackPack();
        }
    }

    /// <summary>
    /// Counts creatures whose pkPostion is 0 or less; it is recomputed on every call, so it always
    /// reflects the current collection.
    /// </summary>
    int getMonCount()    //获取未派遣去任务的生物数量
    {
        int place = 0;
        foreach (Monsters monster in UserInfoJH.userMonsters.Values)
        {
            if (monster.pkPostion > 0)
            {
                continue;
            }
            place++;
        }
        return place;
    }

    public void lastBackPack()
    {
        int pageNum = 0;
        if (currentType == types[0])
        {
            pageNum = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : canWpCt / wpbackPackNum + 1;
        }
        else
        {
            int modCt = getMonCount();
            pageNum = modCt % swbackPackNum == 0 ? modCt / swbackPackNum : modCt / swbackPackNum + 1;
        }
        // Decrements and clamps at 1; on page 1 only the message is shown.
        currentBackPackPage -= 1;
        if (currentBackPackPage < 1)
        {
            currentBackPackPage = 1;
            AppGlobal.UM.messageRect.showMessage("已经是背包第一页了!");
            return;
        }
        pageText.text = currentBackPackPage + "/" + pageNum;
        if (currentType == types[0])
        {
            this.initWuPinBackPack();
        }
        else
        {
            this.initMonBackPack();
        }
    }

    /// <summary>
    /// Called after a store or take has changed the local collections, with the type taken from the
    /// reply. It clamps the backpack page into 1..pageNum and redraws. The item count here is
    /// canWpCt from the previous draw; initWuPinBackPack then recounts, and its reloadBack rewrites
    /// the label.
    /// </summary>
    public void updateBackPackWithPage(string type)
    {
        int pageNum = 0;
        if (type == types[0])
        {
            pageNum = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : canWpCt / wpbackPackNum + 1;
        }
        else
        {
            int modCt = getMonCount();
            pageNum = modCt % swbackPackNum == 0 ? modCt / swbackPackNum : modCt / swbackPackNum + 1;
        }
        if (pageNum < 1) { pageNum = 1; }
        if (currentBackPackPage > pageNum)
        {
            currentBackPackPage = pageNum;
        }
        if (currentBackPackPage < 1) { currentBackPackPage = 1; }
        pageText.text = currentBackPackPage + "/" + pageNum;
        if (type == types[0])
        {
            this.initWuPinBackPack();
        }
        else
        {
            this.initMonBackPack();
        }
    }

    public void exitCK()
    {
        // Destroys the whole screen object, not just this component.
        Destroy(gameObject);
    }

    /// <summary>
    /// Called from backpack slot listeners after currentId has been set. It looks the id up in the
    /// collection for the current tab and builds the dialog text in the same format as the
    /// warehouse slots, with storeThings as the confirm callback.
    /// </summary>
    public void readyToStore()
    {
        if (currentId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("对不起,请先选择要存储的物品!");
            return;
        }

        string mType = "0";
        string wpName = string.Empty;
        string wpDes = string.Empty;
        string gradeName = string.Empty;
        string typeName = string.Empty;
        string goldNum = string.Empty;
        bool show = false;
        Monsters monster = null;
        if (currentType == types[0])
        {
            if (!UserInfoJH.userWupinList.ContainsKey(currentId))
            {
                AppGlobal.UM.messageRect.showMessage("对不起,你选中的物品不存在!");
                return;
            }
            WupinData wpData;
            UserInfoJH.userWupinList.TryGetValue(currentId, out wpData);
            // The first dialog argument is the catalogue id (wpId or mid), not currentId.
            mType = wpData.wpId;
            wpName = wpData.name;
            wpDes = wpData.description + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing(wpData) + "</color>";
            if (wpData.type == "盘古石")
            {
                string sillId = wpData.skils.Split('|')[1];
                if (sillId != "-1")
                {
                    wpDes += "(" + UserInfoJH.Skills[sillId].race + ")\n" + UserInfoJH.Skills[sillId].description;
                }
            }
            gradeName = JhDataInfo.getZhuangBeiPinJi(wpData.wpLevel);
            typeName = "类型:" + wpData.type;
            goldNum = string.Empty;
            if (wpData.gouMaiGod == 0)
            {
                goldNum = "购价:-";
            }
            else
            {
                goldNum = "购价:" + wpData.gouMaiGod.ToString();
            }
            if (wpData.count > 1)
            {
                show = true;
            }
        }
        else
        {
            if (!UserInfoJH.userMonsters.ContainsKey(currentId))
            {
                AppGlobal.UM.messageRect.showMessage("对不起,你选中的生物不存在!");
                return;
            }
            UserInfoJH.userMonsters.TryGetValue(currentId, out monster);
            mType = monster.mid;
            wpName = monster.name;
        }
        sDialog.openDialog(mType, wpName, wpDes, gradeName, typeName, goldNum, "存入", "取消", show, currentType, monster, new StoreDialog.storeDialogDelegate(storeThings));
    }

    /// <summary>
    /// The count string comes from the dialog, and int.Parse throws if it is not numeric. An item
    /// whose count is 0 skips the upper-bound check.
    /// </summary>
    void storeThings(string count = "1")
    {
        if (int.Parse(count) <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("存储数量必须大于0!");
            return;
        }
        if (currentType == types[0])
        {
            WupinData wpData = UserInfoJH.userWupinList[currentId];
            if (wpData.count != 0 && int.Parse(count) > wpData.count)
            {
                AppGlobal.UM.messageRect.showMessage("存储数量不能大于拥有数量");
                return;
            }
        }

        AppGlobal.UM.loding.showLoding();

        HtppUtil htpp = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("page", JHCodeUtil.Encrypt(currentPage.ToString(), AppGlobal.MMKey));
        form.AddField("sid", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        form.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
        form.AddField("count", JHCodeUtil.Encrypt(count, AppGlobal.MMKey));
        htpp.resultHandler += this.storeThings_resultHandler;
        htpp.post(AppGlobal.SERVER_IP + ServerAction.storeThings, form);
    }

    void storeThings_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        // The server's msg is shown whatever the state.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            string type = jd["type"].ToString();
            if (type == types[0])
            {
                initWuPinCk(jd);
                // needCount is taken as the number stored. Holding 5 and storing 2 leaves 3;
                // storing 5 or more removes the entry. Creatures are always removed whole.
                int count = JHJsonUtils.optionInt(jd, "needCount");
                WupinData wPData = UserInfoJH.userWupinList[currentId];
                if (count >= wPData.count)
                {
                    UserInfoJH.userWupinList.Remove(currentId);
                }
                else
                {
                    wPData.count = wPData.count - count;
                    UserInfoJH.userWupinList[currentId] = wPData;
                }
            }
            else
            {
                initMonCk(jd);
                UserInfoJH.userMonsters.Remove(currentId);
            }
            updateBackPackWithPage(type);
        }
        else if (jd["state"].ToString() == "2" && _maxckpage < 5)
        {
            cangkushengji();
        }
    }

    /// <summary>
    /// id is the catalogue id (wpid or mid) used by the dialog; the warehouse record id has already
    /// been stored in currentId by the slot listener.
    /// </summary>
    public void getThingsFromCK(string id,string name,string des,string grade,string type,string gold,bool show,Monsters m)
    {
        if (currentId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("对不起,请先选择要取出的物品!");
            return;
        }
        sDialog.openDialog(id, name, des, grade, type, gold, "取出", "取消", show, currentType, m, new StoreDialog.storeDialogDelegate(getThings));
    }

    /// <summary>
    /// Only the lower bound is checked here; nothing local limits how many may be taken.
    /// </summary>
    void getThings(string count = "1")
    {
        if (int.Parse(count) <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("提取数量必须大于0!");
            return;
        }
        AppGlobal.UM.loding.showLoding();

        HtppUtil htpp = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("page", JHCodeUtil.Encrypt(currentPage.ToString(), AppGlobal.MMKey));
        form.AddField("sid", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        form.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
        form.AddField("count", JHCodeUtil.Encrypt(count, AppGlobal.MMKey));
        htpp.resultHandler += this.getThings_resultHandler;
        htpp.post(AppGlobal.SERVER_IP + ServerAction.getStoreThings, form);
    }

    void getThings_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        string type = jd["type"].ToString();
        if (type == types[0])
        {
            initWuPinCk(jd);
            JsonData result = jd["data"];
            // Taken items are merged into the local inventory by addUserWuPins; a taken creature
            // is parsed from "data" and added under its userMoId.
            JHDataTools.addUserWuPins(result);
        }
        else
        {
            initMonCk(jd);
            JsonData result = jd["data"];
            Monsters monster = JHDataTools.getMonster(result);
            UserInfoJH.userMonsters.Add(monster.userMoId, monster);
        }
        updateBackPackWithPage(type);
    }

    void closeEff()
    {
        // Puts the selection back to the "-1" no-selection value.
        currentId = "-1";
    }

    //仓库升级
    public void cangkushengji()
    {
        if (_maxckpage>= 5)
        {
            AppGlobal.UM.messageRect.showMessage("你已经解锁了所有仓库，无法再进行解锁");
            return;
        }
        // The diamond balance is read by parsing the displayed UI text, so int.Parse throws if
        // that text is not an integer.
        int zuanShi = int.Parse(AppGlobal.UM.zuanShi.text);
        // Works out to 100 times the unlocked count: with 2 unlocked, (2 - 1) * 100 + 100 = 200
        // diamonds.
        int needz = (_maxckpage - 1) * 100 + 100;
        if (needz > zuanShi)
        {
            AppGlobal.UM.messageRect.showMessage("对不起，解锁仓库需要" + needz + "钻石！");
            return;
        }
        string str = currentType == types[0] ? "<color=yellow>物品</color>" : "<color=yellow>生物</color>";
        AppGlobal.UM.dialogisOK.openDialog("是否花费" + needz + "钻石解锁下一个" + str + "仓库", "确定", "取消", () =>
        {
            // currentType is checked when the player confirms, not when the dialog opens.
            if (currentType == types[0])
            {
                this.wpCkSj();
            }
            else
            {
                this.swCkSj();
            }
        });
    }

    //物品仓库升级
    void wpCkSj()
    {
        // Sends an empty form; the reply carries the new maxpage and diamond balance.
        AppGlobal.UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm form = new WWWForm();
        htpp.resultHandler += this.wpCangKuShengJi_resultHandler;
        htpp.post(AppGlobal.SERVER_IP + ServerAction.wpCkSj, form);
    }
    //生物仓库升级
    void swCkSj()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm form = new WWWForm();
        htpp.resultHandler += this.swCangKuShengJi_resultHandler;
        htpp.post(AppGlobal.SERVER_IP + ServerAction.swCkSj, form);
    }

    /// <summary>
    /// On success it redraws the page buttons with the new maxpage, keeping the current page, and
    /// shows the new diamond total. The warehouse grid is not reloaded.
    /// </summary>
    void wpCangKuShengJi_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            _maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
            initCangKuBtImage(_maxckpage, currentPage);

            AppGlobal.UM.zuanShi.text = JHJsonUtils.optionString(jd, "zuanshi");
        }
    }
    /// <summary>
    /// Mirrors the item unlock handler for the creature warehouse, with the same state check and
    /// the same updates to the buttons and diamond text.
    /// </summary>
    void swCangKuShengJi_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            _maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
            initCangKuBtImage(_maxckpage, currentPage);

            AppGlobal.UM.zuanShi.text = JHJsonUtils.optionString(jd, "zuanshi");
        }
    }
}
