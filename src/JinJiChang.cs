/*
 * Runs the arena screen: it lists up to five opponents from the server, shows the player's rank
 * and remaining daily challenges, and starts a fight when an opponent's head is clicked. Awake
 * binds the five slot views and starts an idle tween for each. OnEnable checks the adventure
 * level, resumes the tweens, switches music and calls loadPaiMing, whose handler fills the slots
 * and wires each head to goPK. goPK posts the challenge, and its handler hands the reply to
 * PC.startPK with a callback that calls loadPaiMing again. The clicked opponent's nickname reaches
 * the fight result through direnNickName, which is set just before goPK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class JinJiChang : MonoBehaviour {

    /// <summary>
    /// Five opponent slots in reverse child order: index 0 is the last child of tiaoZhanParent.
    /// </summary>
    private JinjiModel[] Direns;

    public Transform tiaoZhanParent;

    public AudioClip audioJingjiChang;

    public UIUtilManager UM;

    public PKControl PC;

    public GameObject isFirstGM;

    public Text nickName;

    private int TzCount;

    /// <summary>
    /// Holds the idle tweens so OnDisable can pause them and OnEnable can resume them.
    /// </summary>
    private List<Sequence> seqss = new List<Sequence>();

    private string direnNickName = string.Empty;

    public bool haveYinDao;
    public Text pkCount ;
    public Text paiMingTxt;

    void Awake()
    {
        Direns = new JinjiModel[5];

        for (int i = 0; i < 5; i++)
        {
            // Child 0 goes to Direns[4] and child 4 to Direns[0], so tiaoZhanParent needs at least
            // five children.
            Direns[4 - i] = tiaoZhanParent.GetChild(i).GetComponent<JinjiModel>();
            Direns[4-i].gameObject.SetActive(false);
            animAdle(Direns[4-i].headBt.image.rectTransform);
        }
    }

    public void openShop()
    {
        JiFenShop ss = Resources.Load<JiFenShop>("dialog/jiFenShop");
        JiFenShop newJfShop = Instantiate(ss);
        newJfShop.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        newJfShop.initShop();
    }

    public void animAdle(RectTransform img)
    {
        // Each loop squashes the head to 0.98 height and then restores it, with a random
        // half-duration per slot so heads do not bob together; 0.5 s gives a 1 s cycle.
        Sequence s = DOTween.Sequence();
        float tempFloat = UnityEngine.Random.Range(0.3f, 0.8f);
        s.Append(img.DOScale(new Vector3(1f, 0.98f, 1f), tempFloat));
        s.Append(img.DOScale(new Vector3(1f, 1f, 1f), tempFloat));
        s.SetLoops(-1);
        s.Insert(1f, null);
        seqss.Add(s);
    }


    void OnDisable()
    {

        // Restores the default background music and pauses every idle tween.
        UM.playBackMusic(UM.audioManager.bg_Default);
        for (int i = 0; i < seqss.Count; i++)
        {
            seqss[i].Pause();
        }
    }

    void OnEnable()
    {
        // Below level 18 it shows a message and deactivates itself before the tweens, music or
        // request start; deactivating here also runs OnDisable.
        if(UM.maoxianLevel < 18)
        {
            UM.messageRect.showMessage("冒险通过18关后开启竞技场！");
            this.gameObject.SetActive(false);
            return;
        }

       
        for (int i = 0; i < seqss.Count; i++)
        {
            seqss[i].Play();
        }
        nickName.text = UM.nickName.text;
        UM.playBackMusic(audioJingjiChang);
        UM.loding.showLoding();
        loadPaiMing();
    }


    private void loadPaiMing()
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getJinJiChangInfo, form);
    }

    /// <summary>
    /// A network error or null JSON closes the arena screen rather than leaving stale slots up.
    /// </summary>
    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            UM.setActiveForAnim(gameObject, false, 0, true);
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            UM.setActiveForAnim(gameObject, false, 0, true);
            return;
        }
        JsonData opponents = jd["data"];

       
        //清空
        for (int i = 0; i < Direns.Length; i++)
        {
            // Every slot is hidden first, so slots past the number of returned opponents stay
            // hidden.
            Direns[i].gameObject.SetActive(false);
        }

        TzCount = int.Parse(jd["pkCount"].ToString()) ;
        pkCount.text = "本日剩余挑战次数：" + TzCount;
        paiMingTxt.text = "当前排名：" + jd["paiMin"].ToString();
        // Rank is compared as text, so only the exact string "1" shows isFirstGM.
        if (jd["paiMin"].ToString() == "1")
        {
            isFirstGM.SetActive(true);
        }
        else
        {
            isFirstGM.SetActive(false);
        }
        // With no opponent data, the count and rank are still shown but the slots stay hidden.
        if (opponents==null)
        {
            return;
        }
        for (int i = 0; i < opponents.Count; i++)
        {
            // This handler runs again after each fight, so old listeners are removed to keep one
            // goPK per click.
            Direns[i].headBt.onClick.RemoveAllListeners();
            string bid = opponents[i]["uid"].ToString();
            Direns[i].headBt.image.overrideSprite = JhUtils.getMonseterModel(opponents[i]["headGid"].ToString());

            Direns[i].headBt.image.SetNativeSize();

            // bid and tempNickName are declared inside the loop, so each click closure captures
            // its own opponent's values.
            string tempNickName = opponents[i]["nickName"].ToString();
            Direns[i].nameTxt.text = tempNickName;
            Direns[i].shiWuLian.text = opponents[i]["level"].ToString();
            Direns[i].paiMing.text = "排名:" + opponents[i]["paiMin"].ToString();
            // The fifth slot, index 4, gets an extra suffix on its rank label.
            if (i == 4)
            {
                Direns[i].paiMing.text = Direns[i].paiMing.text + "(越级)";
            }
            Direns[i].gameObject.SetActive(true);
            Direns[i].headBt.onClick.AddListener(delegate()
            {
                direnNickName = tempNickName;
                goPK(bid);
            });
        }

        // The intro dialogue runs only with at least one opponent, adventure level exactly 19 and
        // haveYinDao set; clearing the flag first stops later reloads from repeating it.
        if (opponents.Count > 0 && UM.maoxianLevel == 19 && haveYinDao)
        {
            haveYinDao = false;
            List<TalkContentModel> cms = new List<TalkContentModel>();
            cms.Add(new TalkContentModel() { nickName = "指引者", content = "在竞技场你可以挑战其他玩家的阵容，挑战胜利会有大量经验和积分奖励，失败也有部分经验和金币", headId = "2", isLeft = false });
            cms.Add(new TalkContentModel() { nickName = "指引者", content = "每日<color=yellow>21点</color>结算排名，发放奖励。排名越前奖励越丰厚", headId = "2", isLeft = false });
            cms.Add(new TalkContentModel() { nickName = "指引者", content = "接下来我们挑战一下其他支配者", headId = "2", isLeft = false });
            AppGlobal.UM.TK.startTk(cms, delegate() {
                UnityAction eventFirst = null;
                eventFirst = delegate()
                {
                    AppGlobal.UM.newPlayerGuide.clearClick(eventFirst, false);
                };
                // After the dialogue, the guide points at the first slot's head; eventFirst refers
                // to itself so the guide can remove it once clicked.
                AppGlobal.UM.newPlayerGuide.addEvent2(Direns[0].headBt, eventFirst, 0.13f);
            });
        }
    }

    private void goPK(string bid)
    {
        PC.currentMaoXianLv = -1;
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        // The opponent uid is sent through JHCodeUtil.Encrypt with AppGlobal.MMKey.
        form.AddField("bid",  JHCodeUtil.Encrypt(bid,AppGlobal.MMKey));
        hu.resultHandler += goPK_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.jinJiChangPk, form);
    }


    /// <summary>
    /// Unlike the ranking handler, failures here only show a message and leave the arena open.
    /// </summary>
    private void goPK_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        UM.pingBi.SetActive(true);
        // The local count drops by one and stops at zero; the server's value replaces it when
        // loadPaiMing runs from the fight callback.
        TzCount--;
        if (TzCount < 0)
        {
            TzCount = 0; 
            
        }
        pkCount.text = "本日剩余挑战次数：" + TzCount;
        // Names go to the fight with the player first and the opponent second.
        string[] pkNicks = { UM.nickName.text, direnNickName };
        PC.JL.gameObject.SetActive(true);
        PC.updateMonExp(jd["newMos"]);
        UM.jinBi.text = jd["usJinBi"].ToString();
        PC.JL.expTxt.text = "经验+" + jd["exp"].ToString();
        PC.JL.jinbiTxt.text = "积分+" + jd["jf"].ToString();
        PC.startPK(jd,pkNicks,delegate ()
            {
                loadPaiMing();
            }, -1, 0);

        // pingBi, switched on above, is switched off one second later by IeShowPaiMing.
        StartCoroutine(IeShowPaiMing());
    }


    private IEnumerator IeShowPaiMing()
    {
        yield return new WaitForSeconds(1);
        UM.pingBi.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void showDefendUI(Transform t)
    {
        // The parent transform is handed to UM before it instantiates the defendUI prefab.
        AppGlobal.UM.setParent(t);
        AppGlobal.UM.instenceGm("dialog/defendUI");
    }
}
