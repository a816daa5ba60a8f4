/*
 * Runs a three-slot team screen: the player fills positions 1 to 3 with their own monsters, starts
 * a match, then polls the server until each fight is ready and plays it. OnEnable loads the saved
 * team. A slot click opens a selection dialog, then a confirmation, then a battle request that
 * records the pick. Matching fills the left and right icon rows and starts a poll every 2 seconds.
 * When the server reports a fight, a 3-second countdown runs and the fight starts. After a fight
 * that is not the last one, polling resumes; after the last one, the reward is shown and the view
 * closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class KofFifger : MonoBehaviour
{
    public GameObject pingBiBtn;
    /// <summary>
    /// The original parent of showUI, saved in Awake so closeShowUI can put the view back after
    /// closeVsInPk has moved it under the fight controller.
    /// </summary>
    private Transform parent;

    private Transform leftPanel;
    private Transform rightPanel;
    private Transform leftCurrent;
    private Transform rightCurrent;

    private Text remainingNumber;

    /// <summary>
    /// Maps a position (1 to 3) to the id of the monster placed there. It is filled from the
    /// server's playerMonids and after a successful battle request. No shown code removes a key, so
    /// an occupied slot stays locked until the panel reloads.
    /// </summary>
    public Dictionary<int, string> kofFighers = new Dictionary<int, string>();
    /// <summary>
    /// Slot picked by modelClick. It stays -1 until then, and enterSelect rejects any value outside
    /// 1 to 3.
    /// </summary>
    private int currentP = -1;
    /// <summary>
    /// Holds "-1" as the no-selection marker. It is reset when a slot is clicked, when the dialog
    /// opens and when it closes, and SelectMonOk sets it; enterSelect and battle_resultHandler read
    /// it.
    /// </summary>
    private string currentUserMid = "-1";

    private Text pingBiBtnText;

    private CoMonSelectUI comSelectUI;

    public Transform RoomContent;

    public GameObject showUI;
    public List<Image> leftImgs;
    public List<Image> rightImgs;

    /// <summary>
    /// Opponent position (1 to 3) mapped to an icon id. updateRightData clears and rebuilds it on
    /// every call.
    /// </summary>
    private Dictionary<int, string> fightImgDatas = new Dictionary<int, string>();

    /// <summary>
    /// While true, each poll response schedules the next reLoad; cancelReload turns it off.
    /// </summary>
    private bool isRelod = false;
    private void Awake()
    {
        leftPanel = showUI.transform.Find("LeftPanel");
        rightPanel = showUI.transform.Find("RightPanel");
        leftCurrent = leftPanel.Find("LeftCurrent");
        rightCurrent = rightPanel.Find("RightCurrent");
        remainingNumber = transform.Find("firstLayer/fightBtn/RemainingNumber").GetComponent<Text>();
        pingBiBtnText = pingBiBtn.transform.Find("Text").GetComponent<Text>();
        // Gives every slot model an endless yoyo squash to 98% height. Durations are drawn between
        // 0.6 and 1.2 s per slot, so the slots do not pulse in step.
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            RectTransform modelTf = RoomContent.GetChild(i).Find("model").GetComponent<RectTransform>();
            float time = UnityEngine.Random.Range(0.6f, 1.2f);
            modelTf.DOScaleY(0.98f, time).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
        parent = showUI.transform.parent;
    }

    private void OnEnable()
    {
        // Reloads the saved team from the server each time the panel is shown.
        getKofInfo();
    }

    private void getKofInfo()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += getKofInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getKofInfo, form);
    }

    private void getKofInfo_resultHandler(WWW www, LitJson.JsonData jd)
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
        // State "0" aborts. State "2" shows its message but still fills the slots below, and any
        // other state fills them silently.
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        if (jd["state"].ToString() == "2")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
        LitJson.JsonData playerMonidsData = jd["playerMonids"];
        // Array index i maps to slot i+1, and "0" marks an empty slot. For ["5","0","9"], slots 1
        // and 3 get ids and slot 2 stays free.
        if (playerMonidsData.Count > 0)
        {
            for (int i = 0; i < playerMonidsData.Count; i++)
            {
                string monMid = playerMonidsData[i].ToString();
                if (!monMid.Equals("0"))
                {
                    int pos = i + 1; //1,2,3
                    kofFighers[pos] = monMid;
                }
            }
        }
        updateUIByPos();
        // The remaining count is 5 minus the sum of failCount and jlCount. For example, failCount
        // 1 and jlCount 2 show 2. Missing keys are read through optionInt.
        remainingNumber.text = "剩余 " + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount"))) + " 次";
    }

    public void modelClick(int index)
    {
        currentUserMid = "-1";
        currentP = index;
        showChoose();
    }

    public void showChoose()
    {
        currentUserMid = "-1";
        //选择生物上阵
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);

        // SelectMonOk runs when the dialog confirms a pick, and modelSelectClose runs when it
        // closes.
        comSelectUI.showComSelectUI(SelectMonOk, modelSelectClose, "请选择生物");
    }

    public void modelSelectClose()
    {
        currentUserMid = "-1";
    }

    public void SelectMonOk(string id)
    {
        currentUserMid = id;
        // "-1" means the dialog confirmed without a monster chosen.
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        AppGlobal.UM.dialogisOK.openDialog("上阵后今日内该位置不能更换生物，确定上阵该生物？", "确定", "取消", delegate {
            enterSelect(id); }, null);
    }

    //确定选择怪物
    public void enterSelect(string id)
    {
        // The checks run in order: slot range, slot already taken, monster already placed
        // elsewhere, then the level limit. The id parameter only goes to the dialog; these checks
        // and the request use the currentUserMid field, which SelectMonOk set.
        if (currentP <= 0 || currentP > 3)
        {
            AppGlobal.UM.messageRect.showMessage("位置异常！");
            return;
        }
        if (kofFighers.ContainsKey(currentP))
        {
            AppGlobal.UM.messageRect.showMessage("上阵完毕后不能更换生物，每日零点重置阵容");
            return;
        }
        if (kofFighers.ContainsValue(currentUserMid))
        {
            AppGlobal.UM.messageRect.showMessage("该生物已经出战!");
            return;
        }
        Monsters monster = UserInfoJH.userMonsters[currentUserMid];
        // Integer division halves the monster level, rounding up: level 7 or 8 needs player level
        // 4, and level 1 needs level 1.
        int realLevel = (monster.level + 1) / 2;
        if (realLevel > int.Parse(AppGlobal.UM.level.text))
        {
            AppGlobal.UM.messageRect.showMessage("生物等级太高，你食物链无法驾驭，请先去提升自己，需要食物链等级：" + realLevel);
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += battle_resultHandler;
        // Both the position and the monster id are sent encrypted with AppGlobal.MMKey.
        form.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        form.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.kofBattle, form);
    }

    private void battle_resultHandler(WWW www, LitJson.JsonData jd)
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
        // The server message is shown for both success and failure before the state is checked.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "0")
        {
            return;
        }
        // Records the pick only after the server accepts it, using the slot and id current when
        // the request was sent.
        kofFighers[currentP] = currentUserMid;
        comSelectUI.noClick();
        updateUIByPos();
    }

    private void updateUIByPos()
    {
        //init UI
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            RoomContent.GetChild(i).Find("name").GetComponent<Text>().text = "空缺";
            RoomContent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            RoomContent.GetChild(i).Find("Shadow").gameObject.SetActive(false);
        }
        for (int i = 1; i <= 3; i++)
        {
            if (kofFighers.ContainsKey(i))
            {
                string mid = string.Empty;
                kofFighers.TryGetValue(i, out mid);
                if (UserInfoJH.userMonsters.ContainsKey(mid))
                {
                    Monsters monster = UserInfoJH.userMonsters[mid];
                    // Position i uses child i-1 of RoomContent.
                    Transform modelTransform = RoomContent.GetChild(i - 1);
                    modelTransform.transform.Find("title").gameObject.SetActive(false);
                    Image BgImage = modelTransform.Find("model").GetComponent<Image>();
                    BgImage.overrideSprite = JhUtils.getMonseterModel(monster.mid);
                    BgImage.SetNativeSize();
                    BgImage.rectTransform.sizeDelta = new Vector2(BgImage.rectTransform.sizeDelta.x, BgImage.rectTransform.sizeDelta.y);
                    RectTransform shadow = modelTransform.Find("Shadow").GetComponent<RectTransform>();
                    shadow.gameObject.SetActive(true);
                    // The shadow width follows the model's native width: a 200-wide sprite gets a
                    // 140×35 shadow.
                    shadow.sizeDelta = new Vector2(BgImage.rectTransform.sizeDelta.x * 0.7f, 35f);
                    if (monster.isBY == "1")
                    {
                        JhDataInfo.setByColor(monster.byColor, BgImage);
                    }
                    else
                    {
                        // Clears any material left from an earlier monster so a plain monster does
                        // not inherit its colouring.
                        BgImage.material = null;
                    }
                    modelTransform.transform.Find("name").GetComponent<Text>().text = "[" + monster.level + "]" + monster.name;
                }
            }
        }
    }
    public void tuiChu()
    {
        Destroy(gameObject);
    }
    public void ClickMatch()
    {
        startMatch();
    }

    private void startMatch()
    {
        int monsterSize = kofFighers.Count;
        // Matching needs at least one filled slot; the request itself carries no fields.
        if (monsterSize < 1)
        {
            AppGlobal.UM.messageRect.showMessage("至少需要上阵1个生物才能开始匹配!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();

        hu.resultHandler += match_resultHandler;

        hu.post(AppGlobal.SERVER_IP + ServerAction.startKoftMatch, form);
    }

    private void match_resultHandler(WWW www, LitJson.JsonData jd)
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
        if (jd["state"].ToString() == "0")
        {
            return;
        }
        // On any non-"0" state, fills both icon rows and then starts the 2-second poll loop.
        updateShowUI(jd);

        //成功后开始请求
        goReload();
    }

    /// <summary>
    /// 更新左右上阵的生物图片
    /// </summary>
    void updateShowUI(LitJson.JsonData jd)
    {
        LitJson.JsonData playerMonidsData = jd["playerMonids"];
        if (playerMonidsData.Count > 0)
        {
            // Merges the server's team into kofFighers, using the same index+1 rule and "0" skip
            // as getKofInfo_resultHandler, before the left icons are drawn.
            for (int i = 0; i < playerMonidsData.Count; i++)
            {
                string monMid = playerMonidsData[i].ToString();
                int pos = i + 1; //1,2,3
                if (monMid != "0")
                {
                    kofFighers[pos] = monMid;
                }
            }
        }
        for (int i = 1; i <= 3; i++)
        {
            if (kofFighers.ContainsKey(i))
            {
                leftImgs[i - 1].overrideSprite = JhUtils.getMonseterIcon(UserInfoJH.userMonsters[kofFighers[i]].mid);
            }
            else
            {
                leftImgs[i - 1].overrideSprite = AppGlobal.UM.defaultSkIcon;
            }
        }
        updateRightData(jd);
    }

    void updateRightData(LitJson.JsonData jd)
    {
        fightImgDatas.Clear();
        LitJson.JsonData imData = jd["imgs"];
        LitJson.JsonData monidsData = jd["monIds"];
        // For each opponent position, looks up the imgs entry whose id equals the monIds entry and
        // keeps its mid. For monIds ["12","0","7"] with imgs ids 7 and 12, slots 1 and 3 get
        // icons, and slot 2 keeps the default.
        for (int i = 0; i < monidsData.Count; i++)
        {
            string monId = monidsData[i].ToString();
            for (int j = 0; j < imData.Count; j++)
            {
                string id = imData[j]["id"].ToString();
                string imgIcon = imData[j]["mid"].ToString();
                if (monId.Equals(id) && monId != "0")
                {
                    fightImgDatas[i + 1] = imgIcon;
                    break;
                }
            }
        }
        for (int i = 1; i <= 3; i++)
        {
            if (fightImgDatas.ContainsKey(i))
            {
                rightImgs[i - 1].overrideSprite = JhUtils.getMonseterIcon(fightImgDatas[i].ToString());
            }
            else
            {
                rightImgs[i - 1].overrideSprite = AppGlobal.UM.defaultSkIcon;
            }
        }
    }
    /// <summary>
    /// 每次请求开始时显示
    /// </summary>
    void startShowUI(LitJson.JsonData jd)
    {
        // The panels slide in only on the first fight; later calls refresh icons and markers on
        // the already visible view.
        if (!showUI.activeSelf)
        {
            showUI.SetActive(true);
            ShowMonList();
        }
        updateRightData(jd);
        int lodePos = JHJsonUtils.optionInt(jd["result"], "pos1");
        int rodePos = JHJsonUtils.optionInt(jd["result"], "pos2");
        // Markers move by 147 units per position step. pos1 = 0, 1 or 2 puts the left marker at x
        // = 205, 58 or -89, and the right marker mirrors this with opposite signs.
        leftCurrent.localPosition = new Vector3(205 - 147 * lodePos, 0, 0);
        rightCurrent.localPosition = new Vector3(-205 + 147 * rodePos, 0, 0);

        // Icons at indexes below the position are greyed and show the death mark. With pos1 = 1,
        // the first icon is dimmed and the second is normal. Only the first two icons are updated.
        for (int i = 0; i < 2; i++)//2 index
        {
            if (i < lodePos)
            {
                leftImgs[i].color = new Color(0.5f, 0.5f, 0.5f, 1);
                leftImgs[i].transform.Find("death").gameObject.SetActive(true);
            }
            else
            {
                leftImgs[i].color = new Color(1, 1, 1, 1);
                leftImgs[i].transform.Find("death").gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < 2; i++)//2 index
        {
            if (i < rodePos)
            {
                rightImgs[i].color = new Color(0.5f, 0.5f, 0.5f, 1);
                rightImgs[i].transform.Find("death").gameObject.SetActive(true);
            }
            else
            {
                rightImgs[i].color = new Color(1, 1, 1, 1);
                rightImgs[i].transform.Find("death").gameObject.SetActive(false);
            }
        }
    }

    private void closeVsInPk()
    {
        // Moves the view under the fight controller and keeps its world position, so it stays on
        // screen during the fight. closeShowUI moves it back.
        showUI.transform.SetParent(AppGlobal.UM.PC.transform, true);
    }
    void closeShowUI()
    {
        CloseMonList();
        showUI.transform.SetParent(parent, true);

    }

    /// <summary>
    /// 开始循环重连
    /// </summary>
    private void goReload()
    {
        // The flag is set before the first call so its response schedules the next poll. The
        // button shows with empty text while waiting.
        isRelod = true;
        reLoad();
        showPinBi(string.Empty);
    }

    private void cancelReload()
    {
        isRelod = false;
        // Drops any pending poll already scheduled by tlReLoad_resultHandler.
        CancelInvoke("reLoad");
        closePinBi();
    }

    /// <summary>
    /// 充连请求
    /// </summary>
    public void reLoad()
    {
        // Unlike the other requests, polling shows no loading overlay, because it repeats every 2
        // seconds.
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += tlReLoad_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.kofReLoad, form);
    }


    void showPinBi(string s)
    {
        if (!pingBiBtn.activeSelf)
        {
            pingBiBtn.SetActive(true);
        }
        pingBiBtnText.text = s;
        // Each text change pops the label from 1.6× down to normal size over 0.5 s.
        pingBiBtnText.rectTransform.localScale = new Vector3(1.6f, 1.6f, 1f);
        pingBiBtnText.rectTransform.DOScale(Vector3.one, 0.5f);
    }
    void closePinBi()
    {
        pingBiBtn.GetComponentInChildren<Text>().text = string.Empty;
        if (pingBiBtn.activeSelf)
        {
            pingBiBtn.SetActive(false);
        }
    }

    private void tlReLoad_resultHandler(WWW www, LitJson.JsonData jd)
    {
        // The next poll is scheduled before the response is checked, so polling continues through
        // network errors and state "3". States "0", "4" and "5" cancel it through cancelReload.
        // States "1" and "2" cancel it inside gotoPk, which runs synchronously up to its first
        // wait.
        if (isRelod)
        {
            Invoke("reLoad", 2f);
        }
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
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            cancelReload();
            return;
        }
        // The panels slide out before any state is handled; gotoPk slides them back in when a
        // fight follows.
        CloseMonList();
        if (jd["state"].ToString() == "1")
        {
            StartCoroutine(gotoPk(jd, false));

        }
        if (jd["state"].ToString() == "2")
        {
            // State "2" marks the last fight, so the remaining count is refreshed as well.
            StartCoroutine(gotoPk(jd, true));
            remainingNumber.text = "剩余 " + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount"))) + " 次";
        }
        if (jd["state"].ToString() == "3")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;

        }
        if (jd["state"].ToString() == "4")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            closeShowUI();
            remainingNumber.text = "剩余 " + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount"))) + " 次";
            cancelReload();
        }
        if (jd["state"].ToString() == "5")//获得积分奖励
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            LitJson.JsonData wpData = jd["result"]["wpData"];
            if (wpData != null)
            {
                AppGlobal.UM.wuPinJLDig.showWuPin(wpData);
            }
            closeShowUI();
            remainingNumber.text = "剩余 " + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount"))) + " 次";
            cancelReload();
        }

    }

    void ShowMonList()
    {
        // Panels jump off-screen to ±925 and ease in to ±444 over 0.5 s. CloseMonList eases them
        // back out.
        leftPanel.localPosition = new Vector3(-925, 230, 0);
        leftPanel.DOLocalMoveX(-444, 0.5f).SetEase(Ease.InExpo);
        rightPanel.localPosition = new Vector3(925, 230, 0);
        rightPanel.DOLocalMoveX(444, 0.5f).SetEase(Ease.InExpo);
    }

    void CloseMonList()
    {
        leftPanel.DOLocalMoveX(-925, 0.5f).SetEase(Ease.InSine);
        rightPanel.DOLocalMoveX(925, 0.5f).SetEase(Ease.InSine);
    }

    private IEnumerator gotoPk(LitJson.JsonData jd, bool last)
    {

        //开始新的PK
        if (AppGlobal.UM.PC.isPking)
        {
            // A fight still running on the controller is closed, and its result dialog hidden,
            // before the next one starts.
            AppGlobal.UM.PC.ClosePk(true);
            AppGlobal.UM.PC.PkResultDialog.SetActive(false);
        }
        startShowUI(jd);
        ShowMonList();
        cancelReload();
        // The countdown runs from 3 to 0 at one-second steps, about 3 seconds in total, before the
        // fight starts.
        showPinBi("3");
        yield return new WaitForSeconds(1f);
        showPinBi("2");
        yield return new WaitForSeconds(1f);
        showPinBi("1");
        yield return new WaitForSeconds(1f);
        showPinBi("0");
        closeVsInPk();
        // Names are passed as the player's own nickname followed by result.difang.
        string[] names = new string[]
        {
            AppGlobal.UM.nickName.text,jd["result"]["difang"].ToString()
        };
        AppGlobal.UM.PC.currentMaoXianLv = -1;
        AppGlobal.UM.PC.startPK(jd["result"], names, delegate
        {
            // A non-final fight restarts polling when it ends. The final one shows the message and
            // returns the view to its parent.
            if (!last)
            {
                goReload();
                return;
            }
            else
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                closeShowUI();
            }
        }, -1,0);
        // The reward panel is set up right after startPK returns, not when the fight ends. It
        // shows jf points and a fixed 0 for the second currency, and adds any item to the
        // inventory.
        if (last)
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "积分+" + jd["result"]["jf"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "元宝+" + 0;
            LitJson.JsonData wpData = jd["result"]["wpData"];
            if (wpData == null)
            {
                AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else if (wpData != null)
            {
                JHDataTools.addUserWuPin(wpData);
                AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
            }
            closePinBi();
        }
        else
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(false);
        }
    }

    public void openShop()
    {
        JiFenShop sp = Resources.Load<JiFenShop>("dialog/jiFenShop");
        JiFenShop newsp = Instantiate(sp);
        // The shop is parented under Window/dialog, not under this panel, so it stays when this
        // panel is destroyed.
        newsp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        newsp.initShop();
    }
}
