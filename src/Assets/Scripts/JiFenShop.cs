/*
 * Runs the points exchange shop. initShop requests the item list and builds one button per entry.
 * clickWp fills the detail panel for the pressed entry and stores its exchange id in currentItem.
 * The panel's exchange button posts that id with the typed quantity. A successful exchange shows
 * the received item in the global reward dialog and updates the available points, while a failed
 * list load destroys the shop.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class JiFenShop : MonoBehaviour
{
    public GameObject infoPanel;
    public Image iconImage;
    public Text wuPinName;
    public Text wuPinDes;
    public Text exchangeIntegral;
    public Button exchangeBt;
    public GameObject shopItem;
    public InputField wpCtTxt;
    public Transform shopItemParent;
    public Text keYonJiFenTxt;
    /// <summary>
    /// Exchange id of the entry currently shown in the detail panel.
    /// </summary>
    private string currentItem;
    public void exit()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }
    public void ExitInfo()
    {
        AppGlobal.UM.setActiveForAnim(infoPanel, false);
    }

    public void initShop()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(getDantiaoShopList_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getDantiaoShopList, w);
    }
    void getDantiaoShopList_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding(); 
        // Old entries are cleared before any outcome is handled, so a reload never doubles the
        // list.
        clearShopItems();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络"); Destroy(gameObject); return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(gameObject);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            Destroy(gameObject);
            return;
        }
        JsonData data = jd["data"];
        for (int i = 0; i < data.Count; i++)
        {
            Transform item = Instantiate(shopItem).transform;
            item.SetParent(shopItemParent, false);
            item.Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(data[i]["wpId"].ToString(),false);
            item.Find("name").GetComponent<Text>().text = data[i]["name"].ToString();
            item.Find("info").GetComponent<Text>().text = data[i]["jiFen"].ToString()+"积分";
            // A copy of i is made for each iteration, so each button opens its own entry rather
            // than the loop variable's final value.
            int index = i;
            item.GetComponent<Button>().onClick.AddListener(() => 
            {
                clickWp(data[index]);
            });
        }

        keYonJiFenTxt.text = "可用积分:" + jd["jf"];
    }
    public void clickWp(JsonData data)
    {
        // The quantity resets to 1 each time an entry is opened.
        wpCtTxt.text = "1";
        currentItem = data["exid"].ToString();
        string wid = data["wpId"].ToString();
        wuPinName.text = data["name"].ToString();
        exchangeIntegral.text = "消耗" + data["jiFen"].ToString() + "积分";
        string typeId = data["typeId"].ToString();
        string skilId = data["skils"].ToString();
        if (typeId == "gushu")
        {
            // For gushu entries the skils value is split on '|' and the second field is the skill
            // id: "a|b" gives "b", and a value without '|' throws.
            string sid = skilId.Split('|')[1];
            iconImage.overrideSprite =  JhUtils.getSkillIcon(sid);
        }
        else
        {
            iconImage.overrideSprite = JhUtils.getWuPiIcon(wid, false);
        }
        string descriptionSB = string.Empty;
        WupinData w = JHDataTools.getWuPinObj(data);
        // Equipment and jiyin entries get a base-attribute heading above their stats; all other
        // types list the stats directly.
        if (typeId == "zhuangbei" || typeId == "jiyin")
        {
            descriptionSB += w.description + "<color=#0EFF00FF>\n<size=25>(基础属性)</size>\n" + JHDataTools.getZhuangBeiShuXing(w) + "</color>\n";
        }
        else
        {
            descriptionSB += w.description + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing(w) + "</color>\n";
        }
        wuPinDes.text = descriptionSB;
        if (typeId == "gushu")
        {
            string sid = skilId.Split('|')[1];
            // A skill id of "-1" keeps the attribute text; any other id replaces the whole
            // description with the skill's race and text.
            if (sid != "-1")
            {
                wuPinDes.text = w.description + "\n【" + UserInfoJH.Skills[sid].race+ "】<color=#00AAFFFF>" + UserInfoJH.Skills[sid].description + "</color>";
            }
        }
        AppGlobal.UM.setActiveForAnim(infoPanel, true);
        // Old listeners are removed so that one press exchanges only the entry now shown.
        exchangeBt.onClick.RemoveAllListeners();
        exchangeBt.onClick.AddListener(() =>
        {
            exchange(currentItem); 
            AppGlobal.UM.setActiveForAnim(infoPanel, false);
        });
    }

    void exchange(string id)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        w.AddField("id", JHCodeUtil.Encrypt(id,AppGlobal.MMKey));
        w.AddField("ct", JHCodeUtil.Encrypt(wpCtTxt.text, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(exchangeDantiao_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.exchangeDantiao, w);
    }
    void exchangeDantiao_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding(); if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络"); return;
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
        // The single received item is wrapped in a one-element JsonData array before it is passed
        // to the reward dialog.
        JsonData wp = new JsonData();
        wp.Add(jd["wpData"]);
        AppGlobal.UM.wuPinJLDig.showWuPin(wp);
        keYonJiFenTxt.text = "可用积分:" + jd["jiFen"].ToString();
    }

    void clearShopItems()
    {
        // Destroy is deferred to the end of the frame, so enumerating the children while
        // destroying them works.
        foreach (Transform child in shopItemParent)
        {
            Destroy(child.gameObject);
        }
    }
}
