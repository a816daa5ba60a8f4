/*
 * Polls the server for friend and system messages and for red-point badge data. RecMsg finds the
 * friends panel and starts two single-shot coroutines. Each result handler schedules the next
 * request before checking the response, so a failed request still keeps polling going. Friend
 * messages either go straight into an open chat or are kept as unread with indicators turned on.
 * System messages are added to sysMessages and shown if the system pane is open. Badge data
 * replaces getRedPointData, and showRedPoints turns main-menu badges on or off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 消息监听（Window/dialog/getMsg）：定时获取好友消息、系统消息和红点数据
/// </summary>
public class HttpGetMsg : MonoBehaviour
{
    /// <summary>
    /// 红点数据：cJResult成就、hDResult福利活动、lDResult领地、hSResult护送、xLResult训练、jYResult基因提取、
    /// blgzResult部落工资、blzzResult部落之争、blbsResult部落boss、zlldResult占领领地、xyxResult小游戏
    /// </summary>
    [HideInInspector]
    public JsonData getRedPointData;

    /// <summary>
    /// 系统消息：{内容, 时间, 物品(0为没有), 消息id}
    /// </summary>
    public List<string[]> sysMessages = new List<string[]>();

    /// <summary>
    /// 未读的好友消息，key:好友id
    /// </summary>
    public Dictionary<string, List<JsonData>> msgNewList = new Dictionary<string, List<JsonData>>();

    //好友消息获取间隔
    public float waitTime = 25f;

    //跳过战斗时暂停获取
    [HideInInspector]
    public bool isGetMsg = true;

    //获取红点的协程
    [HideInInspector]
    public Coroutine cortine;

    //红点获取间隔
    private int redPointTime = 60;

    //已收到的最大消息id
    private int msgId = 0;

    /// <summary>
    /// Set only in RecMsg, so RecMsg must run before any handler uses the panel.
    /// </summary>
    private FirendsControls FC;

    /// <summary>
    /// 开始监听个人消息和红点
    /// </summary>
    /// <param name="wait">第一次获取前等待的秒数</param>
    public void RecMsg(int wait)
    {
        // The lookup assumes a "Window" object with a "firents" child exists when RecMsg is
        // called.
        FC = GameObject.Find("Window").transform.Find("firents").GetComponent<FirendsControls>();
        // Stopping every coroutine first keeps repeated RecMsg calls from stacking up parallel
        // polling loops.
        StopAllCoroutines();
        StartCoroutine(getFirendMsg(wait));
        // Only the badge coroutine is stored, because its handler must stop the stored coroutine
        // before starting the next one.
        cortine = StartCoroutine(getRedPointMsg(wait));
    }

    #region 好友消息、系统消息
    IEnumerator getFirendMsg(float wait)
    {
        // The first delay is multiplied by Time.timeScale.
        yield return new WaitForSeconds(wait * Time.timeScale);
        // While isGetMsg is false, the request is held back and checked again every second.
        while (!isGetMsg)
        {
            yield return new WaitForSeconds(1f);
        }
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        // The largest id received so far is sent encrypted with AppGlobal.MMKey.
        wf.AddField("msgId", JHCodeUtil.Encrypt(msgId.ToString(), AppGlobal.MMKey));
        hu.resultHandler += getFirendMsg_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getFirendMessage, wf);
    }

    void getFirendMsg_resultHandler(WWW www, JsonData jd)
    {
        // Scheduling comes first, so the next fetch is queued even when this response fails.
        StartCoroutine(getFirendMsg(waitTime));
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        JsonData msgs = jd["msgs"];
        // Friend messages are handled before system messages, and both update msgId.
        for (int i = 0; i < msgs.Count; i++)
        {
            addFirendMsg(msgs[i]);
        }
        JsonData sysMsgs = jd["sysMsgs"];
        for (int i = 0; i < sysMsgs.Count; i++)
        {
            addSysMsg(sysMsgs[i]);
        }
    }

    void updateMsgId(JsonData jd)
    {
        // int.Parse throws if the id is not a number. Only a larger id replaces the stored one.
        int id = int.Parse(jd["id"].ToString());
        if (id > msgId)
        {
            msgId = id;
        }
    }

    /// <summary>
    /// 收到好友消息：正在和他聊天就直接显示，否则放进未读消息并提示
    /// </summary>
    void addFirendMsg(JsonData jd)
    {
        // The id is tracked before the message is handled, so even a message that goes straight to
        // an open chat advances msgId.
        updateMsgId(jd);
        string uid = jd["uid"].ToString();
        // A sender not in the friends list gets a list entry added with false as its last
        // argument.
        if (!UserInfoJH.friends.ContainsKey(uid))
        {
            //陌生人
            FC.addFirendView(uid, jd["nickName"].ToString(), jd["headGid"].ToString(), jd["level"].ToString(), jd["vipLevel"].ToString(), false);
        }
        // When this sender's chat is open, the message is shown and saved to history at once, and
        // it is not counted as unread.
        if (FC.gameObject.activeSelf && FC.currentFid == uid)
        {
            // The nickname comes from UserInfoJH.friends, while the head id comes from the message
            // itself.
            FC.addMeg(uid, UserInfoJH.friends[uid].nickName, jd["content"].ToString(), jd["headGid"].ToString(), jd["createTime"].ToString());
            List<JsonData> jsons = FC.readContentWithUid(uid);
            jsons.Add(jd);
            FC.saveContentWithUid(uid, jsons);
            return;
        }
        // Unread messages are grouped per sender and kept in the order they arrive.
        if (!msgNewList.ContainsKey(uid))
        {
            msgNewList.Add(uid, new List<JsonData>());
        }
        msgNewList[uid].Add(jd);
        if (FC.hasMsgListGms.ContainsKey(uid))
        {
            FC.hasMsgListGms[uid].gameObject.SetActive(true);
        }
        FC.noftyButGm.SetActive(true);
    }

    /// <summary>
    /// 收到系统消息
    /// </summary>
    void addSysMsg(JsonData jd)
    {
        updateMsgId(jd);
        // Order: text, time, item info ("0" for none), id.
        string[] msg = new string[] { jd["msg"].ToString(), jd["createTime"].ToString(), jd["wpInfo"].ToString(), jd["id"].ToString() };
        sysMessages.Add(msg);
        // A currentFid of "-1" is treated as the system-message pane being open.
        if (FC.gameObject.activeSelf && FC.currentFid == "-1")
        {
            // The list index is passed so the view can refer back to this entry in sysMessages.
            FC.addSysMesg(sysMessages.Count - 1, msg[0], msg[1], msg[2], msg[3]);
            return;
        }
        FC.sysTishi.gameObject.SetActive(true);
        FC.noftyButGm.SetActive(true);
    }

    /// <summary>
    /// 好友的消息已读
    /// </summary>
    public void clearNewMsgByKey(string key)
    {
        msgNewList.Remove(key);
        // The shared notify button hides only when no friend has unread messages and the system
        // tip is not showing.
        if (msgNewList.Count == 0 && !FC.sysTishi.gameObject.activeSelf)
        {
            FC.noftyButGm.SetActive(false);
        }
    }
    #endregion

    #region 红点
    public IEnumerator getRedPointMsg(int wait)
    {
        // The same delay and pause rules as the friend loop apply to this one.
        yield return new WaitForSeconds(wait * Time.timeScale);
        while (!isGetMsg)
        {
            yield return new WaitForSeconds(1f);
        }
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += getRedPointMsg_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getRedPointMsg, wf);
    }

    void getRedPointMsg_resultHandler(WWW www, JsonData jd)
    {
        //只保留一个等待中的获取
        StopCoroutine(cortine);
        // Replacing the stored coroutine keeps one pending badge fetch, repeating every 60 s
        // whatever the response.
        cortine = StartCoroutine(getRedPointMsg(redPointTime));
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // The whole object is replaced, so values set through setRedPointData last only until the
        // next successful fetch.
        getRedPointData = jd;
        showRedPoints();
    }

    public void setRedPointData(string key, string value)
    {
        // Created on demand, so a badge can be set before the first fetch has come back.
        if (getRedPointData == null)
        {
            getRedPointData = new JsonData();
        }
        // Values are stored as strings; hasRedPoint reads them through optionInt.
        getRedPointData[key] = value;
    }

    bool hasRedPoint(string key)
    {
        // A key counts only when it reads as an integer greater than 0.
        return JHJsonUtils.optionInt(getRedPointData, key) > 0;
    }

    /// <summary>
    /// 主界面的红点
    /// </summary>
    void showRedPoints()
    {
        Transform window = GameObject.Find("Window").transform;
        JsonData hd = JHJsonUtils.optionJson(getRedPointData, "hDResult");
        // The welfare entry is a collection, not a number; a non-empty one turns its badge on.
        bool hasHd = hd != null && hd.Count > 0;
        showTips(window.Find("ScenceWinowMain/chengJiu"), hasRedPoint("cJResult"));
        showTips(window.Find("ScenceWinowMain/fuLi"), hasHd);
        showTips(window.Find("ScenceWinowMain/itemScroll/tiqu"), hasRedPoint("jYResult"));
        showTips(window.Find("ScenceWinowMain/itemScroll/buluo"), hasRedPoint("blzzResult") || hasRedPoint("blbsResult") || hasRedPoint("blgzResult"));
        showTips(window.Find("ScenceWinowMain/richang"), hasRedPoint("zlldResult") || hasRedPoint("xyxResult"));
        // The activity button's badge lights when any of its listed sources has something pending.
        showTips(window.Find("NamalTools/Tools/huoyue"), hasRedPoint("cJResult") || hasHd || hasRedPoint("lDResult") || hasRedPoint("hSResult")
            || hasRedPoint("xLResult") || hasRedPoint("jYResult") || hasRedPoint("blgzResult"));
    }

    void showTips(Transform t, bool show)
    {
        if (show)
        {
            // Badges sit at offset (50, 40) on the target and are scaled to 0.9.
            AppGlobal.UM.ShowTipsHas(t, new Vector3(50f, 40f, 0f), new Vector3(0.9f, 0.9f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(t);
        }
    }
    #endregion
}
