/*
 * Builds a map of clickable team buttons from a server JSON reply and sends a challenge request
 * when one of them is clicked. updateUI clears the old buttons, draws random distinct spots from a
 * fixed point table, and clones one button for each mapInfo entry (challengeable) and each
 * mapOther entry (already fighting) that has a matching head-count record. Clicking a
 * challengeable button calls goPk, which only the room owner may use; it posts the encrypted room
 * ids, and goBlPK_resultHandler handles the reply. State "2" redraws the map from the reply, and
 * state "1" hides this map and passes the message to the parent FightOfFaction. Awake must run
 * before goPk, because fac is set there.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class factionMap : MonoBehaviour {

    public Transform mapContent;

    /// <summary>
    /// Found among the parents in Awake, and used for the owner check, the current room id and
    /// showing the result message.
    /// </summary>
    private FightOfFaction fac;

    /// <summary>
    /// Template cloned for every shown team; each clone is activated explicitly, so the template
    /// itself may stay inactive.
    /// </summary>
    public Button facMonBtn;

    #region 位置
    /// <summary>
    /// Twenty fixed anchored positions; getBorthRect draws from these, so one redraw has at most 20
    /// distinct spots.
    /// </summary>
    Vector3[] borthPoins = {
        new Vector3(-690.5f,-673.5f,0),
        new Vector3(609.5f,-521.5f,0),
        new Vector3(-1240.5f,452.5f,0),
        new Vector3(766.5f,181.5f,0),
        new Vector3(-283.5f,-422.5f,0),
        new Vector3(1030.5f,-725.5f,0),
        new Vector3(1078.5f,-354.5f,0),
        new Vector3(531.5f,633.5f,0),
        new Vector3(-412.5f,57.5f,0),
        new Vector3(1177.5f,523.5f,0),
        new Vector3(126.5f,-200.5f,0),
        new Vector3(-844.5f,-339.5f,0),
        new Vector3(-293.5f,619.5f,0),
        new Vector3(220.5f,175.5f,0),
        new Vector3(-1151.5f,-47.5f,0),
        new Vector3(415.5f,8.5f,0),
        new Vector3(-928.5f,-119.8f,0),
        new Vector3(976.5f,89.5f,0),
        new Vector3(190.5f,642.5f,0),
        new Vector3(-992.5f,567.5f,0)
    };

    #endregion

    void Awake() {
        fac = BuZhenDragMe.FindInParents<FightOfFaction>(gameObject);
    }
	
	/// <summary>
	/// Destroy is deferred to the end of the frame, so the old buttons remain children of
	/// mapContent until then.
	/// </summary>
	void clearOldBtns () {	
        foreach (Transform tra in mapContent) {
            Destroy(tra.gameObject);
        }
	}
    static UnityAction th;
    //更新布局
    #region 更新UI
    public void updateUI(JsonData jd) {
        clearOldBtns();
        //加载怪物
        JsonData jsonMapInfo = jd["mapInfo"]["info"];
        JsonData jsonMapOther = jd["mapOther"]["info"];

        // Asks for one spot per team in both lists, but getBorthRect caps this at 20. The index
        // then wraps by modulo: with 25 teams, the team at index 22 reuses spot 22 % 20 = 2.
        List<Vector3> borthEntssPoint = getBorthRect(jsonMapInfo.Count+ jsonMapOther.Count);

        
        // Maps roomId to a head count; a repeated roomId in renshuInfo makes Dictionary.Add throw.
        Dictionary<string, string> rendShu = new Dictionary<string, string>();
        JsonData jo_renShuInfo = JHJsonUtils.optionJson(jd["mapInfo"], "renshuInfo");
        // renshuInfo is optional; without it the dictionary stays empty, and no mapInfo button is
        // created, since each button needs a count entry.
        if (jo_renShuInfo != null) {
            for (int i = 0; i < jo_renShuInfo.Count; i++) {
                string roomId = JHJsonUtils.optionString(jo_renShuInfo[i], "roomId");
                string ct = JHJsonUtils.optionString(jo_renShuInfo[i], "ct");
                rendShu.Add(roomId, ct);
            }
        }


        Dictionary<string, string> rendShuOther = new Dictionary<string, string>();
        JsonData jo_renShuInfoOther = JHJsonUtils.optionJson(jd["mapOther"], "renshuInfo");
        if (jo_renShuInfoOther != null) {
            for (int i = 0; i < jo_renShuInfoOther.Count; i++) {
                string roomId = JHJsonUtils.optionString(jo_renShuInfoOther[i], "roomId");
                string ct = JHJsonUtils.optionString(jo_renShuInfoOther[i], "ct");
                rendShuOther.Add(roomId, ct);
            }
        }



        // i stays the spot index even for skipped entries, so a skipped entry leaves its spot
        // empty.
        for (int i = 0; i < jsonMapInfo.Count; i++) {
            JsonData jo = jsonMapInfo[i];
            int mid = JHJsonUtils.optionInt(jo, "mid");
            // Entries whose mid is zero or less get no button.
            if (mid <= 0) {
                continue;
            }
            string id = JHJsonUtils.optionString(jo, "roomId");
            int zhiweiLv = JHJsonUtils.optionInt(jo, "zhiweiLv");
            string blName = JHJsonUtils.optionString(jo, "blName");
            

            if (rendShu.ContainsKey(id)) {
                string rendshu = rendShu[id];

                GameObject go = Instantiate(facMonBtn.gameObject, mapContent,false);
                go.SetActive(true);
                go.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mid.ToString());
                go.GetComponent<Image>().SetNativeSize();
                // Shrinks the sprite's native size to 60%: a 200x300 sprite becomes 120x180.
                float k = 0.6f;
                go.GetComponent<Image>().rectTransform.sizeDelta = go.GetComponent<Image>().rectTransform.sizeDelta * k;


                // zhiweiLv indexes InBuLuo.zhiweiLevel directly, so it must be a valid index into
                // that table.
                go.GetComponentInChildren<Text>().text = blName+"("+InBuLuo.zhiweiLevel[zhiweiLv]+")"+ "\n<color=yellow>(" + rendshu + "人队伍)</color>";
                // id is declared inside the loop body, so each listener keeps its own room id.
                go.GetComponent<Button>().onClick.AddListener(delegate {
                    goPk(id);
                });

                // Breathing effect: scale Y to 0.98 and back to 1, each step lasting a random
                // 0.3–0.8 s, looped forever; the random duration keeps the buttons out of step
                // with each other.
                Sequence seqSeq = DOTween.Sequence();
                float timezz = UnityEngine.Random.Range(0.3f,0.8f);
                Tweener tween_out = go.transform.DOScaleY(0.98f, timezz);
                seqSeq.Append(tween_out);
                tween_out = go.transform.DOScaleY(1, timezz);
                seqSeq.Append(tween_out);
                seqSeq.SetLoops(-1, LoopType.Yoyo);

                go.GetComponent<RectTransform>().anchoredPosition = borthEntssPoint[i % borthEntssPoint.Count];
            }
        }

        // These teams are already in combat, and mid is read as a string with no positive check.
        for (int i = 0; i < jsonMapOther.Count; i++) {
            JsonData jo = jsonMapOther[i];


            string id = JHJsonUtils.optionString(jo, "roomId");
            int zhiweiLv = JHJsonUtils.optionInt(jo, "zhiweiLv");
            string blName = JHJsonUtils.optionString(jo, "blName");
            string mid = JHJsonUtils.optionString(jo, "mid");


            if (rendShuOther.ContainsKey(id)) {
                string rendshu = rendShuOther[id];

                GameObject go = Instantiate(facMonBtn.gameObject, mapContent, false);
                go.SetActive(true);
                go.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mid.ToString());
                go.GetComponent<Image>().SetNativeSize();
                float k = 0.6f;
                go.GetComponent<Image>().rectTransform.sizeDelta = go.GetComponent<Image>().rectTransform.sizeDelta * k;


                go.GetComponentInChildren<Text>().text = blName  + "(" + InBuLuo.zhiweiLevel[zhiweiLv] + ")" + "\n<color=yellow>(" + rendshu + "人队伍)</color>";
                go.GetComponent<Button>().onClick.AddListener(delegate {
                    AppGlobal.UM.messageRect.showMessage("该队伍正在战斗中,无法挑战!");
                });

                // Shows the child named "Image" on these buttons to mark a team that is already
                // busy.
                go.transform.Find("Image").gameObject.SetActive(true);

                Sequence seqSeq = DOTween.Sequence();
                float timezz = UnityEngine.Random.Range(0.3f, 0.8f);
                Tweener tween_out = go.transform.DOScaleY(0.98f, timezz);
                seqSeq.Append(tween_out);
                tween_out = go.transform.DOScaleY(1, timezz);
                seqSeq.Append(tween_out);
                seqSeq.SetLoops(-1, LoopType.Yoyo);

                // Offset by the mapInfo count so these teams take the spots after the
                // challengeable ones: with 5 mapInfo entries, entry 0 here uses spot 5.
                go.GetComponent<RectTransform>().anchoredPosition = borthEntssPoint[(i+ jsonMapInfo.Count) % borthEntssPoint.Count];
            }
        }

        rendShu.Clear();
        rendShu = null;

        rendShuOther.Clear();
        rendShuOther = null;

        borthEntssPoint.Clear();
        borthEntssPoint = null;
    }

    /// <summary>
    /// 获取对应数量位置
    /// </summary>
    /// <returns></returns>
    List<Vector3> getBorthRect(int number) {
        // Works on a copy, so removing drawn points leaves borthPoins intact; this gives a draw
        // without replacement. For example, number 3 yields three different random points.
        List<Vector3> bufLuoRect = new List<Vector3>();
        foreach (Vector3 vec in borthPoins) {
            bufLuoRect.Add(vec);
        }
        List<Vector3> result = new List<Vector3>();
        number = Mathf.Min(number, bufLuoRect.Count);
        for (int i = 0; i < number; i++) {
            // The integer Random.Range excludes its maximum, so the index always stays inside the
            // shrinking list.
            Vector2 vec = bufLuoRect[UnityEngine.Random.Range(0, bufLuoRect.Count)];
            result.Add(vec);
            bufLuoRect.Remove(vec);
        }
        return result;
    }
    #endregion

    #region 开始打战
    public void goPk(string id) {
        // Non-owners are turned away before any request is sent.
        if (!fac.isFangZhu()) {
            AppGlobal.UM.messageRect.showMessage("你不是队长,无法进行该操作!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm from = new WWWForm();
        // Both room ids are encrypted with AppGlobal.MMKey before posting.
        from.AddField("roomId", JHCodeUtil.Encrypt(fac.getCurrentRoomId(), AppGlobal.MMKey));
        from.AddField("otherRoomId", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        // A fresh HtppUtil is made for each request, and the handler is attached before post is
        // called.
        htpp.resultHandler += new HtppUtil.ResultEvent(goBlPK_resultHandler);
        htpp.post(AppGlobal.SERVER_IP + ServerAction.goBlPK, from);
    }


    void goBlPK_resultHandler(WWW www, JsonData jd) {
        // The loading indicator is closed first, so it is dismissed on every return path.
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
        // state is compared as a string; any other state only shows the message.
        if (jd["state"].ToString()=="2") {
            updateUI(jd);
        } else if (jd["state"].ToString()=="1"){
            gameObject.SetActive(false);
            fac.showBtnMsg(jd["msg"].ToString());
        }

    }

    #endregion
}
