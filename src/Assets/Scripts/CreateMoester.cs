/*
 * Lets the player pick three cells from the inventory, sends their ids to the server and plays the
 * creation animation for the creature it returns. addYs fills up to three slots, recording 1-based
 * item ids in jyList and lowering only the on-screen counts; initRestart rereads the inventory and
 * empties the slots. submit needs all three slots filled; on success the handler updates the
 * user's collections and shares the new creature's id through CreateMoResult.currentUserMosId
 * before starting CreateAnimation. closing undoes the animation's changes so the next run starts
 * from the same positions and colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CreateMoester : MonoBehaviour
{
    public Text[] txtCount;
    /// <summary>
    /// Per-cell counts shown on screen, indexed by item id minus one; addYs lowers them without
    /// touching the inventory, so initCount restores them.
    /// </summary>
    private int[] countYs;
    public UIUtilManager UM;
    public Image[] makes = new Image[3];
    /// <summary>
    /// Number of filled slots, from 0 to 3; it is also the slot the next addYs writes to.
    /// </summary>
    private int mindex;
    public Image[] sourceImgs = new Image[7];

    public GameObject resultGm;
    public Image resultMons;
    public GameObject info;
    public Text resultSuxin;
    public Transform skParent;
    public GameObject ok;
    private GameObject effect;
    public Button xunLianBt;
    public Button rongHeBt;
    public GameObject xiBaoPlace;
    public GameObject rongHePlace;
    /// <summary>
    /// Replaced in Start by every Image under xiBaoPlace in hierarchy order; indices 0 to 2 are
    /// used as the three moving cells, and each needs a child at index 0.
    /// </summary>
    private Image[] xiBaoGroup = new Image[3];
    public Text resultTitle;
    public Text mingWangText;
    /// <summary>
    /// Each path holds the world positions of the eight children of xiBaoPlace's child named 1, 2
    /// or 3, filled in Start; element 0 is also the reset point used by closing.
    /// </summary>
    public Vector3[] xiBao1Path = new Vector3[8];
    public Vector3[] xiBao2Path = new Vector3[8];
    public Vector3[] xiBao3Path = new Vector3[8];
    /// <summary>
    /// Kept so closing can kill the creature's entrance sequence, including its 50 looping pulses.
    /// </summary>
    private Sequence sq;
    public AudioClip audioXiBaoMove;
    public AudioClip audioMonShow;
    public Text resultDesTxt;
    /// <summary>
    /// Checked together with UM.maoxianLevel == 10 at the end of CreateAnimation and cleared after
    /// the guide step runs, so that step fires once per setting.
    /// </summary>
    public bool isNewPlayer10;
    public Transform skItem;
    public GameObject shiwuLianGm;
    public Talk TK;
    public InitScenceWindowMain ISWM;

    public GameObject rongHe;

    // Use this for initialization
    private void Start()
    {
        // Start runs after the first OnEnable, so that first initRestart happens before these
        // lookups; it does not use them.
        xiBaoGroup = xiBaoPlace.GetComponentsInChildren<Image>();
        Transform s1 = xiBaoPlace.transform.Find("1");
        Transform s2 = xiBaoPlace.transform.Find("2");
        Transform s3 = xiBaoPlace.transform.Find("3");

        // Each named child needs at least eight children, or GetChild throws; a missing child
        // makes Find return null and the loop fails.
        for (int i = 0; i < 8; i++)
        {
            xiBao1Path[i] = s1.GetChild(i).position;
            xiBao2Path[i] = s2.GetChild(i).position;
            xiBao3Path[i] = s3.GetChild(i).position;
        }

        // The effect object is a sibling of info named chuangZao, looked up through info's parent.
        effect = info.transform.parent.Find("chuangZao").gameObject;

        xunLianBt.onClick.AddListener(OpenXunLian);
        rongHeBt.onClick.AddListener(OpenRongHe);
    }

    private void OnEnable()
    {
        initRestart();
    }

    /// <summary>
    /// Rebuilds countYs from scratch, so counts lowered by addYs come back. Only items of type 细胞
    /// are counted; wpId is parsed as a 1-based index, so wpId 3 with count 5 gives countYs[2] = 5,
    /// and an id outside 1 to 7 or a non-numeric one throws.
    /// </summary>
    private void initCount()
    {
        countYs = new int[7];

        foreach (WupinData wp in UserInfoJH.userWupinList.Values)
            if (wp.type == "细胞")
            {
                int index = int.Parse(wp.wpId);
                countYs[index - 1] = wp.count;
            }

        // txtCount must have no more than seven labels, the size of countYs.
        for (int i = 0; i < txtCount.Length; i++) txtCount[i].text = countYs[i].ToString();
    }

    /// <summary>
    /// index is the 0-based cell slot. Example: with no slot filled and countYs[2] = 5, addYs(2)
    /// sets countYs[2] to 4, shows sourceImgs[2] in makes[0], stores 3 in jyList[0] and moves
    /// mindex to 1. A fourth call is refused before any count changes.
    /// </summary>
    public void addYs(int index)
    {
        if (mindex > 2)
        {
            UM.messageRect.showMessage("材料已满，请创造");
            return;
        }

        if (countYs[index] > 0 && mindex <= 2)
        {
            UM.playAudio(UM.audioManager.b_ding, false);
            countYs[index] = countYs[index] - 1;
            txtCount[index].text = countYs[index].ToString();
            makes[mindex].sprite = sourceImgs[index].sprite;
            jyList[mindex] = index + 1;
            mindex++;
        }
        else
        {
            UM.messageRect.showMessage("材料不足,可以去商店购买细胞");
            // The dialog gets initRestart as its callback, which rereads the inventory but also
            // empties every chosen slot.
            UM.diamondExchangeUICtrl.openDialog((index + 1).ToString(), initRestart, null);
        }
    }

    /// <summary>
    /// Runs on every enable, after a successful creation and as the exchange dialog callback.
    /// </summary>
    public void initRestart()
    {
        initCount();
        mindex = 0;
        makes[0].sprite = UM.defaultSkIcon;
        makes[1].sprite = UM.defaultSkIcon;
        makes[2].sprite = UM.defaultSkIcon;
        jyList[0] = 0;
        jyList[1] = 0;
        jyList[2] = 0;

        if (UM.maoxianLevel < 22)
            xunLianBt.transform.GetChild(0).GetComponent<Text>().text = "训练\n<size=25>冒险等级22解锁</size>";
        else
            xunLianBt.transform.GetChild(0).GetComponent<Text>().text = "训练";

        // Throws if UM.level.text is not a plain integer; OpenRongHe parses the same text.
        if (int.Parse(UM.level.text) < 22)
            rongHeBt.transform.GetChild(0).GetComponent<Text>().text = "融合\n<size=25>食物链22解锁</size>";
        else
            rongHeBt.transform.GetChild(0).GetComponent<Text>().text = "融合";
    }

    /// <summary>
    /// Holds the 1-based cell id for each slot, with 0 marking an empty slot; submit posts them and
    /// refuses while any is 0.
    /// </summary>
    private int[] jyList = new int[3];

    public void submit()
    {
        for (int i = 0; i < 3; i++)
            if (jyList[i] == 0)
            {
                UM.messageRect.showMessage("请先添加3个细胞");
                return;
            }

        UM.loding.showLoding();

        // Each request gets its own HtppUtil with hu_resultHandler attached.
        HtppUtil hu = new HtppUtil();

        WWWForm wf = new WWWForm();
        wf.AddField("jy1", JHCodeUtil.Encrypt(jyList[0].ToString(), AppGlobal.MMKey));
        wf.AddField("jy2", JHCodeUtil.Encrypt(jyList[1].ToString(), AppGlobal.MMKey));
        wf.AddField("jy3", JHCodeUtil.Encrypt(jyList[2].ToString(), AppGlobal.MMKey));

        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.createMonster, wf);
    }

    private void hu_resultHandler(WWW www, JsonData tempjd)
    {
        // The loading overlay is closed first so it goes away on every outcome, including network
        // errors and empty replies.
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

        if (tempjd["state"].ToString() == "1")
        {
            UserInfoJH.ShuLianDus = tempjd["shuLianArr"];

            JsonData mos = tempjd["mos"];
            Monsters monster = JHDataTools.getMonster(mos);
            // CreateMoResult reads this id when the player chooses to sacrifice the new creature.
            CreateMoResult.currentUserMosId = monster.userMoId;

            UserInfoJH.userMonsters.Add(monster.userMoId, monster);

            // One unit is removed for each of the first three ids the server lists, matching the
            // three cells spent.
            JsonData idlist = tempjd["needRemoveId"];
            JHDataTools.removeUserWuPin(idlist[0].ToString(), 1);
            JHDataTools.removeUserWuPin(idlist[1].ToString(), 1);
            JHDataTools.removeUserWuPin(idlist[2].ToString(), 1);

            // The slot sprites are copied to the moving images before initRestart resets makes to
            // the default icon; in the other order the animation would show default icons.
            xiBaoGroup[0].sprite = makes[0].sprite;
            xiBaoGroup[1].sprite = makes[1].sprite;
            xiBaoGroup[2].sprite = makes[2].sprite;

            initRestart();
            rongHePlace.SetActive(false);
            xiBaoPlace.SetActive(true);

            StartCoroutine(CreateAnimation(monster, tempjd["adMsg"].ToString()));
        }
        else
        {
            UM.messageRect.showMessage(tempjd["msg"].ToString());
        }
    }

    /// <summary>
    /// The three cell images follow their eight-point paths for 2 seconds and fade to alpha 0.2
    /// between 1.4 and 1.9 seconds. Then the creature appears and the result texts are filled; the
    /// cells' child 0 are hidden 0.2 seconds later and ok is shown after another 0.9.
    /// </summary>
    private IEnumerator CreateAnimation(Monsters ms, string adMsg)
    {
        resultMons.overrideSprite = JhUtils.getMonseterModel(ms.mid);
        resultMons.SetNativeSize();
        // The creature starts at half scale and dim, then grows to full size and color in the
        // sequence below.
        resultMons.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1);
        resultMons.color = new Color(0.5f, 0.5f, 0.5f, 0.1f);
        resultGm.SetActive(true);
        UM.playAudio(audioXiBaoMove, false);
        xiBaoGroup[0].transform.GetChild(0).gameObject.SetActive(true);
        xiBaoGroup[1].transform.GetChild(0).gameObject.SetActive(true);
        xiBaoGroup[2].transform.GetChild(0).gameObject.SetActive(true);
        xiBaoGroup[0].transform.DOPath(xiBao1Path, 2f, PathType.CatmullRom, PathMode.Full3D, 10)
            .SetEase(Ease.Linear);
        xiBaoGroup[1].transform.DOPath(xiBao2Path, 2f, PathType.CatmullRom, PathMode.Full3D, 10)
            .SetEase(Ease.Linear);
        xiBaoGroup[2].transform.DOPath(xiBao3Path, 2f, PathType.CatmullRom, PathMode.Full3D, 10)
            .SetEase(Ease.Linear);
        xiBaoGroup[0].DOColor(new Color(1, 1, 1, 0.2f), 0.5f).SetDelay(1.4f);
        xiBaoGroup[1].DOColor(new Color(1, 1, 1, 0.2f), 0.5f).SetDelay(1.4f);
        xiBaoGroup[2].DOColor(new Color(1, 1, 1, 0.2f), 0.5f).SetDelay(1.4f);

        yield return new WaitForSeconds(2);

        UM.playAudio(audioMonShow, false);
        effect.SetActive(true);

        xiBaoGroup[0].color = new Color(1, 1, 1, 0);
        xiBaoGroup[1].color = new Color(1, 1, 1, 0);
        xiBaoGroup[2].color = new Color(1, 1, 1, 0);

        resultMons.gameObject.SetActive(true);

        // Joined tweens start with the step they join, so the first step lasts 1 second: a rise to
        // local Y 69, then a drop to anchored Y -31 after 0.5 seconds. A 0.2-second squash to 1.05
        // by 0.95 at Y -36 follows, then a 0.2-second return to -31, where a 2% size pulse loops
        // 50 times at 1 second each.
        sq = DOTween.Sequence();
        sq.Append(resultMons.rectTransform.DOLocalMoveY(69, 0.5f));
        sq.Join(resultMons.DOColor(new Color(1, 1, 1, 1), 0.6f));
        sq.Join(resultMons.rectTransform.DOScale(new Vector3(1, 1, 1), 1));
        sq.Join(resultMons.rectTransform.DOAnchorPosY(-31, 0.5f).SetDelay(0.5f).SetEase(Ease.Linear));
        sq.Append(resultMons.rectTransform.DOScale(new Vector3(1.05f, 0.95f, 1), 0.2f));
        sq.Join(resultMons.rectTransform.DOAnchorPosY(-36, 0.2f).SetEase(Ease.Linear));

        sq.Append(resultMons.rectTransform.DOScale(new Vector3(1, 1, 1), 0.2f));
        sq.Join(resultMons.rectTransform.DOAnchorPosY(-31, 0.2f).SetEase(Ease.Linear));
        // The target size is taken from sizeDelta when the sequence is built, just after
        // SetNativeSize, so the pulse is 2% of the sprite's native size.
        sq.Join(resultMons.rectTransform
            .DOSizeDelta(new Vector2(resultMons.rectTransform.sizeDelta.x * 1.02f,
                resultMons.rectTransform.sizeDelta.y * 1.02f), 1f).SetLoops(50, LoopType.Yoyo)
            .SetEase(Ease.InOutSine));

        info.SetActive(true);
        if (ms.isBY == "1")
        {
            resultTitle.text = "恭喜创造出万中无一的异形宠  <color=#00FF0CFF>" + ms.name + "</color>";
            JhDataInfo.setByColor(ms.byColor, resultMons);
            resultMons.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            resultTitle.text = "恭喜创造出  <color=white>" + ms.name + "</color>";
            // The normal case sets no material, so the image uses the default one.
            resultMons.material = null;
            resultMons.transform.GetChild(0).gameObject.SetActive(false);
        }

        mingWangText.gameObject.SetActive(true);
        mingWangText.text = adMsg;

        resultSuxin.text = "力量:" + ms.liliang + "(<color=#" + JhDataInfo.getMonsterAttColor(ms.liliangAdd) + ">+" +
                           ms.liliangAdd + "</color>) 敏捷:" + ms.minjie + "(<color=#" +
                           JhDataInfo.getMonsterAttColor(ms.minjieAdd) + ">+" + ms.minjieAdd + "</color>) 魔力:" +
                           ms.moli + "(<color=#" + JhDataInfo.getMonsterAttColor(ms.moliAdd) + ">+" + ms.moliAdd +
                           "</color>)";

        // Old skill icons are removed before new ones are added; Destroy takes effect at the end
        // of the frame.
        for (int i = 0; i < skParent.childCount; i++) Destroy(skParent.GetChild(i).gameObject);

        // The first segment of Skills is skipped and at most ten icons are made: "a|b|c" gives
        // icons for b and c only.
        string[] sks = ms.Skills.Split('|');
        if (sks.Length > 1)
            for (int j = 1; j < sks.Length; j++)
                if (j < 11)
                {
                    Transform sk = Instantiate(skItem);
                    sk.transform.SetParent(skParent, false);
                    sk.GetChild(0).GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(sks[j]);
                }

        yield return new WaitForSeconds(0.2f);
        xiBaoGroup[0].transform.GetChild(0).gameObject.SetActive(false);
        xiBaoGroup[1].transform.GetChild(0).gameObject.SetActive(false);
        xiBaoGroup[2].transform.GetChild(0).gameObject.SetActive(false);

        yield return new WaitForSeconds(0.9f);

        ok.gameObject.SetActive(true);
        if (UM.maxShangZhen == "1")
        {
            AppGlobal.UM.newPlayerGuide.OverFirstChuangZhao();
        }

        if (UM.maoxianLevel == 10 && isNewPlayer10)
        {
            AppGlobal.UM.newPlayerGuide.OverSecendChuangZhao();
            isNewPlayer10 = false;
        }

        // Split length counts the first segment too, so Length > 3 means at least three entries
        // after it. The first two checks assign, so the higher skill line replaces the lower; the
        // rest append. Example: adds of 6, 4 and 2 append lines for single adds of at least 4, 5
        // and 6 and, with a total of 12, for totals of at least 10 and 12.
        string temptxt = string.Empty;
        if (ms.Skills.Split('|').Length > 3) temptxt = "技能大于3(潜力)";
        if (ms.Skills.Split('|').Length > 4) temptxt = "技能大于4(稀有)";
        if (ms.minjieAdd >= 4 || ms.liliangAdd >= 4 || ms.moliAdd >= 4) temptxt += "\n单属性大于4(强力)";
        if (ms.minjieAdd >= 5 || ms.liliangAdd >= 5 || ms.moliAdd >= 5) temptxt += "\n单属性大于5(稀有)";
        if (ms.minjieAdd + ms.liliangAdd + ms.moliAdd >= 10) temptxt += "\n总属性大于10(稀有)";
        //单属性[6]和大于12
        if (ms.minjieAdd >= 6 || ms.liliangAdd >= 6 || ms.moliAdd >= 6) temptxt += "\n单属性大于6(极品)";
        if (ms.minjieAdd + ms.liliangAdd + ms.moliAdd >= 12) temptxt += "\n总属性大于12(完美)";
        if (ms.Skills.Split('|').Length > 5) temptxt += "\n技能大于5(极品)";
        if (ms.Skills.Split('|').Length > 6) temptxt += "\n技能大于6(史诗)";
        //单属性和大于15
        if (ms.minjieAdd + ms.liliangAdd + ms.moliAdd >= 15) temptxt += "\n总属性大于15(天下无双)";
        //异形
        if (ms.isBY == "1") temptxt += "\n异形！！！(超级极品)";

        resultDesTxt.text = temptxt;
        // From makes the text start at scale 3 and shrink to its current scale over 1 second.
        resultDesTxt.transform.DOScale(3, 1).From();
    }

    /// <summary>
    /// CreateMoResult calls this after a sacrifice. It puts the cell images back at the start of
    /// their paths at full opacity and the creature at anchored Y -31, the sequence's rest point,
    /// and kills the sequence so the pulse stops.
    /// </summary>
    public void closing()
    {
        resultDesTxt.text = string.Empty;
        info.SetActive(false);
        ok.gameObject.SetActive(false);
        resultMons.transform.GetChild(0).gameObject.SetActive(false);
        effect.SetActive(false);
        sq.Kill();
        mingWangText.gameObject.SetActive(false);

        xiBaoGroup[0].color = new Color(1, 1, 1, 1);
        xiBaoGroup[0].rectTransform.position = xiBao1Path[0];
        xiBaoGroup[1].color = new Color(1, 1, 1, 1);
        xiBaoGroup[1].rectTransform.position = xiBao2Path[0];
        xiBaoGroup[2].color = new Color(1, 1, 1, 1);
        xiBaoGroup[2].rectTransform.position = xiBao3Path[0];
        resultMons.rectTransform.anchoredPosition = new Vector2(0, -31);
        resultMons.gameObject.SetActive(false);
    }

    public void OpenXunLian()
    {
        // Uses the same threshold of 22 as the button label set in initRestart.
        if (AppGlobal.UM.maoxianLevel < 22)
        {
            UM.messageRect.showMessage("开启训练功能，需要冒险等级到达22级！");
        }
        else
        {
            UM.setParent(GameObject.Find("Window/dialog").transform);
            UM.instenceGm("dialog/jiaoPei");
        }
    }

    public void OpenRongHe()
    {
        // Throws if the level text is not an integer, as in initRestart.
        if (int.Parse(AppGlobal.UM.level.text) < 22)
        {
            UM.messageRect.showMessage("开启融合功能，需食物链到达22级！");
        }
        else
        {
            UM.showGmScritp.showGM(rongHe);
        }
    }
}
