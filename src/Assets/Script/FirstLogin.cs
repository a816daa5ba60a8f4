/*
 * Runs the first-time role screen: the player browses five starter creatures, reads each race
 * description, and sends a nickname with the chosen creature to the server. OnEnable starts a
 * guide dialogue. Awake and Start fill the model images and icon buttons, and start a looping
 * breathing scale on the creature at index 1. selectMon swaps the showcased creature with tweens
 * and slides the info panel out and back to change its text, while isMoving blocks new picks until
 * the swap ends. submitNickName checks the name and posts it with currentIndexMo, and
 * hu_resultHandler loads the returned monsters and opens the scene window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class FirstLogin : MonoBehaviour
{
    public InputField nickNameTxt;
    public Image[] selectItemGms;
    /// <summary>
    /// Image currently showcased. It starts as selectItemGms[1] and is replaced only when a swap
    /// tween completes.
    /// </summary>
    Image currentImg;
    RectTransform comeMon;
    RectTransform returnMon;
    public GameObject scenceWindow;
    public GameObject loginGm;
    public GameObject enSurePanel;
    Transform infoPanel;
    /// <summary>
    /// Looping breathing tween on the showcased creature. It is killed before each swap so it stops
    /// rescaling the creature being sent back.
    /// </summary>
    Tween huXiT;
    public GameObject comeEffect;

    /// <summary>
    /// Index sent to the server as selectId. It defaults to 1, the creature preselected in Awake.
    /// </summary>
    int currentIndexMo = 1;

    void OnEnable()
    {
        // Five guide lines, handed to the talk system in this order each time the object is
        // enabled.
        var talks = new List<TalkContentModel>();
        talks.Add(new TalkContentModel() { nickName = "指引者", content = "这里除了能力强大的战斗生物，还存在着另外一个特殊群体。", headId = "2", isLeft = false });
        talks.Add(new TalkContentModel() { nickName = "指引者", content = "这便是你们【支配者】。", headId = "2", isLeft = false });
        talks.Add(new TalkContentModel() { nickName = "指引者", content = "【支配者】可以支配岛屿上的生物灵魂，让生物迅速成长。", headId = "2", isLeft = false });
        talks.Add(new TalkContentModel() { nickName = "指引者", content = "拥有大智慧的【支配者】还可以驯服岛上的传说生物，登上食物链顶峰。", headId = "2", isLeft = false });
        talks.Add(new TalkContentModel() { nickName = "指引者", content = "好了，这是你作为【支配者】的第一天，快挑选你的第一只支配生物然后开始冒险之旅吧！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(talks);
    }

    /// <summary>
    /// Set at the start of selectMon and cleared in the incoming tween's OnComplete, so clicks
    /// during the 0.4 s swap are ignored.
    /// </summary>
    bool isMoving;
    public AudioClip[] moSounds;
    public Image[] choiceBtList;
    RectTransform oldChoiceBt;
    RectTransform newChoiceBt;

    void Awake()
    {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_login, 1);
        // Index 1 is the default pick, matching nowMon and currentIndexMo, and its description is
        // filled before the first frame.
        currentImg = selectItemGms[1];
        updateDes(1);
        // Child named info of the confirmation panel; selectMon slides it horizontally while
        // changing descriptions.
        infoPanel = enSurePanel.transform.Find("info");
    }

    void Start()
    {
        GameObject.Find("Window/login/background/bg/Image/flower/Particle System").gameObject.SetActive(false);
        // Slots 0 to 4 receive models for ids 1, 10, 8, 14 and 50, and the icons below use the
        // same order, so one index means the same creature in selectItemGms, choiceBtList,
        // moSounds and raceImgSprites.
        selectItemGms[0].overrideSprite = JhUtils.getMonseterModel("1");
        selectItemGms[1].overrideSprite = JhUtils.getMonseterModel("10");
        selectItemGms[2].overrideSprite = JhUtils.getMonseterModel("8");
        selectItemGms[3].overrideSprite = JhUtils.getMonseterModel("14");
        selectItemGms[4].overrideSprite = JhUtils.getMonseterModel("50");

        choiceBtList[0].overrideSprite = JhUtils.getMonseterIcon("1");
        choiceBtList[1].overrideSprite = JhUtils.getMonseterIcon("10");
        choiceBtList[2].overrideSprite = JhUtils.getMonseterIcon("8");
        choiceBtList[3].overrideSprite = JhUtils.getMonseterIcon("14");
        choiceBtList[4].overrideSprite = JhUtils.getMonseterIcon("50");

        // Yoyo-loops the y scale toward 1.23 over 1 s while keeping the current x scale, so the
        // showcased creature appears to breathe.
        huXiT = currentImg.rectTransform.DOScale(new Vector3(currentImg.rectTransform.localScale.x, 1.23f, 1), 1).SetLoops(-1, LoopType.Yoyo);
        newChoiceBt = choiceBtList[1].rectTransform;

        // World position of the showcase slot, captured once; each chosen creature is moved here
        // with DOMove.
        ShowMonPlace = selectItemGms[1].rectTransform.position;
    }

    public Vector3 ShowMonPlace;
    /// <summary>
    /// Local position the next returned creature moves to. After each swap it takes the incoming
    /// creature's former position, so the two trade places.
    /// </summary>
    public Vector3 oldMonPlace = new Vector3(94, 60, 0);
    int nowMon = 1;

    public void selectMon(int index)
    {
        // Picking the creature already shown, or clicking while a swap runs, does nothing. index
        // must lie within all five parallel arrays.
        if (index == nowMon || isMoving)
        {
            return;
        }
        isMoving = true;
        // Turning the effect off and then on re-enables it, so it replays even if it was already
        // active.
        comeEffect.SetActive(false);
        comeEffect.SetActive(true);

        var audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.Stop();
        audioSource.clip = moSounds[index];
        audioSource.Play();
        currentIndexMo = index;
        nowMon = index;

        oldChoiceBt = newChoiceBt;
        newChoiceBt = choiceBtList[index].GetComponent<RectTransform>();

        huXiT.Kill();

        // The previous button fades to gray and shrinks to 0.8, and the new one returns to white
        // at full size, both over 0.2 s.
        oldChoiceBt.GetComponent<Image>().DOColor(new Color(0.509803939f, 0.509803939f, 0.509803939f, 1), 0.2f);
        oldChoiceBt.Find("Image").GetComponent<Image>().DOColor(new Color(0.509803939f, 0.509803939f, 0.509803939f, 1), 0.2f);
        oldChoiceBt.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.2f);

        newChoiceBt.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.2f);
        newChoiceBt.Find("Image").GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.2f);
        newChoiceBt.DOScale(new Vector3(1f, 1f, 1f), 0.2f);

        comeMon = selectItemGms[index].rectTransform;
        returnMon = currentImg.rectTransform;
        returnMon.DOLocalMove(oldMonPlace, 0.4f);

        returnMon.GetComponent<Image>().DOColor(new Color(0.43137255f, 0.43137255f, 0.43137255f, 1), 0.4f);
        // The returned creature's x scale is quartered and the incoming one's is multiplied by 4,
        // so an image alternates between two sizes: an x of 1 becomes 0.25 on return and 1 again
        // when chosen later. The y scale is set directly to 0.3 or 1.2.
        returnMon.DOScale(new Vector3(returnMon.localScale.x * 0.25f, 0.3f, 1), 0.4f);
        returnMon.Find("Text").gameObject.SetActive(false);

        // Read after returnMon starts moving but before comeMon moves, so the next return goes to
        // the slot the incoming creature left.
        oldMonPlace = comeMon.localPosition;

        // Only when the move finishes does the incoming creature become currentImg, unlock
        // selection and start its own breathing loop.
        comeMon.DOMove(ShowMonPlace, 0.4f).OnComplete(() =>
           {
               currentImg = selectItemGms[index];
               isMoving = false;
               huXiT = comeMon.DOScale(new Vector3(comeMon.localScale.x, 1.23f, 1), 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
           });

        comeMon.DOScale(new Vector3(comeMon.localScale.x * 4, 1.2f, 1), 0.4f);
        comeMon.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.4f);
        comeMon.Find("Text").gameObject.SetActive(true);

        Sequence s = DOTween.Sequence();
        // The panel slides to x -900 in 0.2 s, changes its text while out of view, then slides
        // back to -450.
        Tweener t1 = infoPanel.DOLocalMoveX(-900f, 0.2f).SetEase(Ease.InSine).OnComplete(() => { updateDes(index); });
        s.Append(t1);

        t1 = infoPanel.DOLocalMoveX(-450f, 0.2f).SetEase(Ease.OutSine);
        s.Append(t1);
    }

    public void submitNickName()
    {
        // The trimmed text is written back to the field, so the length check and the sent name
        // match what is shown. Names of 2 to 6 characters pass.
        nickNameTxt.text = nickNameTxt.text.Trim();
        if (nickNameTxt.text.Length < 2 || nickNameTxt.text.Length > 6)
        {
            AppGlobal.UM.messageRect.showMessage("勇士，你的名字应该大于2个字符小于6位");
            return;
        }
        // A non-null result is a rejection message, which is shown instead of sending.
        string checkStr = JhUtils.checkZString(nickNameTxt.text);
        if (checkStr != null)
        {
            AppGlobal.UM.messageRect.showMessage(checkStr);
            return;
        }
        AppGlobal.UM.loding.showLoding();

        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        // Both fields are encrypted with MMKey, which Login derives from the session cookie, so
        // this needs a completed login.
        wf.AddField("selectId", JHCodeUtil.Encrypt(currentIndexMo.ToString(), AppGlobal.MMKey));
        wf.AddField("nickName", JHCodeUtil.Encrypt(nickNameTxt.text, AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.setNickName, wf);
    }
    void hu_resultHandler(WWW www, JsonData jd)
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
        // The server message is shown whatever the state, but only state 1 applies the result.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            JsonData mos = jd["mos"];
            // On success the returned monsters, nickname and head id are stored, the scene window
            // opens, and the login object is destroyed after 2 seconds.
            JHDataTools.initAllMonsters(mos);
            AppGlobal.UM.nickName.text = nickNameTxt.text;
            AppGlobal.UM.HeadId = jd["headGid"].ToString();
            AppGlobal.UM.messageRect.showMessage("欢迎回来," + AppGlobal.UM.nickName.text);
            AppGlobal.UM.setActiveForAnim(scenceWindow, true, 0);
            JhSDKUtils.doSetData("createrole");
            Destroy(loginGm, 2);
        }
    }

    public UnityEngine.UI.Text raceText;
    public UnityEngine.UI.Text desOfRaceText;
    public UnityEngine.UI.Image raceImg;
    public Sprite[] raceImgSprites;
    void updateDes(int index)
    {
        // raceImgSprites is indexed directly, so it needs an entry for every index selectMon may
        // pass.
        raceImg.overrideSprite = raceImgSprites[index];
        // Indices 0 to 3 have their own text; default covers index 4 and any other value.
        switch (index)
        {
            case 0: raceText.text = "兽族"; desOfRaceText.text = "兽族战士技能偏重物理能力,有前排的肉也有攻击较高的物理输出,适合新人。\n\n<color=#22D700FF>特点：<color=yellow>额外暴击+3%;\n</color>简单，暴力，脑力需求值较低</color>"; break;
            case 1: raceText.text = "亡灵"; desOfRaceText.text = "亡灵偏会使用毒,切后排,魔法攻击,擅长各种减益BUFF，制造混乱，反间计等！强大的【不死尸魂】使得他们不会轻易的死亡。\n\n<color=#22D700FF>特点：<color=yellow>额外魔法值+15;</color>\n技能套路多，搭配需求高，脑子需求值极高</color>"; break;
            case 2: raceText.text = "巨岩"; desOfRaceText.text = "巨岩偏重物理防守，属于肉盾类型,输出一般,前排的佼佼者，但是特别该种族大多的生物都惧怕魔法攻击。\n\n<color=#22D700FF>特点：<color=yellow>额外生命值10%;</color>\n简单，坚硬，脑力需求值较低</color>"; break;
            case 3: raceText.text = "娜迦"; desOfRaceText.text = "娜迦种族偏重魔法输出,大部分魔法输出,面对高护甲的敌人物理输出打不动的时候，娜迦种族的魔法技能就是他们的克星。\n\n<color=#22D700FF>特点：<color=yellow>额外特攻+5%;</color>\n极高的魔法伤害能力，但这往往需要冒险者们更强健的大脑去搭配她们！</color>"; break;
            default: raceText.text = "精灵"; desOfRaceText.text = "精灵偏重辅助，大部分技能是辅助技能，加血,加攻击各种增益buff让他们非常强大的后排辅助。\n\n<color=#22D700FF>特点：<color=yellow>额外触发率+5%;</color>\n好的辅助在脑力值到120的玩家手里就是一个纵横天下，搭配需求高。智力过低的玩家请勿选择</color>"; break;
        }
    }
}
