/*
 * Runs the tower challenge: shows the current floor, prize and attempts, lets the player choose a
 * creature to send in, fights a floor and claims the accumulated prize. Each enable, and each
 * finished fight or claim, calls init; its reply fills the texts and the creature card through
 * initP. Choosing a creature goes through a selection dialog whose callbacks land in enterSelect
 * or modelSelectClose, with currentUserMid shared between the request and its reply. pkGo records
 * quick mode in isKuaiDu. The fight reply reads it to either show result dialogs at once or first
 * play the battle through PKControl.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class QianChengTa : MonoBehaviour {
    public Text infoTxt;
    public Text shengyuTxt;
    public PaiWeiModel modelInfo;
    public Sprite wenhaoIcon;
    /// <summary>
    /// Set in modelClick and used by the select reply to call noClick; it stays null until a
    /// selection dialog has been opened.
    /// </summary>
    CoMonSelectUI comSelectUI;
    bool isKuaiDu = false;
    string currentUserMid = "-1";

    void OnEnable() {
        init();
    }

    void init() {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += getQianChengInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getQianChengInfo, form);
    }

    /// <summary>
    /// Every failure here deactivates the panel as well as reporting it, unlike the other replies
    /// in this class.
    /// </summary>
    void getQianChengInfo_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            gameObject.SetActive(false);
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1") {
            gameObject.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        infoTxt.text = "当前关卡:" + jd["lv"] + "\n当前奖金:" + jd["god"] + "\n最高记录:" + jd["maxLv"];
        shengyuTxt.text = "今日剩余次数:" + jd["count"];
        // mid is the creature the server has placed in the tower; if it is absent from the local
        // collection, initP shows the placeholder.
        initP(jd["mid"].ToString(), modelInfo);
    }

    void initP(string mid, PaiWeiModel pai) {
        // A creature missing from UserInfoJH.userMonsters only gets the wenhaoIcon sprite; the
        // name and level texts keep whatever was shown before.
        if (UserInfoJH.userMonsters.ContainsKey(mid)) {
            Monsters mo = UserInfoJH.userMonsters[mid];
            pai.moName.text = mo.name;
            pai.model.overrideSprite = JhUtils.getMonseterModel(mo.mid);
            pai.model.SetNativeSize();
            // isBY "1" applies the byColor tint. Otherwise the material is cleared, so a tint from
            // a previously shown creature is not carried over.
            if (mo.isBY == "1") {
                JhDataInfo.setByColor(mo.byColor, pai.model);
            } else {
                pai.model.material = null;
            }
            pai.lv.text = "等级:" + mo.level + "评分:" + mo.pingJia;
        } else {
            pai.model.overrideSprite = wenhaoIcon;
        }
    }

    public void modelClick() {
        currentUserMid = "-1";
        // The dialog is loaded from Resources "dialog/selectMo" and parented to this panel.
        // Confirm calls enterSelect and close calls modelSelectClose.
        comSelectUI = Instantiate<CoMonSelectUI>(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        comSelectUI.showComSelectUI(enterSelect, modelSelectClose, "请选择生物");
    }

    public void modelSelectClose()
    {
        currentUserMid = "-1";
    }

    public void enterSelect(string id) {
        currentUserMid = id;
        // "-1" is the no-selection value that modelClick and modelSelectClose also set; no request
        // is sent for it.
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        hu.resultHandler += topMonsterForQianCeng_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.topMonsterForQianCeng, form);
    }


    void topMonsterForQianCeng_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // currentUserMid is read when the reply arrives, so the card shows whatever id is stored
        // at that moment.
        initP(currentUserMid, modelInfo);
        comSelectUI.noClick();
    }

    public void pkGo(bool isKuaiSu) {
        // Quick mode needs vipLevel 1 or higher; a normal fight has no VIP check.
        if (isKuaiSu && AppGlobal.UM.vipLevel <1)
        {
            AppGlobal.UM.messageRect.showMessage("Vip1及以上才可以使用快速挑战功能噢！");
            return;
        }
        isKuaiDu = isKuaiSu;
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += qianCengPk_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.qianCengPk, form);
    }

    void qianCengPk_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        string[] data = { AppGlobal.UM.nickName.text, "千层塔Lv" + jd["lv"].ToString() };
        // Sets PKControl's currentMaoXianLv to 1 before either path; RanShaoJunTuan sets -1 on
        // enable.
        AppGlobal.UM.PC.currentMaoXianLv = 1;


        string shengli = jd["shengli"].ToString();
        // Only a win ("1") fills the JiangLi panel. Experience is always shown as 0 and the prize
        // comes from god. wpData decides between adding the item to the inventory and hiding the
        // item slot.
        if (shengli == "1") {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "经验+0";
            AppGlobal.UM.PC.JL.jinbiTxt.text = "奖金+" + jd["god"].ToString();
            JsonData wp = jd["wpData"];
            if (wp == null) {
                AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            } else if (wp != null) {
                JHDataTools.addUserWuPin(wp);  //增加道具到仓库
                AppGlobal.UM.PC.JL.setWp(wp["wupinId"].ToString(), wp["name"].ToString(), wp["wpCount"].ToString());
            }
        }
        if (isKuaiDu) {
            if (shengli != "1") {
                // On a loss, both dialog buttons call getJiangLi, so the prize is claimed
                // whichever button is pressed.
                AppGlobal.UM.dialogisOK.openDialog("很遗憾,您本次挑战失败，奖金减半，请领取奖励吧！","领取","领取", getJiangLi, getJiangLi);
            } else {
                string txtMsg = "挑战成功！奖金+"+ jd["god"].ToString();
                // A dropped item is appended to the summary as name × count.
                if (jd["wpData"] != null) {
                    txtMsg += ";"+ jd["wpData"]["name"] + "×" + jd["wpData"]["wpCount"];
                }
                AppGlobal.UM.dialogisOK.openDialog(txtMsg, "确定", "关闭", null, null);
            }
            // Quick mode skips battle playback and refreshes straight away.
            init();
        } else {
            // When startPK invokes this lambda, a loss opens the claim dialog (both buttons
            // claim), and init then refreshes the tower in every case.
            AppGlobal.UM.PC.startPK(jd, data, () => {
                if (shengli != "1") {
                    AppGlobal.UM.dialogisOK.openDialog("很遗憾,您本次挑战失败，奖金减半，请领取奖励吧！", "领取", "取消", getJiangLi, getJiangLi);
                }
                init();
            }, -1);
        }
    }

    public void jiangliClick() {
        AppGlobal.UM.dialogisOK.openDialog("确定领取奖励吗？", "领取", "取消", getJiangLi);
    }

    public void getJiangLi() {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += getJiangLi_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getQianCengJiangLi, form);
    }

    void getJiangLi_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();

        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        // The server message is shown even when the claim fails. Only state "1" plays the gold
        // sound, sets the gold label from jinbi and refreshes.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1") {
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
        AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
        init();
    }
}
