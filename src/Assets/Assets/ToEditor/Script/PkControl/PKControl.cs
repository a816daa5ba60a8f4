/*
 * Replays a battle whose outcome is already computed and delivered as JSON, driving Unity UI,
 * DOTween tweens and the MoveControl (MC) animation slots. startPK checks the data, chooses a
 * background, derives the skip threshold from VIP level, caches its arguments for replays, and
 * starts the loadResource coroutine. loadResource fills the monster slots, preloads effect and
 * buff prefabs, and then starts either the descent sequence or the first step. From there,
 * animOver plays one action per call, indexed by round (huihe) and action index (gjjc), and
 * MC.animOver calls it again when each animation ends. Round settlement in ieHuiHeOver and the
 * pkOver/ClosePk pair finish the battle and either tear it down or replay it.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pk类<para></para>
/// 
/// </summary>
public class PKControl : MonoBehaviour
{
    public UIUtilManager UM;
    public GameObject gongLvBt;
    public MoveControl MC;

    /// <summary>
    /// Pk显示的地方
    /// </summary>
    public GameObject pkView;
    
    /// <summary>
    /// Set true only at the end of loadResource and cleared by ClosePk; while true, startPK refuses
    /// to start another battle.
    /// </summary>
    [HideInInspector]
    public bool isPking;
    
    /// <summary>
    /// pkOver lights the first N child Images of this transform, where N is the star count stored
    /// for the current stage.
    /// </summary>
    public Transform maoxGuan;
    
    /// <summary>
    /// 当前的冒险关卡
    /// </summary>
    private string maoXianGuanQia = "1";
    
    public Text huiheTxt;
    
    public GameObject PkResultDialog;

    //胜利者
    public string shengliWoWPlayer;

    /// <summary>
    /// 战斗的地图背景
    /// </summary>
    public Sprite[] bgList;

    public Image bgView;

    /// <summary>
    /// 战斗的星级
    /// </summary>
    private int starGrade;

    /// <summary>
    /// The skip button is shown once the round number exceeds this value. It starts at 4 and drops
    /// by one at each VIP threshold (4, 8, 12, 15); at VIP 12 it is 1, so the button appears from
    /// round 2.
    /// </summary>
    private int needHuihe = 4;
    
    /// <summary>
    /// This and the next three fields keep the last startPK arguments so ClosePk(false) can replay
    /// the battle; the star grade is not kept, so a replay passes 0 and hides the star panel.
    /// </summary>
    private JsonData lostJd;
    
    private string[] lostPkName;
    
    private PKControl.PkCloseHandle lostPl;
    
    private int lostBgIndex;
    
    /// <summary>
    /// While false, startPK moves charsGm into the battle view and pkOver moves it back and shows
    /// the defeat dialogue; pkOver sets it to false after every battle.
    /// </summary>
    public bool isFirstAnimator;
    /// <summary>
    /// Set by tiaoGuo so that the next animOver call ends the battle; reset by startPK.
    /// </summary>
    private bool isTiaoGuo;
    
    /// <summary>
    /// Parent of charsGm saved by startPK so pkOver can put it back.
    /// </summary>
    private Transform tempChatParent;
    public Transform charsGm;

    /// <summary>
    /// 战斗双方的名字
    /// </summary>
    public Text[] nameTxts;

    [HideInInspector]
    public Dictionary<int, JsonData> monsterLeftList;

    [HideInInspector]
    public Dictionary<int, JsonData> monsterRightList;

    public GameObject shengjiGm;
    public GameObject shibaiGm;

    /// <summary>
    /// 星级显示
    /// </summary>
    public Transform starPanel;

    private void Awake()
    {
        monsterLeftList = new Dictionary<int, JsonData>();
        monsterRightList = new Dictionary<int, JsonData>();
    }

    /// <summary>
    /// Resets MC before any monster is placed; loadResource calls it right after showing the battle
    /// view.
    /// </summary>
    public void init()
    {
        MC.init();
    }

    /// <summary>
    /// 强制战斗结束
    /// </summary>
    public void tiaoGuo()
    {
        // A second press after skipping has started only shows a message.
        if (isTiaoGuo)
        {
            UM.messageRect.showMessage("战斗结算中。");
            return;
        }

        // A stage value of -2 marks a battle that cannot be skipped.
        if (currentMaoXianLv == -2)
        {
            UM.messageRect.showMessage("该战斗为即时战斗，无法跳过战斗噢！");
            return;
        }

        // Skipping does not jump ahead directly. It sets isTiaoGuo so the next animOver calls
        // pkOver, pauses HG messages until pkOver turns them back on, and runs time at 5x so the
        // current animation finishes quickly.
        skipGm.SetActive(false);
        isTiaoGuo = true;
        HG.isGetMsg = false;
        if (Time.timeScale != 5)
        {
            Time.timeScale = 5;  
        }
    }

    public HttpGetMsg HG;

    //冒险的当前关卡
    public int currentMaoXianLv = -1;
    
    public GameObject skipGm;

    //战斗结束
    public void pkOver()
    {
        // pkOver can be reached from several paths (the delayed Invoke after the last round, a
        // skip, or an action without bgjData), and this flag makes only the first call count until
        // startPK clears it.
        if (pkOvering)
        {
            Debug.LogError("重复OVerPk");
            return;
        }
        pkOvering = true;
        Time.timeScale = 1f;
        HG.isGetMsg = true;
        UM.pkEftList.Clear();
        currentMaoXianLv = -1;
        isGoPkAnim = false;
        pkStop = false;
        UM.setActiveForAnim(PkResultDialog, true, 0, true);
        // Capture data read in startPK is shown in its own dialog, and then it is dropped so the
        // next battle cannot show it again.
        if (buzhuaData != null && buzhuaData.Count > 0)
        {
            BuZhuo bu = Instantiate(Resources.Load<BuZhuo>("dialog/buzhuaDG"));
            bu.transform.SetParent(pkView.transform, false);
            bu.init(buzhuaData);
        }

        buzhuaData = null;
        
        if (starGrade > 0)
        {
            starPanel.gameObject.SetActive(true);
            //给予星星
            for (var i = 0; i < 3; i++)
            {
                if (i < starGrade)
                {
                    Image im = starPanel.GetChild(i).GetComponent<Image>();
                    im.color = new Color(1, 1, 1, 0);
                    im.rectTransform.localScale = new Vector3(5, 5, 5);
                    im.DOColor(new Color(1, 1, 1, 1), 0.5f).SetDelay(0.4f+i*0.3f);
                    im.rectTransform.DOScale(new Vector3(1,1,1), 0.5f).SetDelay(0.4f+i*0.3f).SetEase(Ease.OutBounce);
                }
                else
                {
                    Image im = starPanel.GetChild(i).GetComponent<Image>();
                    im.color = new Color(0.4f, 0.4f, 0.4f, 0);
                    im.rectTransform.localScale = new Vector3(2, 2, 2);
                    im.DOColor(new Color(0.4f, 0.4f, 0.4f, 1f), 0.5f).SetDelay(0.4f+i*0.3f);
                    im.rectTransform.DOScale(new Vector3(1,1,1), 0.5f).SetDelay(0.4f+i*0.3f).SetEase(Ease.OutBounce);
                }
            }
            // Lights the stage's star icons up to the count stored in userStarInfo, then asks the
            // Adventure window to refresh its total.
            Image[] images = maoxGuan.GetComponentsInChildren<Image>();
            for (var i = 0; i < UserInfoJH.userStarInfo[maoXianGuanQia]; i++)
            {
                images[i].color = new Color(1, 1, 1, 1);
            }

            //刷新总星星
            GameObject.Find("Window/Adventure").GetComponent<Adventure>().ReshMapSumStar();
        }
        else
        {
            starPanel.gameObject.SetActive(false);
        }

        // The value comes from jd["shengli"]; "1" counts as a win and plays the victory audio and
        // panel, and anything else is a defeat.
        if (shengliWoWPlayer == "1")
        {
            shibaiGm.SetActive(false);
            UM.playAudio(audioShengLi, false);
            UM.setActiveForAnim(shengjiGm, true, 0f, false);
        }
        else
        {
            // The defeat hint text is written only if the message is not already visible.
            if (!JL.msgTxt.gameObject.activeSelf)
            {
                JL.msgTxt.gameObject.SetActive(true);
                JL.msgTxt.text = "提升生物等级，创造新生物，升级天赋，提升种族熟练度，更换强力装备，调整布阵，再试试！";
            }
            UM.playAudio(audioShiBai, false);
            shengjiGm.SetActive(false);
            UM.setActiveForAnim(shibaiGm, true, 0f, false);
            // The advisor dialogue appears on every defeat while isFirstAnimator is false.
            if (!isFirstAnimator)
            {
                //第一次打输了
                List<TalkContentModel> list = new List<TalkContentModel> {
                    new TalkContentModel {
                        nickName = "伊泽拉",
                        content = "胜败乃小岛常事，快去<color=yellow>提升生物等级，升级天赋，提升种族熟练度，更换强力生物、装备或者给生物挑选一个好的站位</color>，再试试！", 
                        headId = "65",
                        isLeft = false,
                    }
                };
                UM.TK.startTk(list, null);
            }
        }

        // If the reward item is showing, its parent pops from 5x down to normal size over one
        // second.
        if (JL.wpImg.transform.parent.gameObject.activeSelf)
        {
            JL.wpImg.rectTransform.parent.localScale = new Vector3(5, 5, 5);
            JL.wpImg.rectTransform.parent.DOScale(1, 1f);
        }
        
        // Mirrors the move in startPK and puts charsGm back under the parent saved there.
        if (!isFirstAnimator)
        {
            if (UM.maoxianLevel > 9)
            {
                charsGm.SetParent(tempChatParent);
            }
        }
        isFirstAnimator = false;
    }

    public JiangLi JL;

    public AudioClip  audioShengLi;
    public AudioClip  audioShiBai;
    
    /// <summary>
    /// 关闭战斗界面
    /// </summary>
    /// <param name="isClose"></param>
    public void ClosePk(bool isClose)
    {
        // Teardown runs for both close and replay. It restores normal time, clears the exp rows
        // and the monster info panel, disposes MC, hides the reward UI, switches back to the
        // default music, and releases unreferenced assets before forcing a garbage collection.
        Time.timeScale = 1;
        JhDataInfo.clearAllGm(monsterExpItemParent);
        closeMosInfoGm();
        isPking = false;
        MC.pkDispose();
        JL.gameObject.SetActive(false);
        JL.msgTxt.gameObject.SetActive(false);
        JL.wpTxt.transform.parent.gameObject.SetActive(false);
        UM.audioSource.Stop();
        UM.playBackMusic(UM.audioManager.bg_Default, 1f);
        pkView.SetActive(false);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        
        // Closing drops the cached battle and invokes the handler passed to startPK.
        if (isClose)
        {
            lostJd = null;
            lostPkName=null;
            lostPl=null;
            huiHeOverInfo=null;
            pkLogo=null;
            lostBgIndex = -1;
            PkResultDialog.SetActive(false);
            if (pkClose!=null)
            {
                pkClose();
            }
        }
        else
        {
            // A replay sets the stage to 0 and reruns startPK with the cached data. Because
            // isPking was cleared above, the guard passes; with stage 0, the skip button shows
            // whenever the player's maoxianLevel is above 0, and the power button stays hidden.
            currentMaoXianLv = 0;
            startPK(lostJd,lostPkName,lostPl,lostBgIndex);
        }
    }

    public Text jiaSuTxt;

    /// <summary>
    /// 设置战斗加速
    /// </summary>
    public void jiaSu()
    {
        // Toggles the stored "jiasdu" preference between 1 and 1.5 and applies it at once. Turning
        // speed on requires maoxianLevel 10 or more, but turning it off does not; loadResource
        // reapplies the stored value when each battle starts.
        float sd = PlayerPrefs.GetFloat("jiasdu", 1);
        
        if (sd == 1)
        {
            if (AppGlobal.UM.maoxianLevel < 10)
            {
                UM.messageRect.showMessage("冒险通过10关后才可以使用加速功能");
                return;
            }
            PlayerPrefs.SetFloat("jiasdu", 1.5f);
            Time.timeScale = 1.5f;
            jiaSuTxt.text = "加速×2";
        }
        else
        {
            PlayerPrefs.SetFloat("jiasdu", 1);
            Time.timeScale = 1;
            jiaSuTxt.text = "加速×1";
        }
    }


    public PKMonsterDescript moInfoGm;

    /// <summary>
    /// 怪物介绍，界面点击显示
    /// </summary>
    /// <param name="index">怪物索引，但是已经被设置成:战斗界面的下标</param>
    public void canMonInfoClick(int index)
    {
        // The UI passes a 0-based index; after the increment, 1–9 are left slots and 10–18 are
        // right slots 1–9. For example, index 12 becomes 13, which is right slot 4.
        index++;
        moInfoGm.gameObject.SetActive(true);
        UM.setActiveForAnim(moInfoGm.gameObject, true, 0f, true);
        JsonData jd;
        if (index > 9)
        {
            //右边的怪物
            index = index - 9;
            jd = monsterRightList[index];
        }
        else
        {
            jd = monsterLeftList[index];
        }
        moInfoGm.setData(jd);
    }
    
    /// <summary>
    /// 关闭怪物介绍界面
    /// </summary>
    public void closeMosInfoGm()
    {
        UM.setActiveForAnim(moInfoGm.gameObject, false, 0f, true);
        skDesGm.SetActive(false);
        
        // If animOver paused because isGoPkAnim was false, closing the panel resumes playback;
        // animOver pauses again if isGoPkAnim is still false.
        if (pkStop)
        {
            pkStop = false;
            Debug.Log("closeMonFinfo");
            animOver();
        }
    }

    private void Start()
    {
        // Each time MC reports that an animation has finished, the replay moves on to its next
        // step.
        MC.animOver +=new MoveControl.animOvHandler(animOver);
    }

    /// <summary>
    /// 说明技能介绍描述
    /// </summary>
    public GameObject skDesGm;

    private void OnEnable()
    {
    }

    /// <summary>
    /// Pk战斗过场动画
    /// </summary>
    public Animator pkLoad;

    /// <summary>
    /// 控制pk的过场动画
    /// </summary>
    /// <param name="b"></param>
    public void setPkLoad (bool b)
    {
        // Opening activates and triggers the animator, while closing only triggers it;
        // loadResource deactivates the object 0.8 seconds later.
        if (b)
        {
            pkLoad.gameObject.SetActive(true);
            pkLoad.SetTrigger("open");
        }
        else
        {
            pkLoad.SetTrigger("close");
        }
    }

    /// <summary>
    /// 战斗结束界面的经验
    /// </summary>
    public MonsterExtItemModel monsterExpItem;

    /// <summary>
    /// 战斗结束的经验条父节点，
    /// </summary>
    public Transform monsterExpItemParent;

    /// <summary>
    /// OverPkDialog的下方显示  怪物提升了的经验
    /// </summary>
    /// <param name="jd"></param>
    public void updateMonExp(JsonData jd)
    {
        // Compares each returned monster with the cached copy. A row is created only when exp or
        // level rose, and its level-up marker is hidden unless the level rose. For example, level
        // 5 exp 30 to level 5 exp 50 gives a row without the marker. The cache is then overwritten
        // in every case.
        JhDataInfo.clearAllGm(monsterExpItemParent);
        for (int i = 0; i < jd.Count; i++)
        {
            Monsters mons = UserInfoJH.userMonsters[jd[i]["id"].ToString()];
            Monsters newMons = JHDataTools.getMonster(jd[i]);
            if (newMons.exp > mons.exp || newMons.level > mons.level)
            {
                MonsterExtItemModel me = Instantiate(monsterExpItem);
                me.transform.SetParent(monsterExpItemParent, false);
                me.head.overrideSprite = JhUtils.getMonseterIcon(newMons.mid);
                me.expSlider.maxValue = newMons.needExp;
                me.expSlider.value = newMons.exp;
                if (newMons.level <= mons.level)
                {
                    me.upLevelGm.SetActive(false);
                }

                me.lv.text = newMons.level.ToString();
                me.mName.text = newMons.name;
            }

            UserInfoJH.userMonsters[jd[i]["id"].ToString()] = newMons;
        }
    }

    //显示战斗界面后的事件：
    public event PkCloseHandle pkClose;
    
    private bool pkOvering;

    public delegate void PkCloseHandle();

    /// <summary>
    /// 当前战斗回合
    /// </summary>
    private int huihe;

    /// <summary>
    /// 攻击计数
    /// </summary>
    private int gjjc = 0;

    /// <summary>
    /// pk数据
    /// </summary>
    private JsonData pkLogo;
    
    /// <summary>
    /// 每回合的回合技能结算
    /// </summary>
    private JsonData huiHeOverInfo;

    /// <summary>
    /// When false, animOver stops advancing and sets pkStop, so closeMosInfoGm knows to resume.
    /// </summary>
    public bool isGoPkAnim = true;

    public bool pkStop = false;

    /// <summary>
    /// 开始战斗，填写的数据，应该是允许分析出来的战斗动画
    /// </summary>
    /// <param name="jd"></param>
    /// <param name="PkNames">战斗的双方阵法名字（玩家1，2）</param>
    /// <param name="pl"></param>
    public void startPK(JsonData jd, string[] PkNames,  PKControl.PkCloseHandle pl = null, int bgIndex = -1, int star = 0)
    {
        // This runs before the isPking guard, so even a rejected call overwrites the stage key.
        maoXianGuanQia = currentMaoXianLv.ToString();
        
        if (isPking)
        {
            UM.messageRect.showMessage("战斗中，请勿多次操作");
            return;
        }

        pkOvering = false;
        isTiaoGuo = false;
        
        // The skip button is shown only for a stage below the player's reached level. With
        // maoxianLevel 12, stage 5 shows it, while stage 12 or -1 hides it.
        if (currentMaoXianLv >= UM.maoxianLevel || currentMaoXianLv == -1)
        {
            skipGm.SetActive(false);
        }
        else
        {
            skipGm.SetActive(true);
        }

        // Data flagged with notMos "1" aborts before anything is cached or shown.
        string notMos = jd["notMos"].ToString();
        if (notMos == "1")
        {
            UM.messageRect.showMessage("数据异常，战斗失败！");
            return;
        }
        
        // A bgIndex of -1 picks a random background.
        if (bgIndex == -1)
        {
            bgView.overrideSprite = bgList[UnityEngine.Random.Range(0, bgList.Length)];
        }
        else
        {
            bgView.overrideSprite = bgList[bgIndex];
        }

        needHuihe = 4;
        if (AppGlobal.UM.vipLevel >=4)
        {
            needHuihe--;
        }

        if (AppGlobal.UM.vipLevel >= 8)
        {
            needHuihe--;
        }

        if (AppGlobal.UM.vipLevel >= 12)
        {
            needHuihe--;
        }

        if (AppGlobal.UM.vipLevel >= 15)
        {
            needHuihe--;
        }

        // Cached for ClosePk(false) replays.
        lostJd = jd;
        lostPkName=PkNames;
        lostPl=pl;
        lostBgIndex = bgIndex;
        starGrade = star;
        
        UM.playBackMusic(UM.audioManager.bg_pk, 1f);
        // Assigning directly, rather than with +=, means only the latest caller's handler is kept.
        pkClose = null;
        pkClose = pl;
        Time.timeScale = 1;
        isGoPkAnim = true;
        pkStop = false;
        
        nameTxts[0].text = PkNames[0] + "\n<color=#A1FFBDFF><size=24>(" + jd["zhenFa1"]+"</size></color>)";
        nameTxts[1].text = PkNames[1] + "\n<color=#A1FFBDFF><size=24>(" + jd["zhenFa2"]+")</size></color>";
        
        huihe = 1;
        huiheTxt.text = "第 " + huihe + " 回合";
        // Input is blocked until loadResource finishes and hides this again.
        UM.pingBi.SetActive(true);
        
        setPkLoad(true);
        // Kept until pkOver, which shows the capture dialog and clears it.
        buzhuaData = JHJsonUtils.optionJson(jd, "buzhuo");
        StartCoroutine(loadResource(jd));
        // The power button is available from stage 25 upward.
        if (currentMaoXianLv >= 25)
        {
            gongLvBt.SetActive(true);
        }
        else
        {
            gongLvBt.SetActive(false);
        }

        // Moves charsGm into the battle view and remembers its old parent for pkOver.
        if (!isFirstAnimator)
        {
            if (UM.maoxianLevel > 9)
            {
                tempChatParent = charsGm.parent;
                charsGm.SetParent(pkView.transform);
            }
        }
    }
    
    public JsonData buzhuaData;

    /// <summary>
    /// 加载战斗中的动画资源
    /// </summary>
    /// <returns></returns>
    public IEnumerator loadResource( JsonData jd)
    {
        // Waits for the loading animation to open before building the scene.
        yield return new WaitForSeconds(0.6f);
        //开始加载动画
        pkView.SetActive(true);
        init();
        JsonData guaiWuInfo = jd["guaiWuInfo"];
        // Places every monster in its slot before the battle logs are read.
        for (int i = 0; i < guaiWuInfo.Count; i++)
        {
            addMonsToSence( guaiWuInfo[i]);
        }

        shengliWoWPlayer = jd["shengli"].ToString();
        
        pkLogo = jd["pkLogo"];
        huiHeOverInfo = jd["huiHeOverInfo"];
        
        //加载资源
        
        MC.tempEffectRes.Add("jh", Resources.Load<PkEffect>("share/jh"));
        MC.tempEffectRes.Add("namalAttick", Resources.Load<PkEffect>("share/namalAttick"));
        MC.tempEffectRes.Add("guiJi", Resources.Load<PkEffect>("share/guiJi"));
        MC.tempEffectRes.Add("beiDong", Resources.Load<PkEffect>("share/beiDong"));
        MC.tempEffectRes.Add("qiTiao", Resources.Load<PkEffect>("share/qiTiao"));
        MC.tempEffectRes.Add("reXue", Resources.Load<PkEffect>("share/reXue"));
        MC.tempEffectRes.Add("lengJing", Resources.Load<PkEffect>("share/lengJing"));
        MC.tempEffectRes.Add("XuLiEffect", Resources.Load<PkEffect>("share/XuLiEffect"));
        
        JsonData effResArrs = jd["effResArrs"];

        // Skill effects named by the battle are loaded from Skills/ only if not already cached, so
        // repeated names are loaded once.
        for (int i = 0; i < effResArrs.Count; i++)
        {
            if (!MC.tempEffectRes.ContainsKey(effResArrs[i].ToString()))
            {
                MC.tempEffectRes.Add(effResArrs[i].ToString(), Resources.Load<PkEffect>("Skills/" +effResArrs[i]));
            }
        }

        //加载技能资源
        foreach (var peff in MC.tempEffectRes.Values)
        {
            if (peff == null)
            {
                Debug.LogWarning("skeffectError");
                continue;
            }
            PkEffect pff = Instantiate(peff);
            pff.transform.localPosition = new Vector3(1000, 1000, 1000);
            Destroy(pff.gameObject, 1);
        }

        yield return 0;
        
        //加载buff资源
        JsonData tempBuffRes = jd["buffResArrs"];
        // Buff prefabs go through the same load-once and throwaway-instance pass, loading from
        // buff/.
        for (int i = 0; i < tempBuffRes.Count; i++)
        {
            if (!MC.tempBuffRes.ContainsKey(tempBuffRes[i].ToString()))
            {
                MC.tempBuffRes.Add(tempBuffRes[i].ToString(), Resources.Load<GameObject>("buff/" +tempBuffRes[i]));
            }
        }
        
        foreach (var buff in MC.tempBuffRes.Values)
        {
            if (buff == null)
            {
                Debug.LogWarning("bufferror");
                continue;
            }
            GameObject bu = Instantiate(buff);
            bu.transform.localPosition = new Vector3(1000, 1000, 1000);
            Destroy(bu, 1);
        }
        yield return 0;
        
        setPkLoad(false);
        // With descent data, the descents start after 0.8 seconds and jianglinOverForTime starts
        // round 1. Otherwise gjjc is reset and the first animOver runs after 0.8 seconds, at about
        // the same time the loading screen hides below.
        if (((IDictionary)jd).Contains("jianglin"))
        {
            yield return new WaitForSeconds(0.8f);
            jianglinData = jd["jianglin"];
            goJianglin();
        }
        else
        {
            gjjc = 0;
            StartCoroutine(waitGoPkForT(0.8f));
        }

        yield return new WaitForSeconds(.8f);
        pkLoad.gameObject.SetActive(false);
        UM.pingBi.SetActive(false);
        isPking = true;
        
        // The stored speed is applied only at maoxianLevel 10 or more; otherwise time stays at 1,
        // as set by startPK.
        float jiaSu = PlayerPrefs.GetFloat("jiasdu", 1);
        if (AppGlobal.UM.maoxianLevel >= 10)
        {
            Time.timeScale = jiaSu;
            if (jiaSu > 1)
            {
                jiaSuTxt.text = "加速×2";
            }
            else
            {
                jiaSuTxt.text = "加速×1";
            }
        }
    }

    /// <summary>
    /// 添加怪物到战斗中
    /// </summary>
    /// <param name="guaiWuInfo">怪物信息</param>
    public void addMonsToSence(JsonData guaiWuInfo)
    {
        string mid =  guaiWuInfo["mid"].ToString();
        string wuQi;
        // Monsters without a wuQi field are given "zhuang".
        if (JHJsonUtils.optionJson(guaiWuInfo,"wuQi") == null)
        {
            wuQi = "zhuang";
        }
        else
        {
            wuQi = guaiWuInfo["wuQi"].ToString();
        }
        string zhongzu = guaiWuInfo["zhongzu"].ToString();
        
        // pkPostion is 1-based and the slot arrays are 0-based. Any p other than "2" goes to the
        // left side.
        int postion = int.Parse(guaiWuInfo["pkPostion"].ToString());
        string player = guaiWuInfo["p"].ToString();

        Image IBattleMonOb = null;
        Slider xueSlider = null;
        Slider moSlider = null;
        Sequence sequence;

        if (player != "2")
        {
            MC.LeftsWuQi[postion - 1] = wuQi ;
            IBattleMonOb = MC.lefts[postion - 1];
            xueSlider = MC.leftXueTiaos[postion - 1];
            moSlider = MC.leftMoTiaos[postion - 1];
            monsterLeftList[postion] = guaiWuInfo;
            sequence = MC.leftAdleList[postion - 1];
        }
        else
        {
            MC.RightsWuQi[postion - 1] = wuQi;
            monsterRightList[postion] = guaiWuInfo;
            IBattleMonOb = MC.rights[postion - 1];
            xueSlider = MC.rightXueTiaos[postion - 1];
            moSlider = MC.rightMoTiaos[postion - 1];
            sequence = MC.rightAdleList[postion - 1];
        }
        sequence.Play();
        IBattleMonOb.gameObject.SetActive(true);
        Sprite sp = JhUtils.getMonseterModel(mid);

        // Records which monster id currently occupies this image slot.
        MC.lostModles[IBattleMonOb] =  mid;

        IBattleMonOb.overrideSprite = sp;
        IBattleMonOb.SetNativeSize();
        // Shows the model at 80% of its sprite's native size.
        IBattleMonOb.rectTransform.sizeDelta = new Vector2(IBattleMonOb.rectTransform.sizeDelta.x*0.8f,IBattleMonOb.rectTransform.sizeDelta.y*0.8f);
        BuffModel bm = IBattleMonOb.GetComponent<BuffModel>();
        
        // Slots are reused across battles, so buffs left on this one are released and cleared
        // before the new monster appears.
        foreach (var buff in bm.buffs.Values)
        {
            buff.deleteRes();
        }
        bm.buffs.Clear();

        // The shadow reuses the model sprite flipped vertically, 70% of the model's width and 23
        // high, tinted translucent black.
        RectTransform shadow = IBattleMonOb.transform.Find("Shadow").GetComponent<RectTransform>();
        shadow.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mid);
        shadow.sizeDelta = new Vector2(IBattleMonOb.rectTransform.sizeDelta.x*0.7f,23);
        shadow.localScale=new Vector3(1,-1,1);
        shadow.GetComponent<Image>().color = new Color(0, 0, 0, 0.19607843f);
        // A variant monster gets its colour applied; otherwise the material is cleared so a
        // previous variant's colouring does not stay on the reused slot.
        if (guaiWuInfo["isBY"].ToString() == "1")
        {
            //是变异
            JhDataInfo.setByColor(guaiWuInfo["byColor"].ToString(), IBattleMonOb);
        }
        else
        {
            IBattleMonOb.material = null;
        }

        xueSlider.gameObject.SetActive(true);
        moSlider.gameObject.SetActive(true);
        shadow.gameObject.SetActive(true);
        
        
        // The health and mana bars start full at the values sent for this monster.
        int shengming = int.Parse(guaiWuInfo["shengming"].ToString());
        xueSlider.maxValue = shengming;
        xueSlider.value = shengming;
        xueSlider.transform.Find("jh").GetChild(0).GetComponent<Text>().text = guaiWuInfo["jh"].ToString();

        int mofa = int.Parse(guaiWuInfo["mofa"].ToString());
        moSlider.maxValue = mofa;
        moSlider.value = mofa;
        PKNameIcon info = moSlider.transform.parent.Find("info").GetComponent<PKNameIcon>();
        info.icon.overrideSprite = Resources.Load<Sprite>("zhongzu/"+JhDataInfo.getZhongzu(zhongzu));
        info.nameTxt.text = guaiWuInfo["name"].ToString();
    }


    /// <summary>
    /// 播放降临的动画
    /// </summary>
    /// <param name="skData">降临的技能数据</param>
    /// <param name="pkPostion"></param>
    /// <param name="isLeft"></param>
    /// <returns></returns>
    IEnumerator goJianglin(JsonData skData, int pkPostion, bool isLeft)
    {
        // Plays one monster's descent skills one after another, 0.8 seconds apart.
        for (int i = 0; i < skData.Count; i++)
        {
            MC.showJiangLin(pkPostion, skData[i], isLeft);
            yield return new WaitForSeconds(0.8f);
        }
    }

    private JsonData jianglinData;

    /// <summary>
    /// 战斗前需要播放降临动画，所以需要
    /// 播放降临
    /// </summary>
    public void goJianglin()
    {
        // Starts one coroutine per monster, all in parallel, so the sequence lasts as long as the
        // longest skill list. For example, lists of 3 and 1 skills give 3 × 0.8 = 2.4 seconds
        // before round 1 begins.
        int maxCt = 0;
        for (int i = 0; i < jianglinData.Count; i++)
        {
            int pkPostion = int.Parse(jianglinData[i]["pkPostion"].ToString());
            bool isLeft = true;
            if (jianglinData[i]["p"].ToString() == "2")
            {
                isLeft = false;
            }
            StartCoroutine(goJianglin(jianglinData[i]["sk"], pkPostion, isLeft));
            if (maxCt < jianglinData[i]["sk"].Count)
            {
                maxCt = jianglinData[i]["sk"].Count;
            }
        }

        StartCoroutine(jianglinOverForTime(maxCt * 0.8f));
    }

    IEnumerator jianglinOverForTime(float t)
    {
        yield return new WaitForSeconds(t);
        // Resets to round 1, action 0, then starts the action chain.
        huihe = 1;
        gjjc = 0;
        animOver();
    }

    /// <summary>
    /// 执行pk逻辑
    /// </summary>
    /// <param name="bgjData"></param>
    /// <param name="isPlayer2">是否是玩家2</param>
    /// <param name="gjData">攻击的技能数据</param>
    /// <param name="gjP">攻击者的站位</param>
    public void goPking(JsonData bgjData, bool isPlayer2, JsonData gjData, int gjP)
    {
        MC.startAttack(gjP,gjData,bgjData, isPlayer2);
    }

    /// <summary>
    /// 一次动画执行结束
    /// 最多进行6秒的pk动画
    /// </summary>
    public void animOver()
    {
        // Each call does one of three things: ends, pauses or plays one action. Every animation
        // started here must end by raising MC.animOver, which calls this method again and keeps
        // the chain going.
        if (isTiaoGuo)
        {
            pkOver();
            return;
        }

        if (!isGoPkAnim)
        {
            pkStop = true;
            return;
        }
        // All rounds are done once huihe passes pkLogo.Count. With 5 rounds, reaching huihe 6
        // calls pkOver after one second. The round keys are expected to run "1" through Count.
        if (huihe >= pkLogo.Count + 1)
        {
            Invoke("pkOver", 1f);
            return;
        }

        if (huihe > needHuihe)
        {
            skipGm.SetActive(true);
        }

        // If the round still has actions, the next one is played; otherwise round settlement runs.
        if (gjjc < pkLogo[huihe + ""].Count)
        {
            JsonData jd = pkLogo[huihe + ""][gjjc];
            string canAt = jd["canAttact"].ToString();
            // Actions whose canAttact is not "1" are skipped by moving on at once through a
            // recursive call.
            if (canAt != "1")
            {
                gjjc++;
                animOver();
                return;
            }
            string action = jd["action"].ToString();

            // A non-zero isjh sends both summon and attack actions through MC.changeGw instead of
            // their usual animation.
            int isjh = JHJsonUtils.optionInt(jd, "isjh"); 

            //技能
            bool isPlayer2 = false;
            if (jd["p"].ToString() == "2")
            {
                isPlayer2 = true;
            }

            int gjP = int.Parse(jd["gjP"].ToString());
            // The index is advanced before the animation starts, so the callback that follows
            // picks up the next action.
            gjjc++;
            if (action == "zhaohuan") //出现
            {
                if (isjh != 0)
                {
                    StartCoroutine(MC.changeGw(gjP, isjh, null, isPlayer2, jd, true));
                    return;
                }

                StartCoroutine(MC.zhaohuanSkilss(gjP, isPlayer2, jd));
                return;
            }

            // A non-summon action without bgjData ends the battle at once.
            JsonData bgjData = JHJsonUtils.optionJson(jd, "bgjData");

            //人员遭受伤害或者死亡
            if (bgjData == null)
            {
                pkOver();
                return;
            }
            if (isjh != 0)
            {
                StartCoroutine(MC.changeGw(gjP, isjh, bgjData, isPlayer2, jd, false));
                return;
            }
            goPking(bgjData, isPlayer2, jd, gjP);
            
        }
        else
        {
            StartCoroutine(ieHuiHeOver());
        }
        
        
    }

    IEnumerator noSyinShowSkills(JsonData skills, Vector3 ver3)
    {
        // Shows each skill name at the given position, one every 0.8 seconds.
        for (int i = 0; i < skills.Count; i++)
        {
            Debug.Log(skills.ToJson());
            MC.showSkilName(skills[i]["skName"].ToString(), skills[i]["skId"].ToString(),ver3);
            //播放非伤害技能
            yield return new WaitForSeconds(0.8f);
        }
    }

    /// <summary>
    /// 回合技能结算
    /// </summary>
    /// <returns></returns>
    IEnumerator ieHuiHeOver()
    {
        //回合技能结算
        JsonData huiHeData = JHJsonUtils.optionJson(huiHeOverInfo, huihe + "");//_huihe可能大于循环上限
        // Rounds without a settlement entry go straight to the buff expiry check.
        if(huiHeData != null)
        {
            JsonData huiHeSkillInfo = huiHeData["huiHeSkillInfo"];
            int maxCt = 0;
            // Each monster's settlement skills run in parallel, and the coroutine waits 0.8
            // seconds per skill in the longest list.
            for (int i = 0; i < huiHeSkillInfo.Count; i++)
            {
                if (huiHeSkillInfo[i]["sk"].Count > maxCt)
                {
                    maxCt = huiHeSkillInfo[i]["sk"].Count;
                }
                if (huiHeSkillInfo[i]["p"].ToString() == "1")
                {
                    StartCoroutine(noSyinShowSkills(huiHeSkillInfo[i]["sk"], MC.lefts[int.Parse(huiHeSkillInfo[i]["pkPostion"].ToString()) - 1].transform.position));
                }
                else
                {
                    StartCoroutine(noSyinShowSkills(huiHeSkillInfo[i]["sk"], MC.rights[int.Parse(huiHeSkillInfo[i]["pkPostion"].ToString()) - 1].transform.position));
                }
            }
            yield return new WaitForSeconds(0.8f * maxCt);
            //需要删除的BUFF
            JsonData needDeleteBf = huiHeOverInfo[huihe + ""]["needDeleteBf"];
            for (int i = 0; i < needDeleteBf.Count; i++)
            {
                if (needDeleteBf[i]["p"].ToString() == "1")
                {
                    MC.lefts[int.Parse(needDeleteBf[i]["pkPostion"].ToString()) - 1].GetComponent<BuffModel>().buffs[needDeleteBf[i]["bfName"].ToString()].bfCcount = 1;

                }
                else
                {
                    MC.rights[int.Parse(needDeleteBf[i]["pkPostion"].ToString()) - 1].GetComponent<BuffModel>().buffs[needDeleteBf[i]["bfName"].ToString()].bfCcount = 1;
                }
            }
            //回合结束的燃烧
            JsonData duArr = huiHeOverInfo[huihe + ""]["duArr"];
            for (int i = 0; i < duArr.Count; i++)
            {
                zhongdu(duArr[i]);
            }
        }
        //检查回合增益的BUFF是否过期
        for (int i = 0; i < 9; i++)
        {
            Dictionary<string, BuffData> buffs = MC.lefts[i].GetComponent<BuffModel>().buffs;
            List<string> dels = new List<string>();
            List<string> dels2 = new List<string>();
            foreach (var key in buffs.Values)
            {
                if (key.checkBuff())
                {
                    dels.Add(key.buffName);
                }
            }

            for (int j = 0; j < dels.Count; j++)
            {
                buffs.Remove(dels[j]);
            }

            buffs = MC.rights[i].GetComponent<BuffModel>().buffs;

            foreach (var key in buffs.Values)
            {
                if (key.checkBuff())
                {
                    dels2.Add(key.buffName);
                }
            }

            for (int j = 0; j < dels2.Count; j++)
            {
                buffs.Remove(dels2[j]);
            }
        }

        // Advances the round, pops the round label from 3x scale over one second, and waits that
        // second before playing on.
        huihe++;
        gjjc = 0;
        huiheTxt.text = "第 " + huihe + " 回合";
        huiheTxt.transform.DOScale(3, 1).From();
        yield return new WaitForSeconds(1);
        animOver();
    }

    /// <summary>
    /// Delayed start of the action chain, used when there are no descents.
    /// </summary>
    public IEnumerator waitGoPkForT(float waitT=.6f)
    {
        yield return new WaitForSeconds(waitT);
        animOver();
    }
    
    /// <summary>
    /// 回合结束的毒或者血量控制
    /// </summary>
    public void zhongdu(JsonData huiHeOver)
    {
        // Null or empty settlement lists do nothing.
        if (huiHeOver == null)
        {
            return;
        }

        if (huiHeOver.Count <= 0)
        {
            return;
        }
        
        for (int i = 0; i < huiHeOver.Count; i++)
        {
            JsonData jd1 = huiHeOver[i];
            int pkPostion = int.Parse(jd1["pkPostion"].ToString());
            int p = int.Parse(jd1["p"].ToString());

            int shengming = int.Parse(jd1["shengming"].ToString());
            int mofa = int.Parse(jd1["mofa"].ToString());
            string act = jd1["act"].ToString();
            int isZhaoHuan = JHJsonUtils.optionInt(jd1, "isZhaoHuan");

            Slider xueT;
            Slider moT;
            Image model;
            bool isPlayer2 = false;
            // p equal to 1 selects the left side; any other value selects the right.
            if (p == 1) //左边的玩家动画
            {
                xueT = MC.leftXueTiaos[pkPostion - 1];
                moT = MC.leftMoTiaos[pkPostion - 1];
                model = MC.lefts[pkPostion - 1];
            }
            else
            {
                isPlayer2 = true;
                xueT = MC.rightXueTiaos[pkPostion - 1];
                moT = MC.rightMoTiaos[pkPostion - 1];
                model = MC.rights[pkPostion - 1];
            }

            // Mana is set directly with no animation.
            moT.value = mofa;

            // Poison shows damage and plays the death animation when health drops below 1; any
            // other act, such as burning, shows damage only. Entries are staggered by 0.2 seconds
            // each, so the third starts after 0.4 seconds.
            if (act == "zhongdu")
            {
                MC.showShanghai(isPlayer2, jd1["sh"].ToString(), model.rectTransform, xueT, shengming, false, true, i * 0.2f, false, false, 0f, true);
                if (shengming < 1)
                {
                    MC.setDeath(xueT, moT, model, isZhaoHuan,.5f,pkPostion, isPlayer2);
                }
            }
            else //被燃烧了
            {
                MC.showShanghai(isPlayer2, jd1["sh"].ToString(), model.rectTransform, xueT, shengming, false, false, i * 0.2f, false, false, 0f, false);
            }
        }
        
    }

    /// <summary>
    /// 打开功率界面
    /// </summary>
    public void openGongLv()
    {
        // Opens the power dialog inside the battle view for the current stage.
        MaoXianGongLv ml = Resources.Load<MaoXianGongLv>("dialog/maoXianGongLv");
        MaoXianGongLv mm = Instantiate(ml);
        mm.transform.SetParent(pkView.transform, false);
        mm.openGl(currentMaoXianLv.ToString());
    }
}
