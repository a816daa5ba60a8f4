/*
 * Lets the player pick a new avatar from the monsters they own and save it on the server. OnEnable
 * builds one button per distinct monster mid in UserInfoJH.userMonsters and records mid → userMoId
 * in headS. Clicking a button calls headSelect, which previews the icon and stores currentMid.
 * submit posts the mapped userMoId, and hu_resultHandler copies currentMid into UM.HeadId only
 * when state is "1". OnDisable clears the map, the selection and the buttons, and resets the
 * preview to UM.HeadId, so an unsaved pick is dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
public class ChangeHead : MonoBehaviour
{
    public Dictionary<string, string> headS = new Dictionary<string, string>();
    public Transform headList;
    public Button headItem;

    public Image userHead;
    public UIUtilManager UM;

    string currentMid;
    void OnEnable()
    {
        foreach (Monsters m in UserInfoJH.userMonsters.Values)
        {
            // If the player owns several monsters with the same mid, only one button is made, and
            // the first userMoId met for that mid is the one submitted.
            if (!headS.ContainsKey(m.mid))
            {
                headS.Add(m.mid, m.userMoId);
                Button tempBt = Instantiate(headItem);
                tempBt.transform.SetParent(headList, false);
                tempBt.image.overrideSprite = JhUtils.getMonseterIcon(m.mid);
                // Copied into a local so that each listener captures its own id.
                string mid = m.mid;
                tempBt.onClick.AddListener(delegate
                {
                    headSelect(mid);
                });

            }
        }
        
    }

    void OnDisable()
    {
        headS.Clear();
        currentMid = null;
        // Unity's Destroy takes effect at the end of the frame, so childCount does not shrink
        // while this loop runs.
        for (int i = 0; i < headList.childCount;i++)
        {
            Destroy(headList.GetChild(i).gameObject);
        }
        userHead.overrideSprite = JhUtils.getMonseterIcon(UM.HeadId);
    }

    public void headSelect(string mid)
    {
        currentMid = mid;
        userHead.overrideSprite = JhUtils.getMonseterIcon(mid);
    }

    public void submit()
    {
        if (currentMid == null)
        {
            UM.messageRect.showMessage("请选择要更换的头像");
            return;
        }
        UM.loding.showLoding();
        HtppUtil util = new HtppUtil();
        WWWForm form = new WWWForm();
        // headS is keyed by mid, so currentMid must come from a button built in the current enable
        // cycle.
        form.AddField("userMid",JHCodeUtil.Encrypt(headS[currentMid],AppGlobal.MMKey));
        util.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        util.post(AppGlobal.SERVER_IP + ServerAction.changeHead, form);
    }

    private void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        // A network error or an empty reply closes the panel through UM.setActiveForAnim. A normal
        // reply shows msg and leaves the panel open, whatever the state.
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            UM.setActiveForAnim(gameObject, false, 0, true);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            UM.setActiveForAnim(gameObject, false, 0, true);
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            UM.HeadId = currentMid;
        }

    }

}
