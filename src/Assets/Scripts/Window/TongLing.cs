/*
 * Runs the room screen for a team challenge backed by a server: players list rooms, create or join
 * one, place creatures in numbered seats and mark ready, and the room is redrawn from server JSON
 * until a battle result arrives. Each action posts a WWWForm through HtppUtil to
 * AppGlobal.SERVER_IP plus a ServerAction path, with most fields encrypted by JHCodeUtil.Encrypt
 * and AppGlobal.MMKey, and a matching *_resultHandler handles the reply. Once inside a room,
 * reLoad and tlReLoad_resultHandler form a polling loop that reschedules itself every 4 seconds
 * while isRelod is true. showBtn stops that loop and the post-battle callback restarts it. The
 * handlers share the static currentRoomId with isRelod, fangZhuNickName and currentP, and most of
 * them redraw the seats through initMons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class TongLing : MonoBehaviour
{
    /// <summary>
    /// Id of the room this client is in, sent with every in-room request; "0" means no room, and a
    /// successful exit resets it to that. Being static, it is shared by every instance and outlives
    /// this component.
    /// </summary>
    public static string currentRoomId = "0";

    /// <summary>
    /// Indexed by the server's 1-based nandu value minus one, so nandu 2 selects index 1; a value
    /// outside 1 to 3 makes the lookup throw IndexOutOfRangeException.
    /// </summary>
    private string[] nandus = { "普通", "困难", "噩梦" };

    private UIUtilManager UM;

    public GameObject roomGm;
    /// <summary>
    /// Original parent of the chat object, captured in Awake so exitTLRoom_resultHandler can move
    /// the chat back after it was placed under roomGm.
    /// </summary>
    private Transform tempChatParent;

    /// <summary>
    /// Chat object found by its scene path in Awake; while a room is open it is parented under
    /// roomGm.
    /// </summary>
    private GameObject charsGm;

    public AudioClip tongtianAudio;

    public GameObject bgClose;

    public Button seletRoomTtem;//选择房间的的选项

    public Transform seleltRoomParent;//选择房间的的选项的父节点

    /// <summary>
    /// Room id passed to inRooming, kept here because the join handler receives only the response
    /// and needs the id to set currentRoomId.
    /// </summary>
    private string tempFid;
    public Text roomTitle;

    /// <summary>
    /// 1-based seat number picked in battle; it selects child currentP - 1 of selectRoomParent and
    /// is sent as field p by battleEnter and TRen.
    /// </summary>
    private int currentP = 0;
    /// <summary>
    /// "-1" marks that no creature is chosen; battleEnter rejects it, and battle, showChoose and
    /// closeSelectMons reset to it.
    /// </summary>
    private string currentUserMid = "-1";

    public GameObject battleOrTR;

    public GameObject tRBtn;//替换按钮
    /// <summary>
    /// Compared with UM.nickName.text in battle to decide whether the local player owns the room,
    /// and in each poll to detect an owner change.
    /// </summary>
    private string fangZhuNickName;//房主昵称

    private CoMonSelectUI comSelectUI;//上阵生物选择界面
    public Transform selectRoomParent;

    /// <summary>
    /// While true, each poll response schedules the next reLoad 4 seconds later; clearing it ends
    /// the loop after the current response.
    /// </summary>
    private bool isRelod = false;

    private PKControl PC;

    public Sprite defaultBaoxiangIcon;//箱子图标
    public Image baoxiang;//奖励箱子按钮

    public Text readyText;//玩家准备状态字段

    //剩余奖励次数
    public Text leftCountTxt;


    //房主
    public Text roomOwner;

    /// <summary>
    /// Caches UM and PC and finds the chat object by path; the chat parenting in the create, join
    /// and exit handlers depends on that object being found here.
    /// </summary>
    void Awake()
    {
        this.UM = AppGlobal.UM;
        this.PC = AppGlobal.UM.PC;
        charsGm = GameObject.Find("Window/NamalTools/chatBtn/chats");
        this.tempChatParent = charsGm.transform.parent;
        //不接受好友约战
        UserInfoJH.canFirendPk = false;
    }

    /// <summary>
    /// 创建房间
    /// </summary>
    /// <param name="nandu"></param>
    public void createTl(int nandu)
    {
        // The difficulty goes out encrypted; createTLRoom_resultHandler closes the loading display
        // opened here before checking the reply.
        UM.loding.showLoding();
        HtppUtil mHttpUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mWWWForm.AddField("nandu", JHCodeUtil.Encrypt(nandu.ToString(), AppGlobal.MMKey));
        mHttpUtil.resultHandler += new HtppUtil.ResultEvent(createTLRoom_resultHandler);
        mHttpUtil.post(AppGlobal.SERVER_IP + ServerAction.createTLRoom, mWWWForm);
    }

    private void createTLRoom_resultHandler(WWW www, JsonData jd)
    {
        this.UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }


        // On state "1" the new room is drawn: owner name, remaining reward count clamped at 0 (a
        // server value of -2 shows 0), the level title with its difficulty label, and the seats
        // from monArrs. Any other state only shows the server's msg.
        if (jd["state"].ToString() == "1")
        {
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomOwner.text = "房主:" + fangZhuNickName;

            int jlCount = JHJsonUtils.optionInt(jd, "jlCount");

            if (jlCount <= 0)
            {
                jlCount = 0;
            }
            leftCountTxt.text = "剩余奖励次数:" + jlCount;

            roomTitle.text = "当前第" + jd["lv"] + "关(" + nandus[int.Parse(jd["nandu"].ToString()) - 1] + ")";
            JsonData mons = jd["monArrs"];

            this.initMons(mons);

            // Here the room id comes from the response, unlike the join path, which uses tempFid.
            currentRoomId = jd["roomId"].ToString();

            baoxiang.gameObject.SetActive(false);
            baoxiang.transform.Find("border").gameObject.SetActive(false);

            roomGm.SetActive(true);
            // The chat object moves under the room view while it is open; the exit handler moves
            // it back to tempChatParent.
            charsGm.transform.SetParent(roomGm.transform);
            // isRelod must be true before reLoad runs, or the first poll response would not
            // schedule the next one.
            isRelod = true;
            AppGlobal.duiWuType = "通灵";
            reLoad();
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
    }

    void OnEnable()
    {
        // Each time the window becomes active it switches the music and requests a fresh room
        // list.
        AppGlobal.UM.playBackMusic(tongtianAudio, 1);
        selectRoom();
    }

    void OnDisable()
    {
        //允许好友约战
        UserInfoJH.canFirendPk = true;
        // Restores the default music and removes the room list items, undoing what OnEnable set
        // up.
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default, 1);
        closeSelectRoom();
    }

    public void closeRoomClick()
    {
        // Exit only proceeds through the confirmation dialog's OK callback.
        AppGlobal.UM.dialogisOK.openDialog("确定退出房间？", "确定", "取消", delegate { this.closeRoom(); });
    }

    public void closeRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHttpUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHttpUtil.resultHandler += new HtppUtil.ResultEvent(exitTLRoom_resultHandler);
        mHttpUtil.post(AppGlobal.SERVER_IP + ServerAction.exitTLRoom, mWWWForm);
    }

    private void exitTLRoom_resultHandler(WWW www, JsonData jd)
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
        // The server msg is shown whatever the state; only state "1" tears down the room view.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() == "1")
        {
            // Back to the lobby: the room list is reloaded, currentRoomId returns to "0", the chat
            // object returns to its old parent, the overlay is hidden and the pending poll is
            // cancelled, so no further tlReLoad requests go out for the old room.
            this.selectRoom();
            currentRoomId = "0";
            roomGm.SetActive(false);
            charsGm.transform.SetParent(tempChatParent);
            isRelod = false;
            bgClose.SetActive(false);
            AppGlobal.duiWuType = "";
            isRelod = false;
            CancelInvoke("reLoad");
            closeBtn();
        }




    }

    /// <summary>
    /// 查询房间数据
    /// </summary>
    public void selectRoom()
    {

        // Existing items are removed first so a repeated query does not append duplicate rows.
        this.closeSelectRoom();
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHttpUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHttpUtil.resultHandler += new HtppUtil.ResultEvent(selectTLRoom_resultHandler);
        mHttpUtil.post(AppGlobal.SERVER_IP + ServerAction.selectTLRoom, mWWWForm);

    }

    private void selectTLRoom_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // Each entry of data becomes one clickable row; any other state leaves the list empty,
        // since it was cleared before the request.
        if (jd["state"].ToString() == "1")
        {
            JsonData roomData = jd["data"];
            JsonData data;
            for (int i = 0; i < roomData.Count; i++)
            {
                data = roomData[i];
                this.createSelectRoomItem(data);
            }

        }
    }


    /// <summary>
    ///  关闭查询房间列表
    /// </summary>
    public void closeSelectRoom()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same while the loop
        // runs and every child is visited.
        for (int i = 0; i < seleltRoomParent.childCount; i++)
        {
            Destroy(seleltRoomParent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    ///  加入房间
    /// </summary>
    /// <param name="fid"></param>
    public void inRooming(string fid)
    {
        tempFid = fid;
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHttpUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHttpUtil.resultHandler += new HtppUtil.ResultEvent(inTLRoom_resultHandler);
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(fid, AppGlobal.MMKey));
        mHttpUtil.post(AppGlobal.SERVER_IP + ServerAction.inTLRoom, mWWWForm);
    }

    private void inTLRoom_resultHandler(WWW www, JsonData jd)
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

        // State "2" means the join did not go through and the reply carries a fresh room list,
        // which replaces the current rows after the msg is shown.
        if (jd["state"].ToString() == "2")
        {
            for (int i = 0; i < seleltRoomParent.childCount; i++)
            {
                Destroy(seleltRoomParent.GetChild(i).gameObject);
            }

            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            JsonData roomData = jd["data"];
            JsonData data;
            for (int i = 0; i < roomData.Count; i++)
            {
                data = roomData[i];
                this.createSelectRoomItem(data);
            }
            return;
        }

        // State "1" is a successful join and mirrors createTLRoom_resultHandler, except that the
        // id comes from tempFid and the room list is cleared.
        if (jd["state"].ToString() == "1")
        {

            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomOwner.text = "房主:" + fangZhuNickName;

            int jlCount = JHJsonUtils.optionInt(jd, "jlCount");

            if (jlCount <= 0)
            {
                jlCount = 0;
            }
            leftCountTxt.text = "剩余奖励次数:" + jlCount;


            currentRoomId = this.tempFid;
            roomTitle.text = "当前第" + jd["lv"] + "关(" + nandus[int.Parse(jd["nandu"].ToString()) - 1] + ")";
            JsonData mons = jd["monArrs"];
            this.initMons(mons);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            this.closeSelectRoom();

            baoxiang.gameObject.SetActive(false);

            roomGm.SetActive(true);
            charsGm.transform.SetParent(roomGm.transform);

            AppGlobal.duiWuType = "通灵";
            // As on create, polling starts here and continues through tlReLoad_resultHandler.
            isRelod = true;
            reLoad();
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
    }



    /// <summary>
    /// Builds one list row from a room entry: name from tgName, difficulty label from nandu, and
    /// occupancy as ct over 5, so ct 3 shows "3/5".
    /// </summary>
    private void createSelectRoomItem(JsonData data)
    {
        Button mItemBtn = GameObject.Instantiate(seletRoomTtem);
        // worldPositionStays false keeps the template's local layout under the list parent.
        mItemBtn.transform.SetParent(seleltRoomParent, false);
        int nanduIndex = int.Parse(data["nandu"].ToString()) - 1;

        mItemBtn.transform.Find("name").GetComponent<Text>().text = data["tgName"].ToString();
        mItemBtn.transform.Find("nandu").GetComponent<Text>().text = this.nandus[nanduIndex];
        mItemBtn.transform.Find("coutn").GetComponent<Text>().text = data["ct"].ToString() + "/5";

        // The id is copied into a local so each row's listener captures its own room id.
        string id = data["id"].ToString();
        mItemBtn.onClick.AddListener(delegate
        {
            this.inRooming(id);
        });

    }

    /// <summary>
    /// 打开选择上阵生物界面
    /// </summary>
    public void battle(int p)
    {
        // Opens the battleOrTR panel for seat p. The replace button appears only when the local
        // nickname equals the owner's and the seat's model is not UM.defaultSkIcon, which initMons
        // gives every empty seat, so it is offered only for occupied seats.
        currentUserMid = "-1";
        currentP = p;

        battleOrTR.SetActive(true);
        tRBtn.SetActive(false);

        Transform currentSelectParent = selectRoomParent.GetChild(currentP - 1);
        Image modelImg = currentSelectParent.Find("model").GetComponent<Image>();

        if (AppGlobal.UM.nickName.text == fangZhuNickName && modelImg.overrideSprite != AppGlobal.UM.defaultSkIcon)
        {
            tRBtn.SetActive(true);
        }


    }

    /// <summary>
    /// 选择生物ui
    /// </summary>
    public void showChoose()
    {
        currentUserMid = "-1";
        // The picker is loaded from Resources and parented to this window; its confirm callback is
        // battleEnter and its close callback is closeSelectMons.
        comSelectUI = GameObject.Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(this.transform, false);
        //进入挑战按钮回调
        comSelectUI.showComSelectUI(new CoMonSelectUI.coMonSelcttOk(battleEnter), closeSelectMons, "请选择生物");
    }

    /// <summary>
    /// 进入挑战
    /// </summary>
    public void battleEnter(string id)
    {
        // The picker's id replaces any earlier choice; "-1" stops before any request is made.
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHttpUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHttpUtil.resultHandler += new HtppUtil.ResultEvent(battle_resultHandler);
        // Seat, room and creature id are each encrypted separately.
        mWWWForm.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mWWWForm.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        mHttpUtil.post(AppGlobal.SERVER_IP + ServerAction.tlBattle, mWWWForm);
    }



    private void battle_resultHandler(WWW www, JsonData jd)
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
        // The msg and comSelectUI.noClick run before the state check, so they also happen on
        // failure; state "0" then leaves the seats unchanged.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        comSelectUI.noClick();
        if (jd["state"].ToString() == "0")
        {
            return;
        }

        JsonData monArrs = jd["monArrs"];

        this.initMons(monArrs);


    }

    /// <summary>
    /// 显示队伍信息
    /// </summary>
    /// <param name="monArrs"></param>
    private void initMons(JsonData monArrs)
    {
        //先清空房间内的生物
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            // Every slot is first reset to empty so seats absent from monArrs do not keep old
            // data; the loop below overwrites only the occupied ones.
            selectRoomParent.GetChild(i).Find("name").GetComponent<Text>().text = "空缺";
            selectRoomParent.GetChild(i).Find("title").gameObject.SetActive(true);
            selectRoomParent.GetChild(i).Find("des").gameObject.SetActive(false);
            selectRoomParent.GetChild(i).Find("ready").gameObject.SetActive(false);
            selectRoomParent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = UM.defaultSkIcon;
        }
        for (int i = 0; i < monArrs.Count; i++)
        {

            //队伍位置
            int position = int.Parse(monArrs[i]["pkPostion"].ToString());


            // pkPostion is 1-based, so position 1 fills child 0; a position beyond the slot count
            // throws.
            Transform posParent = selectRoomParent.GetChild(position - 1);

            posParent.transform.Find("title").gameObject.SetActive(false);

            posParent.transform.Find("des").gameObject.SetActive(true);

            Image modelImg = posParent.Find("model").GetComponent<Image>();
            modelImg.overrideSprite = JhUtils.getMonseterModel(monArrs[i]["sourceMid"].ToString());
            modelImg.SetNativeSize();

            // Any non-zero isReady shows the marker, but readyText shows the ready wording only
            // for exactly 1.
            int isReady = int.Parse(monArrs[i]["isReady"].ToString());
            if (isReady != 0)
            {
                posParent.Find("ready").gameObject.SetActive(true);
            }

            string uid = monArrs[i]["uid"].ToString();
            // readyText follows only the local player's own entry; if no entry matches
            // AppGlobal.USER_ID it keeps its previous text.
            if (uid == AppGlobal.USER_ID)
            {
                if (isReady == 1)
                {
                    readyText.text = "已准备";
                }
                else
                {
                    readyText.text = "请准备";
                }
            }



            // Applied right after SetNativeSize, so the shrink always starts from native size: a
            // 200 by 300 sprite ends at 140 by 210.
            modelImg.rectTransform.sizeDelta = new Vector2(modelImg.rectTransform.sizeDelta.x * 0.7f, modelImg.rectTransform.sizeDelta.y * 0.7f);
            // isBY "1" applies a colour through JhDataInfo.setByColor; otherwise the material is
            // cleared so a reused slot does not keep the previous creature's colour.
            if (monArrs[i]["isBY"].ToString() == "1")
            {
                JhDataInfo.setByColor(monArrs[i]["byColor"].ToString(), modelImg);
            }
            else
            {
                modelImg.material = null;
            }
            // The name line shows the level in brackets and then the nickname, for example "[12]"
            // followed by the name.
            posParent.transform.Find("name").GetComponent<Text>().text = "[" + monArrs[i]["lv"] + "]" + monArrs[i]["nickName"];

        }
    }

    /// <summary>
    /// Close callback of the creature picker; it drops the pending creature choice.
    /// </summary>
    public void closeSelectMons()
    {
        currentUserMid = "-1";
    }

    /// <summary>
    /// 定时刷新房间数据
    /// </summary>
    public void reLoad()
    {
        // One background poll of the room state; unlike the other requests it opens no loading
        // display. The create and join handlers and the post-battle callback start it, and
        // tlReLoad_resultHandler repeats it.
        HtppUtil mHttpUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHttpUtil.resultHandler += new HtppUtil.ResultEvent(tlReLoad_resultHandler);
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mHttpUtil.post(AppGlobal.SERVER_IP + ServerAction.tlReLoad, mWWWForm);
    }

    private void tlReLoad_resultHandler(WWW www, JsonData jd)
    {
        // The overlay is hidden on every poll response, even one that ends the loop, which also
        // clears a message left by showMsg.
        bgClose.gameObject.SetActive(false);
        // The next poll is scheduled before the error checks, so a failed request or empty JSON
        // does not stop the loop; once isRelod is false the response is ignored entirely.
        if (this.isRelod)
        {
            Invoke("reLoad", 4);
        }
        else
        {
            return;
        }

        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // State "0" shows the msg in the overlay with closeRoom as its click action; showBtn also
        // cancels polling, so the room stays frozen until the player leaves.
        if (jd["state"].ToString() == "0")
        {
            showBtn(jd["msg"].ToString(), closeRoom);
            return;
        }

        // The owner name is compared before it is overwritten below, so the change notice appears
        // once per change.
        if (fangZhuNickName != JHJsonUtils.optionString(jd, "nickName"))
        {
            AppGlobal.UM.messageRect.showMessage("房主变更为" + JHJsonUtils.optionString(jd, "nickName"));
        }

        //刷新阵法显示
        refreshZfUI(jd);

        // States "1" and "2" are handled the same way: owner, reward count and seats are redrawn.
        if (jd["state"].ToString() == "1" || jd["state"].ToString() == "2")
        {
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomOwner.text = "房主:" + fangZhuNickName;
            int jlCount = JHJsonUtils.optionInt(jd, "jlCount");

            if (jlCount <= 0)
            {
                jlCount = 0;
            }

            leftCountTxt.text = "剩余奖励次数:" + jlCount;


            JsonData monArrs = jd["monArrs"];
            initMons(monArrs);
        }
        else if (jd["state"].ToString() == "3")
        {
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomOwner.text = "房主:" + fangZhuNickName;
            JsonData monArrs = jd["monArrs"];
            initMons(monArrs);
            StartCoroutine(gotoLoadPk(jd));
        }

    }

    /// <summary>
    /// Plays out a finished room battle. showBtn with no click action shows the start banner and
    /// stops polling; one second later the banner closes and PC.startPK runs with jd["result"]. Its
    /// callback updates the reward count, restarts polling and shows the level or chest through
    /// waitShowInfo. lv and the difficulty label are read before the call, so the callback uses
    /// this result's values.
    /// </summary>
    IEnumerator gotoLoadPk(JsonData jd)
    {
        showBtn("开始战斗!", null);
        yield return new WaitForSeconds(1);
        this.closeBtn();
        AppGlobal.UM.PC.currentMaoXianLv = -2;
        string sl = jd["result"]["shengli"].ToString();
        int lv = int.Parse(jd["result"]["lv"].ToString());
        string[] names = { "【通灵挑战者】", "通灵神殿-" + jd["result"]["showlv"] };
        PC.currentMaoXianLv = -2;
        string nandu = nandus[int.Parse(jd["result"]["nandu"].ToString()) - 1];
        PC.startPK(jd["result"], names, delegate
         {

             int pkCount = JHJsonUtils.optionInt(jd, "jlCount");
             if (pkCount <= 0)
             {
                 pkCount = 0;
             }
             leftCountTxt.text = "剩余奖励次数:" + pkCount;
             this.isRelod = true;
             this.reLoad();
             waitShowInfo(lv, nandu, sl, jd["result"][AppGlobal.USER_ID]["isJiangLi"].ToString());
         }, -1);


        // The reward panel PC.JL is filled right after startPK is called, not in its callback: on
        // a win ("1") it gets fame, gold and item from this user's entry in result, and the global
        // fame and gold displays are updated; otherwise it is hidden.
        if (sl == "1")
        {
            PC.JL.gameObject.SetActive(true);


            AppGlobal.UM.PC.JL.expTxt.text = "名望+" + jd["result"][AppGlobal.USER_ID]["adMw"];
            AppGlobal.UM.mingWang = jd["result"][AppGlobal.USER_ID]["mingWang"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "金币+" + jd["result"][AppGlobal.USER_ID]["jbJiangLi"];
            AppGlobal.UM.jinBi.text = jd["result"][AppGlobal.USER_ID]["usJinBi"].ToString();

            JsonData wpData = jd["result"][AppGlobal.USER_ID]["wpData"];
            // Without wpData the item row is hidden; otherwise the item is added to the user's
            // stored items and shown in the panel.
            if (wpData == null)
            {
                AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else if (wpData != null)
            {
                JHDataTools.addUserWuPin(wpData);
                AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
            }

        }
        else
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(false);
        }

    }

    public void gotlPk()
    {
        // Posts the current room id to tlPk; on state "1" the msg also goes into the overlay
        // through showMsg, which leaves polling running.
        UM.loding.showLoding();
        HtppUtil mHttpUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mHttpUtil.resultHandler += new HtppUtil.ResultEvent(tlPk_resultHandler);
        mHttpUtil.post(AppGlobal.SERVER_IP + ServerAction.tlPk, mWWWForm);
    }

    private void tlPk_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() == "1")
        {
            // Because showMsg does not stop polling, the next poll response hides this overlay
            // again.
            showMsg(jd["msg"].ToString());
        }
    }


    /// <summary>
    /// 显示奖励信息
    /// </summary>
    private void waitShowInfo(int lv, string nandu, string shengli, string isJiangLi)
    {
        // Without a reward (isJiangLi not "1") the level is capped at 3 for the title and the
        // method returns before any chest logic, so lv 4 shows level 3. With a reward, lv above 3
        // shows the final chest and replaces the title; otherwise the title shows the level.
        if (isJiangLi != "1")
        {
            if (lv > 3)
            {
                lv = 3;
            }
            roomTitle.text = "当前第" + lv + "关(" + nandu + ")";
            UM.messageRect.showMessage("您今天奖励次数已满，无法再获得物品奖励！获得名望奖励");
            return;
        }
        else
        {
            if (lv > 3)
            {
                baoxiang.gameObject.SetActive(true);
                roomTitle.text = "您已经通关，领取终极宝箱后会自动退出副本！";
            }
            else
            {
                roomTitle.text = "当前第" + lv + "关(" + nandu + ")";
            }
        }


        // Only a win makes the chest claimable again: the border is hidden, the icon reset to
        // defaultBaoxiangIcon and UM.baoXiang.showBaoXiang called.
        if (shengli == "1")
        {

            //允许点击箱子
            baoxiang.transform.Find("border").gameObject.SetActive(false);
            baoxiang.overrideSprite = defaultBaoxiangIcon;
            UM.baoXiang.showBaoXiang();
        }
    }


    public void openBaoXiang()
    {
        //默认音效
        this.UM.playAudio(UM.baoXiang.kaisuoAudio);

        // The unlock sound plays before the post, and the request carries no fields.
        UM.loding.showLoding();
        HtppUtil mHttpUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();

        mHttpUtil.resultHandler += new HtppUtil.ResultEvent(openBaoXiang_resultHandler);
        mHttpUtil.post(AppGlobal.SERVER_IP + ServerAction.openZhongJiBaoXiang, mWWWForm);
    }

    private void openBaoXiang_resultHandler(WWW www, JsonData jd)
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

        if (jd["state"].ToString() == "1")
        {

            JsonData wpData = jd["wpData"];
            // On success the overlay click is wired to closeRoom, so the player leaves the room
            // after claiming; showBtn also stops polling.
            showBtn("你已领取终极宝箱,点击任意地方,离开房间!", closeRoom);

            // The border is shown and the chest shows the received item's icon; the item is then
            // added to the user's items.
            baoxiang.transform.Find("border").gameObject.SetActive(true);
            baoxiang.overrideSprite = JhUtils.getWuPiIcon(wpData["wupinId"].ToString(), false);

            //添加物品到仓库
            JHDataTools.addUserWuPin(wpData);

        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    /// <summary>
    /// 替换按钮
    /// </summary>
    public void TRen()
    {
        // Uses the currentP set by battle as the seat to replace; the reply's monArrs redraws the
        // seats whatever the state.
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHttpUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(TongLing.currentRoomId, AppGlobal.MMKey));
        mWWWForm.AddField("p", JHCodeUtil.Encrypt(this.currentP.ToString(), AppGlobal.MMKey));
        mHttpUtil.resultHandler += new HtppUtil.ResultEvent(TLRoom_resultHandler);
        mHttpUtil.post(AppGlobal.SERVER_IP + ServerAction.tlTRRoom, mWWWForm);
    }



    private void TLRoom_resultHandler(WWW www, JsonData jd)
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
        JsonData monArrs = jd["monArrs"];
        this.initMons(monArrs);

    }


    /// <summary>
    /// 选择准备按钮
    /// </summary>
    public void ready()
    {
        // Sends the ready request for currentRoomId; states "1" and "2" both redraw the seats,
        // which also updates readyText for the local player.
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHttpUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHttpUtil.resultHandler += new HtppUtil.ResultEvent(ready_resultHandler);
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mHttpUtil.post(AppGlobal.SERVER_IP + ServerAction.tlReady, mWWWForm);
    }

    private void ready_resultHandler(WWW www, JsonData jd)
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
            JsonData monArrs = jd["monArrs"];
            this.initMons(monArrs);
        }
        else if (jd["state"].ToString() == "2")
        {
            JsonData monArrs = jd["monArrs"];
            this.initMons(monArrs);
        }

    }

    //显示房间的消息按钮
    private void showBtn(string msg, UnityEngine.Events.UnityAction ev)
    {
        // Shows the overlay with msg and makes ev its only click action, or none when ev is null.
        // It also cancels the pending reLoad and clears isRelod, so every caller stops polling
        // until reLoad is started again with isRelod true, as the battle callback does.
        this.bgClose.gameObject.SetActive(true);
        bgClose.transform.GetComponentInChildren<Text>().text = msg;
        Button mClickBtn = bgClose.GetComponent<Button>();
        mClickBtn.onClick.RemoveAllListeners();
        if (ev != null)
        {
            mClickBtn.onClick.AddListener(ev);
        }
        this.CancelInvoke("reLoad");
        isRelod = false;
    }

    private void closeBtn()
    {
        // Hides the overlay and clears its text and listeners; polling stays stopped.
        this.bgClose.gameObject.SetActive(false);
        bgClose.transform.GetComponentInChildren<Text>().text = string.Empty;
        Button mClickBtn = bgClose.GetComponent<Button>();
        mClickBtn.onClick.RemoveAllListeners();
    }


    public void closeTongLing()
    {
        // Destroying the object also runs OnDisable, which allows friend challenges again and
        // restores the default music.
        Destroy(this.gameObject);
    }


    private void showMsg(string msg)
    {
        // Like showBtn but with no click action and no change to polling, so the overlay stays
        // until the next poll response hides it.
        this.bgClose.gameObject.SetActive(true);
        bgClose.transform.GetComponentInChildren<Text>().text = msg;
        Button mClickBtn = bgClose.GetComponent<Button>();
        mClickBtn.onClick.RemoveAllListeners();
    }


    /// <summary>
    /// Shows the zName of the first zfInfo entry, or the default text when there is none, followed
    /// by the hint line.
    /// </summary>
    public Text zfText;

    public void openComZfUI()
    {
        // The picker is loaded from Resources and given the "tl" tag and the current room;
        // refreshZfUI is its callback, so a selection redraws the seat bonuses.
        ComZfChoose mComZfChoose = GameObject.Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        mComZfChoose.transform.SetParent(transform, false);
        mComZfChoose.openZfComUI("tl", currentRoomId, refreshZfUI);

    }


    private void refreshZfUI(JsonData jd)
    {
        // Only zfInfo[0] is read. For slot j the field p(j+1) holds "-1" for no bonus, or
        // type|factor. Both the empty-seat title and the occupied-seat des are written, so the
        // bonus shows whichever of the two initMons makes visible.
        JsonData zfData = jd["zfInfo"];
        zfText.text = "普通阵\n(点击切换阵法)";
        if (zfData.Count > 0)
        {
            zfText.text = JHJsonUtils.optionString(zfData[0], "zName") + "\n(点击切换阵法)";
        }

        for (int j = 0; j < selectRoomParent.childCount; j++)
        {
            if (zfData.Count > 0)
            {
                string cz = JHJsonUtils.optionString(zfData[0], "p" + (j + 1));
                if (cz.Equals("-1"))
                {
                    selectRoomParent.GetChild(j).Find("title").GetComponent<Text>().text
                       = "<size=40>" + (j + 1) + "</size>\n<color=#7EFDE2FF><size=20>(无加成)</size></color>";

                    selectRoomParent.GetChild(j).Find("des").GetComponent<Text>().text
                        = "<size=20>(无加成)</size>";

                }
                else
                {
                    string cz_type = cz.Split('|')[0];
                    //加成值
                    int jiaCheng = (int)(float.Parse(cz.Split('|')[1]) * 100);
                    string jiaChengStr = "+" + jiaCheng;
                    // The sign is added by hand, so 50 shows as "+50" and -25 as "-25"; the type
                    // is looked up in UserInfoJH.allSkillCanshu for the label.
                    if (jiaCheng < 0)
                    {
                        jiaChengStr = "-" + Mathf.Abs(jiaCheng);
                    }
                    selectRoomParent.GetChild(j).Find("title").GetComponent<Text>().text
                            = "<size=40>" + (j + 1) + "</size>\n<color=#7EFDE2FF><size=20>(" + UserInfoJH.allSkillCanshu[cz_type] + jiaChengStr + "%)</size></color>";

                    selectRoomParent.GetChild(j).Find("des").GetComponent<Text>().text
                        = "<size=20>(" + UserInfoJH.allSkillCanshu[cz_type] + jiaChengStr + "%)</size>";
                }

            }
            else
            {
                selectRoomParent.GetChild(j).Find("title").GetComponent<Text>().text
                            = "<size=40>" + (j + 1) + "</size>\n<color=#7EFDE2FF><size=20>(无加成)</size></color>";
                selectRoomParent.GetChild(j).Find("des").GetComponent<Text>().text
                    = "<size=20>(无加成)</size>";
            }
        }
    }
}
