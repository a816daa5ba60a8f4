/*
 * Lets the player pick a formation for a room. openZfComUI stores the type, room id and callback,
 * shows the panel and requests the formation list. The reply builds a leading button for id 0 plus
 * one button per listed formation, and highlights the one in use. Clicking a different button
 * posts capChangeZf; on success the highlight moves and the callback gets the server reply.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

public class ComZfChoose : MonoBehaviour {

    public Transform zFContent;
    public Button zfBtn;
    private JsonData zhenFaData;
    private int currentId;
    private List<Transform> zfBtns = new List<Transform>();
    /// <summary>
    /// Maps a formation id to its button index in zfBtns, e.g. id 0 maps to 0 and the first listed
    /// zfid maps to 1.
    /// </summary>
    private Dictionary<int, int> posDics = new Dictionary<int, int>();
    private int tempId;
    public delegate void callBack(JsonData jd);
    /// <summary>
    /// openZfComUI assigns this event instead of adding to it, so each opening replaces the earlier
    /// callback, and null clears it.
    /// </summary>
    public event callBack call;
    private string currentType;
    private string currentRoomId;

    public void openZfComUI(string type, string roomId, callBack back = null){
        currentType = type;
        currentRoomId = roomId;
        call = back;
        this.gameObject.SetActive(true);
        getZfInfo();
    }

    void getZfInfo() {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += ZfInfo_resultHandler;
        wf.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.getcapZfInfo, wf);
    }

    void ZfInfo_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "0") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        //-----------------------正常返回数据---------------------------------------
        posDics.Clear();
        zfBtns.Clear();
        zhenFaData = jd["data"];
        // "did" is the formation in use; refreshUI needs it to be one of the ids added to posDics.
        int charmId = JHJsonUtils.optionInt(jd, "did");//正在使用的阵法id
        currentId = charmId;
        // The loop runs Count + 1 times: index 0 is the id 0 button, which keeps the prefab's
        // text, and index i reads zhenFaData[i - 1].
        for (int i = 0; i < zhenFaData.Count + 1; i++) {
            Button item = Instantiate(zfBtn);
            item.transform.SetParent(zFContent, false);
            zfBtns.Add(item.transform);
            int id = 0;
            if (i > 0) {
                id = JHJsonUtils.optionInt(zhenFaData[i - 1], "zfid");
                item.GetComponentInChildren<Text>().text = JHJsonUtils.optionString(zhenFaData[i - 1], "zName");
            }
            // Dictionary.Add throws on a duplicate key, so listed zfids must be distinct from each
            // other and from 0.
            posDics.Add(id, i);
            // id is declared inside the loop, so each listener captures its own value.
            item.onClick.AddListener(delegate() {
                tempId = id;
                if (currentId == tempId) {
                    AppGlobal.UM.messageRect.showMessage("你已经切换为当前阵法了!");
                    return; 
                }
                changeZf();
            });
        }
        refreshUI();
    }

    void refreshUI() {
        if (zhenFaData == null) {
            AppGlobal.UM.messageRect.showMessage("数据异常");
            return;
        }
        // Enumerating a Transform walks its children, and each child must have a "show" child.
        foreach (Transform tf in zFContent) {
            tf.Find("show").gameObject.SetActive(false);
        }
        // A currentId missing from posDics throws KeyNotFoundException here.
        int pos = posDics[currentId];
        zfBtns[pos].Find("show").gameObject.SetActive(true);
    }

    void changeZf() 
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("zfid", JHCodeUtil.Encrypt(tempId.ToString(), AppGlobal.MMKey));
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        wf.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
        hu.resultHandler += useZf_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.capChangeZf, wf);
    }

    void useZf_resultHandler(WWW www, JsonData jd) {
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
        if (jd["state"].ToString() == "0") {
            return;
        }
        //-------------------------------正常返回---------------------------------
        currentId = tempId;//显示当前阵法id
        refreshUI();
        if (call != null) call(jd);
    }

    public void exit() {
        // The panel destroys itself instead of hiding, so each use needs a new instance.
        Destroy(this.gameObject);
    }


}
