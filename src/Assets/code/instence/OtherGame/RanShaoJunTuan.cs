/*
 * Shows the boss event's attempt count, boss health and damage top ten, and sends challenges. It
 * works through the UM, PC and JL references set on the component rather than AppGlobal.UM. A
 * successful challenge fills JL, plays the battle via PC.startPK, and refreshes the board three
 * seconds later through waitShowInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class RanShaoJunTuan : MonoBehaviour {
    public UIUtilManager UM;
    /// <summary>
    /// Collected in Awake from every Text under itemParent; the board writes indexes 0 to 9, so ten
    /// are needed.
    /// </summary>
    Text[] paiItems;
    public Transform itemParent;
    public Text shengMing;
    public Text gjCount;
    public PKControl PC;
    public JiangLi JL;

    void Awake () {
        paiItems = itemParent.GetComponentsInChildren<Text>();
    }

    void OnEnable() {
        // PC.currentMaoXianLv is reset to -1 on every enable, before loading starts.
        PC.currentMaoXianLv = -1;
        UM.loding.showLoding();
        init();
    }

    void init() {
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getRanShaoJunTuan, form);
    }

    void hu_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        // Any state other than "1" is ignored without a message.
        if (jd["state"].ToString() == "1") {
            JsonData result = jd["resultArr"];
            gjCount.text = "挑战次数:"+ result["gjCount"];
            shengMing.text = "炎魔剩余生命值:" + result["shengMing"];
            JsonData pais = jd["paiHangs"];
            for (int i=0;i<10;i++) {
                if (i < pais.Count) {
                    // sh is shown in red after each name; rows past the returned count show only
                    // the rank and "-".
                    paiItems[i].text = "<b><size=32><color=#FF8E00FF>" + (i + 1) + ".</color></size></b>" + pais[i]["nickName"] + "  <color=red>" + pais[i]["sh"] + "</color>";
                } else {
                    paiItems[i].text = "<b><size=32><color=#FF8E00FF>" + (i + 1) + ".</color></size></b>  -";
                }
            }
        }
    }

    public void tzYanMo() {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += huPk_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.ranShaoJunTuanPk, form);
    }

    private void OnDisable()
    {
        // msgTxt is only switched on by a successful challenge, so it is hidden again whenever the
        // panel is disabled.
        JL.msgTxt.gameObject.SetActive(false);
    }

    void huPk_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();

        if (www.error != null) {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        if (jd["state"].ToString() == "1") {
            JL.gameObject.SetActive(true);
            JL.msgTxt.gameObject.SetActive(true);
            PC.updateMonExp(jd["newMos"]);
            UM.jinBi.text = jd["usJinBi"].ToString();
            JL.expTxt.text = "经验+"+jd["exp"].ToString();
            JL.jinbiTxt.text = "金币+" + jd["jinbi"].ToString();
            JL.msgTxt.text = jd["ymMsg"].ToString();
            string[] data = { UM.nickName.text, "燃烧军团" };
            PC.startPK(jd, data, () => {
                UM.baoXiang.showBaoXiang();
            }, 2);
            // The refresh fires 3 seconds after startPK is called, independently of the battle
            // callback; init itself does not show the loading indicator.
            StartCoroutine(waitShowInfo());
        } else {
            UM.messageRect.showMessage(jd["msg"].ToString());
            // State "2" refreshes gold and the attempt count. Other failures open the diamond
            // exchange for item "1001" when checkWuPin reports it missing.
            if (jd["state"].ToString() == "2") {
                UM.jinBi.text = jd["usJinBi"].ToString();
                gjCount.text = "挑战次数:" + jd["gjCount"];
            } else if (!JHDataTools.checkWuPin("1001")) {
                UM.diamondExchangeUICtrl.openDialog("1001", null, null);
                return;
            }
        }
    }

    IEnumerator waitShowInfo() {
        yield return new WaitForSeconds(3f);
        init();
    }

}
