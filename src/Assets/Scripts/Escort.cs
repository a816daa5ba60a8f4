/*
 * Shows the escort board. Enabling it requests the players who are currently escorting and
 * replaces the children of parentContent with one animated, randomly placed figure per entry. It
 * also shows the player's own escort time. husong starts an escort at a chosen level, getJiangLi
 * claims its reward, and clicking a figure calls qiangDuo to rob that player. The robbery result
 * starts a fight on PC; one second later a coroutine applies the gold held in tempJinBi, releases
 * the input blocker and reloads the board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class Escort : MonoBehaviour
{
    public UIUtilManager UM;
    public Transform parentContent;
    public GameObject item;
    public Sprite[] xiangSprite;//箱子
    public Text timeTxt;
    /// <summary>
    /// Set by qiangDuo and read by its response handler as the opponent's display name.
    /// </summary>
    private string clickNickName;
    public PKControl PC;
    /// <summary>
    /// Gold total from a won robbery, held until IeShowPaiMing applies it; null means there is
    /// nothing to apply.
    /// </summary>
    private string tempJinBi;
    void OnEnable()
    {
        UM.loding.showLoding();
        init();
    }
    void init()
    {
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getHuSongList, w);
    }
    void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding(); if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络"); return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Removing children by index works here because Destroy takes effect at the end of the
        // frame, so childCount does not shrink during the loop.
        for (int i = 0; i < parentContent.childCount; i++)
        {
            Destroy(parentContent.GetChild(i).gameObject);
        }

        JsonData lists = jd["data"];
        // With no data, the old figures are already gone and the time label is left as it was.
        if (lists == null)
        {
            return;
        }
        if (jd["ishusong"].ToString() == "0")
        {
            timeTxt.text = "您还未开始护送";
        }
        else
        {
            int tm =  JHJsonUtils.optionInt(jd, "tm");
            // tm is minutes escorted, and 60 or more means the reward is waiting: 45 shows "45分钟",
            // while 60 shows the claim text.
            if (tm >= 60)
            {
                timeTxt.text = "待领取奖励";
            }
            else
            {
                timeTxt.text = "护送时间:" + tm + "分钟";
            }
            
        }
        for (int i = 0; i < lists.Count; i++)
        {
            Transform obj = Instantiate(item).transform;
            obj.SetParent(parentContent, false);
            Button objInfo = obj.Find("model").GetComponent<Button>();
            objInfo.image.overrideSprite = JhUtils.getMonseterModel( lists[i]["headGid"].ToString());
            objInfo.image.SetNativeSize();
            // Each figure gets an endless up-and-down scale pulse with its own random period of
            // 0.6 to 0.9 seconds, so the figures do not move in step.
            objInfo.image.rectTransform.DOScaleY(1.03f, Random.Range(0.6f, 0.9f)).SetEase(Ease.InCirc).SetLoops(-1, LoopType.Yoyo);
            // The shadow is sized from the native width before the image is shrunk to 60%: a
            // 200-wide sprite gets a 120-wide shadow and a 120-wide image.
            obj.Find("shadow").GetComponent<RectTransform>().sizeDelta = new Vector2(objInfo.image.rectTransform.sizeDelta.x * 0.6f, 15);
            float posTime = 0;
            // The integer Random.Range excludes its maximum, so about (Count-5)/Count of the
            // figures get a start delay between 2 and Count×2.5 seconds. With 20 entries, that is
            // a 15 in 20 chance of a delay of up to 50 seconds.
            if (Random.Range(0, lists.Count) < lists.Count - 5)
            {
                posTime = Random.Range(2, lists.Count * 2.5f);
            }
            // With five or fewer entries, every figure starts with no delay.
            if (lists.Count <= 5)
            {
                posTime = 0;
            }
            
            // Start positions are random whole numbers from -509 to 508 horizontally and from -202
            // to 104 vertically.
            obj.GetComponent<EscortPersonl>().init(new Vector2(Random.Range(-509, 509), Random.Range(-202, 105)), Random.Range(0.01f, 0.04f),  posTime, lists.Count);
            objInfo.image.rectTransform.sizeDelta = new Vector2(objInfo.image.rectTransform.sizeDelta.x * 0.6f, objInfo.image.rectTransform.sizeDelta.y * 0.6f);

            Text nickName = obj.Find("name").GetComponent<Text>();
            // hsLevel is 1-based: level 1 uses the first box sprite, and a value outside the array
            // throws.
            obj.Find("xiang").GetComponent<Image>().overrideSprite = xiangSprite[int.Parse(lists[i]["hsLevel"].ToString())-1];
            // These values are copied into locals so each click listener sends its own row's uid
            // and name.
            string buid = lists[i]["uid"].ToString();
            string nn = lists[i]["nickName"].ToString();
            nickName.text = "[" + lists[i]["level"] + "]" + nn;
            objInfo.onClick.AddListener(()=> 
            {
                qiangDuo(buid, nn);
            });
        }
    }
    void OnDisable()
    {
        for (int i = 0; i < parentContent.childCount; i++)
        {
            Destroy(parentContent.GetChild(i).gameObject);
        }
    }
    #region 护送
    public void husong(int level)
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        w.AddField("level", JHCodeUtil.Encrypt(level.ToString(), AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(husong_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.huSong, w);
    }
    void husong_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding(); if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络"); return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            UM.dialogisOK.openDialog(jd["msg"].ToString(), "确定", "关闭");
            int tm = JHJsonUtils.optionInt(jd, "tm");
            if (tm >= 60)
            {
                timeTxt.text = "待领取奖励";
            }
            else
            {
                timeTxt.text = "护送时间:" + tm + "分钟";
            }
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }
    #endregion


    public void getJiangLi()
    {
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        hu.resultHandler += new HtppUtil.ResultEvent(getJiangLi_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getHuSongJL, w);
    }
    void getJiangLi_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding(); if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络"); return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The message is shown for every state before the state-specific handling.
        UM.messageRect.showMessage(jd["msg"].ToString());
        // States 3 and 1 both reset the label to "not started"; any other state shows the
        // remaining escort minutes.
        if (jd["state"].ToString() == "3")
        {
            timeTxt.text = "您还未开始护送";
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            // The server's gold total replaces the displayed value rather than being added to it.
            UM.jinBi.text = jd["jinbi"].ToString();
            timeTxt.text = "您还未开始护送";
            UM.playAudio(UM.audioManager.b_god);
            if (jd["wpData"] != null)
            {
                JHDataTools.addUserWuPin(jd["wpData"]);
            }
            return;
        }
        int tm = JHJsonUtils.optionInt(jd, "tm");
        timeTxt.text = "护送时间:" + tm + "分钟";
    }

    #region 抢夺护送
    public void qiangDuo(string quid,string cuNickName)
    {
        clickNickName = cuNickName;
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        w.AddField("quid", JHCodeUtil.Encrypt(quid, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(qiangDuoHuSong_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.qiangDuoHuSong, w);
    }
    void qiangDuoHuSong_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding(); if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络"); return;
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
        PC.currentMaoXianLv = -1;
        string[] names = { UM.nickName.text, clickNickName };
        // Input stays blocked from here until IeShowPaiMing runs one second later.
        UM.pingBi.SetActive(true);
        PC.startPK(jd, names);
        UM.TiLi = jd["tiLi"].ToString();
        // Reset here so that a lost fight leaves the displayed gold unchanged.
        tempJinBi = null;
        if (jd["shengli"].ToString() == "1")
        {
            PC.JL.gameObject.SetActive(true);
            tempJinBi = jd["usJinBi"].ToString();
            PC.JL.expTxt.text = "名望+" + jd["adMingWang"];
            UM.mingWang = jd["mingWang"].ToString();
            PC.JL.jinbiTxt.text = "金币+" + jd["jinbi"].ToString();
        }
        
        StartCoroutine(IeShowPaiMing());
    }

    IEnumerator IeShowPaiMing()
    {
        yield return new WaitForSeconds(1f);
        if (tempJinBi != null)
        {
            UM.jinBi.text = tempJinBi;
        }
        UM.pingBi.SetActive(false);
        init();
    }
    #endregion
}
