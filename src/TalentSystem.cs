/*
 * Loads the adventurer's talent levels and shows one row per child of itemParent. Each time the
 * object is enabled it posts a request, and the response fills every row with its level, total
 * bonus and gold cost. upLv posts a row index to upgrade that talent, then refreshes all rows and
 * the gold balance from the reply. OpenTalentSystem opens the panel only at adventure level 9 or
 * higher. On a first visit at exactly level 9, a two-line tutorial dialogue plays before the guide
 * is attached to the first row's button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class TalentSystem : MonoBehaviour
{
    public Transform itemParent;

    /// <summary>
    /// Cleared after the tutorial plays, so the tutorial runs once while this flag stays false.
    /// </summary>
    public bool isFirstToTalent;
    private void OnEnable()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getTianFuInfo, wf);
    }
    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            // A network failure or empty reply hides the panel again, since it has nothing to
            // show.
            gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        JsonData data = jd["data"];
        initItem(data);

        //教学
        if(AppGlobal.UM.maoxianLevel == 9 && isFirstToTalent)
        {
            List<TalkContentModel> talks = new List<TalkContentModel>();
            talks.Add(new TalkContentModel()
            {
                nickName = "指引者",
                content = "天赋系统可以让冒险者通过天赋属性升级，给宝宝们添加天赋属性加成，<color=yellow>天赋最高等级为冒险者食物链等级的2倍</color>",
                headId = "2",
                isLeft = false
            });
            talks.Add(new TalkContentModel()
            {
                nickName = "指引者",
                content = "食物链等级越高，天赋等级上限也越高，冒险者记得提升食物链等级！",
                headId = "2",
                isLeft = false
            });
            // Cleared before the dialogue starts, so enabling the panel again does not replay the
            // tutorial.
            isFirstToTalent = false;
            AppGlobal.UM.TK.startTk(talks, delegate {
              // Runs after the dialogue ends and points the guide at the "Button" under
              // itemParent's first child, so at least one row must exist.
              AppGlobal.UM.newPlayerGuide.addEvent(itemParent.GetChild(0).Find("Button").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.clickAtkTF1, 0.13f);
            });
        }
    }

    public void OpenTalentSystem()
    {
        if (AppGlobal.UM.maoxianLevel >= 9)
        {
            AppGlobal.UM.showGmScritp.showGM(gameObject);
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage("开启天赋功能需要达到冒险等级9");
        }
    }

    public void upLv(int index)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        // The index is sent as encrypted text, matching the other requests' encrypted fields.
        wf.AddField("index", JHCodeUtil.Encrypt(index + "", AppGlobal.MMKey));
        hu.resultHandler += upTianFu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.upTianFu, wf);
    }
    void upTianFu_resultHandler(WWW www, JsonData jd)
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

        // The server message is shown whether the upgrade succeeded or failed.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }

        AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
        JsonData data = jd["data"];
        initItem(data);
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding, false);
    }

    void initItem(JsonData data)
    {

        JsonData tianfu = data["tianfu"];
        for (int i = 0; i < itemParent.childCount; i++)
        {
            ItemModel itm = itemParent.GetChild(i).GetComponent<ItemModel>();
            // The row's level is read under its itemFd key, so each row's itemFd must match keys
            // in both the data and the "tianfu" object.
            int lv = JHJsonUtils.optionInt(data, itm.itemFd);
            itm.lvTxt.text = "Lv" + lv;
            // The bonus is the level times the per-level value, for example level 5 with 3 per
            // level gives +15.
            int num = lv * int.Parse(tianfu[itm.itemFd].ToString());
            itm.desTxt.text = itm.itemName + "+" + num;
            // For example, level 10 gives (300 * 10 * 0.1) + 20 = 320, and level 20 gives 1000 +
            // 20 + 2000 = 3020, since each full 20 levels adds 2000.
            int needJb = (int)((lv * 20 + 100) * lv * 0.1f) + 20;
            needJb += (lv / 20) * 2000;
            itm.expText.text =  "所需金币:" + needJb;
        }
    }
}
