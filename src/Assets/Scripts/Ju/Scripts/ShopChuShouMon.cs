/*
 * Sale panel for the player's monsters. It lists every monster in UserInfoJH.userMonsters as a
 * button, shows the chosen one's stats, skills and a suggested price, and posts a sell request.
 * Awake caches ten skill slots, OnEnable rebuilds the list and selects the first monster, and each
 * button calls moSelect, which sets currentUserMosId. submit checks level, price and selection
 * before sending the encrypted form. chuShouMon_resultHandler then removes the sold monster from
 * the dictionary and hides the panel, so the next enable rebuilds the list without it.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class ShopChuShouMon : MonoBehaviour
{
    /// <summary>
    /// Skill icon slots, paired by index with pKCanMoInfoDowns; both arrays hold exactly ten
    /// entries, filled in Awake.
    /// </summary>
    private Image[] skillsImg;
    public Transform skParent;

    public GameObject yixing;

    public Transform monParent;
    public Button monItem;

    public UIUtilManager UM;
    public PKCanMoInfoDown[] pKCanMoInfoDowns;

    public Text nameTxt;
    public Text liliang;
    public Text minjie;
    public Text moli;
    public Text pingjia;

    public InputField priceValueTxt;

    public string currentUserMosId;

    void Awake()
    {

        skillsImg = new Image[10];
        pKCanMoInfoDowns = new PKCanMoInfoDown[10];
        // skParent needs at least ten children, each with an Image on its first child and a
        // PKCanMoInfoDown on itself.
        for (int i = 0; i < 10; i++)
        {
            skillsImg[i] = skParent.GetChild(i).GetChild(0).GetComponent<Image>();
            pKCanMoInfoDowns[i] = skParent.GetChild(i).GetComponent<PKCanMoInfoDown>();

        }

    }

    void OnEnable()
    {
        init();
    }

    private void init()
    {
        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy(monParent.GetChild(i).gameObject);
        }

        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy(monParent.GetChild(i).gameObject);
        }

        // Only the first monster in dictionary order is selected automatically. If it is deployed,
        // moSelect shows a warning and leaves no selection.
        int index = 0;
        foreach (Monsters mon in UserInfoJH.userMonsters.Values)
        {
            addMonsterItem(mon);

            if (index == 0)
            {
                moSelect(mon);
            }
            index++;
        }

    }

    /// <summary>
    /// 添加怪物图标
    /// </summary>
    /// <param name="m">怪物</param>
    private void addMonsterItem(Monsters m)
    {

        Button monItem = Instantiate(this.monItem);
        MonsterItemScript mon = monItem.gameObject.GetComponent<MonsterItemScript>();
        Sprite sp = JhUtils.getMonseterIcon(m.mid);
        mon.headImg.overrideSprite = sp;
        mon.nameTxt.text = m.name;
        mon.levelTxt.text = "等级:" + m.level;
        // A pkPostion above zero marks a deployed monster; its marker is shown and moSelect will
        // refuse it.
        if (m.pkPostion > 0)
        {
            mon.isChuZhan.SetActive(true);
        }

        monItem.transform.SetParent(monParent, false);

        monItem.onClick.AddListener(() =>
        {
            moSelect(m);
        }
        );


    }

    /// <summary>
    /// Maps the rating to a suggested price by threshold. For example, 19.5 is below 20 but at
    /// least 18, giving 800; anything below 12 gives 0.
    /// </summary>
    private int getPrice(float pj)
    {
        if (pj >= 24)
        {
            return 5000;
        }
        else if (pj >= 20)
        {
            return 2000;
        }
        else if (pj >= 18)
        {
            return 800;
        }
        else if (pj >= 15)
        {
            return 300;
        }
        else if (pj >= 12)
        {
            return 100;
        }
        return 0;
    }


    private void moSelect(Monsters mos)
    {
        if (mos.pkPostion > 0)
        {
            UM.messageRect.showMessage("上阵的怪物不能出售");
            currentUserMosId = null;
            return;
        }
        priceValueTxt.text = this.getPrice(mos.pingJia).ToString();
        currentUserMosId = mos.userMoId;
        nameTxt.text = mos.name;
        if (mos.isBY == "1")
        {
            yixing.SetActive(true);
        }
        else
        {
            yixing.SetActive(false);
        }
        liliang.text = "力量:" + mos.liliang + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.liliangAdd) + "'>+" + mos.liliangAdd.ToString("f1") + "</color>)";
        moli.text = "魔力:" + mos.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.moliAdd) + "'>+" + mos.moliAdd.ToString("f1") + "</color>)";
        minjie.text = "敏捷:" + mos.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.minjieAdd) + "'>+" + mos.minjieAdd.ToString("f1") + "</color>)";

        // All ten slots are reset first so skills from a previously selected monster do not
        // remain.
        for (int i = 0; i < 10; i++)
        {
            skillsImg[i].overrideSprite = UM.defaultSkIcon;
            pKCanMoInfoDowns[i].skid = null;
        }

        // The first field of the split string is skipped. For example, "x|a|b" puts a in slot 0
        // and b in slot 1, and fields past the tenth are ignored.
        string[] sks = mos.Skills.Split('|');
        pingjia.text = JhDataInfo.getPingJia(mos.pingJia);
        if (sks.Length > 1)
        {
            for (int i = 1; i < sks.Length; i++)
            {
                if (i < 11)
                {
                    skillsImg[i - 1].overrideSprite = JhUtils.getSkillIcon(sks[i]);
                    pKCanMoInfoDowns[i - 1].skid = sks[i];
                }
            }
        }

    }

    /***
    * 出售怪物
    */
    public void submit()
    {
        // UM.level.text must hold an integer, and a value below 22 blocks the sale.
        if (int.Parse(UM.level.text) < 22)
        {
            UM.messageRect.showMessage("食物链达到22才可以出售生物噢！先好好提升自己吧！");
            return;
        }

        if (priceValueTxt.text.Trim().Length < 1)
        {
            UM.messageRect.showMessage("价格至少为10钻石");
            // An empty price is reset to 0 in the field so the user sees a value.
            priceValueTxt.text = "0";
            return;
        }

        // Text that is not a number makes Convert.ToInt64 throw. Accepted prices run from 10 to
        // 900000; a larger entry is clamped in the field but not sent.
        long piceV = System.Convert.ToInt64(priceValueTxt.text.Trim());
        if (piceV < 10)
        {
            UM.messageRect.showMessage("价格至少为10钻石");
            return;
        }
        if (piceV > 900000)
        {
            UM.messageRect.showMessage("价格最多为900000钻石");
            priceValueTxt.text = "900000";
            return;
        }

        if (currentUserMosId == null)
        {
            UM.messageRect.showMessage("没有选择怪物");
            return;
        }

        UM.loding.showLoding();
        HtppUtil httUtil = new HtppUtil();
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("userMid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
        wWWForm.AddField("pic", JHCodeUtil.Encrypt(piceV.ToString(), AppGlobal.MMKey));

        httUtil.resultHandler += chuShouMon_resultHandler;
        httUtil.post(AppGlobal.SERVER_IP + ServerAction.chuShouMons, wWWForm);

    }

    void chuShouMon_resultHandler(WWW www, JsonData jd)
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
        // The server message is shown whether or not the sale succeeded.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // On success the diamond count from the reply replaces the displayed value.
            UM.zuanShi.text = jd["zuanshi"].ToString();
            UserInfoJH.userMonsters.Remove(currentUserMosId);
            gameObject.SetActive(false);
        }
    }
}
