/*
 * Drives a monster-management screen. On enable it builds one list button per entry of
 * UserInfoJH.userMonsters, and clicking a button (or the automatic selection of the first entry)
 * runs moSelect. moSelect fills every stat, skill and tip widget from that monster and records its
 * id in the static currentUserMosId. Most actions follow the same chain: an item check, a confirm
 * dialog, a POST with the encrypted currentUserMosId, then a result handler that treats state "1"
 * as success. On success the handler either writes the returned monster back into the shared
 * dictionary and calls moSelect again, or removes the monster and rebuilds the list. Skill slots,
 * the lock icon and the point dialog read values that moSelect leaves behind.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class MonsterSelect : MonoBehaviour {
    /// <summary>
    /// Static, so it is readable without a reference to this component and keeps its value between
    /// enables. Every request in this class sends it, encrypted with AppGlobal.MMKey, as the
    /// monster being acted on.
    /// </summary>
    public static string currentUserMosId = string.Empty;

    //指向战斗力模块的正文本框
    public Text pkValueTxt;
    public WupinSelect wpSelect;
    public GameObject monsterItem;
    public Transform monsItemParent;
    public UIUtilManager UM;
    public Transform skParent;
    [HideInInspector]
    public Text currentNameTxt;
    [HideInInspector]
    public Text currentLevelTxt;
    // 模型大图
    public Image head;
    public Text huigenTxt;
    //生物名
    public Text nameJh;
    public Text xingGe;
    public Text zhongzu;
    public Text level;
    public Text liliang;
    public Text moli;
    public Text minji;
    public Text ack;
    //生命
    public Text shengMing;
    public Text huJia;
    public Text speed;
    public Text mofa;

    public Text teGong;

    public Sprite defaultSkIcon;

    public MonCanXingGe monCanXingGe;

    private int huiGenInt;
    /// <summary>
    /// Filled by moSelect with the skill ids shown in the slot buttons; an empty string marks an
    /// empty slot, which skillClick ignores.
    /// </summary>
    private string[] skillIds = new string[11];

    //品质评价
    public Text mosPinZhi;

    public MonGaiMing MGM;

    /// <summary>
    /// Set alongside currentUserMosId in moSelect and not read in this class.
    /// </summary>
    public string currentUserMosZhongzu = string.Empty;

    /// <summary>
    /// Growth values of the selected monster in the order strength (liliangAdd), agility
    /// (minjieAdd), magic (moliAdd). This order must match the array built in
    /// reloadAtt_resultHandler, because showSureRefresh compares the two arrays index by index.
    /// </summary>
    private float[] currentSanWeis = new float[3];

    /// <summary>
    /// Raw '|'-separated skill string of the selected monster, kept so bangDingSKillClick can
    /// rebuild the binding dialog without looking the monster up again.
    /// </summary>
    private string currentSkills = string.Empty;

    public Transform attParent;

    /// <summary>
    /// Index into currentSanWeis of the largest growth value, set by moSelect and used by
    /// tuiJianHuiGen to pick where all points go.
    /// </summary>
    private int currentMaxIndex;

    public Image SkillDescription;

    private Button[] sksBt;

    private void Awake(){
        // Caches the ten skill-slot buttons from children 1 to 10 of skParent, skipping child 0,
        // so skParent needs at least eleven children. Slot i of sksBt maps to skillIds[i] and to
        // the 1-based index the server uses for skill binding.
        sksBt = new Button[10];
        for (int i = 0; i < 10; i++)
        {
            sksBt[i] = skParent.GetChild(i+1).GetComponent<Button>();
        }
    }

    private void initSelectMos()
    {
        // Only the first monster enumerated is marked isFirst, so it is auto-selected. Which one
        // that is depends on the dictionary's enumeration order.
        bool isFirst = true;
        foreach (var femi in UserInfoJH.userMonsters)
        {
            Monsters mos = femi.Value;
            addMonsterItem(mos,isFirst);
            isFirst = false;
        }

    }

    public void bianseClick()
    {
        // Without the required item, the player gets a message and the exchange dialog opens for
        // that same item id; the confirm dialog never appears.
        if(!JHDataTools.checkWuPin("2004"))
        {
            UM.messageRect.showMessage("改变颜色需要【彩虹之泪】");
            UM.diamondExchangeUICtrl.openDialog("2004");
            return;
        }

        UM.dialogisOK.openDialog("确定消耗彩虹之泪来改变颜色？", "变色", "取消", new DialogisOK.DialogDelegate(bianse));
    }

    void bianse()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        // The field name "userMid" here differs in case from the "usermid" used by most other
        // requests, so each server action expects its own key.
        wf.AddField("userMid",JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(bianSe_resultHandler);
        ht.post(AppGlobal.SERVER_IP+ServerAction.bianSe, wf);
    }

    private void bianSe_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            UM.messageRect.showMessage(jd["msg"].ToString());
            if(jd["state"].ToString() != "1")
            {
                return;
            }
            // One unit of the item id returned by the server is removed from the local inventory.
            // Replacing the dictionary entry and re-running moSelect then redraws the panel with
            // the recoloured monster.
            JHDataTools.removeUserWuPin(jd["rWpId"].ToString(),1);
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
            Monsters m = JHDataTools.getMonster(jd["newMons"]);
            UserInfoJH.userMonsters[currentUserMosId] = m;
            moSelect(currentUserMosId);
        }
    }
    //献祭
    public void xianjiMos()
    {
        UM.dialogisOK.openDialog("确定献祭生物？","献祭","取消",new DialogisOK.DialogDelegate(goXianJi));
    }

    void goXianJi()
    {
        //发送请求，将生物转移至祭
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("userMid",JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
        ht.resultHandler+=new HtppUtil.ResultEvent(xinjiHttp_resultHandler);
        ht.post(AppGlobal.SERVER_IP+ServerAction.xianjiMos,wf);
    }

    private void xinjiHttp_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            this.UM.messageRect.showMessage(jd["msg"].ToString());
            // On success the monster id to remove comes from the response rather than
            // currentUserMosId. OnDisable clears the list and tips, and initSelectMos rebuilds it,
            // which also auto-selects the new first monster.
            if(jd["state"].ToString() == "1")
            {
                //播放献祭生物成功fx
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
                // The whole ShuLianDus value is replaced with the server's array, not merged.
                UserInfoJH.ShuLianDus = jd["shulianArr"];
                UserInfoJH.userMonsters.Remove(jd["userMid"].ToString());
                OnDisable();
                initSelectMos();
                AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
            }


        }
    }

    //创建界面
    public void addMonsterItem(Monsters m, bool isFirst = false)
    {
        Button gm = Instantiate(monsterItem).GetComponent<Button>();
        // tempM, ntxt and crLevelTxt are captured by the click lambda, so each button selects its
        // own monster and points currentNameTxt and currentLevelTxt at its own labels.
        // zhuanSheng_resultHandler later writes the reset level into that level label.
        string tempM = m.userMoId;
        MonsterItemScript walgaze = gm.gameObject.GetComponent<MonsterItemScript>();
        Sprite icon = JhUtils.getMonseterIcon(m.mid);
        walgaze.headImg.overrideSprite = icon;
        walgaze.nameTxt.text = m.name;
        Text ntxt = walgaze.nameTxt;
        walgaze.levelTxt.text = "等级:" + m.level;
        Text crLevelTxt = walgaze.levelTxt;
        if (m.pkPostion > 0)
        {
            walgaze.isChuZhan.SetActive(true);
            // A tip marker is shown only for a deployed monster (pkPostion > 0) with unspent
            // huiGen points, and never on the first item. The extra listener removes the marker
            // the first time the button is clicked.
            if (m.huiGen > 0 && !isFirst)
            {
                AppGlobal.UM.ShowTipsHas(gm.transform, new Vector3(-113.5f, 30f, 0), new Vector3(0.9f,0.9f,1f));
                gm.onClick.AddListener(() =>
                {
                    AppGlobal.UM.DestoryTipsHas(gm.transform);
                });
            }
        }
        gm.transform.SetParent(monsItemParent, false);
        // The first item takes the same path as a click, so the detail panel is populated as soon
        // as the list is built.
        if (isFirst)
        {
            currentNameTxt = ntxt;
            currentLevelTxt = crLevelTxt;
            moSelect(tempM);                
        }

        gm.onClick.AddListener(() =>
            {
                currentNameTxt = ntxt;
                currentLevelTxt = crLevelTxt;
                moSelect(tempM);
            }
        );


    }

    void OnDisable()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and every child is visited.
        for (int i = 0; i < monsItemParent.childCount; i++)
        {
            Destroy(monsItemParent.GetChild(i).gameObject);
        }
        // Also removes the tip marker from the toolbar object at that fixed scene path. This
        // method is called directly by handlers that rebuild the list, not only by Unity on
        // disable.
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/NamalTools/Tools/Monster").transform);
    }

    void OnEnable()
    {
        // Runs on every activation, so the list is rebuilt from UserInfoJH.userMonsters each time
        // the screen opens.
        initSelectMos();
	}

    void Start(){
        //开始头部模型动画
        animAdle(head.rectTransform);
    }

    public GameObject bgCloseGm;

    //改名按钮
    public void gaiMingClick()
    {
		// Same item gate as the other actions; the rename dialog MGM receives the current monster
		// id and this component.
		if(!JHDataTools.checkWuPin("10"))
		{
			UM.messageRect.showMessage("生物改名需要生物忘情石!");
			UM.diamondExchangeUICtrl.openDialog("10");
			return;
		}
        MGM.showGaiMing(currentUserMosId,this);
    }

    public void animAdle(RectTransform img){
        // Each call picks a random period between 0.3 and 0.8 seconds and yoyos the Y scale
        // between its current value and 0.98 forever (loop count -1), giving an idle breathing
        // motion.
        float f = UnityEngine.Random.Range(0.3f,0.8f);
        img.DOScaleY(0.98f,f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
    }

    /// <summary>
    /// 点击头部按钮显示生物信息
    /// </summary>
    /// <param name="usermMid">用户生物id</param>
    public void moSelect(string usermMid)
    {
        // If the skill panel is hidden, the fate panel is hidden too. The lock icon is always
        // hidden here and only shown again if checkSkillBd's reply reports a bound skill for this
        // monster.
        if (!skPanelGm.activeSelf)
        {
            yuanFenGm.SetActive(false);
        }
        lockGm.SetActive(false);
        // The indexer throws if usermMid is not in the dictionary, so callers must pass an id that
        // is still present.
        Monsters m = UserInfoJH.userMonsters[usermMid];
        SkillDescription.gameObject.SetActive(false);
        wpSelect.selectMonsterToZBChange(m.userMoId);
        //图像
        Sprite icon = JhUtils.getMonseterModel(m.mid);
        head.sprite = icon;
        head.SetNativeSize();
        // When isBY is "1", child 0 of the name label is shown and byColor is applied to the
        // portrait; otherwise the material is cleared so a previous monster's colouring does not
        // stay on it.
        if (m.isBY == "1")
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(true);
            JhDataInfo.setByColor(m.byColor,head);
        }
        else
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(false);
            head.material = null;
        }
        //生物名
        nameJh.text = m.name;
        xingGe.text = UserInfoJH.XingGes[m.xingGeId]["xname"];
		monCanXingGe.xinggeId = m.xingGeId;
        zhongzu.text = m.zhongzu;
        //修为
        level.text = m.level + "(<color=#AEAEAEFF><size=20>" + m.exp + "/" + m.needExp + "</size></color>)";
        //力
        liliang.text = m.liliang + " (<color='#" + JhDataInfo.getMonsterAttColor(m.liliangAdd) + "'>+" + m.liliangAdd.ToString("f1") + "</color>)";
        //魔
        moli.text = m.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(m.moliAdd) + "'>+" + m.moliAdd.ToString("f1") + "</color>)";
        //敏捷
        minji.text = m.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(m.minjieAdd) + "'>+" + m.minjieAdd.ToString("f1") + "</color>)";

        currentSanWeis[0] = m.liliangAdd;
        currentSanWeis[1] = m.minjieAdd;
        currentSanWeis[2] = m.moliAdd;
        shengMing.text = m.shengming.ToString();
        huJia.text = m.sHujia.ToString();
        mofa.text = m.mofa.ToString();
        ack.text = m.sAttack.ToString();
        speed.text = m.speed.ToString();
        pkValueTxt.text = "战力:" + m.pkValue;

        // Picks the strictly largest growth value: 0 strength, 1 agility, 2 magic. Example: 1.2,
        // 1.5, 0.9 gives 1. Ties fall back to 0; for example agility and magic both 1.5 with
        // strength 1.0 give 0, because both checks are strict.
        currentMaxIndex = 0;
        if (m.liliangAdd < m.minjieAdd && m.moliAdd < m.minjieAdd)
            currentMaxIndex = 1;
        if (m.minjieAdd < m.moliAdd && m.liliangAdd < m.moliAdd)
            currentMaxIndex = 2;

        currentUserMosId = m.userMoId;
        currentUserMosZhongzu = m.zhongzu;
        //特攻
        teGong.text = m.teGong.ToString();

        // These labels are found by path under attParent on every selection, so the child names
        // "bg/fakang" and so on must exist.
        attParent.Find("bg/fakang").GetComponent<Text>().text = "法抗:" + m.sFakang.ToString();
        attParent.Find("bg/lingqi").GetComponent<Text>().text = "灵气:" + m.lingQi.ToString();
        attParent.Find("bg/czLv").GetComponent<Text>().text = "成长率:" + m.czLv.ToString();
        attParent.Find("bg/baoji").GetComponent<Text>().text = "暴击率:" + m.baoji.ToString() + "%";
        attParent.Find("bg/baojiSh").GetComponent<Text>().text = "暴击伤害:" + m.baojish.ToString();
        attParent.Find("bg/wuXing").GetComponent<Text>().text = "悟性:" + m.akJhValue.ToString();
        attParent.Find("bg/canJPCount").GetComponent<Text>().text = "可训练次数:" + m.canJPCount.ToString();
        attParent.Find("bg/canShuaXin").GetComponent<Text>().text = "可刷新次数:" + m.canRest;
        attParent.Find("bg/jieWei").GetComponent<Text>().text = "进阶:<color=red>"+m.jinJie+"</color>阶";

        huigenTxt.text = m.huiGen.ToString();
        // The huiGen tip is shown only when the monster has unspent points and is deployed,
        // matching the rule for list buttons; otherwise any earlier tip on this label is removed.
        if (m.huiGen > 0 && m.pkPostion > 0)
        {
			AppGlobal.UM.ShowTipsHas(huigenTxt.transform, new Vector3(98.5f, 17, 0), new Vector3(0.6f,0.6f,1f));
        }
        else
        {
			AppGlobal.UM.DestoryTipsHas(huigenTxt.transform);
        }
        // Kept for the point dialog: showHuiGenDia shows it as the pool and huigenClickAdd uses it
        // as the per-attribute cap.
        huiGenInt = m.huiGen;

        currentSkills = m.Skills;

        // Field 0 of the split is never shown as a skill; fields 1 to 10 go to slots 0 to 9, and
        // anything beyond 10 is dropped. Example: "a|101|205" fills slots 0 and 1 with 101 and 205
        // and leaves the other eight on defaultSkIcon.
        string[] mosSkills = m.Skills.Split('|');

        mosPinZhi.text = JhDataInfo.getPingJia(m.pingJia);

        // Every slot is reset first, so a monster with fewer skills does not show icons or ids
        // left over from the previous selection.
        for (int i = 0; i < 10; i++)
        {
            sksBt[i].image.overrideSprite = defaultSkIcon;
            skillIds[i] = string.Empty;
        }

        if (mosSkills.Length > 1)
        {
            for (int i = 1; i < mosSkills.Length;i++)
            {
                if (i < 11)
                {
                    sksBt[i - 1].image.overrideSprite = JhUtils.getSkillIcon(mosSkills[i]);
                    skillIds[i - 1] = mosSkills[i];
                }
            }
        }

        // Asks the server which skill is bound; the reply may move lockGm onto a slot.
        checkSkillBd();
    }

    public int lastIndex;

    public Image zhongzuIconView;

    //技能点击
    public void skillClick(int index)
    {
        // Clicking the same slot while its description is visible closes it. lastIndex is updated
        // even for an empty slot, which then shows nothing.
        if (lastIndex == index && SkillDescription.IsActive())
        {
            SkillDescription.gameObject.SetActive(false);
            return;
        }
        lastIndex = index;
        if (skillIds[index] != string.Empty)
        {
            bgCloseGm.SetActive(true);
            SkilsData sd = UserInfoJH.Skills[skillIds[index]];
            SkillDescription.transform.Find("Text").GetComponent<Text>().text =
                "<b><color=#FF9900>" + sd.name + "</color></b>(<color=#B3B3B3FF>" + sd.isZhuDong + "</color>)<color=#0095FFFF>（" +
                sd.mp + "mp）</color>\n<size=30><color=#33FF33>发动机率:<color=#00FFD4FF>" +
                sd.jiLv +"%</color>\n发动时机:<color=#00FFD4FF>" + sd.shiji + "</color></color></size>\n<size=28>\n"+sd.description+"</size>";
            // The panel is first moved to the slot's world position, then shifted by +140, +210 in
            // local units so it sits above and to the right of the clicked slot.
            SkillDescription.transform.position = sksBt[index].transform.position;
            // The race icon is loaded from Resources under "zhongzu/" plus the skill's zhongzu
            // value, so a sprite with that name must exist there.
            zhongzuIconView.overrideSprite = Resources.Load<Sprite>("zhongzu/" + sd.zhongzu);

            SkillDescription.rectTransform.localPosition = new Vector3(SkillDescription.rectTransform.localPosition.x + 140,
                SkillDescription.rectTransform.localPosition.y + 210,
                SkillDescription.rectTransform.localPosition.z);

            SkillDescription.gameObject.SetActive(true);

        }
    }

    public Text hgLiLiang;
    public Text hgMinJie;
    public Text ghMoLi;
    public Text hgHuiGen;

    //慧根弹出框
    public GameObject huigenDia;

    public void showHuiGenDia()
    {
        // Each time the dialog opens, the pool resets to the monster's huiGenInt and the three
        // allocation labels to 0, so an allocation that was never submitted is discarded.
        hgHuiGen.text = "当前慧根:"+huiGenInt;
        hgLiLiang.text = "力量:0";
        hgMinJie.text = "敏捷:0";
        ghMoLi.text = "魔力:0";
        UM.setActiveForAnim(huigenDia,true);
    }

    public Text[] huiGenTxts;

    //推荐慧根
    public void tuiJianHuiGen()
    {
        // Puts all points on the attribute with the largest growth; the index follows the
        // currentSanWeis order, so huiGenTxts is expected in that same order.
        maxHuiGen(currentMaxIndex);
    }

    /// <summary>
    /// Every label is parsed as "name:number" using the part after the first ':', so the labels
    /// must contain exactly one ASCII colon before the value.
    /// </summary>
    public void maxHuiGen(int index)
    {
        //当前总慧根
        int total = int.Parse(hgHuiGen.text.Split(':')[1]);
        // Collects every point back into total, made of the pool plus the three allocated values,
        // and zeroes each attribute. Example: pool 2 with 1, 0, 3 allocated gives total 6; with
        // index 1 the labels end as 0, 6, 0 and the pool as 0.
        for (int i = 0; i < 3; i++)
        {
            string[] sanwei = huiGenTxts[i].text.Split(':');
            huiGenTxts[i].text = sanwei[0] + ":0";
            total += int.Parse(sanwei[1]);
        }
        hgHuiGen.text = "当前慧根:0";
        string[] temp = huiGenTxts[index].text.Split(':');
        // With nothing to hand out, the method returns after zeroing, which leaves the pool and
        // all three labels at 0.
        if (total < 1)
        {
            Debug.Log("----回去了");
            return;
        }
        huiGenTxts[index].text = temp[0] + ":" + total;
    }

    //有慧根时点击加慧根
    public void huigenClickAdd(int index)
    {
        string[] temp = huiGenTxts[index].text.Split(':');
        int t = int.Parse(temp[1]);
        // One point moves from the pool to the attribute. An attribute can never exceed huiGenInt,
        // and nothing happens when the pool is empty. Example: pool 3, value 0 becomes pool 2,
        // value 1.
        if (t >= huiGenInt)
        {
            return;
        }
        int total = int.Parse(hgHuiGen.text.Split(':')[1]);
        if (total < 1)
        {
            Debug.Log("----回去了");
            return;
        }
        total--;
        hgHuiGen.text = "当前慧根:" + total;
        t++;
        huiGenTxts[index].text = temp[0] + ":" + t;
    }

    //有慧根时点击减慧根
    public void huigenClickJian(int index)
    {
        string[] temp = huiGenTxts[index].text.Split(':');
        int t  = int.Parse(temp[1]);
        // The reverse of huigenClickAdd: a point returns to the pool only if the attribute has at
        // least one.
        if(t < 1)
        {
            return;
        }
        int total = int.Parse(hgHuiGen.text.Split(':')[1]);
        total++;
        hgHuiGen.text = "当前慧根:" + total;
        t--;
        huiGenTxts[index].text = temp[0] + ":" + t.ToString();
    }

    public void feiPeiClick()
    {
        //当前总慧根
        int min = int.Parse(hgMinJie.text.Split(':')[1]);
        int li = int.Parse(hgLiLiang.text.Split(':')[1]);
        int mo = int.Parse(ghMoLi.text.Split(':')[1]);
        if (min+li+mo < 1)
        {
            UM.messageRect.showMessage("您还未分配属性");
            return;
        }
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("mid", JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
        // Each value is sent as the raw label text after ':', encrypted, not as the parsed
        // integer.
        wf.AddField("min",JHCodeUtil.Encrypt(hgMinJie.text.Split(':')[1],AppGlobal.MMKey));
        wf.AddField("li",JHCodeUtil.Encrypt(hgLiLiang.text.Split(':')[1],AppGlobal.MMKey));
        wf.AddField("mo", JHCodeUtil.Encrypt(ghMoLi.text.Split(':')[1],AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(peiPeiClick_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.fenPeiShuXing, wf);
    }

    private void peiPeiClick_resultHandler(WWW www, JsonData jd)
    {
        // The point dialog closes before the result is checked, so it closes on errors as well.
        UM.setActiveForAnim(huigenDia, false);
        UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            this.UM.messageRect.showMessage(jd["msg"].ToString());
            //成功判定
            if (jd["state"].ToString() == "1")
            {
                // The updated monster is stored under the id carried in the response, then the
                // panel redraws from currentUserMosId, so both must match for the new stats to
                // appear.
                Monsters mos = JHDataTools.getMonster(jd["mos"][0]);
                UserInfoJH.userMonsters[mos.userMoId] = mos;
                moSelect(currentUserMosId);
            }
        }
    }

    /// <summary>
    /// 性格转化
    /// </summary>
    public void xingGeConvet()
    {
		if(!JHDataTools.checkWuPin("2001"))
		{
			UM.messageRect.showMessage("转换性格需要【性格宝石】");
			UM.diamondExchangeUICtrl.openDialog("2001");
			return;
		}
        UM.dialogisOK.openDialog("确定性格转换？", "转换", "取消", new DialogisOK.DialogDelegate(goConvertXingGe));
    }

    void goConvertXingGe()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(xingGeConvet_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.xingGeConver, wf);
    }

    void xingGeConvet_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            // Unlike most handlers, the server message is shown only on failure; success shows a
            // built message naming the new personality from UserInfoJH.XingGes.
            if (jd["state"].ToString() != "1")
            {
                this.UM.messageRect.showMessage(jd["msg"].ToString());
            }
            else
            {
                JHDataTools.removeUserWuPin(jd["rWpId"].ToString(),1);
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
                Monsters m = JHDataTools.getMonster(jd["newMons"]);
                UM.messageRect.showMessage("成功转换为：【"+UserInfoJH.XingGes[m.xingGeId]["xname"]+"】性格");
                UserInfoJH.userMonsters[currentUserMosId] = m;
                moSelect(currentUserMosId);
            }

        }
    }
    /// <summary>
    /// 转生
    /// </summary>
    public void zhuanSheng()
    {
		if(!JHDataTools.checkWuPin("2002"))
		{
			UM.messageRect.showMessage("转生需要【转生罗盘】");
			UM.diamondExchangeUICtrl.openDialog("2002");
			return;
		}
        UM.dialogisOK.openDialog("确定重置生物等级？", "转生", "取消", new DialogisOK.DialogDelegate(goZhuanSheng));
    }

    void goZhuanSheng()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(zhuanSheng_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.zhuanSheng, wf);
    }

    private void zhuanSheng_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() != "1")
            {
                return;
            }

            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
            JHDataTools.removeUserWuPin(jd["rWpId"].ToString(),1);
            // The list button is not rebuilt, so its level label is set directly. This relies on
            // currentLevelTxt pointing at the selected monster's button, which addMonsterItem
            // ensures.
            currentLevelTxt.text = "等级:1";
            Monsters m = JHDataTools.getMonster(jd["newMons"]);
            UserInfoJH.userMonsters[currentUserMosId] = m;
            moSelect(currentUserMosId);
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
        }
    }

    public GameObject bangDingSkillDg;
    public GameObject lockGm;

    //绑定技能
    public void bangDingSKillClick(){
        Transform xzskParent = bangDingSkillDg.transform.Find("bg/sks");
        // Fewer than two fields means nothing after field 0, the same rule moSelect uses, so there
        // is no skill to bind.
        string[] skids = currentSkills.Split('|');
        if (skids.Length < 2)
        {
            UM.messageRect.showMessage("该生物没有技能可以绑定噢！");
            return;
        }
        bangDingSkillDg.SetActive(true);
        // Every slot in the dialog has its listeners removed and its icon and skid cleared first,
        // so reopening the dialog does not stack handlers or keep stale skills.
        for (int i = 0; i < xzskParent.childCount; i++)
        {
            Button tbg = xzskParent.GetChild(i).GetComponent<Button>();
            tbg.onClick.RemoveAllListeners();
            tbg.image.overrideSprite = defaultSkIcon;
            tbg.GetComponent<PKCanMoInfoDown>().skid = null;
        }

        if (skids.Length > 1)
        {
            for (int i = 1; i < skids.Length; i++)
            {
                if (i < 11)
                {
                    Button tbg = xzskParent.GetChild(i-1).GetComponent<Button>();
                    tbg.image.overrideSprite = JhUtils.getSkillIcon(skids[i]);
                    tbg.GetComponent<PKCanMoInfoDown>().skid = skids[i];
                    // skid and tempIndex are declared inside the loop, so each lambda captures its
                    // own copy; capturing the shared loop variable i would give every button the
                    // final value. tempIndex is 1-based, e.g. the first skill sends index 1.
                    string skid = skids[i];
                    int tempIndex = i;
                    tbg.onClick.AddListener(() =>
                    {
                        UM.dialogisOK.openDialog("绑定技后下一次学习技能必定不会遗忘该技能(最多同时绑定一个)，是否确定绑定【" + UserInfoJH.Skills[skid].name + "】","绑定技能","取消",new DialogisOK.DialogDelegate(()=>{bangDingOk(tempIndex);}));
                    });
                }


            }
        }

    }

    void checkSkillBd(){
		HtppUtil ht = new HtppUtil ();
		WWWForm wf = new WWWForm ();
		wf.AddField ("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
		ht.resultHandler+=new HtppUtil.ResultEvent (checkMonSkilIsBd_resultHandler);
		ht.post (AppGlobal.SERVER_IP + ServerAction.checkMonSkilIsBd, wf);
    }

	private void checkMonSkilIsBd_resultHandler (WWW www, JsonData jd)
	{
		// This request never shows the loading overlay, but the handler closes it anyway; a
		// network failure is only logged, without a message to the player.
		UM.loding.closeLoding ();
		if (www.error != null) {
			Debug.Log("服务器连接失败,请检查网络，检查技能失败");
		} else {
			if (jd == null) {
				Debug.Log ("json空的");
				return;
			}
			if (jd ["state"].ToString () != "1") {
				return;
			}
			// The reply is applied only if it still matches the selected monster, so a late answer
			// for a previously selected monster does not move the lock icon.
			if(currentUserMosId == jd["userMid"].ToString())
			{
                // skIndex is 1-based and -1 means no bound skill; for example 3 parents the lock
                // icon under sksBt[2], the third slot.
                int index = int.Parse(jd["skIndex"].ToString());
                if(index != -1)
                {
                    lockGm.SetActive(true);
                    lockGm.transform.SetParent(sksBt[index - 1].transform,false);
                }
			}

		}

	}

    private void bangDingOk(int index)
    {
		// The item check happens only after the player confirms the binding dialog, not when the
		// slot is clicked.
		if(!JHDataTools.checkWuPin("1013"))
		{
			UM.messageRect.showMessage("绑定技能需要【技能绑定石】");
			UM.diamondExchangeUICtrl.openDialog("1013");
			return;
		}
        UM.loding.showLoding();
			HtppUtil ht = new HtppUtil ();
			WWWForm wf = new WWWForm ();
			wf.AddField ("usermid", JHCodeUtil.Encrypt(currentUserMosId, AppGlobal.MMKey));
		wf.AddField ("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
		ht.resultHandler+=new HtppUtil.ResultEvent (monSkBangDing_resultHandler);
			ht.post (AppGlobal.SERVER_IP + ServerAction.monSkBangDing, wf);
    }

	private void monSkBangDing_resultHandler (WWW www, JsonData jd)
	{
		UM.loding.closeLoding ();
		if (www.error != null) {
			this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
		} else {
			if (jd == null) {
				Debug.Log ("json空的");
				return;
			}
			UM.messageRect.showMessage (jd ["msg"].ToString ());
			if (jd ["state"].ToString () != "1") {
				return;
			}

            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
			JHDataTools.removeUserWuPin(jd["rWpId"].ToString(),1);
            bangDingSkillDg.SetActive(false);
            // Re-queries the binding so the lock icon moves to the newly bound slot.
            checkSkillBd();
		}

	}

    /// <summary>
    /// 刷新属性
    /// </summary>
    public void reloadAttClick()
    {
        UM.dialogisOK.openDialog("确定刷新成长？", "刷新", "取消", new DialogisOK.DialogDelegate(reloadAtt));
    }

    public void reloadAtt()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(reloadAtt_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.reloadAtt, wf);
    }

    private void reloadAtt_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            this.UM.messageRect.showMessage(jd["msg"].ToString());
            // State "3" opens the exchange dialog for a fixed item id and stops. Any state other
            // than "1" then stops after the message is shown.
            if (jd["state"].ToString() == "3")
            {
                UM.diamondExchangeUICtrl.openDialog("2003");
                return;
            }
            if (jd["state"].ToString() != "1")
            {
                return;
            }
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_CLOSE);
            // Unlike the other actions, the number of items removed comes from the response
            // (rWpCt).
            JHDataTools.removeUserWuPin(jd["rWpId"].ToString(),int.Parse(jd["rWpCt"].ToString()));
            // The new growth values are only previewed here; the stored monster does not change
            // until doNewAttOk succeeds.
            float[] sanWeis = new float[3]{float.Parse(jd["liliangAdd"].ToString()),float.Parse(jd["minjieAdd"].ToString()),float.Parse(jd["moliAdd"].ToString())};

            showSureRefresh(currentSanWeis,sanWeis);

        }
    }

    
    public GameObject sureRefreshObj;

    public void doNewAtt()
    {
        // The confirm dialog calls doNewAttOk, which asks the server to apply the previewed
        // growth.
        UM.dialogisOK.openDialog("每只生物只能使用一次新的成长，请<color=red>慎重</color>选择!确定使用本成长值作为新成长？","刷新","取消",new DialogisOK.DialogDelegate(doNewAttOk));
    }

    void doNewAttOk()
    {
        UM.loding.showLoding();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
        HtppUtil ht = new HtppUtil();
        ht.resultHandler += new HtppUtil.ResultEvent(reloadAttToOk_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.reloadAttToOk, wf);
    }

    private void reloadAttToOk_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            UM.messageRect.showMessage(jd["msg"].ToString());
            if (jd["state"].ToString() != "1")
            {
                return;
            }
            // The accepted growth arrives as a full monster, which replaces the stored one and is
            // redrawn before the preview is closed.
            Monsters m = JHDataTools.getMonster(jd["newMons"]);
            UserInfoJH.userMonsters[currentUserMosId] = m;
            moSelect(currentUserMosId);
            sureRefreshObj.SetActive(false);
        }
    }

    /// <summary>
    /// 显示刷新框
    /// </summary>
    private void showSureRefresh(float[] origi,float[] changed)
    {
        // Animated opening only happens when the panel is hidden, so repeated refreshes update the
        // open panel in place.
        if(!sureRefreshObj.activeSelf){
            UM.setActiveForAnim(sureRefreshObj, true);
        }
        sureRefreshObj.transform.Find("bg/strengthInfo/strengthOri").GetComponent<Text>().text 
            = "<color=#"+JhDataInfo.getMonsterAttColor(origi[0])+">"+origi[0].ToString("F1")+"</color>";
        sureRefreshObj.transform.Find("bg/quickInfo/quickInfoOri").GetComponent<Text>().text
            = "<color=#" + JhDataInfo.getMonsterAttColor(origi[1]) + ">" + origi[1].ToString("F1") + "</color>";
        sureRefreshObj.transform.Find("bg/magicInfo/magicOri").GetComponent<Text>().text
            = "<color=#" + JhDataInfo.getMonsterAttColor(origi[2]) + ">" + origi[2].ToString("F1") + "</color>";

        Text changedInfo = sureRefreshObj.transform.Find("bg/strengthInfo/strengthChange").GetComponent<Text>();
        changedInfo.text 
            = "<color=#" + JhDataInfo.getMonsterAttColor(changed[0]) + ">" + changed[0].ToString("F1") + "</color>";
        // The change is new minus original. A non-negative difference gets a green up arrow, and a
        // negative one a red down arrow with its absolute value. Example: 1.2 to 0.9 gives -0.3,
        // shown as "↓0.3"; no change shows "↑0.0".
        float tpd = changed[0] - origi[0];
        string pd = string.Empty;
        if(tpd >= 0)
        {
            pd = "(<color=#38F94AFF>↑"+tpd.ToString("F1")+"</color>)";
        }
        else
        {
            tpd=Mathf.Abs(tpd);
            pd = "(<color=#DF7171FF>↓" +tpd.ToString("F1")+ "</color>)";
        }
        changedInfo.transform.parent.Find("cg").GetComponent<Text>().text = pd;

        // Same pattern as strength for agility, index 1.
        changedInfo = sureRefreshObj.transform.Find("bg/quickInfo/quickInfoChange").GetComponent<Text>();
        changedInfo.text
            = "<color=#" + JhDataInfo.getMonsterAttColor(changed[1]) + ">" + changed[1].ToString("F1") + "</color>";
        tpd = changed[1] - origi[1];
        pd = string.Empty;
        if(tpd >= 0)
        {
            pd = "(<color=#38F94AFF>↑" + tpd.ToString("F1") + "</color>)";
        }
        else
        {
            tpd=Mathf.Abs(tpd);
            pd = "(<color=#DF7171FF>↓" +tpd.ToString("F1") + "</color>)";
        }
        changedInfo.transform.parent.Find("cg").GetComponent<Text>().text = pd;

        // Same pattern for magic, index 2.
        changedInfo = sureRefreshObj.transform.Find("bg/magicInfo/magicInfoChange").GetComponent<Text>();
        changedInfo.text
            = "<color=#" + JhDataInfo.getMonsterAttColor(changed[2]) + ">" + changed[2].ToString("F1") + "</color>";
        tpd = changed[2] - origi[2];
        pd = string.Empty;
        if(tpd >= 0)
        {
            pd = "(<color=#38F94AFF>↑" + tpd.ToString("F1") + "</color>)";
        }
        else
        {
            tpd=Mathf.Abs(tpd);
            pd = "(<color=#DF7171FF>↓" +tpd.ToString("F1") + "</color>)";
        }
        changedInfo.transform.parent.Find("cg").GetComponent<Text>().text = pd;
    }

    //转为图鉴
    public void totujianClick()
    {
        UM.dialogisOK.openDialog("转为图鉴后生物消失，你将获得该生物图鉴", "转换", "取消", new DialogisOK.DialogDelegate(toTuJian));
    }

    public void toTuJian()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(unlockMonsterTuJian_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.unlockMonsterTuJian, wf);
    }

    private void unlockMonsterTuJian_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            UM.messageRect.showMessage(jd["msg"].ToString());
            if(jd["state"].ToString() == "1")
            {
                AppGlobal.UM.wuPinJLDig.showWuPin(jd["wpData"]);
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
                // The converted monster is removed by the current id, and the list is rebuilt,
                // which selects the new first monster.
                UserInfoJH.userMonsters.Remove(currentUserMosId);
                OnDisable();
                initSelectMos();
            }

        }
    }
    //缘分
    public GameObject yuanFenGm;
    public GameObject skPanelGm;

    public void yuanFenClick()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt( currentUserMosId,AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(selectYuanFenInfo_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.selectYuanFenInfo, wf);
    }

    private void selectYuanFenInfo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            // On success the skill panel is swapped for the fate panel; on failure only the server
            // message is shown.
            if (jd["state"].ToString() == "1")
            {

                skPanelGm.SetActive(false);
                yuanFenGm.SetActive(true);
                JsonData json = jd["data"];
                // Every child is hidden first. Entry i then activates children i and i+1 and fills
                // child i+1; for example two entries activate children 0 to 2 and fill 1 and 2.
                for (int i = 0; i < yuanFenGm.transform.childCount; i++)
                {
                    yuanFenGm.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < json.Count;i++ )
                {
                    yuanFenGm.transform.GetChild(i).gameObject.SetActive(true);
                    yuanFenGm.transform.GetChild(i+1).gameObject.SetActive(true);
                    // Each entry is "att|description|type|id"; type "zb" means id is an item, any
                    // other type means a monster id.
                    string[] yfs = json[i].ToString().Split('|');
                    Text desTxt = yuanFenGm.transform.GetChild(i + 1).Find("des").GetComponent<Text>();
                    Text attTxt = yuanFenGm.transform.GetChild(i + 1).Find("att").GetComponent<Text>();
                    if(yfs[2] == "zb")
                    {
                        yuanFenGm.transform.GetChild(i + 1).Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(yfs[3],false);
                        bool isColoar = false;
                        // An item link turns green when its id matches one of the first three
                        // entries of wpSelect.zbnums.
                        for (int j = 0;j < 3; j++)
                        {
                            if(wpSelect.zbnums[j] == yfs[3])
                            {
                                isColoar = true;
                                break;
                            }
                        }
                        if(isColoar){
                            desTxt.color = Color.green;
                            attTxt.color = Color.green;
                        }else{
                            desTxt.color = Color.white;
                            attTxt.color = Color.white;
                        }
                    }
                    else
                    {
                        yuanFenGm.transform.GetChild(i + 1).Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(yfs[3]);
                        bool isYFmos = false;
                        //判断缘分生物是否上阵
                        foreach(Monsters m in UserInfoJH.userMonsters.Values)
                        {
                            // A monster link turns green only if some other owned monster with
                            // that mid is deployed; the current monster itself never counts.
                            if (m.mid == yfs[3] && m.pkPostion > 0 && m.userMoId != currentUserMosId)
                            {
                                isYFmos = true;
                                break;
                            }
                        }
                        if(isYFmos){
                            desTxt.color = Color.green;
                            attTxt.color = Color.green;
                        }else{
                            desTxt.color = Color.white;
                            attTxt.color = Color.white;
                        }
                    }

                    desTxt.text = yfs[1];
                    attTxt.text = yfs[0];

                }
            }
            else
            {
                UM.messageRect.showMessage(jd["msg"].ToString());
            }

        }
    }

    /// <summary>
    /// 重置缘分
    /// </summary>
    public void reloadYuanFenClick()
    {
		if(!JHDataTools.checkWuPin("2005"))
		{
			UM.messageRect.showMessage("重置缘分需要【缘分结】");
			UM.diamondExchangeUICtrl.openDialog("2005");
			return;
		}
        UM.dialogisOK.openDialog("确定重置缘分？", "刷新", "取消", new DialogisOK.DialogDelegate(reloadYuanFen));
    }

    void reloadYuanFen()
    {
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("usermid", JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(reloadYuanFen_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.reloadYuanFen, wf);
    }

    private void reloadYuanFen_resultHandler(WWW www, JsonData jd)
    {
        // The fate panel is redrawn by the same handler as yuanFenClick, which shows the server
        // message only on failure; the success message and the removal of one unit of rmusWpId
        // happen here.
        selectYuanFenInfo_resultHandler(www,jd);
        if(www.error == null && jd != null && jd["state"].ToString() == "1"){
            UM.messageRect.showMessage(jd["msg"].ToString());
            JHDataTools.removeUserWuPin(jd["rmusWpId"].ToString(), 1);
        }
    }

    /// <summary>
    /// 关闭请求
    /// </summary>
    /// <param name="gm"></param>
    public void canClose(GameObject gm){
        // Only confirming hides gm; "考虑一下" leaves it open.
        AppGlobal.UM.dialogisOK.openDialog(
            "退出后视为<color=red>放弃</color>本次刷新结果！确定退出？",
            "放弃",
            "考虑一下",
            new DialogisOK.DialogDelegate(
                ()=>{gm.SetActive(false);}
            )
        );
    }
}
