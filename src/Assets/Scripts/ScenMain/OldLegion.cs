/*
 * Drives the team-room screen: it lists open rooms, creates or joins one, shows up to one creature
 * per numbered slot, and sends the seat, ready, replace, map and leave requests to the server.
 * Each action posts a form through HtppUtil and handles the JSON reply in a matching handler, and
 * most replies refresh every slot through initMons. While the player is in a room, reLoad polls
 * the room state every four seconds for as long as isRelod stays true. A state of 3 in a poll
 * reply stops polling and runs the battle coroutine, and polling restarts when the battle callback
 * fires. The static currentRoomId, fangZhuNickName and currentP are shared by all requests, so a
 * room must be created or joined before the in-room actions are used.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class OldLegion : MonoBehaviour
{    
    /// <summary>
    /// Chat object that is moved under the room UI while the player is inside a room.
    /// </summary>
    Transform charsGm;
    /// <summary>
    /// Original parent of the chat object, kept so it can be moved back when the player leaves the
    /// room.
    /// </summary>
    Transform tempChatParent;

    PKControl PC;
    public Text roomTitle;
    public GameObject roomGm;
    /// <summary>
    /// Gates the polling loop: reLoad only reschedules itself while this is true, and a poll reply
    /// that arrives while it is false is ignored.
    /// </summary>
    bool isRelod = false;
    /// <summary>
    /// Starts as "-1" and is set to "0" after leaving; isFangZhu treats only values above zero as
    /// being inside a room.
    /// </summary>
    public static string currentRoomId = "-1";
    public Transform RoomContent;
    public Text leftCountTxt;
    public Text readyText;//准备按钮文本
    string fangZhuNickName;//房主的昵称

    public JtMonMap monMap;
    public Button seletRoomTtem;
    public Transform seleltRoomParent;

    /// <summary>
    /// Holds the id sent by inRooming until the server confirms the join, and only then is it
    /// copied into currentRoomId.
    /// </summary>
    string tempFid;//房间ID
    /// <summary>
    /// One-based slot number, so slot 1 maps to RoomContent child 0.
    /// </summary>
    int currentP;//当前选中的坐标
    /// <summary>
    /// "-1" means no creature has been chosen yet.
    /// </summary>
    string currentUserMid = "-1";
    public GameObject battleOrTR;
    public GameObject tRBtn;
    CoMonSelectUI comSelectUI;
    /// <summary>
    /// Set when a battle is about to start, and blocks closeMap until the battle callback clears
    /// it.
    /// </summary>
    bool isGoToPk = false;
    public GameObject pingBiBtnGm;
    public Text zfText;
    /// <summary>
    /// Turns off friend battle invites while this screen exists, caches the chat object and its
    /// parent, and starts an endless breathing animation on each slot's model.
    /// </summary>
    void Awake()
    {
        //玩家在决斗中，暂无法收到邀请
        UserInfoJH.canFirendPk = false;
        charsGm = GameObject.Find("Window/NamalTools/chatBtn/chats").transform;
        tempChatParent = charsGm.transform.parent;
        PC = AppGlobal.UM.PC;
        //添加动画
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            // Each slot gets its own random period between 0.8 and 1.2 seconds, so the slots do
            // not pulse in step.
            Transform father = RoomContent.GetChild(i).Find("model").GetComponent<Image>().transform;
            var sequence = DOTween.Sequence();
            var time = Random.Range(0.8f,1.2f);
            sequence.Append(father.DOScale(new Vector3(1, 0.98f, 1), time));
            sequence.Append(father.DOScale(new Vector3(1, 1, 1), time));
            // A loop count of -1 repeats the squash-and-restore sequence forever.
            sequence.SetLoops(-1);
        }

    }

    /// <summary>
    /// Refreshes the room list each time the screen is shown.
    /// </summary>
    void OnEnable()
    {
         selectRoom();
    }

    void OnDisable()
    {
        // Allows friend battle invites again once the screen is hidden or destroyed.
        UserInfoJH.canFirendPk = true;
    }

    /// <summary>
    /// 创建队长
    /// </summary>
    public void createJT()
    {
        // Posts an empty form, so the server creates the room for the current session user.
        AppGlobal.UM.loding.showLoding();
        HtppUtil h = new HtppUtil();
        WWWForm wf = new WWWForm();
        h.resultHandler += createJTRoom_resultHandler;
        h.post(AppGlobal.SERVER_IP + ServerAction.createJTRoom, wf);
    }

    /// <summary>
    /// On success it fills in the captain name, reward count and slots, moves the chat into the
    /// room, hides the map, and starts polling.
    /// </summary>
    void createJTRoom_resultHandler(WWW www, JsonData jd)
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

        AppGlobal.duiWuType = "魔兽";
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        roomTitle.text = "队长:" + fangZhuNickName;

        // A missing or negative count is shown as 0.
        int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
        if (pkCount <= 0)
        {
            pkCount = 0;
        }
        leftCountTxt.text = "剩余奖励次数:" + pkCount;
        JsonData mons = jd["monArrs"];
        initMons(mons);
        currentRoomId = jd["roomId"].ToString();
        roomGm.SetActive(true);
        charsGm.transform.SetParent(roomGm.transform);
        if (monMap.gameObject.activeSelf)
        {
            monMap.gameObject.SetActive(false);
        }

        // isRelod must be true before reLoad runs, or the first poll reply would not schedule the
        // next one.
        isRelod = true;
        reLoad();
    }

    /// <summary>
    /// 初始化生物
    /// </summary>
    /// <param name="monArrs"></param>
    void initMons(JsonData monArrs)
    {
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            RoomContent.GetChild(i).Find("name").GetComponent<Text>().text = string.Empty;
            RoomContent.GetChild(i).Find("title").gameObject.SetActive(true);
            RoomContent.GetChild(i).Find("des").gameObject.SetActive(false);
            RoomContent.GetChild(i).Find("ready").gameObject.SetActive(false);
            RoomContent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
        }

        for (int i = 0; i < monArrs.Count; i++)
        {
            // pkPosition is one-based: a value of 3 fills RoomContent child 2.
            int pos = int.Parse(monArrs[i]["pkPosition"].ToString());
            Transform father = RoomContent.GetChild(pos - 1);
            father.transform.Find("title").gameObject.SetActive(false);
            father.transform.Find("des").gameObject.SetActive(true);
            Image monster = father.Find("model").GetComponent<Image>();
            monster.overrideSprite = JhUtils.getMonseterModel(monArrs[i]["imageId"].ToString());
            monster.SetNativeSize();
            // Any value other than 0 shows the ready badge, but the player's own button reads
            // "ready" only for exactly 1.
            int isDy = int.Parse(monArrs[i]["isReady"].ToString());
            if (isDy != 0)
            {
                father.Find("ready").gameObject.SetActive(true);
            }

            string uid = monArrs[i]["uid"].ToString();
            // The ready button text follows only the entry whose uid matches the logged-in user.
            if (uid == AppGlobal.USER_ID)
            {
                if (isDy == 1)
                {
                    readyText.text = "已准备";
                }
                else
                {
                    readyText.text = "请准备";
                }
            }

            // When isBY is "1" the slot gets a colour through JhDataInfo.setByColor; otherwise the
            // material is cleared, so a colour left from an earlier refresh is not kept.
            if (monArrs[i]["isBY"].ToString() == "1")
            {
                JhDataInfo.setByColor(monArrs[i]["byColor"].ToString(), monster);
            }
            else
            {
                monster.material = null;
            }

            father.transform.Find("name").GetComponent<Text>().text = "[" + monArrs[i]["lv"] + "]" + monArrs[i]["nickName"];

        }
    }


    /*关闭房间*/
    public void closeRoomClick()
    {
        // Asks for confirmation first, and closeRoom runs only if the user confirms.
        AppGlobal.UM.dialogisOK.openDialog("确定退出房间？", "确定", "取消", closeRoom, null);

    }

    /*关闭房间*/
    public void closeRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil h = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        h.resultHandler += exitJTRoom_resultHandler;
        h.post(AppGlobal.SERVER_IP + ServerAction.jtExitRoom, wf);
    }

    /// <summary>
    /// Shows the server message for any state, and tears down the room view only when the state is
    /// "1".
    /// </summary>
    void exitJTRoom_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "1")
        {
            AppGlobal.duiWuType = string.Empty;
            currentRoomId = "0";
            roomGm.SetActive(false);
            charsGm.transform.SetParent(tempChatParent);
            // Both steps are needed: clearing isRelod stops a poll reply that is already in flight
            // from rescheduling, and CancelInvoke drops a poll that is already scheduled.
            isRelod = false;
            CancelInvoke("reLoad");
            closeBtn();
            // After leaving, the list of joinable rooms is fetched again.
            selectRoom();
        }
    }

    public void selectRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil h = new HtppUtil();
        WWWForm wf = new WWWForm();
        h.resultHandler += selectJTRoom_resultHandler;
        h.post(AppGlobal.SERVER_IP + ServerAction.selectJTRoom, wf);
    }

    /// <summary>
    /// Rebuilds the room list only on state "1"; on other states the old list stays as it is.
    /// </summary>
    void selectJTRoom_resultHandler(WWW www, JsonData jd)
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

        if (jd["state"].ToString() == "1")
        {
            clearSelectItems();
            JsonData arrs = jd["data"];
            for (int i = 0; i < arrs.Count; i++)
            {
                createSelectRoomItem(arrs[i]);
            }
        }
    }
    //清空可选择房间列表
    void clearSelectItems()
    {
        // Destroy takes effect at the end of the frame, so childCount and the indices stay stable
        // while this loop runs.
        for (int i = 0; i < seleltRoomParent.childCount; i++)
        {
            Destroy(seleltRoomParent.GetChild(i).gameObject);
        }
    }
    void createSelectRoomItem(JsonData data)
    {
        // Each entry shows the room name and an occupancy count against a fixed capacity of 5, and
        // joins that room when clicked.
        Button item = Instantiate(seletRoomTtem);
        item.transform.SetParent(seleltRoomParent, false);
        item.transform.Find("name").GetComponent<Text>().text = data["tgName"].ToString();
        item.transform.Find("coutn").GetComponent<Text>().text = data["ct"].ToString() + "/5";

        string id = data["roomId"].ToString();
        // id is a new local on each call, so each button's lambda joins its own room.
        item.onClick.AddListener(() => { inRooming(id); });
    }

    public void inRooming(string fid)
    {
        tempFid = fid;
        AppGlobal.UM.loding.showLoding();
        HtppUtil h = new HtppUtil();
        WWWForm wf = new WWWForm();
        h.resultHandler += inJTRoom_resultHandler;
        wf.AddField("roomId", JHCodeUtil.Encrypt(fid, AppGlobal.MMKey));
        h.post(AppGlobal.SERVER_IP + ServerAction.jtinRoom, wf);
    }

    /// <summary>
    /// State "2" brings a fresh room list in data: the list is rebuilt, the message is shown, and
    /// the player stays outside any room. State "1" is a confirmed join and sets up the room view
    /// in the same way as creating a room.
    /// </summary>
    void inJTRoom_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "2")
        {
            for (int i = 0; i < seleltRoomParent.childCount; i++)
            {
                Destroy(seleltRoomParent.GetChild(i).gameObject);

            }
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            JsonData arrs = jd["data"];
            for (int i = 0; i < arrs.Count; i++)
            {

                createSelectRoomItem(arrs[i]);
            }
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        // The id only becomes current here, after the server accepts the join.
        currentRoomId = tempFid;
        AppGlobal.duiWuType = "魔兽";
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        roomTitle.text = "队长:" + fangZhuNickName;

        JsonData mons = jd["monArrs"];
        initMons(mons);

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        roomGm.SetActive(true);
        charsGm.transform.SetParent(roomGm.transform);
        isRelod = true;
        int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
        if (pkCount <= 0)
        {
            pkCount = 0;
        }
        leftCountTxt.text = "剩余奖励次数:" + pkCount;
        if (monMap.gameObject.activeSelf)
        {
            monMap.gameObject.SetActive(false);
        }
        // isRelod was set to true above, so this first poll keeps the polling loop going.
        reLoad();
    }


    /// <summary>
    /// 出战
    /// </summary>
    /// <param name="p">坐标</param>
    public void battle(int p)
    {
        currentUserMid = "-1";
        currentP = p;
        battleOrTR.SetActive(true);
        tRBtn.SetActive(false);
        Transform father = RoomContent.GetChild(currentP - 1);
        Image monster = father.Find("model").GetComponent<Image>();
        if (AppGlobal.UM.nickName.text == fangZhuNickName && monster.overrideSprite != AppGlobal.UM.defaultSkIcon)
        {
            tRBtn.SetActive(true);
        }
    }

    /// <summary>
    ///出战或切换显示选择面板
    /// </summary>
    public void showChoose()
    {
        currentUserMid = "-1";
        // Loads the creature picker from Resources and parents it to this screen without keeping
        // world position. Confirming calls battleEnter and closing calls closeSelectMons.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "请选择生物");
    }

    public void closeSelectMons()
    {
        currentUserMid = "-1";
    }

    /// <summary>
    /// 出战
    /// </summary>
    /// <param name="id">生物ID</param>
    public void battleEnter(string id)
    {
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil h = new HtppUtil();
        WWWForm wf = new WWWForm();
        h.resultHandler += battle_resultHandler;
        wf.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        wf.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        h.post(AppGlobal.SERVER_IP + ServerAction.jtBattle, wf);
    }

    /// <summary>
    /// comSelectUI is set in showChoose, so this handler relies on battleEnter having been called
    /// from that picker.
    /// </summary>
    void battle_resultHandler(WWW www, JsonData jd)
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
        comSelectUI.noClick();
        // Slots are refreshed for every state except "0".
        if (jd["state"].ToString() != "0")
        {
            JsonData mons = jd["monArrs"];
            initMons(mons);
        }
    }

    /// <summary>
    /// 准备
    /// </summary>
    public void ready()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil h = new HtppUtil();
        WWWForm wf = new WWWForm();
        h.resultHandler += ready_resultHandler;
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        h.post(AppGlobal.SERVER_IP + ServerAction.jtReady, wf);
    }

    void ready_resultHandler(WWW www, JsonData jd)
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
        // States "1" and "2" both carry monArrs and are handled the same way.
        if (jd["state"].ToString() == "1")
        {
            JsonData mons = jd["monArrs"];
            initMons(mons);
        }
        else if (jd["state"].ToString() == "2")
        {
            JsonData mons = jd["monArrs"];
            initMons(mons);
        }
    }

    /// <summary>
    /// 替换
    /// </summary>
    public void TRen()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil h = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        wf.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        h.resultHandler += JTRoom_resultHandler;
        h.post(AppGlobal.SERVER_IP + ServerAction.jtTRRoom, wf);
    }
    void JTRoom_resultHandler(WWW www, JsonData jd)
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
        JsonData mons = jd["monArrs"];
        initMons(mons);

    }

    /// <summary>
    /// 房间信息
    /// </summary>
    public void reLoad()
    {
        HtppUtil h = new HtppUtil();
        WWWForm wf = new WWWForm();
        h.resultHandler += tlReLoad_resultHandler;
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        h.post(AppGlobal.SERVER_IP + ServerAction.jtReLoad, wf);
    }

    void tlReLoad_resultHandler(WWW www, JsonData jd)
    {
        // The overlay is hidden at the start of each poll reply; state "0" and the battle
        // coroutine show it again when they need it.
        pingBiBtnGm.gameObject.SetActive(false);
        if (isRelod)
        {
            // The next poll is scheduled before the error checks, so a failed request or an empty
            // reply does not stop polling.
            Invoke("reLoad", 4f);
        }
        else
        {
            return;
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

        // State "0" shows the server message on the overlay, and clicking it calls closeRoom;
        // showBtn also stops polling.
        if (jd["state"].ToString() == "0")
        {
            showBtn(jd["msg"].ToString(), closeRoom);
            return;
        }

        if (jd["state"].ToString() == "1")
        {
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "队长:" + fangZhuNickName;
            int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (pkCount <= 0)
            {
                pkCount = 0;
            }
            leftCountTxt.text = "剩余奖励次数:" + pkCount;
            JsonData mons = jd["monArrs"];
            initMons(mons);
            refreshZfUI(jd);
            monMap.updateUI(jd);
            return;
        }

        // State "2" also controls the map: it opens only when inMap is 1 and this player is ready,
        // and it closes whenever inMap is not 1.
        if (jd["state"].ToString() == "2")
        {
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "队长:" + fangZhuNickName;
            int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (pkCount <= 0)
            {
                pkCount = 0;
            }
            leftCountTxt.text = "剩余奖励次数:" + pkCount;
            JsonData mons = jd["monArrs"];
            initMons(mons);
            refreshZfUI(jd);
            monMap.updateUI(jd);

            int isInMap = JHJsonUtils.optionInt(jd, "inMap");
            if (isInMap == 1)
            {
                int isReady = JHJsonUtils.optionInt(jd, "isReady");
                if (!monMap.gameObject.activeSelf && isReady == 1)
                {
                    monMap.gameObject.SetActive(true);
                }
            }
            else
            {
                if (monMap.gameObject.activeSelf)
                {
                    monMap.gameObject.SetActive(false);
                }
            }

            return;
        }
        //进入PK
        if (jd["state"].ToString() == "3")
        {
            isGoToPk = true;
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "队长:" + fangZhuNickName;
            JsonData mons = jd["monArrs"];
            initMons(mons);
            refreshZfUI(jd);
            monMap.updateUI(jd);
            string[] names = new string[] { jd["result"]["wofang"].ToString(), jd["result"]["difang"].ToString() };
            StartCoroutine(gotoPk(jd, names));
            return;
        }

    }

    /// <summary>
    /// 打开地图
    /// </summary>
    public void openMap()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil h = new HtppUtil();
        WWWForm wf = new WWWForm();
        h.resultHandler += openMap_resultHandler;
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        h.post(AppGlobal.SERVER_IP + ServerAction.jtOpenMap, wf);
    }

    void openMap_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "1")
        {
            monMap.updateUI(jd);
            if (!monMap.gameObject.activeSelf)
            {
                monMap.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// The captain closes the map at once; any other member must first confirm, because this may
    /// take them out of the team.
    /// </summary>
    public void goToCloseMap()
    {
        if (isFangZhu())
        {
            closeMap();
        }
        else
        {
            AppGlobal.UM.dialogisOK.openDialog("队伍正在寻找魔兽,你要退出队伍吗？", "确定", "取消", closeMap, null);
        }


    }

    /// <summary>
    /// 关闭地图
    /// </summary>
    void closeMap()
    {
        if (isGoToPk)
        {
            AppGlobal.UM.messageRect.showMessage("队伍马上开始战斗,无法退出队伍!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil h = new HtppUtil();
        WWWForm wf = new WWWForm();
        h.resultHandler += closeMap_resultHandler;
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        h.post(AppGlobal.SERVER_IP + ServerAction.jtCloseMap, wf);
    }

    /// <summary>
    /// State "1" only hides the map. State "2" takes the player out of the room with the same
    /// teardown as leaving, except that the room list is not reloaded.
    /// </summary>
    void closeMap_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "1")
        {
            if (monMap.gameObject.activeSelf)
            {
                monMap.gameObject.SetActive(false);
            }
        }
        if (jd["state"].ToString() == "2")
        {
            AppGlobal.duiWuType = string.Empty;
            currentRoomId = "0";
            roomGm.SetActive(false);
            charsGm.transform.SetParent(tempChatParent);
            isRelod = false;
            CancelInvoke("reLoad");
            closeBtn();
        }
    }

    /// <summary>
    /// Captain status is worked out by comparing the displayed nickname with the captain name from
    /// the last reply, and is false whenever currentRoomId is "-1" or "0".
    /// </summary>
    public bool isFangZhu()
    {
        int roomid = int.Parse(currentRoomId);
        if (AppGlobal.UM.nickName.text == fangZhuNickName && roomid > 0)
        {
            return true;
        }
        return false;
    }


    public string getCurrentRoomId()
    {
        return currentRoomId;
    }
    /// <summary>
    /// 退出
    /// </summary>
    public void exit()
    {
        Destroy(gameObject);
    }
    //打开好友列表
    public void showFriends()
    {
        GameObject.Find("Window").transform.Find("firents").gameObject.SetActive(true);
    }

    /// <summary>
    /// pk
    /// </summary>
    /// <param name="jd"></param>
    /// <param name="names"></param>
    /// <returns></returns>
    IEnumerator gotoPk(JsonData jd, string[] names)
    {
        CancelInvoke("reLoad");
        isRelod = false;
        pingBiBtnGm.SetActive(true);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = "即将开始战斗!";
        yield return new WaitForSeconds(1f);
        pingBiBtnGm.SetActive(false);
        // The level is set to -2 before PC.startPK runs.
        PC.currentMaoXianLv = -2;
        string jg = jd["result"]["shengli"].ToString();
        PC.startPK(jd["result"], names, () =>
        {
            isGoToPk = false;
            // pkCount comes from the reply that started the battle, and the label is only changed
            // when that count is zero or less.
            int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (pkCount <= 0)
            {
                leftCountTxt.text = "剩余奖励次数:" + 0;
            }
            Invoke("reLoad", 0f);
            isRelod = true;
            if (jg == "1")
            {
                AppGlobal.UM.baoXiang.showBaoXiang();
            }

        }, -1, 0);

        if (jd["result"]["shengli"].ToString() == "1")
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "积分+" + jd["result"][AppGlobal.USER_ID]["jifen"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "金币+" + jd["result"][AppGlobal.USER_ID]["jinbi"].ToString();
            // The coin total on the main UI is updated only when the reply includes usJinBi for
            // this user.
            if (jd["result"][AppGlobal.USER_ID]["usJinBi"] != null)
            {
                AppGlobal.UM.jinBi.text = jd["result"][AppGlobal.USER_ID]["usJinBi"].ToString();
            }

        }
        else
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 禁止点击活动屏幕
    /// </summary>
    /// <param name="msg"></param>
    public void zheZhao(string msg = "")
    {
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = msg;
        pingBiBtnGm.gameObject.SetActive(true);
        Button btn = pingBiBtnGm.GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Shows the overlay with one click action and stops polling; every caller leaves polling off
    /// until that action or another flow turns it back on.
    /// </summary>
    void showBtn(string msg, UnityAction ev)
    {
        pingBiBtnGm.gameObject.SetActive(true);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = msg;
        Button btn = pingBiBtnGm.GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(ev);
        CancelInvoke("reLoad");
        isRelod = false;
    }
    /// <summary>
    /// Hides the overlay and removes its text and listeners, so no old action stays attached.
    /// </summary>
    void closeBtn()
    {
        pingBiBtnGm.gameObject.SetActive(false);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
        Button btn = pingBiBtnGm.GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
    }


    #region 打开阵法选择面板
    /// <summary>
    /// Opens the formation picker for this room, and refreshZfUI is passed as the callback.
    /// </summary>
    public void openComZfUI()
    {
        ComZfChoose com = Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        com.transform.SetParent(transform, false);
        com.openZfComUI("ms", currentRoomId, new ComZfChoose.callBack(refreshZfUI));
    }

    /// <summary>
    /// Writes each slot's bonus label from the first zfInfo entry, whose keys p1, p2 and so on
    /// match the slots in order. "-1" means no bonus. Other values have the form name|factor, for
    /// example name|0.15 shows +15 and name|-0.1 shows -10. An empty zfInfo shows the default
    /// formation with no bonuses.
    /// </summary>
    void refreshZfUI(JsonData jd)
    {
        JsonData data = jd["zfInfo"];
        zfText.text = "普通阵\n(点击切换阵法)";

        if (data.Count > 0)
        {
            zfText.text = JHJsonUtils.optionString(data[0], "zName") + "\n(点击切换阵法)";
        }
        for (int i = 0; i < RoomContent.childCount; i++)
        {

            if (data.Count > 0)
            {
                //any zf info
                string zfSingleInfo = JHJsonUtils.optionString(data[0], "p" + (i + 1));
                //no add

                if (zfSingleInfo.Equals("-1"))
                {

                    RoomContent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=25>(无加成)</size></color>";
                    RoomContent.GetChild(i).Find("des").GetComponent<Text>().text ="<size=25>(无加成)</size>";
                }
                else
                {
                    string skName = zfSingleInfo.Split('|')[0];
                    // The cast truncates, so a factor of 0.155 becomes 15.
                    int fuDong = (int)(float.Parse(zfSingleInfo.Split('|')[1]) * 100);
                    string fuDongStr = "+" + fuDong;
                    if (fuDong < 0)
                    {
                        fuDongStr = "-" + Mathf.Abs(fuDong);
                    }
                    // The name part is looked up in UserInfoJH.allSkillCanshu to get the label
                    // text that is shown in front of the percentage.
                    RoomContent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>"+(i + 1)+"</size>\n<color=#7EFDE2FF><size=25>("  + UserInfoJH.allSkillCanshu[skName] + fuDongStr + "%)</size></color>";
                    RoomContent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=25>("  + UserInfoJH.allSkillCanshu[skName] + fuDongStr + "%)</size>";
                }
            }
            else
            {
                RoomContent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=25>(无加成)</size></color>";
                RoomContent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=25>(无加成)</size>";
            }
        }

    }


    #endregion
}
