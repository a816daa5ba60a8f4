/*
 * Handles renaming the player. submit requires item "9", a name of 2 to 6 characters and no
 * complaint from JhUtils.checkZString, then posts the encrypted name to the server.
 * hu_resultHandler shows the server's msg and acts on its state.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class GaiMing : MonoBehaviour
{
    public InputField newNickName;
    public UIUtilManager UM;
    public ShopManager SM;

    void Start()
    {
    }


    public void submit()
    {
        // Without the item, the exchange dialog for item "9" opens instead of sending a request.
        if (!JHDataTools.checkWuPin("9"))
        {
            UM.messageRect.showMessage("改变名需要【忘情石】");
            UM.diamondExchangeUICtrl.openDialog("9", null, null);
            return;
        }
        // Length counts UTF-16 characters of the untrimmed text, so 7 characters, or a padded 6,
        // are rejected.
        if (newNickName.text.Length < 2 || newNickName.text.Length > 6)
        {
            UM.messageRect.showMessage("你的名字应该大于2个字符小于6位");
            return;
        }
        string str = JhUtils.checkZString(newNickName.text);
        if (str != null)
        {
            UM.messageRect.showMessage(str);
            return;
        }
        // The overlay stays up until hu_resultHandler closes it as its first step.
        UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm wwwForm = new WWWForm();        
        wwwForm.AddField("nickName", JHCodeUtil.Encrypt(newNickName.text,AppGlobal.MMKey));
        htppUtil.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.updateNickName, wwwForm);       
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }

        // State "3" hides this panel and opens the shop. State "1" shows the new name and removes
        // one of the item named by removeWpId. Any other state only shows msg.
        UM.messageRect.showMessage(jd["msg"].ToString());
        string state = jd["state"].ToString();
        if (state == "3")
        {
            gameObject.SetActive(false);
            SM.showShop(true);
        }
        if (state == "1")
        {
            gameObject.SetActive(false);
            UM.nickName.text = newNickName.text.Trim();
            JHDataTools.removeUserWuPin(jd["removeWpId"].ToString(),1);
        }
    }
}
