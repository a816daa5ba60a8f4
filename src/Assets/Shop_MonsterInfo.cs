/*
 * Fills a shop monster detail panel from the server and keeps its price and timer fresh while the
 * panel is shown. getMonsterInfo remembers the id and posts it encrypted; the first reply fills
 * every stat, the model and up to ten skill slots, then starts updateMsg. updateMsg waits, posts
 * the same id to a second action, and that reply re-arms updateMsg while isGetMsg is true,
 * refreshing only the price, timer and button label. OnDisable clears isGetMsg so a reply that
 * arrives afterwards schedules no further poll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class ShopMonsterInfo : MonoBehaviour {
	public Transform sksParent;
	public string currentMid;
	public GameObject mInfo;
	public Text PinZhi;
	public Text xinggeTxt;
	public Text lingqi,tegong,nameJh,zhongzu,level,liliang,moli,minji,ack,shengMing,huJia,faKang,speed,mofa,czLv,canXunLian,canRe,pkValueTxt;
	public Image modelImage;
    public InputField currentPriceTxt;
    public Text lostTimeTxt;
    public Text moInfoZuanshiTxt;
    public Text monsterGouMaiBt;
    List<Image> skils = new List<Image>();
	/// <summary>
	/// Ten slots, matching the ten skills the first reply can place; Awake pairs each child of
	/// sksParent with its icon (the Image on its first child) and its PKCanMoInfoDown.
	/// </summary>
	PKCanMoInfoDown[] skillDes = new PKCanMoInfoDown[10];
	bool isGetMsg =true;
	void Awake(){
		
		for(int i=0;i<sksParent.childCount;i++){
			skils.Add(sksParent.GetChild(i).GetChild(0).GetComponent<Image>());
			skillDes[i] = sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
		}
	}
    /// <summary>
    /// Opens the panel and a loading indicator before the request; the reply goes to
    /// getMoInfo_resultHandler, which closes the indicator on every path.
    /// </summary>
    public void getMonsterInfo(string umid)
    {
		currentMid = umid;
        AppGlobal.UM.loding.showLoding();
		AppGlobal.UM.setActiveForAnim(mInfo);
        HtppUtil htt = new HtppUtil();
		WWWForm wd = new WWWForm();
        wd.AddField("umid", JHCodeUtil.Encrypt(umid, AppGlobal.MMKey));
        htt.resultHandler += new HtppUtil.ResultEvent(getMoInfo_resultHandler);
        htt.post(AppGlobal.SERVER_IP + ServerAction.getShopMonsterInfo, wd);
    }
    void getMoInfo_resultHandler(WWW www, LitJson.JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error, empty JSON or a state other than "1" each hide the panel again; only
        // the last shows the server's msg.
        if (www.error != null)
        {
            mInfo.SetActive(false);
            return;
        }
        if (jd == null)
        {
			mInfo.SetActive(false);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
			mInfo.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Monsters ms = JHDataTools.getMonster(jd["mos"]);
		// isBY "1" shows the marker under the name and tints the model; otherwise the material is
		// cleared so a tint from the previous monster does not remain.
		if (ms.isBY == "1") {
			nameJh.transform.GetChild(0).gameObject.SetActive (true);
			JhDataInfo.setByColor(ms.byColor, modelImage);
		} else {
			nameJh.transform.GetChild(0).gameObject.SetActive (false);
			modelImage.material =null;
		}
        int time = JHJsonUtils.optionInt(jd["mos"], "cTime");
        string cprice = jd["mos"]["price"].ToString();
        currentPriceTxt.text = cprice;
        moInfoZuanshiTxt.text = cprice;
        // cTime at or below zero means a fixed-price sale with the price field disabled; above
        // zero is an auction. Values above 60 use the hour label after integer division, e.g. 150
        // shows 2, otherwise the minute label.
        if (time <= 0)
        {
            monsterGouMaiBt.text = "购买";
            lostTimeTxt.text = "可直接购买";
            currentPriceTxt.enabled = false;
        }
        else {
            currentPriceTxt.enabled = true;
            monsterGouMaiBt.text = "出价";
            if (time > 60)
            {
                lostTimeTxt.text = "剩余时间:" + time / 60 + "小时" + "\n出价次数:" + jd["mos"]["paiCt"];
            }
            else {
                lostTimeTxt.text = "剩余时间:" + time + "分钟" + "\n出价次数:" + jd["mos"]["paiCt"];
            }
            
        }
        zhongzu.text = "种族:" + ms.zhongzu;
        level.text = "等级:" + ms.level + "(<size=20>" + ms.exp + "/" + ms.needExp + "</size>)";
        liliang.text = "力量:" + ms.liliang + " (<color=\'#" + JhDataInfo.getMonsterAttColor(ms.liliangAdd) + "\'>+" + ms.liliangAdd.ToString("f1") + "</color>)";
        moli.text = "魔力:" + ms.moli + " (<color=\'#" + JhDataInfo.getMonsterAttColor(ms.moliAdd) + "\'>+" + ms.moliAdd.ToString("f1") + "</color>)";
        minji.text = "敏捷:" + ms.minjie + " (<color=\'#" + JhDataInfo.getMonsterAttColor(ms.minjieAdd) + "\'>+" + ms.minjieAdd.ToString("f1") + "</color>)";
        lingqi.text = "灵气:" + ms.lingQi.ToString();
        tegong.text = "特攻:" + ms.teGong.ToString();
        xinggeTxt.text = "性格:"+UserInfoJH.XingGes[ms.xingGeId]["xname"];
        shengMing.text = "生命:" + ms.shengming.ToString();
        huJia.text = "护甲:" + ms.sHujia.ToString();
        faKang.text = "法抗:" + ms.sFakang.ToString();
        mofa.text = "魔法:" + ms.mofa.ToString();
        ack.text = "攻击:" + ms.sAttack.ToString();
        speed.text = "速度:" + ms.speed.ToString();
		czLv.text = "成长率:"+ms.czLv.ToString("f2");
		canXunLian.text = "可训练数:"+ms.canJPCount;
		canRe.text = "可刷新数:"+ms.canRest;
		pkValueTxt.text = "战力:" + ms.pkValue;
		modelImage.overrideSprite = JhUtils.getMonseterModel(ms.mid);
		modelImage.SetNativeSize ();
        string sks = ms.Skills;
        string[] ss = sks.Split('|');
		nameJh.text =ms.name;
		PinZhi.text = JhDataInfo.getPingJia(ms.pingJia);
		// Every slot is reset first so a monster with fewer skills does not keep icons or ids from
		// the one shown before.
		for(int i=0;i<skils.Count;i++){
			skils [i].overrideSprite = AppGlobal.UM.defaultSkIcon;
			skillDes [i].skid = null;
		}
        // Skills is split on '|' and element 0 is skipped: "x|a|b" puts skill a in slot 0 and b in
        // slot 1. The break at i > 10 keeps i within 1 to 10, i.e. slots 0 to 9.
        if (ss.Length > 1)
        {
            for (int i = 1; i < ss.Length; i++)
            {
                if (i > 10)
                {
                    break;
                }
								skils [i - 1].overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[ss[i]].id);
								skillDes [i - 1].skid = UserInfoJH.Skills [ss [i]].id;
            }
        }
        StartCoroutine(updateMsg());
    }
    /// <summary>
    /// Waits 5 multiplied by Time.timeScale, sets isGetMsg so the reply re-arms the loop, then asks
    /// getShopMonsterInfo2 about currentMid.
    /// </summary>
    IEnumerator updateMsg()
    {
        yield return new WaitForSeconds(5 * Time.timeScale);
        isGetMsg = true;
        HtppUtil getShopMonsterInfo2ss = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("umid", JHCodeUtil.Encrypt(currentMid,AppGlobal.MMKey));
        getShopMonsterInfo2ss.resultHandler += new HtppUtil.ResultEvent(getShopMonsterInfo2_resultHandler);
        getShopMonsterInfo2ss.post(AppGlobal.SERVER_IP + ServerAction.getShopMonsterInfo2, wf);
    }
    void getShopMonsterInfo2_resultHandler(WWW www, LitJson.JsonData jd)
    {
        // Re-arms before any error check, so polling continues through network failures and empty
        // replies. Unlike the first load, this leaves currentPriceTxt enabled or disabled as it
        // was.
        if (isGetMsg) {
            StartCoroutine(updateMsg());
        }
        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
			mInfo.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        moInfoZuanshiTxt.text = jd["mos"]["price"].ToString();
        int time = JHJsonUtils.optionInt(jd["mos"], "cTime");
        if (time <= 0)
        {
            monsterGouMaiBt.text = "购买";
            lostTimeTxt.text = "可直接购买";
        }
        else
        {
            monsterGouMaiBt.text = "出价";
            if (time > 60)
            {
                lostTimeTxt.text = "剩余时间:" + time / 60 + "小时" + "\n出价次数:" + jd["mos"]["paiCt"];
            }
            else
            {
                lostTimeTxt.text = "剩余时间:" + time + "分钟" + "\n出价次数:" + jd["mos"]["paiCt"];
            }

        }

    }
	void OnDisable(){
		isGetMsg = false;
	}
}
