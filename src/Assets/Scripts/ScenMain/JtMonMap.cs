/*
 * Shows the monsters in a room's mapInfo as buttons at fixed map slots, and starts a fight when
 * one is clicked. updateUI rebuilds the buttons, and each click passes that monster's id to goPk.
 * goPk posts the encrypted room and monster ids, but only if OldLegion.isFangZhu() is true.
 * goJTPK_resultHandler shows the reply's msg, then redraws the map when state is 2, or hands msg
 * to OldLegion.zheZhao when state is 1.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 上古魔兽的地图：显示找到的魔兽，队长点击魔兽开始战斗
/// </summary>
public class JtMonMap : MonoBehaviour
{
    public Transform mapContent;

    public Button jtMonBtn;

    #region 位置
    /// <summary>
    /// There is one slot per button, so the eight entries here cap the monsters shown; a ninth
    /// entry in mapInfo gets no button.
    /// </summary>
    Vector3[] borthPoins = {
        new Vector3(-690.5f,-373.5f,0),
        new Vector3(609.5f,-321.5f,0),
        new Vector3(-740.5f,352.5f,0),
        new Vector3(566.5f,181.5f,0),
        new Vector3(-283.5f,-122.5f,0),
        new Vector3(126.5f,-300.5f,0),
        new Vector3(-412.5f,157.5f,0),
        new Vector3(220.5f,275.5f,0)
    };
    #endregion

    void clearOldBtns()
    {
        foreach (Transform tra in mapContent)
        {
            Destroy(tra.gameObject);
        }
    }

    /// <summary>
    /// 更新地图上的魔兽
    /// </summary>
    /// <param name="jd">房间信息，mapInfo为地图上的魔兽</param>
    public void updateUI(JsonData jd)
    {
        JsonData mapInfo = JHJsonUtils.optionJson(jd, "mapInfo");
        // Returning here, before clearOldBtns, keeps the old buttons when the reply carries no
        // mapInfo.
        if (mapInfo == null)
        {
            return;
        }
        clearOldBtns();
        for (int i = 0; i < mapInfo.Count && i < borthPoins.Length; i++)
        {
            JsonData jo = mapInfo[i];
            string id = JHJsonUtils.optionString(jo, "id");
            GameObject go = Instantiate(jtMonBtn.gameObject, mapContent, false);
            go.SetActive(true);
            Image img = go.GetComponent<Image>();
            img.overrideSprite = JhUtils.getMonseterModel(JHJsonUtils.optionString(jo, "mid"));
            img.SetNativeSize();
            // Shrinks the button to 60% of the sprite's native size, e.g. 200x150 becomes 120x90.
            img.rectTransform.sizeDelta = img.rectTransform.sizeDelta * 0.6f;
            go.GetComponentInChildren<Text>().text = "[" + JHJsonUtils.optionString(jo, "lv") + "]" + JHJsonUtils.optionString(jo, "name");
            // id is declared inside the loop body, so each listener captures its own monster's id.
            go.GetComponent<Button>().onClick.AddListener(delegate {
                goPk(id);
            });
            img.rectTransform.anchoredPosition = borthPoins[i];
        }
    }

    #region 开始打战
    public void goPk(string id)
    {
        if (!FindObjectOfType<OldLegion>().isFangZhu())
        {
            AppGlobal.UM.messageRect.showMessage("你不是队长,无法进行该操作!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm from = new WWWForm();
        from.AddField("roomId", JHCodeUtil.Encrypt(OldLegion.currentRoomId, AppGlobal.MMKey));
        from.AddField("monId", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        htpp.resultHandler += new HtppUtil.ResultEvent(goJTPK_resultHandler);
        htpp.post(AppGlobal.SERVER_IP + ServerAction.goJTPK, from);
    }

    void goJTPK_resultHandler(WWW www, JsonData jd)
    {
        // Closed first so that the loading panel opened in goPk goes away on every reply, failed
        // ones included.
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
        if (jd["state"].ToString() == "2")
        {
            updateUI(jd);
        }
        else if (jd["state"].ToString() == "1")
        {
            //等待房间信息进入战斗
            FindObjectOfType<OldLegion>().zheZhao(jd["msg"].ToString());
        }
    }
    #endregion
}
