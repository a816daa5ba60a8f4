/*
 * Drives the friends chat panel: it builds one row per entry of UserInfoJH.friends, opens a chat
 * when a row is clicked, and shows system messages whose attached items can be claimed. Each
 * friend's chat history is kept in a local JSON file under the data path, server id and user id.
 * Opening a chat merges that history with the unread messages held by hgm, shows them, and writes
 * the merged list back, capped at 50 entries. Sending, adding, deleting, claiming and fighting are
 * posted as forms, and each reply goes to its own result callback. currentFid carries the open
 * chat through all of these.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using System.IO;
using UnityEngine.UI;
using DG.Tweening;

public class FirendsControls : MonoBehaviour
{
    public FirendItem firendItem;

    public Transform firendItParent;

    public GameObject noftyButGm;

    public HttpGetMsg hgm;

    public Image sysTishi;

    public Text firendName;

    public GameObject addToFriendGm;

    public Text itemTitle;

    public GameObject itemInfo;

    public string currentTuid;

    public string currentItemNickName;

    public InputField sendContxt;

    public UIUtilManager UM;

    public CharItem firendSayItem;

    public CharItem meSayItem;

    public Transform contentParent;

    /// <summary>
    /// Chat bubbles currently instantiated under contentParent; addMeg trims this list, and the
    /// view switches destroy its objects.
    /// </summary>
    private List<GameObject> itemList = new List<GameObject>();

    /// <summary>
    /// Unread-marker image of each friend row, keyed by friend id; addFirendView also uses it to
    /// refuse a second row for the same id.
    /// </summary>
    public Dictionary<string, Image> hasMsgListGms = new Dictionary<string, Image>();

    /// <summary>
    /// Id of the open chat: empty before any selection, "-1" for the system view, otherwise the
    /// friend id that send, delete and PK requests target.
    /// </summary>
    [HideInInspector]
    public string currentFid = string.Empty;

    /// <summary>
    /// Nickname of the open chat; addFriend sends it as the name of the player to add.
    /// </summary>
    [HideInInspector]
    public string currentNickName = string.Empty;

    /// <summary>
    /// Row object per friend id, looked up when a delete succeeds so that the row can be destroyed.
    /// </summary>
    private Dictionary<string, FirendItem> friendDic = new Dictionary<string, FirendItem>();

    public ZhuangBeiDes SZBD;

    public Sprite sysIcon;

    /// <summary>
    /// Lets the guide step in sysMsgClick run once; it is cleared as soon as the step is
    /// registered.
    /// </summary>
    public bool haveYinDao;

    /// <summary>
    /// Button, icon and system-message index of the latest claim click, kept so that
    /// getWphu_resultHandler knows what to update.
    /// </summary>
    public Button currentGetWpBT;

    public Image currentGetWpIcon;

    public int currentGetIndex;

    public PKControl PC;

    public SeeUserInfo SUI;

    void Awake()
    {
        init();
    }

    /// <summary>
    /// Closing the panel resets the chat to the system view id and destroys the shown bubbles;
    /// hgm.waitTime becomes 8 when maoxianLevel is above 25, otherwise 25.
    /// </summary>
    void OnDisable()
    {
        currentFid = "-1";
        if (AppGlobal.UM.maoxianLevel > 25)
        {
            hgm.waitTime = 8f;
        }
        else
        {
            hgm.waitTime = 25f;
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            Destroy(itemList[i]);
        }

        itemList.Clear();
    }

    /// <summary>
    /// Opening the panel sets hgm.waitTime to 6 above maoxianLevel 25, otherwise 25, and then
    /// always lands on the system view.
    /// </summary>
    void OnEnable()
    {
        if (AppGlobal.UM.maoxianLevel > 25)
        {
            hgm.waitTime = 6f;
        }
        else
        {
            hgm.waitTime = 25f;
        }

        sysMsgClick();
    }

    /// <summary>
    /// 添加好友
    /// </summary>
    public void addFriend()
    {
        // Adds by nickname, so it needs a non-empty currentNickName, which is set when a chat row
        // is opened.
        if (currentNickName.Length < 1)
        {
            UM.messageRect.showMessage("请输入好友昵称");
            return;
        }
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        // Every request field in this class is encrypted with AppGlobal.MMKey before posting.
        wf.AddField("nickName", JHCodeUtil.Encrypt(currentNickName, AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.addFirend, wf);
    }

    /// <summary>
    /// A network error or an empty reply returns silently. Otherwise the server message is shown,
    /// and state "1" marks the entry at fuid as a friend; that entry must already exist in
    /// UserInfoJH.friends.
    /// </summary>
    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {

            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The add button is hidden whenever a JSON reply arrives, whatever its state.
        addToFriendGm.SetActive(false);

        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            UserInfoJH.friends[jd["fuid"].ToString()].isFriend = true;
        }
        else
        {

        }
    }

    /// <summary>
    /// 初始化好友信息
    /// </summary>
    public void init()
    {
        // Selection and the unread registry are reset before rebuilding, so that addFirendView
        // doesn't reject ids left over from the last build.
        currentFid = string.Empty;
        currentNickName = string.Empty;
        hasMsgListGms.Clear();
        // Starts at 1, so the first child of firendItParent stays and every other row is
        // destroyed.
        for (int i = 1; i < firendItParent.childCount; i++)
        {
            Destroy(firendItParent.GetChild(i).gameObject);
        }
        int index = 0;
        foreach (string k in UserInfoJH.friends.Keys)
        {
            addFirendView(k, UserInfoJH.friends[k].nickName, UserInfoJH.friends[k].headId, UserInfoJH.friends[k].level, UserInfoJH.friends[k].vipLevel);
            index++;
        }
        sysMsgClick();
    }

    /// <summary>
    /// 好友点击
    /// </summary>
    private void firendItemClick(string tuid, string nickName)
    {
        // Opening a chat destroys the shown bubbles, shows the stored history and then the unread
        // messages from hgm.msgNewList. It drops those unread entries and the row's marker, then
        // saves the merged list so the unread messages become history.
        for (int i = 0; i < itemList.Count; i++)
        {
            Destroy(itemList[i]);
        }
        currentFid = tuid;

        currentNickName = nickName;
        // A false isFriend flag labels the chat as a stranger and shows the add-friend button.
        bool isF = UserInfoJH.friends[tuid].isFriend;
        if (isF)
        {
            firendName.text = "正在与 " + nickName + " 聊天中...";
            addToFriendGm.SetActive(false);
        }
        else
        {
            firendName.text = "正在与 " + nickName + "(陌生人) 聊天中...";
            addToFriendGm.SetActive(true);
        }

        List<JsonData> jsons = readContentWithUid(tuid);
        for (int i = 0; i < jsons.Count; i++)
        {
            JsonData jd = jsons[i];
            addMeg(jd["uid"].ToString(), jd["nickName"].ToString(), jd["content"].ToString(), jd["headGid"].ToString(), jd["createTime"].ToString());
        }
        if (hgm.msgNewList.ContainsKey(tuid))
        {
            for (int j = 0; j < hgm.msgNewList[tuid].Count; j++)
            {
                JsonData jd = hgm.msgNewList[tuid][j];
                jsons.Add(jd);
                // Unread messages are shown with the row's nickname, not the one carried in the
                // message.
                addMeg(jd["uid"].ToString(), nickName, jd["content"].ToString(), jd["headGid"].ToString(), jd["createTime"].ToString());
            }
            hgm.msgNewList.Remove(tuid);

            hasMsgListGms[tuid].gameObject.SetActive(false);
        }
        // Runs even when the friend had no unread list.
        hgm.clearNewMsgByKey(currentFid);

        // Example: 48 stored messages plus 5 unread make 53, and the save keeps the newest 50.
        saveContentWithUid(currentFid, jsons);
    }

    /// <summary>
    /// 添加好友view
    /// </summary>
    public void addFirendView(string key, string ncName, string headId, string level, string vipLv, bool isFriend = true)
    {
        // One row per id: a repeated id is logged and skipped, and a null level skips the row
        // without logging.
        if (hasMsgListGms.ContainsKey(key))
        {
            Debug.LogError(key + "。存在");
            return;
        }
        if (level == null)
        {
            return;
        }

        string nickName = ncName;
        // Ids not yet known are registered in UserInfoJH.friends with the given isFriend flag, so
        // later lookups by this id succeed.
        if (!UserInfoJH.friends.ContainsKey(key))
        {
            UserInfoJH.friends.Add(key, new FriendInfo() { isFriend = isFriend, nickName = nickName, userId = key, headId = headId, level = level, vipLevel = vipLv });
        }

        FirendItem item = Instantiate(firendItem);
        item.transform.SetParent(firendItParent, false);

        item.headImg.image.overrideSprite = JhUtils.getMonseterIcon(headId);

        hasMsgListGms.Add(key, item.hasMsg);
        item.nickName.text = nickName;
        item.lv.text = level;
        // The vip label is switched on only when vipLv isn't "0"; otherwise it keeps the prefab's
        // state.
        if (vipLv != "0")
        {
            item.vipIt.text = "vip" + vipLv;
            item.vipIt.gameObject.SetActive(true);
        }

        // Local copy captured by both click closures below.
        string tuid = key;
        item.bt.onClick.AddListener(() =>
        {
            firendItemClick(tuid, nickName);
        });


        // The head click opens the chat first, so currentNickName is already set when headClick
        // writes the title from it.
        item.headImg.onClick.AddListener(() =>
        {
            firendItemClick(tuid, nickName);
            headClick(tuid, nickName);
        });
        // init clears hasMsgListGms but not this dictionary, so a rebuilt row replaces the old
        // entry for the same id.
        if (!friendDic.ContainsKey(key))
        {
            friendDic.Add(key, item);
        }
        else
        {
            friendDic[key] = item;
        }
    }

    /// <summary>
    /// Stores the clicked id and name, titles the info panel with currentNickName, and shows it
    /// through UM.setActiveForAnim.
    /// </summary>
    public void headClick(string tuid, string nickName)
    {
        currentTuid = tuid;
        currentItemNickName = nickName;
        itemTitle.text = currentNickName;
        UM.setActiveForAnim(itemInfo, true, 0f, true);
    }

    /// <summary>
    /// 删除好友
    /// </summary>
    public void deleteFirend()
    {
        // Deletes whichever friend currentFid names at call time.
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("fid", JHCodeUtil.Encrypt(currentFid, AppGlobal.MMKey));
        hu.resultHandler += deleteFhu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.deFirend, wf);
    }

    /// <summary>
    /// On state "1" the friend is removed from friendDic, hasMsgListGms and UserInfoJH.friends, the
    /// row is destroyed and the view returns to system messages; the stored chat file is left on
    /// disk.
    /// </summary>
    void deleteFhu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {

            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            FirendItem item = friendDic[currentFid];
            friendDic.Remove(currentFid);
            hasMsgListGms.Remove(currentFid);
            UserInfoJH.friends.Remove(currentFid);
            Destroy(item.gameObject);
            sysMsgClick();
        }
    }

    public void sendMsg()
    {
        // jinState has the form "flag|text"; flag "1" blocks sending and shows the text.
        if (AppGlobal.UM.jinState.Split('|')[0] == "1")
        {
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
            return;
        }

        // Empty means no chat was opened; "-1" means the system view, which can't be answered.
        if (currentFid == string.Empty)
        {
            UM.messageRect.showMessage("您还没有好友噢，快去结交吧！");
            return;
        }
        if (currentFid == "-1")
        {
            UM.messageRect.showMessage("系统好像并不想搭理你，快去添加好友吧！");
            return;
        }
        // Trimmed text must be 1 to 30 characters long; checkZString returns a message for
        // rejected text and null when the text passes.
        if (sendContxt.text.Trim().Length < 1)
        {
            return;
        }
        if (sendContxt.text.Trim().Length > 30)
        {
            UM.messageRect.showMessage("最大只能输入30个字符噢");
            return;
        }
        string m_result = JhUtils.checkZString(sendContxt.text.Trim());
        if (m_result != null)
        {
            UM.messageRect.showMessage(m_result);
            return;
        }
        // '¤' becomes a space so that typed text can't form the four-part link that addMeg
        // recognises; the untrimmed text is what gets sent.
        string content = sendContxt.text.Replace('¤', ' ');
        sendContxt.text = string.Empty;

        JsonData data = new JsonData();
        data["nickName"] = UM.nickName.text;
        data["content"] = content;
        data["headGid"] = UM.HeadId;
        data["uid"] = AppGlobal.USER_ID;
        // Local time in "yyyy-MM-dd HH:mm:ss" form, shown at once and stored with the message.
        string d = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        data["createTime"] = d;
        // The message is shown and saved locally before the request is posted, so it stays in the
        // history even if sending then fails.
        addMeg(AppGlobal.USER_ID, UM.nickName.text, content, UM.HeadId, data["createTime"].ToString());

        List<JsonData> jsonss = readContentWithUid(currentFid);
        jsonss.Add(data);
        saveContentWithUid(currentFid, jsonss);

        sendMsgJh(content);
    }

    /// <summary>
    /// Refused in the system view; otherwise it opens the chatSelectMos prefab from Resources under
    /// parent, flagged as not world chat.
    /// </summary>
    public void openMonster(Transform parent)
    {
        if (currentFid == "-1")
        {
            UM.messageRect.showMessage("系统好像并不想搭理你，快去添加好友吧！");
            return;
        }
        GameObject selectMosGm = Instantiate<GameObject>(Resources.Load<GameObject>("dialog/chatSelectMos"));
        selectMosGm.transform.SetParent(parent, false);
        selectMosGm.GetComponent<ChatSelectMos>().isWorldChat = false;
    }

    /// <summary>
    /// Same checks and storage as sendMsg, but the content comes from the picker and keeps its '¤'
    /// separators, so addMeg shows it as a link; the input box is still cleared.
    /// </summary>
    public void sendMsgByMOS(string contenctMsg)
    {
        if (AppGlobal.UM.jinState.Split('|')[0] == "1")
        {
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
            return;
        }

        if (currentFid == string.Empty)
        {
            UM.messageRect.showMessage("您还没有好友噢，快去结交吧！");
            return;
        }
        if (currentFid == "-1")
        {
            UM.messageRect.showMessage("系统好像并不想搭理你，快去添加好友吧！");
            return;
        }
        if (contenctMsg.Trim().Length < 1)
        {
            return;
        }
        if (contenctMsg.Trim().Length > 30)
        {
            UM.messageRect.showMessage("最大只能输入30个字符噢");
            return;
        }
        string m_result = JhUtils.checkZString(contenctMsg.Trim());
        if (m_result != null)
        {
            UM.messageRect.showMessage(m_result);
            return;
        }
        sendContxt.text = string.Empty;

        JsonData data = new JsonData();
        data["nickName"] = UM.nickName.text;
        data["content"] = contenctMsg;
        data["headGid"] = UM.HeadId;
        data["uid"] = AppGlobal.USER_ID;
        string d = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        data["createTime"] = d;
        addMeg(AppGlobal.USER_ID, UM.nickName.text, contenctMsg, UM.HeadId, data["createTime"].ToString());

        List<JsonData> jsonss = readContentWithUid(currentFid);
        jsonss.Add(data);
        saveContentWithUid(currentFid, jsonss);
        sendMsgJh(contenctMsg);
    }

    /// <summary>
    /// Posts the text to the chat that is open at call time, not to the one open when the reply
    /// comes.
    /// </summary>
    public void sendMsgJh(string contentTxt)
    {
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += sendHu_resultHandler;
        wf.AddField("content", JHCodeUtil.Encrypt(contentTxt, AppGlobal.MMKey));
        wf.AddField("tuid", JHCodeUtil.Encrypt(currentFid, AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.sendFirendMsg, wf);
    }

    /// <summary>
    /// Only failures are acted on: a network error shows a notice, and state "2" stores the new
    /// jinState, so later sends are refused by the mute check.
    /// </summary>
    void sendHu_resultHandler(WWW www, JsonData jd)
    {
        Debug.Log("已经发送");

        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("消息发送失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() == "2")
        {
            AppGlobal.UM.jinState = jd["jinState"].ToString();
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
            return;
        }


    }

    public void addMeg(string fid, string nickName, string contentTxt, string headId, string ct)
    {
        // The friend template is the default; messages whose id equals AppGlobal.USER_ID use the
        // own-message template.
        CharItem t_ci = firendSayItem;
        var showtime = ct;
        if (fid == AppGlobal.USER_ID)
        {
            t_ci = meSayItem;
        }
        CharItem ci = Instantiate(t_ci);
        ci.transform.SetParent(contentParent, false);
        // Each new bubble becomes the first child of contentParent, so the display order is the
        // reverse of the adding order.
        ci.transform.SetAsFirstSibling();
        ci.nickName.text = nickName + ":";
        // Text with exactly three '¤' separators is a link. Part 2 is shown in colour, and part 1
        // is passed on click to UM.canMonsterInfo.getMonsterInfo when part 3 is "SW", or to
        // SZBD.openRealZbInfo when it is "WP". Other types get no click action.
        string[] parts = contentTxt.Split('¤');
        if (parts.Length == 4)
        {
            ci.content.text = "<color=#2800FFFF>" + parts[2] + "</color>";
            switch (parts[3])
            {
                case "SW":
                    ci.contentBtn.onClick.AddListener(() =>
                    {
                        UM.canMonsterInfo.getMonsterInfo(parts[1]);
                    });
                    break;
                case "WP":
                    ci.contentBtn.onClick.AddListener(() =>
                    {
                        SZBD.openRealZbInfo(parts[1]);
                    });
                    break;
            }
        }
        else
        {
            ci.content.text = contentTxt;
        }

        ci.timeTxt.text = showtime;
        ci.head.overrideSprite = JhUtils.getMonseterIcon(headId);
        itemList.Add(ci.gameObject);
        // Cap: adding the 65th bubble destroys the 11 oldest entries of itemList (i from 0 to 10),
        // leaving 54.
        if (itemList.Count >= 65)
        {
            for (int i = 0; i <= 10; i++)
            {
                GameObject gm = itemList[0];
                itemList.Remove(gm);
                Destroy(gm);
            }
        }
    }

    /// <summary>
    /// Switches to the system view and rebuilds it from hgm.sysMessages. Each entry holds the text,
    /// the time, an item flag and a message id, in that order.
    /// </summary>
    public void sysMsgClick()
    {
        addToFriendGm.SetActive(false);
        sysTishi.gameObject.SetActive(false);
        firendName.text = "系统消息";
        currentFid = "-1";
        currentNickName = "系统消息";
        for (int i = 0; i < itemList.Count; i++)
        {
            Destroy(itemList[i]);
        }
        for (int i = 0; i < hgm.sysMessages.Count; i++)
        {
            addSysMesg(i, hgm.sysMessages[i][0], hgm.sysMessages[i][1], hgm.sysMessages[i][2], hgm.sysMessages[i][3]);
        }
        // One-time guide step, shown only while the level text reads "19" and haveYinDao is still
        // set.
        if (UM.level.text == "19" && haveYinDao)
        {
            haveYinDao = false;
            // ev is declared before it is assigned so the lambda can refer to itself and remove
            // its own listener after the first run.
            UnityEngine.Events.UnityAction ev = null;
            ev = () =>
            {
                AppGlobal.UM.newPlayerGuide.tempButton.transform.SetParent((transform.Find("bg")));
                AppGlobal.UM.newPlayerGuide.tempButton.transform.SetSiblingIndex(2);
                AppGlobal.UM.selectTf.gameObject.SetActive(false);
                AppGlobal.UM.newPlayerGuide.tempButton.onClick.RemoveListener(ev);
            };
            AppGlobal.UM.newPlayerGuide.addEvent3(transform.Find("bg/findFirend").GetComponent<Button>(), ev, 0.2f);
        }
    }

    /// <summary>
    /// Makes the claim button clickable. A click records the index, button and icon in the
    /// current-claim fields, then posts the message id.
    /// </summary>
    private void regeisterMsgClick(string msgId, CharItem ci, int index)
    {
        Button bt = ci.btn;
        Image im = ci.wpIcon;
        bt.interactable = true;
        int id = index;
        bt.onClick.AddListener(() =>
        {
            currentGetIndex = id;
            currentGetWpBT = bt;
            currentGetWpIcon = im;
            UM.loding.showLoding();
            HtppUtil hu = new HtppUtil();
            WWWForm wf = new WWWForm();
            wf.AddField("mesgId", JHCodeUtil.Encrypt(msgId, AppGlobal.MMKey));
            hu.resultHandler += getWphu_resultHandler;
            hu.post(AppGlobal.SERVER_IP + ServerAction.getMsgWp, wf);
        });
    }

    /// <summary>
    /// Any JSON reply disables the button, drops its listeners, hides the icon and sets the entry's
    /// item flag to "0", so a rebuild of the system view won't offer the claim again. The item
    /// dialog opens only on state "1".
    /// </summary>
    void getWphu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {

            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        currentGetWpBT.interactable = false;
        currentGetWpBT.onClick.RemoveAllListeners();
        currentGetWpIcon.gameObject.SetActive(false);
        UM.messageRect.showMessage(jd["msg"].ToString());
        hgm.sysMessages[currentGetIndex][2] = "0";
        if (jd["state"].ToString() == "1")
        {
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpInfo"]);
        }
    }

    /// <summary>
    /// An item flag of "0" means there is nothing to claim; any other value shows the item icon and
    /// wires the claim click.
    /// </summary>
    public void addSysMesg(int index, string msg, string createTime, string wpInfo, string mgId)
    {
        CharItem ci = Instantiate(firendSayItem);
        ci.transform.SetParent(contentParent, false);
        ci.timeTxt.text = createTime;
        ci.transform.SetAsFirstSibling();
        ci.nickName.text = "<color=#FF4C4CFF>系统消息</color>";
        ci.content.text = msg;
        if (wpInfo != "0")
        {
            ci.wpIcon.gameObject.SetActive(true);
            string msgId = mgId;
            regeisterMsgClick(msgId, ci, index);
        }

        ci.head.overrideSprite = sysIcon;
        // The first child of the head image is hidden for system messages.
        ci.head.transform.GetChild(0).gameObject.SetActive(false);
        itemList.Add(ci.gameObject);
    }

    /// <summary>
    /// Asks for confirmation first; the checks run inside the confirm callback. Item "1010" is
    /// required, and when it is missing the exchange dialog for it opens instead.
    /// </summary>
    public void attackFirend()
    {
        UM.dialogisOK.openDialog("你确定要攻击该玩家？成功攻击后，他将会损失惨重！", "攻击",
            "饶了他!", () =>
             {
                 if (PC.isPking)
                 {
                     UM.messageRect.showMessage("你正在战斗中，无法攻击好友");
                     return;
                 }
                 if (!UserInfoJH.canFirendPk)
                 {
                     UM.messageRect.showMessage("当前场景无法挑战好友，请退出该场景再试！");
                     return;
                 }
                 if (!JHDataTools.checkWuPin("1010"))
                 {
                     UM.messageRect.showMessage("PK对方需要【仇恨令】");
                     UM.diamondExchangeUICtrl.openDialog("1010", null, null);
                     return;
                 }
                 UM.loding.showLoding();
                 HtppUtil hu = new HtppUtil();
                 WWWForm wf = new WWWForm();
                 wf.AddField("bid", JHCodeUtil.Encrypt(currentFid, AppGlobal.MMKey));
                 hu.resultHandler += attackFriend_resultHandler;
                 hu.post(AppGlobal.SERVER_IP + ServerAction.attackFriend, wf);

             }, null);
    }

    /// <summary>
    /// A state other than "1" shows the server message. On success the panel hides, the gold reward
    /// is shown, the PK starts with both nicknames, and one unit of item usWpId is removed from the
    /// local inventory.
    /// </summary>
    void attackFriend_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        gameObject.SetActive(false);
        string[] nns = new string[2] { UM.nickName.text, currentNickName };
        PC.JL.gameObject.SetActive(true);
        UM.jinBi.text = jd["usJinBi"].ToString();
        PC.JL.jinbiTxt.text = "金币+" + jd["jinbi"].ToString();
        PC.currentMaoXianLv = -1;
        PC.startPK(jd, nns, null, -1, 0);

        JHDataTools.removeUserWuPin(jd["usWpId"].ToString(), 1);
    }

    /// <summary>
    /// Challenge without the item cost of attackFirend, behind the same fighting and scene checks.
    /// </summary>
    public void friendPk()
    {
        if (PC.isPking)
        {
            UM.messageRect.showMessage("你正在战斗中，无法挑战好友");
            return;
        }
        if (!UserInfoJH.canFirendPk)
        {
            UM.messageRect.showMessage("当前场景无法挑战好友，请退出该场景再试！");
            return;
        }
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("bid", JHCodeUtil.Encrypt(currentFid, AppGlobal.MMKey));
        hu.resultHandler += goPK_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.friendPk, wf);
    }

    /// <summary>
    /// Like attackFriend_resultHandler, but it also updates monster experience from newMos and
    /// shows the experience gained, and sets currentMaoXianLv to 1 instead of -1.
    /// </summary>
    void goPK_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        gameObject.SetActive(false);
        string[] nns = new string[2] { UM.nickName.text, currentNickName };
        PC.JL.gameObject.SetActive(true);
        PC.updateMonExp(jd["newMos"]);
        UM.jinBi.text = jd["usJinBi"].ToString();
        PC.JL.expTxt.text = "经验+" + jd["exp"].ToString();
        PC.JL.jinbiTxt.text = "金币+" + jd["jinbi"].ToString();
        PC.currentMaoXianLv = 1;
        PC.startPK(jd, nns, null, -1, 0);
    }

    public void canFiInfoClick()
    {
        // Shows the user info of the open chat id, including "-1" when the system view is open.
        SUI.showUsInfo(currentFid);
    }

    /// <summary>
    /// Returns an empty list when the id isn't in UserInfoJH.friends, or when its history file is
    /// missing or empty. Stored head ids and nicknames are replaced with current values: your own
    /// for your messages, the friend's for all others.
    /// </summary>
    public List<JsonData> readContentWithUid(string t_uid)
    {
        List<JsonData> rejs = new List<JsonData>();
        string adresss = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID;
        if (UserInfoJH.friends.ContainsKey(t_uid) && File.Exists(adresss + "/" + t_uid))
        {
            FriendInfo rfinfo;
            if (UserInfoJH.friends.TryGetValue(t_uid, out rfinfo))
            {
                string content = File.ReadAllText(adresss + "/" + t_uid, System.Text.Encoding.UTF8);
                if (content != string.Empty)
                {
                    JsonData alljson = JHJsonUtils.getJson(content);
                    for (int i = 0; i < alljson.Count; i++)
                    {
                        JsonData jd = alljson[i];
                        if (jd["uid"].ToString() == AppGlobal.USER_ID)
                        {
                            jd["headGid"] = UM.HeadId;
                            jd["nickName"] = UM.nickName.text;
                        }
                        else
                        {
                            jd["headGid"] = rfinfo.headId;
                            jd["nickName"] = rfinfo.nickName;
                        }
                        rejs.Add(jd);
                    }
                }
            }
        }
        return rejs;
    }

    public void saveContentWithUid(string t_uid, List<JsonData> jsons)
    {
        // Only the newest 50 entries are written; for example, 73 entries give saveIndex 23,
        // writing indices 23 to 72.
        int saveIndex = Mathf.Max(jsons.Count - 50, 0);
        // An empty list writes nothing and leaves any existing file as it is.
        if (jsons.Count > 0)
        {
            // The array text is built by joining each entry's ToJson output with commas between
            // the entries.
            string json = "[";
            for (int i = saveIndex; i < jsons.Count; i++)
            {
                JsonData jd = jsons[i];
                string temp = jd.ToJson();
                json += temp;
                if (i != jsons.Count - 1)
                {
                    json += ",";
                }
            }
            json += "]";
            string adresss = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID;
            if (!Directory.Exists(adresss))
            {
                Directory.CreateDirectory(adresss);
            }
            // The empty file is created first; the writer below then replaces its whole content,
            // since append is false.
            if (!File.Exists(adresss + "/" + t_uid))
            {
                FileStream fs = new FileStream(adresss + "/" + t_uid, FileMode.CreateNew);
                fs.Close();
            }

            //将要保存的文本保存到txt文本中
            StreamWriter sw = new StreamWriter(adresss + "/" + t_uid, false);
            sw.Write(json);
            sw.Flush();
            sw.Close();
        }
    }
}
