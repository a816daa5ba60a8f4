/*
 * Runs the draw screen for gene and equipment draws, each as a single draw or ten at once.
 * Enabling the object asks the server for free-draw timers and pity counters and writes them into
 * the title and counter texts. An Open method stores the draw kind in currentType and posts it.
 * The shared result handler branches on that stored kind to play either the single reveal or the
 * ten-item reveal coroutines. Close1 hides and repositions the fixed single-draw objects, while
 * Close10 destroys whatever the ten-item reveal created.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Extract : MonoBehaviour
{
    public Image imageJiYin;
    public Image imageZhuangBei;
    public GameObject jiYinModel;
    public GameObject zhuangBeiModel;
    public GameObject effect1;
    public GameObject effect2;
    public GameObject info;
    public Button ok;
    public GameObject jiYinGroupEffect;
    public Transform imageGroup;
    public GameObject effect3;
    public GameObject modelJiYinPre;
    public GameObject modelZhuangBeiPre;


    /// <summary>
    /// Every effect and model instantiated for a ten-item reveal is added here; Close10 destroys
    /// them all and empties the list, and nothing else removes entries.
    /// </summary>
    private List<GameObject> recoveryList=new List<GameObject>();
    private Sequence sq;
    /// <summary>
    /// Holds the most recent tweener; after a single reveal this is the endless bobbing loop, which
    /// Close1 kills.
    /// </summary>
    private Tweener t;
    public GameObject cxtractGm;
    /// <summary>
    /// Static, so it is shared by all instances; the ten-draw branch fills it with the first ten
    /// children of imageGroup, and Start10Effect, Show10Model and Close10 read it, so imageGroup
    /// needs at least ten children.
    /// </summary>
    private static Transform[] Image10List = new Transform[10];
    private Button jiYinBt;
    private Button zhuangBeiBt;
    public Text zbCt;
    public Text jyCt;
    public Text title1;
    public Text title2;
    public Text resultTitleTxt;
    public Text resultShuXingTxt;
    public AudioClip audioXiaJiang;
    public AudioClip audioBao;
    public AudioClip audioOk;
    /// <summary>
    /// Set by Open1Extract or Open10Extract before the request and read by
    /// chouQuJiYin_resultHandler to choose the reveal; it is never reset after a draw.
    /// </summary>
    private string currentType=string.Empty;

    private void Awake()
    {
        this.zhuangBeiBt = this.transform.Find("firstLayer/zhuangBei/fightBtn").GetComponent<Button>();
        // Tapping either draw button removes the hint marker that the info reply attaches to that
        // title when the draw is free.
        this.zhuangBeiBt.onClick.AddListener(() => { AppGlobal.UM.DestoryTipsHas(this.title2.transform); });
        this.jiYinBt = this.transform.Find("firstLayer/jiYin/fightBtn").GetComponent<Button>();
        this.jiYinBt.onClick.AddListener(() => { AppGlobal.UM.DestoryTipsHas(this.title1.transform); });

    }
    /// <summary>
    /// Runs when the object becomes active, and chouQuJiYin_resultHandler also calls it directly
    /// after each single draw so the timers and counters refresh.
    /// </summary>
    private void OnEnable()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        htppUtil.resultHandler += new HtppUtil.ResultEvent(getChouQuInfo_resultHandler);
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.getChouQuInfo, form);

    }
    private void getChouQuInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();

        // A network error, missing JSON and state "2" all clear the guide's firstJiYin flag and
        // leave every text unchanged.
        if (www.error!=null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            AppGlobal.UM.newPlayerGuide.firstJiYin =false;
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            AppGlobal.UM.newPlayerGuide.firstJiYin = false;
            return;
        }

        if (jd["state"].ToString() == "2")
        {
            AppGlobal.UM.newPlayerGuide.firstJiYin = false;
            return;
        }
        // The guide's gene-draw step is completed only on a successful reply, and only once,
        // because the flag is cleared right after.
        if (AppGlobal.UM.newPlayerGuide.firstJiYin)
        {
            AppGlobal.UM.newPlayerGuide.jiyinChouQuOver();
            AppGlobal.UM.newPlayerGuide.firstJiYin = false;
        }
        // A value of 24 or more marks the draw free and adds a hint marker; otherwise the
        // remaining hours are shown, e.g. 20 gives 24 - 20 = 4.
        int lastJytime = int.Parse(jd["data"]["jy"].ToString());
        if (lastJytime >= 24)
        {
            title1.text = "本次免费";
            AppGlobal.UM.ShowTipsHas(title1.transform, new Vector3(65f, -54, 0), Vector3.one);
        }
        else{
            title1.text = (24 - lastJytime)+"小时后免费";
        }
        int lastZbtime = int.Parse(jd["data"]["zb"].ToString());
        if (lastZbtime >= 24)
        {
            title2.text = "本次免费";
            AppGlobal.UM.ShowTipsHas(title2.transform, new Vector3(65f, -54, 0), Vector3.one);
        }
        else {
            title2.text = (24 - lastZbtime) + "小时后免费";
        }


        // The counts become draws left before the guarantee by subtracting from 10: a count of 7
        // leaves 3, and 10 or more gives zero or less, which shows the red message instead.
        int cs1 = int.Parse(jd["data"]["zbCt"].ToString());
        int cs2 = int.Parse(jd["data"]["jyCt"].ToString());
        cs1 = 10 - cs1;
        cs2 = 10 - cs2;
        if (
            cs1<=0)
        {
            this.zbCt.text = "<size=30><color=red>本次提取至少S</color></size>";
        }
        else
        {
            this.zbCt.text = "再提取" + cs1 + "次至少S";
        }
        if (cs2 <= 0)
        {
            this.jyCt.text = "<size=30><color=red>本次提取必出稀有</color></size>";
        }
        else
        {
            this.jyCt.text = "再提取" + cs2 + "次必出稀有";
        }

    }
    /// <summary>
    /// Stores the single-draw kind and sends it encrypted with AppGlobal.MMKey in the "type" field,
    /// then wires Close1 to ok before the reply arrives.
    /// </summary>
    public void Open1Extract(bool isJiYinExtract)
    {

        if (isJiYinExtract)
        {
            
            currentType = "jiYin1";
        }
        else
        {
            currentType = "zhuangBei1";
        } 
        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();

        WWWForm form = new WWWForm();
        htppUtil.resultHandler += new HtppUtil.ResultEvent(chouQuJiYin_resultHandler);
        form.AddField("type", JHCodeUtil.Encrypt(currentType,AppGlobal.MMKey ));
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.chouQuJiYin, form);
        this.ok.onClick.AddListener(Close1);
        AppGlobal.UM.playAudio(audioXiaJiang,false);
    }
    //抽取结果都反回这个事件
    private void chouQuJiYin_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        // Both Open methods route their replies here, and currentType decides how the reply is
        // shown.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        //钻石不足
        if (jd["state"].ToString() == "2")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            AppGlobal.UM.dialogisOK.openDialog("钻石不足，是否前往充值？", "充值", "放弃",
                () => { AppGlobal.UM.setActiveForAnim(GameObject.Find("Window/dialog/chongzhi"),true,0,true); }, null);
        }
        else if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            // During adventure level 1 the guide points the player at the close button after this
            // message.
            if (AppGlobal.UM.maoxianLevel==1)
            {
                AppGlobal.UM.newPlayerGuide.addEvent2(GameObject.Find("Window/dialog/jiYinTiQu(Clone)/firstLayer/close").GetComponent<Button>(),AppGlobal.UM.newPlayerGuide.mapClick,0.13f);
                
            }
        }
        else
        {
            // For any other state, the diamond total and the new items are applied before the
            // reveal; single draws read only the first entry of wps.
            this.cxtractGm.SetActive(true);
            AppGlobal.UM.zuanShi.text = jd["zuanShi"].ToString();
            JHDataTools.addUserWuPins(jd["wps"]);

            switch (currentType)
            {
                
                case "jiYin1":
                    SetModelSize(this.jiYinModel, jd["wps"][0]["gwIdJh"].ToString());
                    StartCoroutine(Start1Effect(this.imageJiYin, jiYinModel));
                    resultTitleTxt.text = "恭喜你获得了 - <color=#00FF0CFF>"+jd["wps"][0]["name"].ToString() +"</color> 基因";
                    resultShuXingTxt.text= JHDataTools.getZhuangBeiShuXing(JHDataTools.getWuPinObj(jd["wps"][0]));
                    // Re-requesting the info here updates the timers and counters to include the
                    // draw just made.
                    OnEnable();
                    break;
                case "zhuangBei1":

                    GetZhuangBei(this.zhuangBeiModel, jd["wps"][0]["wupinId"].ToString());
                    StartCoroutine(Start1Effect(this.imageZhuangBei, zhuangBeiModel));
                    resultTitleTxt.text = "恭喜你获得了<color=red>" + JhDataInfo.getZhuangBeiPinJi(int.Parse(jd["wps"][0]["wpLevel"].ToString())) + "</color>级装备 - <color=#00FF0CFF>" + jd["wps"][0]["name"].ToString() + "</color>";
                    resultShuXingTxt.text = JHDataTools.getZhuangBeiShuXing(JHDataTools.getWuPinObj(jd["wps"][0]));
                    OnEnable();
                    break;
                case "jiYin10":
                    this.cxtractGm.SetActive(true);
                    this.imageGroup.gameObject.SetActive(true);
                    // Each of the ten slots gets the gene card sprite and its own group effect;
                    // the reply must hold at least ten entries because Start10Effect indexes wps
                    // up to 9.
                    for (int i = 0; i < 10; i++)
                    {
                        Image10List[i] = this.imageGroup.GetChild(i);
                        Image10List[i].GetComponent<Image>().overrideSprite = this.imageJiYin.sprite;
                        GameObject effect = Instantiate(this.jiYinGroupEffect);
                        effect.transform.SetParent(Image10List[i], false);
                        this.recoveryList.Add(effect);

                    }
                    StartCoroutine(Start10Effect(true, jd["wps"]));
                    // Open10Extract has already added Close1, so tapping ok after a ten draw runs
                    // both Close1 and Close10.
                    this.ok.onClick.AddListener(Close10);
                    break;

                case "zhuangBei10":
                    this.cxtractGm.SetActive(true);
                    this.imageGroup.gameObject.SetActive(true);
                    for (int i = 0; i < 10; i++)
                    {
                        Image10List[i] = this.imageGroup.GetChild(i);
                        // Uses the equipment card sprite but the same jiYinGroupEffect prefab as
                        // the gene branch.
                        Image10List[i].GetComponent<Image>().overrideSprite = this.imageZhuangBei.sprite;
                        GameObject effect = Instantiate(this.jiYinGroupEffect);
                        effect.transform.SetParent(Image10List[i], false);
                        this.recoveryList.Add(effect);
                    }
                    StartCoroutine(Start10Effect(false, jd["wps"]));
                    this.ok.onClick.AddListener(Close10);
                    break;
            }
        }

    }


    public void Open10Extract(bool isJiYinExtract)
    {

        if (isJiYinExtract)
        {
            currentType = "jiYin10";
            
        }
        else
        {
            currentType = "zhuangBei10";
            
        }



        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil= new HtppUtil();
        WWWForm form = new WWWForm();
        htppUtil.resultHandler += new HtppUtil.ResultEvent(chouQuJiYin_resultHandler);
        form.AddField("type",JHCodeUtil.Encrypt(currentType,AppGlobal.MMKey) );
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.chouQuJiYin, form);
        // Close1 is registered here as well; the ten-draw branch adds Close10 beside it once the
        // reply succeeds.
        this.ok.onClick.AddListener(Close1);
        AppGlobal.UM.playAudio(audioXiaJiang, false);
    }





    /// <summary>
    /// Timeline: the card drops to y -55 over 3 s and returns to 0 over 1 s. At 3.7 s effect2
    /// starts. At 4.8 s the sound plays and the card gives way to the model and info. The model's
    /// first child shows at 5.4 s and ok appears at 5.9 s.
    /// </summary>
    IEnumerator Start1Effect(Image img,GameObject resultModel)
    {
        img.gameObject.SetActive(true);
        effect1.SetActive(true);
        sq= DOTween.Sequence();
        t= img.rectTransform.DOLocalMoveY(-55,3).SetEase(Ease.OutSine);
        sq.Append(t);
        t= img.rectTransform.DOLocalMoveY(0, 1).SetEase(Ease.Flash);
        sq.Append(t);
        yield return new WaitForSeconds(3.7f);
        effect2.SetActive(true);
        yield return new WaitForSeconds(1.1f);
        AppGlobal.UM.playAudio(audioBao, false);
        img.gameObject.SetActive(false);
        resultModel.SetActive(true);
        info.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        resultModel.transform.GetChild(0).gameObject.SetActive(true);
        

        // Endless yoyo between the current y and -30 every 2 seconds, stored in t so Close1 can
        // stop it.
        t = resultModel.transform.DOLocalMoveY(-30, 2).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
        yield return new WaitForSeconds(0.5f);
        ok.gameObject.SetActive(true);
        AppGlobal.UM.playAudio(audioOk, false);
        // During adventure level 1 the guide is attached to the ok button once it is visible.
        if (AppGlobal.UM.maoxianLevel==1)
        {
            AppGlobal.UM.newPlayerGuide.addEvent2(GameObject.Find("Window/dialog/jiYinTiQu(Clone)/extract/ok").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.jiyinChouBtOver2, 0.13f);
        }
    }
    /// <summary>
    /// Cards are shown 0.2 s apart, then after 1 s each card in turn gets a burst effect, and 0.35
    /// s later its model coroutine starts and the card hides.
    /// </summary>
    IEnumerator Start10Effect(bool isJiYin,JsonData wpData)
    {
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 10; i++)
        {
            Image10List[i].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            // The move is relative to the card's current position; Close10 moves it 500 back up,
            // so positions only return to their start if each ten reveal ends in Close10.
            Image10List[i].DOLocalMoveY(Image10List[i].localPosition.y - 500, 1.1f).SetEase(Ease.OutSine);
        }
        yield return new WaitForSeconds(1);
        for (int i = 0; i < 10; i++)
        {
            GameObject effect3Go = Instantiate(effect3);
            effect3Go.transform.SetParent(imageGroup, false);
            effect3Go.transform.position = Image10List[i].position;
            this.recoveryList.Add(effect3Go);
            
            yield return new WaitForSeconds(0.35f);
            // Show10Model runs as its own coroutine, so the loop keeps stepping to the next card
            // while this model waits to appear.
            StartCoroutine(Show10Model(i,isJiYin, wpData[i]));
            Image10List[i].gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(1.5f);
        // The 1.5 s wait outlasts the 0.65 s + 0.1 s delay of the last model, so ok shows after
        // every model is visible.
        this.ok.gameObject.SetActive(true);
        AppGlobal.UM.playAudio(audioOk, false);
    }
    IEnumerator Show10Model(int piceNum,bool isJiYIn,JsonData wpData)
    {
        GameObject modelGo;
        if (isJiYIn)
        {
            modelGo = Instantiate(this.modelJiYinPre);
            modelGo.transform.GetComponentInChildren<Text>().text = wpData["name"].ToString();
            SetModelSize(modelGo, wpData["gwIdJh"].ToString());
        }
        else
        {
            modelGo = Instantiate(this.modelZhuangBeiPre);
            modelGo.transform.GetComponentInChildren<Text>().text = wpData["name"].ToString();
            GetZhuangBei(modelGo, wpData["wupinId"].ToString());
        }
        modelGo.transform.SetParent(this.imageGroup, false);
        modelGo.transform.position = Image10List[piceNum].position;
        this.recoveryList.Add(modelGo);
        yield return new WaitForSeconds(0.65f);
        AppGlobal.UM.playAudio(audioBao, false);
        if (isJiYIn)
        {
            // Gene models get an extra 60-unit shift on both axes over 0.05 s; equipment models
            // stay at their card's spot.
            modelGo.transform.DOLocalMoveX(modelGo.transform.localPosition.x + 60, 0.05f);
            modelGo.transform.DOLocalMoveY(modelGo.transform.localPosition.y + 60, 0.05f);
        }
        
        modelGo.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        // Integer Range excludes its upper bound, so the value is 9 to 19, giving bob periods from
        // 0.9 to 1.9 s so the models drift out of step.
        int randonTime = UnityEngine.Random.Range(9, 20);
        modelGo.transform.DOLocalMoveY(modelGo.transform.localPosition.y - 7, randonTime / 10f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    public void Close1()
    {
        this.cxtractGm.SetActive(false);
        this.info.SetActive(false);
        this.ok.gameObject.SetActive(false);
        this.jiYinModel.SetActive(false);
        this.zhuangBeiModel.SetActive(false);

        // Kill(false) stops the tween without jumping to its end; the fixed positions written
        // below then restore the start layout of images at y 450 and models at y -10.
        this.t.Kill(false);
        this.effect1.SetActive(false);
        this.effect2.SetActive(false);
        this.imageJiYin.transform.localPosition = new Vector3(6, 450, 0);
        this.jiYinModel.transform.localPosition = new Vector3(6, -10, 0);
        this.jiYinModel.transform.GetChild(0).gameObject.SetActive(false);
        this.imageZhuangBei.transform.localPosition = new Vector3(6, 450, 0);
        this.zhuangBeiModel.transform.localPosition = new Vector3(6, -10, 0);
        this.zhuangBeiModel.transform.GetChild(0).gameObject.SetActive(false);

        this.ok.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// Only the ten-item objects are handled here; resetting the single-draw objects is left to
    /// Close1, which runs on the same ok tap.
    /// </summary>
    private void Close10()
    {
        this.cxtractGm.SetActive(false);
        this.ok.gameObject.SetActive(false);
        this.ok.onClick.RemoveAllListeners();
        for (int i = 0; i < recoveryList.Count; i++)
        {
            Destroy(recoveryList[i]);
        }
        recoveryList.Clear();
        for (int i = 0; i < 10; i++)
        {
            // Undoes the 500-unit drop from Start10Effect in 0.1 s.
            Image10List[i].DOLocalMoveY(Image10List[i].localPosition.y + 500, 0.1f);
        }

    }
    /// <summary>
    /// Uses the sprite at its native size scaled to 90%, e.g. 200x300 becomes 180x270.
    /// </summary>
    private void SetModelSize(GameObject model,string modelNum)
    {
        Image image = model.GetComponent<Image>();
        image.overrideSprite = JhUtils.getMonseterModel(modelNum);
        image.SetNativeSize();
        image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.9f, image.rectTransform.sizeDelta.y * 0.9f);
    }
    /// <summary>
    /// Only swaps the icon sprite; the Image keeps its existing size.
    /// </summary>
    private void GetZhuangBei(GameObject model,string modelNum)
    {
        Image image = model.GetComponent<Image>();
        image.overrideSprite = JhUtils.getWuPiIcon(modelNum, false);
    }

    /// <summary>
    /// Removes the hint marker from the main-screen entry, sets the "jYResult" red-point value to
    /// "0", then destroys this screen through UM.
    /// </summary>
    public void exit() {
        GameObject g = GameObject.Find("Window/ScenceWinowMain/itemScroll/tiqu");
        AppGlobal.UM.DestoryTipsHas(g.transform);
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("jYResult","0");
        AppGlobal.UM.destroyGm(gameObject);
    }
    /// <summary>
    /// Each call adds a new handbook instance under Window/dialog.
    /// </summary>
    public void openZbTuJian() {
        GameObject g = Instantiate(Resources.Load<GameObject>("dialog/EquipsHandBook"));
        g.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
    }
}
