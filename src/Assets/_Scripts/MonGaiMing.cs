/*
 * Renames one of the player's monsters. showGaiMing must run first: it stores the monster's user
 * id and the MonsterSelect to refresh, shows the current name as the title and opens the panel.
 * submit checks the trimmed name and posts it encrypted, and hu_resultHandler then applies the
 * server state.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class MonGaiMing : MonoBehaviour {
    public InputField newNickName;
    public UIUtilManager UM;
    private string cUserMid;
    public Text title;
    private MonsterSelect MS;
    public ShopManager SM;

    public void showGaiMing(string cUsMid,MonsterSelect ms) {
        cUserMid=cUsMid;
        MS = ms;
        title.text = UserInfoJH.userMonsters[cUserMid].name;
        UM.setActiveForAnim(gameObject,true);
    }

    public void submit() {
        newNickName.text=newNickName.text.Trim();
        // Length is counted after trimming and must be 2 to 6 characters inclusive, so "ab" passes
        // and "abcdefg" fails.
        if (newNickName.text.Length < 2 || newNickName.text.Length > 6)
        {
            UM.messageRect.showMessage("名字应该大于2个字符小于6位");
            return;
        }
        string result = JhUtils.checkZString(newNickName.text);
        // The code continues only when checkZString returns null; any other value is shown as the
        // reason.
        if (result != null)
        {
            UM.messageRect.showMessage(result);
            return;
        }
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("nickName", JHCodeUtil.Encrypt(newNickName.text, AppGlobal.MMKey));
        form.AddField("userMid", JHCodeUtil.Encrypt(cUserMid, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.changeMonName, form);
    }

    void hu_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        string state= jd["state"].ToString();
        // State 3 hides this panel and its parent and opens the shop through SM.
        if(state=="3"){
            transform.parent.gameObject.SetActive(false);
            gameObject.SetActive(false);
            SM.showShop(true);
        }
        if (state == "1")
        {
            UM.setActiveForAnim(this.gameObject, false);
            // On state 1 the name is updated in the panel and in the cached monster, one item with
            // removeWpId is taken from the inventory, and moSelect is called again for this
            // monster.
            MS.currentNameTxt.text = newNickName.text.Trim();
            UserInfoJH.userMonsters[cUserMid].name = newNickName.text.Trim();
            JHDataTools.removeUserWuPin(jd["removeWpId"].ToString(), 1);
            MS.moSelect(cUserMid);
        }
    }
}
