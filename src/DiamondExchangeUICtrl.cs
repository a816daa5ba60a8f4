/*
 * Shows a dialog for buying an item with diamonds, backed by two server calls. openDialog resets
 * the quantity, stores the item id and the caller's callbacks, and posts the encrypted id to fetch
 * the price. The panel becomes visible only after that request succeeds and the fields are filled.
 * queDing checks the quantity and the local diamond balance, then either switches to the recharge
 * panel or posts the encrypted id and count. A successful purchase updates the shown balance,
 * shows the gained item and runs sureClick, while quXiao runs cancelClick and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DiamondExchangeUICtrl : MonoBehaviour
{
    public delegate void DiamondExchangeUICtrlDelegate();
    public event DiamondExchangeUICtrlDelegate sureClick;
    public event DiamondExchangeUICtrlDelegate cancelClick;
    public  Image exchangeImg;
    public Text exchangeImgName;
    public Text exchangeImgDes;
    public Text priceTxt;
    public InputField inputTxt;
    /// <summary>
    /// Item id from the last openDialog call, reused by the purchase request in queDing.
    /// </summary>
    string WpID;
    /// <summary>
    /// Unit price in diamonds, set only when the price response succeeds.
    /// </summary>
    int needPrice;
    void Start()
    {
    }

    public void openDialog(string wuPinId, DiamondExchangeUICtrlDelegate result = null, DiamondExchangeUICtrlDelegate cenClick = null)
    {
        inputTxt.text = "1";
        WpID = wuPinId;
        // Plain assignment replaces any handlers from an earlier opening, so only this caller's
        // callbacks run.
        sureClick = result;
        cancelClick = cenClick;
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += ExchangeStartResult;
        wf.AddField("wpId", JHCodeUtil.Encrypt(WpID, AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.getPriceZuanShi, wf);

        // Sets the icon from the local id right away; UpdateUIByJsonData later sets it again from
        // the id the server returns.
        exchangeImg.overrideSprite = JhUtils.getWuPiIcon(WpID,false);
    }

    void ExchangeStartResult(WWW www, JsonData jd)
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
        // The panel is shown only on success, so a failed price lookup leaves the dialog hidden.
        AppGlobal.UM.setActiveForAnim(gameObject, true);
        UpdateUIByJsonData(jd["data"]);


    }


    void UpdateUIByJsonData(JsonData jd)
    {
        priceTxt.text = jd["zuanShi"].ToString();
        // Kept as an int so queDing can multiply it by the quantity.
        needPrice = int.Parse(jd["zuanShi"].ToString());
        exchangeImg.overrideSprite = JhUtils.getWuPiIcon(jd["id"].ToString(), false);
        exchangeImgName.text = jd["name"].ToString();
        exchangeImgDes.text = jd["description"].ToString();

    }
    /// <summary>
    /// 确定兑换
    /// </summary>
    public void queDing()
    {
        int exchangeCount = 1;
        // An empty field counts as a quantity of 1; any other text must be an integer for
        // int.Parse.
        if (!inputTxt.text.Equals(string.Empty))
        {
            exchangeCount = int.Parse(inputTxt.text);
        }
        if (exchangeCount <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("购买数量必须大于零!");
            inputTxt.text = "1";
            return;
        }


        // For example, a unit price of 50 with quantity 3 gives 150, which is compared with the
        // balance text parsed as a float.
        float exchangePrice = needPrice * exchangeCount;
        if (float.Parse(AppGlobal.UM.zuanShi.text) < exchangePrice)
        {
            AppGlobal.UM.messageRect.showMessage("购买需要钻石：" + exchangePrice + ",钻石不够,是否要充值走一波？!");
            AppGlobal.UM.setActiveForAnim(gameObject, false);
            // Needs an object at "Window/dialog" with a child named "chongzhi" in the scene.
            AppGlobal.UM.setActiveForAnim(GameObject.Find("Window/dialog").transform.Find("chongzhi").gameObject, true);
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("id", JHCodeUtil.Encrypt(WpID, AppGlobal.MMKey));
        wf.AddField("gmCount", JHCodeUtil.Encrypt(exchangeCount.ToString(), AppGlobal.MMKey));
        hu.resultHandler += goumai_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.gouMaiForZuanShi, wf);
    }

    void goumai_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.setActiveForAnim(gameObject, false);
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
        // The new balance comes from the response's "zuanshi" field rather than from a local
        // subtraction.
        AppGlobal.UM.zuanShi.text = jd["zuanshi"].ToString();
        JsonData wpData = new JsonData();
        // LitJson's Add makes wpData an array, so the single wpInfo object is passed on as a
        // one-element list.
        wpData.Add(jd["wpInfo"]);
        AppGlobal.UM.wuPinJLDig.showWuPin(wpData);
        if (sureClick != null)
        {
            sureClick();
        }
    }

    public void quXiao() {

        if (cancelClick != null) {
            cancelClick();
        }
        AppGlobal.UM.setActiveForAnim(gameObject, false);
    }
    void Update()
    {

    }
}
