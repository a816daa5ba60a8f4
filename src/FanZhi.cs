/*
 * Drives a two-slot monster fusion screen. OnEnable clears both slots and rebuilds a clickable
 * list from UserInfoJH.userMonsters, and clicking an entry runs moSelect, which validates the
 * monster and fills the first empty slot. fsubmit requires both slots to be filled and asks for
 * confirmation; fsubmitOk then checks for a required item and posts the two encrypted ids to the
 * server. hu_resultHandler applies the server result to the local monster and item dictionaries,
 * hands the new monster to the FanZhiAnimation coroutine and resets the screen. The isFanZhi flag
 * and the sequence sq, both set during that flow, are what Closeing later uses to undo the result
 * display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class FanZhi : MonoBehaviour
{
    public UIUtilManager UM;

    public Image[] models;

    public GameObject monItem;

    public Text[] names;

    public Text[] attTxts;

    public Transform[] skParents;

    public Transform monParent;

    public GameObject xiBaoPlace;

    public GameObject rongHePlace;

    /// <summary>
    /// Looked up under rongHePlace in Awake; these two images play the parents merging during the
    /// animation.
    /// </summary>
    Image leftImage, rightImage;

    public Image resultMons;

    public Text resultTitle;

    public Text resultSuxin;

    public GameObject resultGm;

    public Transform resultSkParent;

    public AudioClip audioHeChengMove, audioHeCheng;

    public GameObject info;

    public GameObject ok;

    public GameObject effect;

    /// <summary>
    /// Holds the looping result tween built in FanZhiAnimation; Closeing kills it.
    /// </summary>
    Sequence sq;
    /// <summary>
    /// Set true only after a successful server result, and Closeing resets the result display only
    /// while it is true.
    /// </summary>
    bool isFanZhi;

    Image[] shadows = new Image[2];

    /// <summary>
    /// Selected userMoId for each slot. Null marks an empty slot, which is how moSelect finds the
    /// next free slot and how fsubmit checks readiness.
    /// </summary>
    string[] currentUserMid = new string[2];

    /// <summary>
    /// Skill icon grid indexed [slot, position], with ten icons per slot, filled from skParents in
    /// Awake.
    /// </summary>
    Image[,] skills = new Image[2, 10];


    public Text resultDesTxt;
  
    /// <summary>
    /// Caches the skill icons as child 0 of each of the first ten children under both skParents, so
    /// each parent needs at least ten children. The model images and shadows are found by fixed
    /// child paths, so a missing one throws here.
    /// </summary>
    public void Awake()
    {
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                skills[j, i] = skParents[j].GetChild(i).GetChild(0).GetComponent<Image>();
            }
        }
        leftImage = rongHePlace.transform.Find("leftImage").GetComponent<Image>();
        rightImage = rongHePlace.transform.Find("rightImage").GetComponent<Image>();
        shadows[0] = transform.Find("m1/Shadow").GetComponent<Image>();
        shadows[1] = transform.Find("m2/Shadow").GetComponent<Image>();
    }

    /// <summary>
    /// Runs each time the panel is shown, so the slots start empty and the list matches the current
    /// monster dictionary.
    /// </summary>
    private void OnEnable()
    {
        fClear();
        init();
    }

    public void init()
    {   
		for (int z = 0; z < monParent.childCount; z++) {
			Destroy(monParent.GetChild(z).gameObject);
		}

        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy(monParent.GetChild(i).gameObject);
        }
        // Rebuilds the list from the current dictionary, so calling init after a fusion drops the
        // removed monster and shows the new one.
        foreach (Monsters m in UserInfoJH.userMonsters.Values)
        {
            addMonsterItem(m);
        }
    }

    public Transform skItem;

    /// <summary>
    /// Each item captures its own Monsters object in the click closure, so a click selects that
    /// instance as it was when the list was built.
    /// </summary>
    void addMonsterItem(Monsters m)
    {
        Button but = GameObject.Instantiate(monItem).GetComponent<Button>();
        MonsterItemScript itemInfo = but.gameObject.GetComponent<MonsterItemScript>();
        Sprite s = JhUtils.getMonseterIcon(m.mid);
        itemInfo.headImg.overrideSprite = s;
        itemInfo.nameTxt.text = m.name;
        itemInfo.levelTxt.text = "等级:" + m.level;
        // Deployed monsters get a marker; they stay clickable, but moSelect rejects them.
        if (m.pkPostion > 0)
        {
            itemInfo.isChuZhan.SetActive(true);
        }
        but.transform.SetParent(monParent, false);
        but.onClick.AddListener(delegate ()
        {
            moSelect(m);
        });
    }

    /// <summary>
    /// Rejects a monster that has too many skills, has an equipped item (any item whose guaiWuId
    /// matches), is deployed, or already sits in a slot. Otherwise it fills the first empty slot;
    /// if both slots are full, it only shows a prompt.
    /// </summary>
    void moSelect(Monsters mo)
    {
        // Element 0 of the split is not shown as a skill, since icons start at index 1. More than
        // 6 parts therefore means more than five skills: "x|a|b|c|d|e|f" has 7 parts and is
        // refused.
        if (mo.Skills.Split('|').Length > 6)
        {
            UM.messageRect.showMessage("该生物技能数量超过5个是无法融合的");
            return;
        }
        foreach(var w in UserInfoJH.userWupinList.Values)
        {
            if (mo.userMoId == w.guaiWuId)
            {
                UM.messageRect.showMessage("携带装备的生物不允许融合");
                return;
            }
        }

        for (int i = 0; i < 2; i++)
        {
            if (mo.pkPostion > 0)
            {
                UM.messageRect.showMessage("参战的生物不能进行融合");
                return;
            }
            if (currentUserMid[i] != null && currentUserMid[i] == mo.userMoId)
            {
                UM.messageRect.showMessage("这只生物已经选择,请选择其他生物");
                return;
            }

        }

        for (int j = 0; j < 2; j++)
        {
            if (currentUserMid[j] == null)
            {

                currentUserMid[j] = mo.userMoId;
                models[j].overrideSprite = JhUtils.getMonseterModel(mo.mid);
                models[j].SetNativeSize();
                // Shadow width is 85% of the native model width, so a 200 px wide model gets a
                // 170×30 shadow.
                shadows[j].rectTransform.sizeDelta = new Vector2(models[j].rectTransform.sizeDelta.x * 0.85f, 30f);
                shadows[j].gameObject.SetActive(true);
                // isBY == "1" gets a color material from setByColor. Otherwise the material is
                // cleared so the previous occupant's tint does not carry over into this slot.
                if (mo.isBY == "1")
                {
                    JhDataInfo.setByColor(mo.byColor, models[j]);
                }else {
                    models[j].material = null;
                }
                names[j].text = mo.name;
                attTxts[j].text = "力量:" + mo.liliang + "(+" + mo.liliangAdd + ") 敏捷:" + mo.minjie + "(+" + mo.minjieAdd + ") 魔力:" + mo.moli + "(+" + mo.moliAdd + ")";

                // Resets all ten icons first, so a monster with fewer skills does not show icons
                // left over from the previous occupant.
                for (int i = 0; i < 10; i++)
                {
                    skills[j, i].overrideSprite = UM.defaultSkIcon;
                }
                string[] tempSkills = mo.Skills.Split(new char[] { '|' });
                if (tempSkills.Length > 1)
                {
                    for (int j1 = 1; j1 < tempSkills.Length; j1++)
                    {
                        // Only the first ten skills fit the grid; parts 11 and later are ignored.
                        if (j1 < 11)
                        {
                            skills[j, j1 - 1].overrideSprite = JhUtils.getSkillIcon(tempSkills[j1]);
                        }

                    }
                }
                // Returns after filling one slot, so a single click never fills both slots.
                return;
            }

        }
        UM.messageRect.showMessage("怪物足够,请点击融合");

    }

    /// <summary>
    /// Empties one slot the same way fClear empties both; index must be 0 or 1.
    /// </summary>
    public void clreanIndex(int index)
    {
        models[index].overrideSprite = UM.defaultSkIcon;
        currentUserMid[index] = null;
        names[index].text = "未选择";
        attTxts[index].text = "-";
        shadows[index].gameObject.SetActive(false);

        for (int i = 0; i < 10; i++)
        {
            skills[index, i].overrideSprite = UM.defaultSkIcon;

        }
    }

    /// <summary>
    /// Called on enable and after a successful fusion. The models reuse the default skill icon as
    /// their empty placeholder.
    /// </summary>
    public void fClear()
    {
        for (int i = 0; i < 2; i++)
        {
            models[i].overrideSprite = UM.defaultSkIcon;
            currentUserMid[i] = null;
            names[i].text = "未选择";
            attTxts[i].text = "-";
            shadows[i].gameObject.SetActive(false);
            for (int j = 0; j < 10; j++)
            {
                skills[i, j].overrideSprite = UM.defaultSkIcon;

            }
        }
    }

  

    /// <summary>
    /// Only checks that both slots are filled. The request itself is sent in fsubmitOk, which is
    /// passed as the dialog's confirm callback.
    /// </summary>
    public void fsubmit()
    {
        for (int i = 0; i < 2; i++)
        {
            if (currentUserMid[i] == null)
            {
                UM.messageRect.showMessage("融合需要2只生物噢");
                return;
            }
        }
        AppGlobal.UM.dialogisOK.openDialog("融合是娱乐之用,存在<color=red>极大风险</color>,千万不要使用极品宠物参与融合。新人千万别尝试！真的要融合吗？", "融合", "取消", fsubmitOk, null);
    }

    public void fsubmitOk()
    {

        // Without the item, shows a message and opens the exchange dialog for the same id instead
        // of sending the request.
        if (!JHDataTools.checkWuPin("15"))
        {
            UM.messageRect.showMessage("繁殖需要【上古魔环】");
			UM.diamondExchangeUICtrl.openDialog("15",null,null);
            return;
        }
        // The loading overlay is closed at the start of hu_resultHandler, whatever the outcome.
        UM.loding.showLoding();

        HtppUtil hu = new HtppUtil();
        WWWForm f = new WWWForm();
        // Both ids are encrypted with AppGlobal.MMKey before posting; the server's answer arrives
        // through resultHandler.
        f.AddField("umid1", JHCodeUtil.Encrypt(currentUserMid[0], AppGlobal.MMKey));
        f.AddField("umid2", JHCodeUtil.Encrypt(currentUserMid[1], AppGlobal.MMKey));

        hu.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.fanzhiMonster, f);
    }

    private void hu_resultHandler(WWW www, JsonData tempjd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (tempjd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // On state "1", the reply carries the new monster in mos[0], the id of the monster to drop
        // in needRemoveId and the consumed item in wpId. Any other state only shows msg.
        if (tempjd["state"].ToString() == "1")
        {
            JsonData jd = tempjd["mos"][0];
            Monsters m = JHDataTools.getMonster(jd);
            CreateMoResult.currentUserMosId = m.userMoId;
            string needRemoveid = tempjd["needRemoveId"].ToString();
            UserInfoJH.userMonsters.Remove(needRemoveid);
           
            List<string> needRemoveWuPins = new List<string>();
            // Matching item ids are gathered into a list first and removed in a second loop,
            // rather than during the enumeration of userWupinList.
            foreach (var w in UserInfoJH.userWupinList.Values)
            {
                if (w.guaiWuId == needRemoveid)
                {
                    needRemoveWuPins.Add(w.uWpId);
                }
            }
            for (int i = 0; i < needRemoveWuPins.Count; i++)
            {
                JHDataTools.removeUserWuPin(needRemoveWuPins[i], 1);
            }
            //繁殖消耗上古魔法
            JHDataTools.removeUserWuPin(tempjd["wpId"].ToString(), 1);

            UserInfoJH.userMonsters[m.userMoId] = m;
            resultMons.overrideSprite = JhUtils.getMonseterModel(m.mid);
            resultMons.SetNativeSize();
            resultMons.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1);
            // The result starts at half scale and nearly transparent; FanZhiAnimation later tweens
            // it to full size and opacity.
            resultMons.color = new Color(0.5f, 0.5f, 0.5f, 0.1f);
            xiBaoPlace.SetActive(false);
            rongHePlace.SetActive(true);
            isFanZhi = true;
            // The parent sprites are copied before fClear below resets models to the default icon.
            // Reversing that order would animate the placeholders instead of the parents.
            leftImage.sprite = models[0].overrideSprite;
            leftImage.SetNativeSize();
            rightImage.sprite = models[1].overrideSprite;
            rightImage.SetNativeSize();
            // The right image is mirrored horizontally so the two parents face each other.
            rightImage.rectTransform.localScale = new Vector3(-1f, 1f, 1);
            leftImage.rectTransform.localScale = new Vector3(1f, 1f, 1);
            UM.playAudio(audioHeChengMove, false);
            // The coroutine continues over later frames, so init and fClear below finish before
            // its first wait ends. It uses only its Monsters argument and the result and merge
            // images, not the slot data.
            StartCoroutine(FanZhiAnimation(m));
            init();
            fClear();
        }
        else
        {
            UM.messageRect.showMessage(tempjd["msg"].ToString());
        }
    }

    /// <summary>
    /// Timeline: after a 0.1 s pause, both parents follow a Catmull-Rom path to the center over 2.4
    /// s while fading out in about 1.05 s. Then the result rises with a squash-and-stretch
    /// sequence, the texts and skill icons appear, and after another 1.1 s the ok button and rarity
    /// summary are shown.
    /// </summary>
    IEnumerator FanZhiAnimation(Monsters ms)
    {
        rightImage.color = new Color(1, 1, 1, 1);
        leftImage.color = new Color(1, 1, 1, 1);
        resultGm.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        rightImage.transform.GetChild(0).gameObject.SetActive(true);
        leftImage.transform.GetChild(0).gameObject.SetActive(true);

        rightImage.rectTransform.DOLocalPath(new Vector3[] { new Vector3(-180f, 50f), new Vector3(120f, 100f), new Vector3(-70f, 150f), new Vector3(20f, 200f), Vector3.zero }, 2.4f, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.Flash);
        leftImage.rectTransform.DOLocalPath(new Vector3[] { new Vector3(180f, 50f), new Vector3(-120f, 100f), new Vector3(70f, 150f), new Vector3(-20f, 200f), Vector3.zero }, 2.4f, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.Flash);
        rightImage.DOColor(new Color(1, 1, 1, 0), 1.05f).SetDelay(0.1f);
        leftImage.DOColor(new Color(1, 1, 1, 0), 1.05f).SetDelay(0.1f);

        yield return new WaitForSeconds(2.4f);

        resultMons.gameObject.SetActive(true);
        UM.playAudio(audioHeCheng, false);
        effect.SetActive(true);
        sq = DOTween.Sequence();
        sq.Append(resultMons.rectTransform.DOLocalMoveY(69, 0.5f));
        sq.Join(resultMons.DOColor(new Color(1, 1, 1, 1), 0.6f));
        sq.Join(resultMons.rectTransform.DOScale(new Vector3(1f, 1f, 1f), 1f));
        sq.Join(resultMons.rectTransform.DOAnchorPosY(-31f, 0.5f).SetDelay(0.5f).SetEase(Ease.Flash));
        sq.Append(resultMons.rectTransform.DOScale(new Vector3(1.05f, .95f, 1f), 0.2f));
        sq.Join(resultMons.rectTransform.DOAnchorPosY(-36f, 0.2f).SetEase(Ease.Flash));
        sq.Append(resultMons.rectTransform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
        sq.Join(resultMons.rectTransform.DOAnchorPosY(-31f, 0.2f).SetEase(Ease.Flash));
        // Joined to the last step, a 1 s size pulse of 2% loops 50 times yoyo, about 50 s of
        // breathing unless Closeing kills sq first.
        sq.Join(resultMons.rectTransform.DOSizeDelta(new Vector2(resultMons.rectTransform.sizeDelta.x * 1.02f, resultMons.rectTransform.sizeDelta.y * 1.02f), 1f).SetLoops(50, LoopType.Yoyo).SetEase(Ease.OutSine));
        info.SetActive(true);
        if (ms.isBY == "1")
        {
            resultTitle.text = "恭喜您融合出万中无一的异形宠  <color=#00FF0CFF>" + ms.name + "</color>";
            JhDataInfo.setByColor(ms.byColor, resultMons);
            resultMons.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            resultTitle.text = "恭喜您融合出  <color=white>" + ms.name + "</color>";
            resultMons.material = null;
            resultMons.transform.GetChild(0).gameObject.SetActive(false);
        }
        resultSuxin.text = "力量:" + ms.liliang + "(<color=#" + JhDataInfo.getMonsterAttColor(ms.liliangAdd) +">+" + ms.liliangAdd + "</color>)"
            + " 敏捷:" + ms.minjie + "(<color=#" + JhDataInfo.getMonsterAttColor(ms.minjieAdd) + ">+" + ms.minjieAdd + "</color>)"
            + " 魔力:" + ms.moli + "(<color=#" + JhDataInfo.getMonsterAttColor(ms.moliAdd) + ">+" + ms.moliAdd + "</color>)";

     
        resultMons.transform.DOScale(1f, 0.5f).SetDelay(0.5f);
        // Icons from a previous result are destroyed before new skItem copies are added. The same
        // part-index rule as moSelect applies: part 0 is skipped and at most ten icons are kept.
        for (int i = 0; i < resultSkParent.childCount; i++)
        {
            Destroy(resultSkParent.GetChild(i).gameObject);
        }
        string[] sks = ms.Skills.Split(new char[] { '|' });
        if (sks.Length > 1)
        {
            for (int i = 1; i < sks.Length; i++)
            {
                if (i < 11)
                {
                    Transform t = GameObject.Instantiate(skItem);
                    t.transform.SetParent(resultSkParent, false);
                    t.GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(sks[i]);

                }
            }
        }
        yield return new WaitForSeconds(0.2f);
        rightImage.transform.GetChild(0).gameObject.SetActive(false);
        leftImage.transform.GetChild(0).gameObject.SetActive(false);

        yield return new WaitForSeconds(0.9f);
        ok.gameObject.SetActive(true);

        string tempTxt = string.Empty;
        // Rarity lines accumulate, so one monster can earn several. For example, Add values of 6,
        // 4 and 2 sum to 12 and yield the single ≥5, total ≥10, single ≥6 and total ≥12 lines, but
        // not total ≥15.
        if (ms.Skills.Split('|').Length > 4)
        {
            tempTxt = "技能大于4(稀有)";
        }
        if (ms.minjieAdd >= 5 || ms.liliangAdd >= 5 || ms.moliAdd >= 5)
        {
            tempTxt += "\n单属性大于5(稀有)";
        }
        if (ms.minjieAdd + ms.liliangAdd + ms.moliAdd >= 10)
        {
            tempTxt += "\n总属性大于10(稀有)";
        }
        if (ms.minjieAdd >= 6 || ms.liliangAdd >= 6 || ms.moliAdd >= 6)
        {
            tempTxt += "\n单属性大于6(极品)";
        }
        if (ms.minjieAdd + ms.liliangAdd + ms.moliAdd >= 12)
        {
            tempTxt += "\n总属性大于12(大极品)";
        }

        if (ms.Skills.Split('|').Length > 5)
        {
            tempTxt += "\n技能大于5(极品)";
        }
        if (ms.Skills.Split('|').Length > 6)
        {
            tempTxt += "\n技能大于6(史诗)";
        }
        if (ms.minjieAdd + ms.liliangAdd + ms.moliAdd >= 15)
        {
            tempTxt += "\n总属性大于15(天下无双)";
        }

        resultDesTxt.text = tempTxt;
      
        // From() makes the summary start at 3× scale and shrink to its current scale over 1 s.
        resultDesTxt.transform.DOScale(3f, 1f).From();
    }

    /// <summary>
    /// Undoes the result display only after a fusion has played. It resets the positions the
    /// animation moved and stops the looping sequence, so the next fusion starts from the same
    /// layout.
    /// </summary>
    public void Closeing()
    {
        if (isFanZhi)
        {
            resultDesTxt.text = string.Empty;
            info.SetActive(false);
            ok.gameObject.SetActive(false);
            resultMons.transform.GetChild(0).gameObject.SetActive(false);
            effect.SetActive(false);
            sq.Kill();
            resultMons.rectTransform.anchoredPosition = new Vector2(0f, -31f);
            resultMons.gameObject.SetActive(false);
            rightImage.rectTransform.localPosition = new Vector3(450f, 0f, 0f);
            leftImage.rectTransform.localPosition = new Vector3(-450f, 0f, 0f);
            isFanZhi = false;
        }
    }
}
