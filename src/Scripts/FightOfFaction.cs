/*
 * Runs the tribe team-battle room screen. It creates, finds, joins and leaves rooms, moves
 * creatures into slots, readies up, kicks members, picks a formation and opens or closes the idle
 * map. Each action posts an encrypted form and has a matching result handler. Every handler closes
 * the loading overlay, stops on a network error or null JSON, and then branches on the reply's
 * "state". Once a room is entered, reLoad polls the server every reloadTime seconds through Invoke
 * until isRelod is cleared. A state-3 poll runs the gotoPk coroutine, and that coroutine resumes
 * polling when the fight playback ends. The fields currentRoomId, fangZhuNickName, isRelod and
 * cold are shared by all these paths.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FightOfFaction : MonoBehaviour {

    /// <summary>
    /// Static, so every instance reads and writes the same room id. It starts at "-1" and is set to
    /// "0" after leaving. isFangZhu parses it as an int and needs it to be above 0. Every room
    /// request sends it encrypted with AppGlobal.MMKey.
    /// </summary>
    public static string currentRoomId = "-1";

    //队长名
    private string fangZhuNickName;

    public GameObject fightRoom; //部落的队伍

    public Transform RoomContent; //内容

    /// <summary>
    /// The chat window, found in Start. It is reparented under fightRoom while in a room and
    /// returned to tempChatParent when leaving.
    /// </summary>
    Transform charsGm;

    Transform tempChatParent; //从哪里的聊天窗口切过来进入这个队伍

    [HideInInspector]
    public string buluoId = "0";

    [HideInInspector]
    public string buluoName = string.Empty;

    public Text roomTxt;

    /// <summary>
    /// "-1" means no creature is chosen; battleEnter refuses to send in that case.
    /// </summary>
    private string currentUserMid = "-1";

    /// <summary>
    /// A 1-based slot number set by battle(p). It is read as child index currentP - 1 and sent as
    /// "p" by battleEnter and TRen.
    /// </summary>
    private int currentP = 0;

    public GameObject battleOrTR; //战斗还是踢人按钮

    public GameObject tRBtn; //踢人按钮

    CoMonSelectUI comSelectUI;

    public GameObject selectRoomGm; //选择队伍界面

    public Button seletRoomTtem;

    public Transform seleltRoomParent;

    /// <summary>
    /// Holds the id asked for by inRooming. The join handler adopts it as currentRoomId on success,
    /// because that reply's own room id is not read.
    /// </summary>
    private string tempFid;

    /// <summary>
    /// Gates the polling loop. tlReLoad_resultHandler schedules the next poll only while this is
    /// true and ignores the reply otherwise.
    /// </summary>
    private bool isRelod = false; //是否继续刷新

    public Text leftTimeText; //剩余战斗冷却时间

    public Text leftPkCountText; //挑战失败次数

    public Text readyText;

    public Text blzyText; //部落资源

    public Text bljf; //部落积分

    public Text buluoNameText; //名称

    public GameObject daoshiji; //部落小中间的确定按钮

    public Text daoshijiText; //确定按钮的说明文本

    public factionMap facMap; //部落的地图 下面的三个按钮

    public Text zfText; //阵法的文本

    /// <summary>
    /// Cooldown in seconds. Replies set it, and updateTime counts it down once per second.
    /// </summary>
    int cold = 0;

    int tempCount = 0;

    /// <summary>
    /// Seconds between polls. A state-2 poll sets it to 8 while the map is open (inMap == 1) and
    /// back to 4 otherwise.
    /// </summary>
    float reloadTime = 4;

    /// <summary>
    /// Turns off friend challenges for as long as this screen is enabled; OnDisable turns them back
    /// on.
    /// </summary>
    void Start() {

        UserInfoJH.canFirendPk = false;//进入该界面好友挑战设置为不可点击

        this.charsGm = GameObject.Find("Window/NamalTools/chatBtn/chats").transform;

        this.tempChatParent = this.charsGm.transform.parent;

        buluoNameText.text = buluoName;

        for (int i = 0; i < this.RoomContent.childCount; i++) {
            Transform modelTF = this.RoomContent.GetChild(i).Find("model").transform;

            // Each slot's model squashes to 98% height and back, with both halves using the same
            // random 0.8–1.1 s. Slots therefore pulse out of step, and SetLoops(-1) repeats this
            // forever.
            Sequence seq = DOTween.Sequence();

            float time = UnityEngine.Random.Range(0.8f, 1.1f);
            Tweener a = modelTF.DOScale(new Vector3(1, 0.98f, 1), time);

            seq.Append(a);

            a = modelTF.DOScale(new Vector3(1, 1, 1), time);

            seq.Append(a);

            seq.SetLoops(-1);
        }
    }

    /// <summary>
    /// 退出的按钮点击
    /// </summary>
    public void closeRoomClick() {
        // closeRoom runs only when confirmed; the cancel action is null, so cancelling does
        // nothing.
        AppGlobal.UM.dialogisOK.openDialog("确定退出房间？", "确定", "取消", this.closeRoom, null);
    }

    /// <summary>
    /// 退出队伍
    /// </summary>
    public void closeRoom() {
        AppGlobal.UM.loding.showLoding();

        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId,AppGlobal.MMKey));
        htppUtil.resultHandler += this.exitTLRoom_resultHandler;
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.blExitRoom, form);
    }

    #region 创建部落房间
    /// <summary>
    /// Shows the server message whatever the state. Only state "1" tears down the room view.
    /// </summary>
    private void exitTLRoom_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString().Equals("1")) {
            // Teardown order: reset the room id and team type, hide the room and give the chat
            // window back. Then stop polling both by clearing the flag and by CancelInvoke, so an
            // already scheduled reLoad cannot fire.
            currentRoomId = "0";

            AppGlobal.duiWuType = string.Empty;

            fightRoom.SetActive(false);

            charsGm.transform.SetParent(this.tempChatParent);

            this.isRelod = false;

            CancelInvoke("reLoad");

            closeBtn();
        }
    }

    /// <summary>
    /// 创建部落房间
    /// </summary>
    public void createRoom() {
        // Posts an empty form; the reply carries the new room's id, slots, leader name and
        // counters.
        AppGlobal.UM.loding.showLoding();

        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();

        htppUtil.resultHandler += this.createRoom_resultHandler;

        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.blCreateFactionRoom, form);
    }

    private void createRoom_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");

            return;
        }

        if (jd == null) {
            Debug.Log("json空的");

            return;
        }

        if (!jd["state"].ToString().Equals("1")) {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

            return;
        }

        JsonData monArrs = jd["monArrs"];

        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        roomTxt.text = "队长:" + fangZhuNickName;

        this.initMons(monArrs);

        this.fightRoom.SetActive(true);

        // The room id comes from this reply, unlike a join, which uses tempFid.
        currentRoomId = jd["roomId"].ToString();

        this.charsGm.transform.SetParent(fightRoom.transform);
        this.isRelod = true;

        leftPkCountText.text = "挑战失败次数:" + JHJsonUtils.optionInt(jd, "pkCount");

        bljf.text = "部落积分:" + JHJsonUtils.optionInt(jd, "jf");

        AppGlobal.duiWuType = "部争";

        // Called right after isRelod is set, so the first poll starts the repeating refresh loop.
        this.reLoad();

        if (this.facMap.gameObject.activeSelf) {
            this.facMap.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 初始化显示每个位置的生物
    /// <summary>
    /// Redraws all slots. The first loop clears every slot to empty, so slots missing from monArrs
    /// show as vacant. The second loop fills only the occupied ones.
    /// </summary>
    private void initMons(JsonData monArrs) {
        for (int i = 0; i < RoomContent.childCount; i++) {
            RoomContent.GetChild(i).Find("name").GetComponent<Text>().text = string.Empty;
            RoomContent.GetChild(i).Find("title").gameObject.SetActive(true);
            RoomContent.GetChild(i).Find("des").gameObject.SetActive(false);
            RoomContent.GetChild(i).Find("ready").gameObject.SetActive(false);
            RoomContent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
        }

        for (int i = 0; i < monArrs.Count; i++) {
            // pkPosition is 1-based: position 3 maps to child index 2. A value outside
            // 1..childCount makes GetChild throw.
            int p = int.Parse(monArrs[i]["pkPosition"].ToString()); //位置

            Transform tempTransform = RoomContent.GetChild(p - 1);

            tempTransform.transform.Find("title").gameObject.SetActive(false);
            tempTransform.transform.Find("des").gameObject.SetActive(true);

            Image mIcon = tempTransform.Find("model").GetComponent<Image>();

            mIcon.overrideSprite = JhUtils.getMonseterModel(monArrs[i]["imageId"].ToString());

            mIcon.SetNativeSize();

            // Any nonzero value shows the ready badge.
            int isReady = int.Parse(monArrs[i]["isReady"].ToString()); //0是未准备 1已准备

            if (isReady != 0) {
                tempTransform.Find("ready").gameObject.SetActive(true);
            }

            string uid = monArrs[i]["uid"].ToString();

            // readyText changes only when the current user's uid is in the list; otherwise it
            // keeps its earlier text.
            if (uid.Equals(AppGlobal.USER_ID)) {
                if (isReady == 1) {
                    readyText.text = "已准备";
                }
                else {
                    readyText.text = "请准备";
                }
            }

            // Clears the material when there is no colour, so a slot reused by another creature
            // does not keep the previous tint.
            if (monArrs[i]["isBY"].ToString().Equals("1")) {
                JhDataInfo.setByColor(monArrs[i]["byColor"].ToString(), mIcon);
            }
            else {
                mIcon.material = null;
            }

            // For example, lv 12 with nickname "A" gives "[12]A".
            tempTransform.transform.Find("name").GetComponent<Text>().text = "[" + monArrs[i]["lv"] + "]" + monArrs[i]["nickName"];


        }
    }
    #endregion

    #region 战斗或者踢人
    /// <summary>
    /// Opens the battle/kick panel for slot p. The kick button is shown only when the user's
    /// nickname matches the leader's and the slot's icon is not the default sprite, that is, when
    /// the slot is occupied.
    /// </summary>
    public void battle(int p) {

        currentUserMid = "-1";
        currentP = p;

        battleOrTR.SetActive(true);

        tRBtn.SetActive(false);

        Transform tempTransform = RoomContent.GetChild(currentP - 1);

        Image mIcon = tempTransform.Find("model").GetComponent<Image>();//生物的头像

        if (AppGlobal.UM.nickName.text.Equals(this.fangZhuNickName) && mIcon.overrideSprite != AppGlobal.UM.defaultSkIcon) {
            tRBtn.SetActive(true);
        }
    }

    public void showChoose() {
        currentUserMid = "-1";
        // comSelectUI is assigned only here, and battle_resultHandler calls it later, so a battle
        // request is expected to come from this dialog.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));

        comSelectUI.transform.SetParent(this.transform, false);

        // Choosing a creature calls battleEnter with its id; closing the dialog calls
        // closeSelectMons.
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "请选择生物");
    }

    public void battleEnter(string id) {
        currentUserMid = id;

        if (currentUserMid == "-1") {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");

            return;
        }

        AppGlobal.UM.loding.showLoding();

        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();

        htppUtil.resultHandler += this.battle_resultHandler;
        form.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(),AppGlobal.MMKey));
        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        form.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));

        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.blBattle, form);
    }

    /// <summary>
    /// After any reply with JSON, the selection dialog's noClick is called. States "2" and "1" both
    /// redraw the slots, and "2" also takes a new cooldown.
    /// </summary>
    private void battle_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        comSelectUI.noClick();

        if (jd["state"].ToString().Equals("2")) {
            cold = JHJsonUtils.optionInt(jd, "coldTime");

            JsonData monArrs = jd["monArrs"];

            initMons(monArrs);
        }
        else if (jd["state"].ToString().Equals("1")) {
            JsonData monArrs = jd["monArrs"];
            initMons(monArrs);
        }
    }

    public void closeSelectMons() {
        currentUserMid = "-1";
    }
    #endregion

    #region 踢人
    /// <summary>
    /// Kicks whoever is in slot currentP, as chosen through battle(p).
    /// </summary>
    public void TRen() {
        AppGlobal.UM.loding.showLoding();

        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();

        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        form.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(),AppGlobal.MMKey));

        htppUtil.resultHandler += this.TRRoom_resultHandler;

        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.blTRRoom, form);
    }

    /// <summary>
    /// Redraws the slots from monArrs whatever the state.
    /// </summary>
    private void TRRoom_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        JsonData monArrs = jd["monArrs"];
        initMons(monArrs);
    }
    #endregion

    #region 查找队伍
    /// <summary>
    /// 查找队伍
    /// </summary>
    public void selectRoom() {
        AppGlobal.UM.loding.showLoding();

        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();

        htppUtil.resultHandler += this.selectTLRoom_resultHandler;

        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.blselectRoom, form);
    }

    private void selectTLRoom_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");

            return;
        }

        if (jd == null) {
            Debug.Log("json空的");

            return;
        }

        if (jd["state"].ToString().Equals("1")) {
            JsonData data = jd["data"];

            // Destroy is deferred to the end of the frame, so indexing up to childCount still
            // finds every old item before the new ones are added.
            for (int i = 0; i < this.seleltRoomParent.childCount; i++) {
                Destroy(this.seleltRoomParent.GetChild(i).gameObject);
            }

            for (int i = 0; i < data.Count; i++) {
                this.createSelectRoomItem(data[i]);
            }

            this.selectRoomGm.SetActive(true);
        }
    }
    #endregion

    private void OnDisable() {
        // Undoes the block set in Start.
        UserInfoJH.canFirendPk = true;
    }

    private void createSelectRoomItem(JsonData data) {
        Button g = Instantiate(this.seletRoomTtem);
        g.transform.SetParent(this.seleltRoomParent, false);

        g.transform.Find("name").GetComponent<Text>().text = data["roomOwnerName"].ToString();
        // The count is shown against a fixed five places, for example ct 3 gives "3/5".
        g.transform.Find("coutn").GetComponent<Text>().text = data["ct"].ToString() + "/5";

        // Copied into a local so each button's lambda joins its own room and not the last one
        // built.
        string id = data["roomId"].ToString();

        g.onClick.AddListener(() => {
            this.inRooming(id);
        });
    }

    #region 关闭查找界面
    public void closeSelectRoom() {
        // Hides the room list through the UI manager's animated toggle.
        AppGlobal.UM.setActiveForAnim(this.selectRoomGm, false, 0, true);
    }
    #endregion

    /// <summary>
    /// 进入队伍
    /// </summary>
    /// <param name="fid"></param>
    public void inRooming(string fid) {
        this.tempFid = fid;

        AppGlobal.UM.loding.showLoding();

        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();

        htppUtil.resultHandler += this.inTLRoom_resultHandler;
        form.AddField("roomId", JHCodeUtil.Encrypt(fid, AppGlobal.MMKey));
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.blinRoom, form);
    }

    private void inTLRoom_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");

            return;
        }

        if (jd == null) {
            Debug.Log("json空的");

            return;
        }

        // State "2" rebuilds the room list from "data" and shows the message. State "1" enters the
        // room. Any other state only shows the message.
        if (jd["state"].ToString().Equals("2")) {

            for (int i = 0; i < seleltRoomParent.childCount; i++) {
                Destroy(seleltRoomParent.GetChild(i).gameObject);
            }

            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

            JsonData data = jd["data"];

            for (int i = 0; i < data.Count; i++) {
                createSelectRoomItem(data[i]);
            }
        }
        else {
            if (jd["state"].ToString().Equals("1")) {
                // Adopts the id stored by inRooming before this request was posted.
                currentRoomId = this.tempFid;

                AppGlobal.duiWuType = "部争";

                cold = JHJsonUtils.optionInt(jd, "coldTime");

                fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
                roomTxt.text = "队长:" + fangZhuNickName;

                JsonData monArrs = jd["monArrs"];

                this.initMons(monArrs);

                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

                closeSelectRoom();

                fightRoom.SetActive(true);

                this.charsGm.transform.SetParent(fightRoom.transform);

                isRelod = true;

                leftPkCountText.text = "剩余失败次数:" + JHJsonUtils.optionInt(jd, "pkCount");

                bljf.text = "部落积分:" + JHJsonUtils.optionInt(jd, "jf");

                // Starts polling, the same way as after creating a room.
                this.reLoad();

                if (this.facMap.gameObject.activeSelf) {
                    this.facMap.gameObject.SetActive(false);
                }
            }
            else {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            }
        }
    }

    /// <summary>
    /// 获取当前部落房间号
    /// </summary>
    /// <returns></returns>
    public string getCurrentRoomId() {
        return currentRoomId;
    }

    /// <summary>
    /// 开启挂机地图
    /// </summary>
    public void OpenMap() {
        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();

        htppUtil.resultHandler += this.blOpenMap_resultHandler;

        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));

        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.blOpenMap, form);
    }

    private void blOpenMap_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        // On success the map panel is filled from the reply and shown if hidden.
        if (jd["state"].ToString().Equals("1")) {

            this.facMap.updateUI(jd);

            if (!this.facMap.gameObject.activeSelf) {
                this.facMap.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 关闭挂机地点
    /// </summary>
    public void goToCloseMap() {
        // The leader closes the map at once. Others must confirm first, because a state-2 reply to
        // closeMap also removes them from the room.
        if (this.isFangZhu()) {
            this.closeMap();
        }
        else {
            AppGlobal.UM.dialogisOK.openDialog("队长正在寻找对手,你要退出队伍吗？", "确定", "取消", this.closeMap, null);
        }
    }

    /// <summary>
    /// 是否是队长
    /// </summary>
    /// <returns></returns>
    public bool isFangZhu() {
        // int.Parse throws if the id is not numeric. "-1" and "0" both give false even when the
        // nicknames match.
        int id = int.Parse(currentRoomId);

        if (AppGlobal.UM.nickName.text.Equals(fangZhuNickName) && id > 0) {
            return true;
        }

        return false;
    }

    private void closeMap() {
        AppGlobal.UM.loding.showLoding();

        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();

        htppUtil.resultHandler += this.blCloseMap_resultHandler;

        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));

        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.blCloseMap, form);
    }

    private void blCloseMap_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");

            return;
        }

        if (jd == null) {
            Debug.Log("json空的");

            return;
        }

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        // State "1" only hides the map. State "2" also tears down the room exactly as
        // exitTLRoom_resultHandler does.
        if (jd["state"].ToString().Equals("1")) {

            if (this.facMap.gameObject.activeSelf) {
                this.facMap.gameObject.SetActive(false);
            }
        }

        if (jd["state"].ToString().Equals("2")) {
            if (this.facMap.gameObject.activeSelf) {
                this.facMap.gameObject.SetActive(false);
            }

            currentRoomId = "0";

            AppGlobal.duiWuType = string.Empty;

            fightRoom.SetActive(false);

            charsGm.transform.SetParent(this.tempChatParent);

            isRelod = false;

            CancelInvoke("reLoad");

            closeBtn();
        }
    }

    #region 刷新
    /// <summary>
    /// No loading overlay is shown, because this runs in the background every few seconds.
    /// </summary>
    public void reLoad() {
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();

        htppUtil.resultHandler += this.tlReLoad_resultHandler;

        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));

        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.blReLoad, form);
    }

    /// <summary>
    /// Hides the confirm button on every poll. The next poll is scheduled before the error checks,
    /// so a failed request does not end the loop. When isRelod is false the reply is dropped, which
    /// ignores late replies that arrive after leaving.
    /// </summary>
    private void tlReLoad_resultHandler(WWW www, JsonData jd) {
        this.daoshiji.gameObject.SetActive(false);

        if (isRelod) { //如果刷部队 那么根据时间定时刷新

            Invoke("reLoad", reloadTime);

        }
        else {
            return;
        }

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        // State "0" shows the server message on the confirm button wired to closeRoom, and showBtn
        // stops polling.
        if (jd["state"].ToString().Equals("0")) {
            this.showBtn(jd["msg"].ToString(), this.closeRoom);

            return;
        }

        JsonData monArrs = jd["monArrs"];

        this.initMons(monArrs);

        this.refreshZfUI(jd);

        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");

        // A leader change is detected when the label does not already contain the new name. The
        // user is then told and the cooldown is refreshed.
        if (!roomTxt.text.Contains(fangZhuNickName)) {
            AppGlobal.UM.messageRect.showMessage("房主更换为：" + fangZhuNickName);
            cold = JHJsonUtils.optionInt(jd, "coldTime");
        }


        roomTxt.text = "队长:" + fangZhuNickName;

        this.facMap.updateUI(jd);

        // States "1" and "2" both refresh the failure count, points and resources. Only "2" also
        // decides map visibility and the poll interval.
        if (jd["state"].ToString().Equals("1")) { //1刷新出生物与阵法 2开始战斗 3跳转至战报 
            // 在战斗中

            tempCount = JHJsonUtils.optionInt(jd, "pkCount");

            leftPkCountText.text = "挑战失败次数:" + tempCount;

            bljf.text = "部落积分:" + JHJsonUtils.optionInt(jd, "jf");

            blzyText.text = "部落资源:" + JHJsonUtils.optionInt(jd, "ziyuan");
        }

        if (jd["state"].ToString().Equals("2")) {

            tempCount = JHJsonUtils.optionInt(jd, "pkCount");

            leftPkCountText.text = "挑战失败次数:" + tempCount;

            bljf.text = "部落积分:" + JHJsonUtils.optionInt(jd, "jf");

            blzyText.text = "部落资源:" + JHJsonUtils.optionInt(jd, "ziyuan");

            int inMap = JHJsonUtils.optionInt(jd, "inMap"); //地图开启成功

            if (inMap == 1) { //在地图里面

                if (!this.facMap.gameObject.activeSelf) {
                    this.facMap.gameObject.SetActive(true);
                }

                this.reloadTime = 8;
            }
            else { //不在地图里面
                if (this.facMap.gameObject.activeSelf) {
                    this.facMap.gameObject.SetActive(false);
                }
                this.reloadTime = 4;
            }
        }

        // State "3" hides the map, takes the cooldown and hands the reply to gotoPk.
        if (jd["state"].ToString().Equals("3")) { //战报

            if (this.facMap.gameObject.activeSelf) {
                this.facMap.gameObject.SetActive(false);
            }

            cold = JHJsonUtils.optionInt(jd, "coldTime");

            StartCoroutine(this.gotoPk(jd));
        }
    }
    #endregion

    /// <summary>
    /// Restarts polling after a fight; gotoPk's callback calls it.
    /// </summary>
    private void goReload() {
        this.isRelod = true;
        this.reLoad();
    }

    /// <summary>
    /// Stops polling first, so later state-3 polls cannot start a second fight while this one
    /// plays. It then shows "即将开始战斗!" on the confirm button for one second.
    /// </summary>
    private IEnumerator gotoPk(JsonData jd) {
        CancelInvoke("reLoad"); //取消刷新

        this.isRelod = false;

        this.daoshiji.gameObject.SetActive(true);

        this.daoshijiText.text = "即将开始战斗!";

        yield return new WaitForSeconds(1);

        this.daoshiji.gameObject.SetActive(false);

        AppGlobal.UM.PC.currentMaoXianLv = -2;

        // Takes the two tribe names from result.buluos at index 0 and 1, so the reply must hold at
        // least two entries.
        string nickNames1 = JHJsonUtils.optionString(jd["result"]["buluos"][0], "blName");
        string nickNames2 = JHJsonUtils.optionString(jd["result"]["buluos"][1], "blName");

        // Marks a win in the result when shengLiRid equals this room's id; startPK and the reward
        // panel below read "shengli".
        if (JHJsonUtils.optionString(jd["result"], "shengLiRid").Equals(currentRoomId)) {
            jd["result"]["shengli"] = "1";
        }
        else {
            jd["result"]["shengli"] = "0";
        }

        string[] names = new string[2] { nickNames1, nickNames2 };

        // The callback runs after the playback ends. It refreshes the counters from the same
        // state-3 reply, resumes polling and opens the chest view.
        AppGlobal.UM.PC.startPK(jd["result"], names, () => {


            tempCount = JHJsonUtils.optionInt(jd, "pkCount");

            leftPkCountText.text = "挑战失败次数:" + tempCount;

            bljf.text = "部落积分:" + JHJsonUtils.optionInt(jd, "jf");

            blzyText.text = "部落资源:" + JHJsonUtils.optionInt(jd, "ziyuan");

            this.goReload();

            AppGlobal.UM.baoXiang.showBaoXiang();

        }, -1, 0);




        // Fills the reward panel right after startPK is called. A win shows gongxiangMax and the
        // "ziyuan" resource; a loss shows gongxiangMin and zero resource.
        if (jd["result"]["shengli"].ToString().Equals("1")) {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "贡献+" + jd["result"]["gongxiangMax"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "资源+" + jd["result"]["ziyuan"].ToString();
        }
        else {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "贡献+" + jd["result"]["gongxiangMin"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "资源+" + 0;
        }
    }

    private void OnEnable() {
        // Started by name so StopCoroutine("updateTime") can stop it.
        StartCoroutine("updateTime");
    }

    private void Disable() {
        StopCoroutine("updateTime");
    }

    /// <summary>
    /// Clamps a negative cooldown to 0 and draws it as minutes and seconds. For example, cold 125
    /// gives min 2 and sec 5, shown as "02分05秒". It decrements once per second after the wait and
    /// stops at 0.
    /// </summary>
    private IEnumerator updateTime() {
        while (true) {
            if (cold <= 0) {
                cold = 0;
            }


            int min = cold / 60;

            int sec = cold % 60;

            leftTimeText.text = "战斗冷却：" + min.ToString("D2") + "分" + sec.ToString("D2") + "秒";

            yield return new WaitForSeconds(1);

            if (cold > 0) {
                cold--;
            }
        }
    }

    /// <summary>
    /// Clears the tips on the tribe entry of the main scroll list, sets the "blzzResult" red-point
    /// data to "0", then destroys this screen.
    /// </summary>
    public void exitFaction() {
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/buluo").transform);

        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("blzzResult", "0");

        Destroy(gameObject);
    }

    public void showFriends() {
        GameObject.Find("Window").transform.Find("firents").gameObject.SetActive(true);
    }

    /// <summary>
    /// Replaces all listeners so a click runs only ev. It also stops polling, since the message
    /// needs the user to act.
    /// </summary>
    private void showBtn(string msg, UnityAction ev) {
        this.daoshiji.gameObject.SetActive(true);

        this.daoshijiText.text = msg;

        Button btn = this.daoshiji.GetComponent<Button>();

        btn.onClick.RemoveAllListeners();

        btn.onClick.AddListener(ev);

        CancelInvoke("reLoad");

        this.isRelod = false;
    }

    /// <summary>
    /// Like showBtn, but with no click action, and polling is left running.
    /// </summary>
    public void showBtnMsg(string msg) {
        this.daoshiji.gameObject.SetActive(true);

        this.daoshijiText.text = msg;

        Button btn = this.daoshiji.GetComponent<Button>();

        btn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Hides the confirm button and removes its text and listeners; both room teardown paths call
    /// it.
    /// </summary>
    private void closeBtn() {
        this.daoshiji.gameObject.SetActive(false);

        this.daoshijiText.text = string.Empty;

        Button btn = this.daoshiji.GetComponent<Button>();

        btn.onClick.RemoveAllListeners();
    }

    #region 点击准备
    public void ready() {
        AppGlobal.UM.loding.showLoding();

        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();

        htppUtil.resultHandler += this.ready_resultHandler;

        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));

        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.blReady, form);
    }

    /// <summary>
    /// States "1" and "2" both redraw the slots so the ready badges update; other states only show
    /// the message.
    /// </summary>
    private void ready_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");

            return;
        }

        if (jd == null) {
            Debug.Log("json空的");

            return;
        }

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString().Equals("1")) {
            JsonData monArrs = jd["monArrs"];

            initMons(monArrs);
        }
        else if (jd["state"].ToString().Equals("2")) {

            JsonData monArrs = jd["monArrs"];

            initMons(monArrs);
        }
    }
    #endregion

    #region 选择阵法
    public void openComZfUI() {
        ComZfChoose zfchoose = Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));

        zfchoose.transform.SetParent(this.transform, false);

        // Passes "bl" with the room id; the dialog calls refreshZfUI with its reply after a
        // choice.
        zfchoose.openZfComUI("bl", currentRoomId, this.refreshZfUI);
    }

    /// <summary>
    /// Shows "普通阵" when zfInfo is empty; otherwise it shows the first entry's zName. Polls also
    /// call this to keep slot labels current.
    /// </summary>
    private void refreshZfUI(JsonData jd) {
        JsonData info = jd["zfInfo"];

        zfText.text = "普通阵\n(点击切换阵法)";

        if (info.Count > 0) {
            this.zfText.text = JHJsonUtils.optionString(info[0], "zName") + "\n(点击切换阵法)";
        }

        for (int i = 0; i < this.RoomContent.childCount; i++) { //每个格子
            if (info.Count > 0) { //有阵法
                Debug.LogError("1");
                // Each slot i reads key "p" + (i + 1), so slot 1 reads "p1". "-1" means no bonus
                // for that slot.
                string des = JHJsonUtils.optionString(info[0], "p"+(i+1)); //"crack|1.1-none|-1-none|-1-none|-1";

                Debug.LogError("des=" + des);//这是为-1的时候

                if (des.Equals("-1")) {
                    this.RoomContent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>" + "\n<color=#7EFDE2FF><size=30>(无加成)</size></color>";

                    this.RoomContent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=30>(无加成)</size>";
                }
                else {
                    // The entry is "name|value". The value is scaled by 100 and truncated to an
                    // int, so "abc|0.25" gives 25 and shows as "+25%". The label comes from
                    // UserInfoJH.allSkillCanshu keyed by name.
                    string aName = des.Split('|')[0];
                    int value = (int)(float.Parse(des.Split('|')[1])*100);
                    Debug.LogError(value);
                    string fuHao = "+" + value;

                    if (value < 0) {
                        fuHao = "+" + Mathf.Abs(value);
                    }

                    this.RoomContent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>" + "\n<color=#7EFDE2FF><size=30>(" + UserInfoJH.allSkillCanshu[aName] + fuHao + "%)</size></color>";

                    this.RoomContent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=30>(" + UserInfoJH.allSkillCanshu[aName] + fuHao + "%)</size>";
                }
            }
            else {
                // Without any formation, every slot shows its number with "(无加成)".
                this.RoomContent.GetChild(i).Find("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>" + "\n<color=#7EFDE2FF><size=30>(无加成)</size></color>";
                this.RoomContent.GetChild(i).Find("des").GetComponent<Text>().text = "<size=30>(无加成)</size>";
            }

        }
    }
    #endregion
}
