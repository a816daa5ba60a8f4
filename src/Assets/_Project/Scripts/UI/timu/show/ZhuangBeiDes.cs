/*
 * Fills an item-detail panel with data from the server. Each open method shows the loading
 * indicator, posts an item id encrypted with AppGlobal.MMKey to one of two endpoints, and sends
 * the reply to one shared handler. That handler closes the loader and fills the icon, name, type,
 * grade and description, then animates the panel into view.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 道具信息
/// </summary>
public class ZhuangBeiDes : MonoBehaviour {

    public Image wpIcon;

    public Text wpName;

    public Text wpType;

    public Text wpPingJia;

    public Text wpDes;
    //查看装备信息
    public void openZbInfo(string wpId) {
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("wpId", JHCodeUtil.Encrypt(wpId, AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(canUsInfo_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.getZhuangBeiInfo, wf);
    }
    //查看玩家拥有装备信息
    public void openRealZbInfo(string wpId) {
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("uwpid", JHCodeUtil.Encrypt(wpId, AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(canUsInfo_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.getRealZhuangBeiInfo, wf);
    }


    /// <summary>
    /// Runs once per request. A transport error or missing JSON hides the panel; state "1" fills
    /// it, and any other state shows the server's msg text.
    /// </summary>
    private void canUsInfo_resultHandler(WWW www, LitJson.JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            gameObject.SetActive(false);
            return;
        }
        if (jd == null) {
            gameObject.SetActive(false);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1") {
            // The panel is left as it is here, neither hidden nor animated in.
            if (jd["data"] == null) {
                AppGlobal.UM.messageRect.showMessage("该道具已经不存在！");
                return;
            }
            LitJson.JsonData sj = jd["data"];
            this.wpIcon.overrideSprite = JhUtils.getWuPiIcon(sj["wupinId"].ToString(), false);
            this.wpName.text = sj["name"].ToString();
            this.wpType.text = sj["zname"].ToString();
            // Only items of type zhuangbei show a grade, mapped from the integer wpLevel; other
            // types hide the grade text.
            if (sj["typeId"].ToString() == "zhuangbei") {
                this.wpPingJia.gameObject.SetActive(true);
                this.wpPingJia.text = JhDataInfo.getZhuangBeiPinJi(int.Parse(sj["wpLevel"].ToString()));
            } else {
                this.wpPingJia.gameObject.SetActive(false);
            }
            string text = JHDataTools.getZhuangBeiShuXing(JHDataTools.getWuPinObj(sj));
            this.wpDes.text = sj["description"].ToString();
            this.wpDes.text += "\n<color=#0EFF00FF>" + text + "</color>";
            if (sj["typeId"].ToString() == "gushu") {
                // skils is split on '|' and its second field is the skill id; "-1" means no skill,
                // otherwise race and description are looked up in UserInfoJH.Skills.
                string skillId = sj["skils"].ToString().Split('|')[1];
                if (skillId != "-1") {
                    this.wpDes.text += "(" + UserInfoJH.Skills[skillId].race + ")\n<color=#A3A3A3FF>" + UserInfoJH.Skills[skillId].description + "</color>";
                }
            }

            AppGlobal.UM.setActiveForAnim(gameObject, true, 0f, true);
        } else {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    } 

}
