/*
 * First top-up gift panel. Awake finds its child UI by path, gives the dragon image an endless
 * up-and-down tween, fills yanLongData with built-in stats for monster "40" and wires four item
 * buttons to show item details. drawLibao sends players with vipLevel below 1 to the top-up panel;
 * otherwise it posts the claim. On state "1", the handler adds the returned monster, shows the
 * rewarded items and destroys the entry button. showYanLong draws the dragon card from
 * yanLongData.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class ShouChongGm : MonoBehaviour {

    public Button wp1Bt;
    public Button wp2Bt;
    public Button wp3Bt;
    public Button wp4Bt;
    public GameObject chongzhiGm;
    public GameObject shouchonBtGm;
    private GameObject monInfoGm;
    private Image infoModel;
    private Transform skPrentGm;
    private Text infoDes;
    private Text infoAtt;

    /// <summary>
    /// Starts with built-in values; DragonInfoResult can replace it with the server entry whose id
    /// is "40".
    /// </summary>
    private JsonData yanLongData;

    private Image yanLongImage;

    public void drawLibao()
    { 
        // vipLevel 0 counts as never having topped up.
        if(AppGlobal.UM.vipLevel<1){
            AppGlobal.UM.messageRect.showMessage("请先充值任意金额后再回来领取大礼包吧！");
            gameObject.SetActive(false);
            AppGlobal.UM.setActiveForAnim(chongzhiGm, true, 0, true);
            return;
        }
        lingQu();
    }
    private void lingQu()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil util = new HtppUtil();
        WWWForm form = new WWWForm();
        util.resultHandler += new HtppUtil.ResultEvent(drawLiBao_resultHandler);
        util.post(AppGlobal.SERVER_IP + ServerAction.drawLiBao, form);
    }

    private void drawLiBao_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        string state = jd["state"].ToString();
        //领取成功,关闭界面
        if (state == "1")
        {
            Monsters mon = JHDataTools.getMonster(jd["newMos"]);
            // Keyed by userMoId; Dictionary.Add throws if that id is already present.
            UserInfoJH.userMonsters.Add(mon.userMoId, mon);
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
            gameObject.SetActive(false);
            // Removes the gift's entry button after a successful claim.
            Destroy(shouchonBtGm);
        }
       
    }

    void Awake()
    {
        yanLongImage = transform.Find("Image/yanLongImage").GetComponent<Image>();
        yanLongImage.overrideSprite = JhUtils.getMonseterModel("40");
        // Moves the image between its current Y and -90 over 1 s, repeating forever (-1) as a
        // yoyo.
        yanLongImage.rectTransform.DOLocalMoveY(-90, 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        monInfoGm = transform.Find("yanLongShow").gameObject;
        infoModel = transform.Find("yanLongShow/monsterInofo/model").GetComponent<Image>();
        skPrentGm = transform.Find("yanLongShow/monsterInofo/sks");
        infoDes = transform.Find("yanLongShow/monsterInofo/des/Text").GetComponent<Text>();
        infoAtt = transform.Find("yanLongShow/monsterInofo/att/Text").GetComponent<Text>();
       


        yanLongData = new JsonData();
        yanLongData["id"] = "40";
        yanLongData["name"] = "炎龙";
        yanLongData["desc"] = "炎龙浑身被火红的鳞片所包裹，这条巨龙无时无刻不散发出令人窒息的气魄，这种气息远在千里之外的人依然可以清楚的嗅到，因为那张血盆大口中淌出的不是唾液，而是滚烫的岩浆。";
        // Stats are stored as strings, and showFireDragonInfo joins them into the stat text as
        // they are.
        yanLongData["liliang"] = "67";
        yanLongData["minjie"] = "53";
        yanLongData["moli"] = "41";
        yanLongData["liliangAdd"] = "3-5";
        yanLongData["minjieAdd"] = "0.5-1";
        yanLongData["moliAdd"] = "4-5";
        // Skills is a '|'-separated list with a leading separator, so element 0 is empty and the
        // ids start at index 1.
        yanLongData["Skills"] = "|34|18|182|49|65";
        wp1Bt.onClick.AddListener(delegate {
            AppGlobal.UM.zhuangBeiDes.openZbInfo("2008");
        });
        wp1Bt.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("2008",false);

        wp2Bt.onClick.AddListener(delegate {
            AppGlobal.UM.zhuangBeiDes.openZbInfo("13");
        });
        wp2Bt.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("13", false);

        wp3Bt.onClick.AddListener(delegate {
            AppGlobal.UM.zhuangBeiDes.openZbInfo("1");
        });
        wp3Bt.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1", false);

        wp4Bt.onClick.AddListener(delegate {
            AppGlobal.UM.zhuangBeiDes.openZbInfo("1014");
        });
        wp4Bt.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("1014", false);

    }

    public void showYanLong()
    {
        showFireDragonInfo();
    }

    void DragonInfoResult(WWW www, JsonData jd)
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
        // Looks for the entry with id "40"; if none matches, yanLongData and the display are left
        // unchanged.
        JsonData datas = jd["data"];
        for (int i = 0, len = datas.Count; i < len; i++)
        {
            
            if (datas[i]["id"].ToString().Equals("40"))
            {
                yanLongData = datas[i];
                showFireDragonInfo();
                break;
            }
        }
    }

    void showFireDragonInfo()
    {
        AppGlobal.UM.setActiveForAnim(monInfoGm, true, 0, true);
        infoModel.overrideSprite = JhUtils.getMonseterModel(yanLongData["id"].ToString());
        infoModel.SetNativeSize();
        infoDes.text = yanLongData["desc"].ToString();
        infoAtt.text = yanLongData["name"] + "\n力量：" + yanLongData["liliang"] + "(" + yanLongData["liliangAdd"] + ")\n敏捷：" + yanLongData["minjie"] + "(" + yanLongData["minjieAdd"] + ")\n魔力：" + yanLongData["moli"] + "(" + yanLongData["moliAdd"] + ")";

        string[] skids = yanLongData["Skills"].ToString().Split('|');
        // Resets every slot first, so slots past the last skill show the default icon and no skill
        // id.
        for (int i = 0, len = skPrentGm.childCount; i < len; i++)
        {
            skPrentGm.GetChild(i).GetChild(0).GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            skPrentGm.GetChild(i).GetComponent<PKCanMoInfoDown>().skid = null;
        }
        // Example: "|34|18|182|49|65" splits into 6 elements, so slots 0 to 4 get skills 34, 18,
        // 182, 49 and 65.
        if (skids.Length > 1)
        {
            for (int i = 1, len = skids.Length; i < len; ++i)
            {
                // At most 10 skills are shown; skids[i] goes into slot i-1.
                if(i>10){
                    break;
                }
                // Negative ids are made positive before lookup, so "-34" becomes "34".
                skids[i] = Mathf.Abs(int.Parse(skids[i])).ToString();
                skPrentGm.GetChild(i-1).GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[skids[i]].id);
                skPrentGm.GetChild(i - 1).GetComponent<PKCanMoInfoDown>().skid = UserInfoJH.Skills[skids[i]].id;
            }
        }

    }
}
