/*
 * Drives the chat window. It polls the server for messages on the selected channel, shows each
 * message as a cloned CharItem row, sends the player's own text or monster and item links, and
 * switches channels. Polling renews itself: getMsg waits waitTime and posts through the shared
 * huGetMsg client, and huGetMsg_resultHandler starts the next getMsg while isGetMsg is set.
 * MessageId holds the highest id seen, so each poll asks only for newer messages, and btInit
 * resets it along with the rows when the channel changes. The player's own messages are shown
 * locally when sent, so polled copies of them are skipped except in the first batch after a reset.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatGetMessage : MonoBehaviour
{
    public UIUtilManager UM;
    /// <summary>
    /// While true, each poll result schedules the next poll; in this class it is set true only when
    /// getMsg is called with isGetMgT true.
    /// </summary>
    public bool isGetMsg;
    /// <summary>
    /// True from the moment a poll request is posted until its result arrives; getMsg will not
    /// start another poll while it is set, and btInit clears it.
    /// </summary>
    private bool isRuning;
    /// <summary>
    /// Highest message id received on the current channel. It is sent as msgId so the server
    /// returns only newer messages, and btInit resets it to 0.
    /// </summary>
    private int MessageId;
    public Transform content;
    /// <summary>
    /// Rendered chat rows in the order they were added, oldest first; getMsg trims this list and
    /// btInit destroys every row in it.
    /// </summary>
    private List<GameObject> itemList = new List<GameObject>();
    public CharItem chatItemMe;
    public CharItem chatItemOther;
    public ScrollDialog scrollDialog;
    public Coroutine currentCor;
    public SeeUserInfo SUI;
    public Sprite appIcon;
    public ZhuangBeiDes SZBD;
    /// <summary>
    /// Set when a poll or system-notice request completes and cleared by btInit; leftClick ignores
    /// channel switches until it is set again.
    /// </summary>
    private bool finish;
    public InputField contxt;
    public List<Button> btns = new List<Button>();
    /// <summary>
    /// One client reused for every poll, so its result handler is attached only once, guarded by
    /// isFirst.
    /// </summary>
    public HtppUtil huGetMsg = new HtppUtil();
    /// <summary>
    /// Seconds between polls, rewritten by OnEnable and OnDisable according to the player's level.
    /// </summary>
    public int waitTime = 8;
    private bool canSend = true;
    /// <summary>
    /// Text of the previous send, used to reject an identical repeat.
    /// </summary>
    private string lastMsg = string.Empty;
    /// <summary>
    /// Stays true until the first getMsg call attaches the poll handler; while it holds, open
    /// reports the chat as not initialised.
    /// </summary>
    private bool isFirst = true;
    /// <summary>
    /// When true, the next poll result also renders the player's own messages. btInit sets it so a
    /// fresh channel shows them, and it is cleared after one batch.
    /// </summary>
    private bool first = true;
    /// <summary>
    /// Channel name sent to the server. "全部" is the default, and sendMsgJh maps it to "世界" when
    /// sending.
    /// </summary>
    private string currentMsgType = "全部";
    /// <summary>
    /// Team room key built by updateRoomd, or "-1" when the player's team type is none of the
    /// recognised ones.
    /// </summary>
    private string room_id = "-1";

    public void open()
    {
        if (isFirst)
        {
            UM.messageRect.showMessage("尚未初始化");
        }
        else
        {
            AppGlobal.UM.showGmScritp.showGM(base.gameObject);
        }
    }

    /// <summary>
    /// Checks typed text in order: the channel, 1 to 30 characters after trimming, the word filter,
    /// the cooldown, then a repeat of the last message. The input box is cleared only after the
    /// cooldown check passes, so the text survives the earlier rejections.
    /// </summary>
    public void sendMessageJH()
    {
        if (currentMsgType == "系统")
        {
            UM.messageRect.showMessage("该频道是无法发言的噢！");
            return;
        }
        string msg = this.contxt.text.Trim();
        if (msg.Length < 1)
        {
            UM.messageRect.showMessage("请输入聊天内容");
            return;
        }
        if (msg.Length > 30)
        {
            UM.messageRect.showMessage("最多只能输入30个字噢！");
            return;
        }
        // '¤' separates the fields of a link message, so typed ones are blanked; otherwise text
        // such as "¤1¤x¤SW" would render as a clickable link in addMeg.
        msg = msg.Replace('¤', ' ');
        // A non-null result is the message to show in place of sending.
        string dirtyWordMsg = JhUtils.checkZString(msg);
        if (dirtyWordMsg != null)
        {
            UM.messageRect.showMessage(dirtyWordMsg);
            return;
        }
        if (!this.canSend)
        {
            UM.messageRect.showMessage("你说话太快了，休息5秒吧！");
            return;
        }
        this.contxt.text = string.Empty;
        if (this.lastMsg == msg)
        {
            UM.messageRect.showMessage("不要重复发送消息噢！");
            return;
        }
        this.lastMsg = msg;
        // ieSend calls sendMsgJh before its first yield, so the send happens during this call.
        this.UM.StartCoroutine(this.ieSend(msg));
    }

    /// <summary>
    /// Called through Invoke by sendMsgJh once the cooldown ends, to allow sending again.
    /// </summary>
    private void waitTimeSend()
    {
        this.canSend = true;
    }

    private IEnumerator ieSend(string msg)
    {
        this.sendMsgJh(msg);
        yield return 0;
    }

    /// <summary>
    /// Sends without the text checks of sendMessageJH; ChatSelectMos uses this method for link
    /// payloads. It starts the 5-second cooldown before the mute check, shows the message locally,
    /// then posts the encrypted content and channel.
    /// </summary>
    public void sendMsgJh(string contentTxt)
    {
        if (!this.canSend)
        {
            UM.messageRect.showMessage("你说话太快了，休息5秒吧！");
            return;
        }
        this.canSend = false;
        // Re-enables sending after 5 seconds multiplied by Time.timeScale; both send paths check
        // canSend.
        base.Invoke("waitTimeSend", 5f * Time.timeScale);
        // jinState has the form "flag|text". A flag of "1" blocks speaking, and the text after the
        // bar is shown instead.
        if (AppGlobal.UM.jinState.Split(new char[]
        {
            '|'
        })[0] == "1")
        {
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split(new char[]
            {
                '|'
            })[1]);
            return;
        }
        string channel = this.currentMsgType;
        if (channel == "全部")
        {
            channel = "世界";
        }
        string chenHao = string.Empty;
        if (string.IsNullOrEmpty(AppGlobal.UM._selfChenHao))
        {
            chenHao = string.Empty;
        }
        else
        {
            chenHao = AppGlobal.UM._selfChenHao;
        }
        // The tag is the first two characters of the channel, so "部落12" becomes "部落"; a channel
        // shorter than two characters makes Substring throw.
        string channelTag = channel.Substring(0, 2);
        string nickName = "<color=white>[" + channelTag + "]</color>" + this.UM.nickName.text;
        // The row is added locally with the current time, which is why the poll handler skips the
        // player's own messages afterwards.
        this.addMeg(nickName, contentTxt, AppGlobal.USER_ID, this.UM.level.text, this.UM.HeadId, this.UM.vipLevel.ToString(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), chenHao);
        HtppUtil htppUtil = new HtppUtil();
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("content", JHCodeUtil.Encrypt(contentTxt, AppGlobal.MMKey));
        wWWForm.AddField("type", JHCodeUtil.Encrypt(channel, AppGlobal.MMKey));
        // A new client for each send keeps its result handler separate from the polling client.
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.sendMessage, wWWForm);
        htppUtil.resultHandler += new HtppUtil.ResultEvent(this.sendHu_resultHandler);
    }

    /// <summary>
    /// Network errors are reported and an empty body is logged. State "2" stores the mute state
    /// returned by the server and shows the part after its bar.
    /// </summary>
    private void sendHu_resultHandler(WWW www, JsonData jd)
    {
        Debug.Log("已经发送");
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("消息发送失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "2")
        {
            AppGlobal.UM.jinState = jd["jinState"].ToString();
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split(new char[]
            {
                '|'
            })[1]);
        }
    }

    /// <summary>
    /// Runs one poll step. With isGetMgT true it turns continuous polling on and posts at once;
    /// otherwise it first waits waitTime seconds. It does nothing while a request is in flight.
    /// </summary>
    public IEnumerator getMsg(bool isGetMgT = false, bool isOne = false)
    {
        if (!this.isRuning)
        {
            if (isGetMgT)
            {
                this.isGetMsg = isGetMgT;
            }
            else
            {
                yield return new WaitForSeconds(this.waitTime * Time.timeScale);
            }
            // Trims to the newest 80 rows once there are more than 100. For example, 105 rows
            // removes the first 25, which are the oldest added.
            if (this.itemList.Count > 100)
            {
                List<GameObject> li = new List<GameObject>();
                for (int i = 0; i < this.itemList.Count - 80; i++)
                {
                    li.Add(this.itemList[i]);
                }
                for (int j = 0; j < li.Count; j++)
                {
                    this.itemList.Remove(li[j]);
                    UnityEngine.Object.Destroy(li[j]);
                }
            }
            // Attached once because the same huGetMsg client serves every poll.
            if (this.isFirst)
            {
                this.huGetMsg.resultHandler += new HtppUtil.ResultEvent(this.huGetMsg_resultHandler);
                this.isFirst = false;
            }
            // With isOne the request is skipped, so the call only trims rows and attaches the
            // handler.
            if (!isOne)
            {
                this.isRuning = true;
                // Refreshes room_id in case the player's team changed since the last poll.
                this.updateRoomd();
                WWWForm wWWForm = new WWWForm();
                wWWForm.AddField("msgId", JHCodeUtil.Encrypt(this.MessageId.ToString(), AppGlobal.MMKey));
                wWWForm.AddField("type", JHCodeUtil.Encrypt(this.currentMsgType, AppGlobal.MMKey));
                wWWForm.AddField("blId", JHCodeUtil.Encrypt(this.UM.blId, AppGlobal.MMKey));
                wWWForm.AddField("roomId", JHCodeUtil.Encrypt(this.room_id, AppGlobal.MMKey));
                this.huGetMsg.post(AppGlobal.SERVER_IP + ServerAction.getMessage, wWWForm);
            }
        }
        else
        {
            UnityEngine.Debug.Log("运行中");
        }
        yield break;
    }

    /// <summary>
    /// Ends the in-flight poll and, if polling is on, schedules the next one before looking at the
    /// result, so a failed request still keeps the loop going.
    /// </summary>
    private void huGetMsg_resultHandler(WWW www, JsonData jd)
    {
        this.isRuning = false;
        this.finish = true;
        if (this.isGetMsg)
        {
            this.currentCor = this.UM.StartCoroutine(this.getMsg(false, false));
        }
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        JsonData msgs = jd["msgs"];
        // Walks from the last entry to the first. addMeg puts each row at the top, so the entry at
        // index 0 ends up topmost.
        for (int i = msgs.Count - 1; i >= 0; i--)
        {
            string msgContent = msgs[i]["content"].ToString();
            int msgId = int.Parse(msgs[i]["id"].ToString());
            // This runs before MessageId is raised below, so only system messages newer than any
            // already seen go to the notification bar; a missing hbId becomes "0".
            if (this.MessageId < msgId && msgs[i]["type"].ToString() == "系统消息")
            {
                //系统公告和红包进通知栏
                JHnotify notify = UnityEngine.GameObject.Find("Window").transform.Find("notify").GetComponent<JHnotify>();
                this.UM.StartCoroutine(notify.addMes(msgContent, "0", JHJsonUtils.optionString(msgs[i], "hbId") ?? "0"));
            }
            // Entries 0 and 1 feed the two-line scrolling preview.
            if (i < 2)
            {
                this.scrollDialog.addMeg(msgs[i]["nickName"].ToString(), msgContent);
            }
            if (this.MessageId < msgId)
            {
                this.MessageId = msgId;
            }
            string uid = msgs[i]["uid"].ToString();
            // Skips the player's own messages, which sendMsgJh already showed, except in the first
            // batch after a reset.
            if (!(AppGlobal.USER_ID == uid) || this.first)
            {
                string vip = msgs[i]["vipLevel"].ToString();
                string chenHao = JHJsonUtils.optionString(msgs[i], "name");
                if (string.IsNullOrEmpty(chenHao))
                {
                    chenHao = string.Empty;
                }
                string nickName = string.Empty;
                // Other players get the channel tag after their name and the player gets it
                // before, matching sendMsgJh.
                if (AppGlobal.USER_ID != uid)
                {
                    nickName = msgs[i]["nickName"].ToString() + "<color=white>[" + msgs[i]["type"].ToString().Substring(0, 2) + "]</color>";
                }
                else
                {
                    nickName = "<color=white>[" + msgs[i]["type"].ToString().Substring(0, 2) + "]</color>" + msgs[i]["nickName"].ToString();
                }
                this.addMeg(nickName, msgContent, uid, msgs[i]["level"].ToString(), msgs[i]["headGid"].ToString(), vip, msgs[i]["time"].ToString(), chenHao);
            }
        }
        this.first = false;
        this.scrollDialog.reloadMsg();
    }

    /// <summary>
    /// Opens the picker for sharing a monster or item. It is marked as world chat so the chosen
    /// link comes back through sendMsgJh.
    /// </summary>
    public void openMonster(Transform parent)
    {
        if (currentMsgType == "系统")
        {
            UM.messageRect.showMessage("当前频道不能发送任何消息噢！");
            return;
        }
        GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("dialog/chatSelectMos"));
        gameObject.transform.SetParent(parent, false);
        gameObject.GetComponent<ChatSelectMos>().isWorldChat = true;
    }

    /// <summary>
    /// Clones the own-message or other-message template, inserts it at the top of content and fills
    /// it in. Content with exactly four '¤' fields is a link: "¤42¤【Name】¤SW" splits into "", "42",
    /// "【Name】" and "SW". The name is shown in colour, and the button opens monster info for SW or
    /// equipment info for WP using id parts[1]. Any other field count shows the text as it is.
    /// </summary>
    public void addMeg(string nickName, string contentTxt, string uid, string level, string headGid, string vip, string date, string chenHao = "")
    {
        CharItem charItem = this.chatItemOther;
        if (uid == AppGlobal.USER_ID)
        {
            charItem = this.chatItemMe;
        }
        CharItem charItem2 = UnityEngine.Object.Instantiate(charItem);
        charItem2.transform.SetParent(this.content, false);
        charItem2.transform.SetAsFirstSibling();
        if (vip != "0")
        {
            charItem2.vipTxt.text = "VIP" + vip;
            charItem2.vipTxt.gameObject.SetActive(true);
        }
        charItem2.nickName.text = nickName;
        charItem2.timeTxt.text = date;
        charItem2.level.text = "食物链:" + level;
        if (headGid != "-1")
        {
            charItem2.head.overrideSprite = JhUtils.getMonseterIcon(headGid);
        }
        else
        {
            charItem2.head.overrideSprite = this.appIcon;
        }
        // A title is shown unless it is empty or "未显示称号".
        if (chenHao != "未显示称号" && chenHao != string.Empty)
        {
            charItem2.chengHaoText.transform.parent.gameObject.SetActive(true);
            charItem2.chengHaoText.text = chenHao;
        }
        // uid "-1" marks a row with no user behind it. suid is a local copy captured by the click
        // handler.
        if (uid != "-1")
        {
            string suid = uid;
            charItem2.head.GetComponent<Button>().onClick.AddListener(delegate
            {
                this.SUI.showUsInfo(suid);
            });
        }
        string[] parts = contentTxt.Split(new char[]
        {
            '¤'
        });
        if (parts.Length == 4)
        {
            charItem2.content.text = "<color=#2800FFFF>" + parts[2] + "</color>";
            string linkType = parts[3];
            if (linkType != null)
            {
                if (!(linkType == "SW"))
                {
                    if (linkType == "WP")
                    {
                        charItem2.btn.onClick.AddListener(delegate
                        {
                            this.SZBD.openRealZbInfo(parts[1]);
                        });
                    }
                }
                else
                {
                    charItem2.btn.onClick.AddListener(delegate
                    {
                        this.UM.canMonsterInfo.getMonsterInfo(parts[1]);
                    });
                }
            }
        }
        else
        {
            charItem2.content.text = contentTxt;
        }
        this.itemList.Add(charItem2.gameObject);
    }

    /// <summary>
    /// Poll interval while the chat is enabled: 5 seconds above level 25, otherwise 25.
    /// </summary>
    private void OnEnable()
    {
        if (AppGlobal.UM.maoxianLevel > 25)
        {
            this.waitTime = 5;
        }
        else
        {
            this.waitTime = 25;
        }
    }

    /// <summary>
    /// Interval while disabled: 8 or 30 seconds by the same level rule.
    /// </summary>
    private void OnDisable()
    {
        if (AppGlobal.UM.maoxianLevel > 25)
        {
            this.waitTime = 8;
        }
        else
        {
            this.waitTime = 30;
        }
    }

    /// <summary>
    /// Picks the channel by the clicked button's index in btns: 0 "全部", 1 "世界", 2 "部落" plus blId, 3
    /// the team room_id, 4 "系统". The click is ignored until the previous request has finished.
    /// btInit re-enables every button, and the clicked one is then disabled to mark the current
    /// channel.
    /// </summary>
    public void leftClick(Button btn)
    {
        if (!this.finish || this.isRuning)
        {
            UnityEngine.Debug.Log("获取中2！" + this.finish + ":" + this.isRuning);
            return;
        }
        for (int i = 0; i < this.btns.Count; i++)
        {
            if (this.btns[i] == btn)
            {
                switch (i)
                {
                    case 0:
                        this.currentMsgType = "全部";
                        this.btInit();
                        this.currentCor = this.UM.StartCoroutine(this.getMsg(true, false));
                        break;
                    case 1:
                        this.currentMsgType = "世界";
                        this.btInit();
                        this.currentCor = this.UM.StartCoroutine(this.getMsg(true, false));
                        break;
                    case 2:
                        // blId "0" means the player has no tribe.
                        if (this.UM.blId == "0")
                        {
                            this.UM.messageRect.showMessage("你尚未加入部落噢！快加加入组织吧！");
                            return;
                        }
                        this.btInit();
                        this.currentMsgType = "部落" + this.UM.blId;
                        this.currentCor = this.UM.StartCoroutine(this.getMsg(true, false));
                        break;
                    case 3:
                        if (string.IsNullOrEmpty(AppGlobal.duiWuType))
                        {
                            string duiWuName = AppGlobal.duiWuType;
                            if (duiWuName == "部争")
                            {
                                duiWuName = "部落之争";
                            }
                            this.UM.messageRect.showMessage("你尚未加入" + duiWuName + "队伍！快加邀请小伙伴攻陷副本吧！");
                            return;
                        }
                        this.btInit();
                        // The team channel name is the room key that btInit has just rebuilt
                        // through updateRoomd.
                        this.currentMsgType = this.room_id;
                        this.currentCor = this.UM.StartCoroutine(this.getMsg(true, false));
                        break;
                    case 4:
                        this.currentMsgType = "系统";
                        this.btInit();
                        // System notices come from a one-off request instead of the polling loop.
                        this.getNotFityMsg();
                        break;
                }
            }
        }
        btn.interactable = false;
    }

    /// <summary>
    /// Posts a single request for notices; the loading overlay stays up until the handler closes
    /// it.
    /// </summary>
    private void getNotFityMsg()
    {
        UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("msgId", JHCodeUtil.Encrypt(this.MessageId.ToString(), AppGlobal.MMKey));
        wWWForm.AddField("type", JHCodeUtil.Encrypt(this.currentMsgType, AppGlobal.MMKey));
        htppUtil.resultHandler += new HtppUtil.ResultEvent(this.getNotFityMessage_resultHandler);
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.getNotFityMessage, wWWForm);
    }

    /// <summary>
    /// Each notice becomes a row with uid "-1", head "-1" and vip "0", so it shows the app icon, no
    /// VIP label and no profile click.
    /// </summary>
    private void getNotFityMessage_resultHandler(WWW www, JsonData jd)
    {
        this.finish = true;
        UM.loding.closeLoding();
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        JsonData notices = jd["data"];
        for (int i = notices.Count - 1; i >= 0; i--)
        {
            string content = notices[i]["msg"].ToString();
            this.addMeg("传闻", content, "-1", "99", "-1", "0", notices[i]["createTime"].ToString(), string.Empty);
        }
    }

    /// <summary>
    /// Resets the channel view. It stops the running poll, destroys every row and zeroes MessageId
    /// so the next poll starts from the beginning. finish goes false so leftClick waits for the new
    /// channel's first result.
    /// </summary>
    private void btInit()
    {
        this.isRuning = false;
        if (this.currentCor != null)
        {
            this.UM.StopCoroutine(this.currentCor);
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            UnityEngine.Object.Destroy(this.itemList[i].gameObject);
        }
        this.itemList.Clear();
        this.MessageId = 0;
        this.first = true;
        this.finish = false;
        this.updateRoomd();
        for (int j = 0; j < this.btns.Count; j++)
        {
            this.btns[j].interactable = true;
        }
    }

    /// <summary>
    /// Builds room_id as the team type followed by the matching room id; for example, "通灵" with
    /// room 7 gives "通灵7". Any other or null type leaves "-1".
    /// </summary>
    private void updateRoomd()
    {
        this.room_id = "-1";
        string duiWuType = AppGlobal.duiWuType;
        if (duiWuType != null)
        {
            if (!(duiWuType == "通灵"))
            {
                if (!(duiWuType == "部争"))
                {
                    if (duiWuType == "魔兽")
                    {
                        this.room_id = AppGlobal.duiWuType + OldLegion.currentRoomId;
                    }
                }
                else
                {
                    this.room_id = AppGlobal.duiWuType + FightOfFaction.currentRoomId;
                }
            }
            else
            {
                this.room_id = AppGlobal.duiWuType + TongLing.currentRoomId;
            }
        }
    }
}
