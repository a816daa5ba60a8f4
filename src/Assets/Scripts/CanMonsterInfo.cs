/*
 * Fetches one creature's details from the server by its id and fills a reused detail panel:
 * attribute texts, the model image and up to ten skill slots. Awake caches each slot's icon and
 * PKCanMoInfoDown in child order. getMonsterInfo opens the panel and posts the encrypted id.
 * getMoInfo_resultHandler then closes the panel on a network error, an empty reply or a non-"1"
 * state; otherwise it fills the panel from "mos".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class CanMonsterInfo : MonoBehaviour
{
    public Transform sksParent;
    public string currentMid;
    public GameObject mInfo;
    public Text PinZhi, xinggeTxt, lingqi, tegong, nameJh, zhongzu, level, liliang, moli, minji, ack, shengMing, huJia, faKang, speed, mofa, czLv, canXunLian, canRe, pkValueTxt;
    public Image modelImage;
    private List<Image> skils = new List<Image>();
    /// <summary>
    /// Ten slot handlers at most, filled in Awake in the same child order as skils.
    /// </summary>
    private PKCanMoInfoDown[] skillDes = new PKCanMoInfoDown[10];

    void Awake()
    {
        for (int i = 0; i < sksParent.childCount; i++)
        {
            // Each slot child keeps its icon Image on its own first child.
            skils.Add(sksParent.GetChild(i).GetChild(0).GetComponent<Image>());
            skillDes[i] = sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
    }
   
    public void getMonsterInfo(string umid)
    {
        currentMid = umid;
        AppGlobal.UM.loding.showLoding();
        // The panel opens before the reply arrives, which is why every failure branch below
        // deactivates it again.
        AppGlobal.UM.setActiveForAnim(mInfo, true);
        HtppUtil huJs = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("umid", JHCodeUtil.Encrypt(umid, AppGlobal.MMKey));
        huJs.resultHandler += new HtppUtil.ResultEvent(getMoInfo_resultHandler);
        huJs.post(AppGlobal.SERVER_IP + ServerAction.getSingerMonsterInfo, form);
    }
    private void getMoInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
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
        Monsters mos = JHDataTools.getMonster(jd["mos"]);
        // Only "1" selects the variant look; otherwise the material is cleared, so a tint set for
        // an earlier creature does not stay on the reused image.
        if (mos.isBY == "1")
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(true);
            JhDataInfo.setByColor(mos.byColor, modelImage);
        }
        else
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(false);
            modelImage.material = null;
        }
        zhongzu.text = "种族:" + mos.zhongzu;
        level.text = "等级:" + mos.level + "(<size=20>" + mos.exp + "/" + mos.needExp + "</size>)";
        // Base value plus the bonus with one decimal, colored by getMonsterAttColor of the bonus;
        // a bonus of 3 shows "+3.0".
        liliang.text = "力量:" + mos.liliang + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.liliangAdd) + "'>+" + mos.liliangAdd.ToString("f1") + "</color>)";
        moli.text = "魔力:" + mos.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.moliAdd) + "'>+" + mos.moliAdd.ToString("f1") + "</color>)";
        minji.text = "敏捷:" + mos.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.minjieAdd) + "'>+" + mos.minjieAdd.ToString("f1") + "</color>)";
        lingqi.text = "灵气:" + mos.lingQi.ToString();
        tegong.text = "特攻:" + mos.teGong.ToString();
        xinggeTxt.text = "性格:" + UserInfoJH.XingGes[mos.xingGeId]["xname"];
        shengMing.text = "生命:" + mos.shengming.ToString();
        huJia.text = "护甲:" + mos.sHujia.ToString();
        faKang.text = "法抗:" + mos.sFakang.ToString();
        mofa.text = "魔法:" + mos.mofa.ToString();
        ack.text = "攻击:" + mos.sAttack.ToString();
        speed.text = "速度:" + mos.speed.ToString();
        czLv.text = "成长率:" + mos.czLv.ToString("f2");
        canXunLian.text = "可训练数:" + mos.canJPCount;
        canRe.text = "可刷新数:" + mos.canRest;
        pkValueTxt.text = "战力:" + mos.pkValue;
        modelImage.overrideSprite = JhUtils.getMonseterModel(mos.mid);
        // Resizes the image to the sprite just assigned.
        modelImage.SetNativeSize();
        string[] skill = mos.Skills.Split('|');
        nameJh.text = mos.name;
        PinZhi.text = JhDataInfo.getPingJia(mos.pingJia);
        // All slots are reset to the default icon with no skill id, so skills of the previous
        // creature do not linger.
        for (int i = 0; i < skils.Count; i++)
        {
            skils[i].overrideSprite = AppGlobal.UM.defaultSkIcon;
            skillDes[i].skid = null;
        }
        if (skill.Length > 1)
        {
            // Element 0 of the split is skipped and element k fills slot k-1, so "x|a|b" fills
            // slots 0 and 1; the break stops after element 10, matching the ten handlers.
            for (int i = 1; i < skill.Length; i++)
            {
                if (i > 10) break;
                skils[i - 1].overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[skill[i]].id);
                skillDes[i - 1].skid = UserInfoJH.Skills[skill[i]].id;
            }
        }
    }
}
