/*
 * Drives a Unity turn-based battle view with two rows of nine unit images, using DOTween and
 * LitJson data to animate attacks, skill names, hit reactions, floating numbers, buffs, deaths,
 * revivals, evolutions and summons. init caches each slot's image, sliders and home position and
 * builds a paused idle loop per slot. startAttack re-parents the attacker under animView and plays
 * its pre-attack skill names; goAkAnim then picks a movement and weapon animation whose completion
 * calls animAk to resolve every target. Slots are addressed by 1-based positions, so every list
 * lookup subtracts one. A round ends when waitAnimOver puts moved targets back and raises
 * animOver, and pkDispose tears the whole battle down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The serialized references below are dereferenced directly, so each must be assigned on the
/// component. skillsView is the shared parent for transient effects, floating numbers and
/// skill-name popups, which lets pkDispose remove all of them in one pass.
/// </summary>
public class MoveControl : MonoBehaviour
{
    [SerializeField] 
    public Transform leftParent;
    [SerializeField] 
    public Transform rightParent;
    [SerializeField]
    public Image skillMoveImage;
    [SerializeField] 
    public Transform animView;
    [SerializeField]
	public Transform beAttackView;
	[SerializeField] 
	public Image te;
	[SerializeField] 
	public GameObject shanghaiTxt;
	[SerializeField] 
	public Transform skillsView;
	[SerializeField] 
	public Sprite deathIcon;
	[SerializeField] 
	public GameObject skillNameGm;
	[SerializeField] 
	public PKControl PC;
	[SerializeField] 
	public ShangNumber SN;

	/// <summary>
	/// Weapon keys per slot, indexed by position minus one. changeGw writes them, and startAttack
	/// reads them to choose which weapon animation nomalActtick plays.
	/// </summary>
	private string[] leftsWuQi = new string[9];
	private string[] rightsWuQi = new string[9];

	#region 神兵武器特效
	///神兵武器特效
	[SerializeField] 
	public RectTransform RenEffect;
	[SerializeField]
	public RectTransform Bang;
	[SerializeField] 
	public RectTransform bangEffect;
	[SerializeField] 
	public RectTransform fuTou;
	[SerializeField] 
	public RectTransform fuTouEffect;
	[SerializeField] 
	public RectTransform qiang;
	[SerializeField] 
	public RectTransform qiangEffect;
	[SerializeField] 
	public RectTransform concrete;
	[SerializeField] 
	public RectTransform concreteEffect;
	[SerializeField] 
	public RectTransform dao;
	[SerializeField] 
	public RectTransform daoEffect;
	[SerializeField] 
	public RectTransform quan;
	[SerializeField] 
	public RectTransform moBang;
	[SerializeField] 
	public RectTransform moLiBall;
	[SerializeField] 
	public RectTransform gongJian;
	[SerializeField] 
	public RectTransform jianEffect;
	#endregion
	public Image backBg;
	/// <summary>
	/// Filled by init in child order of leftParent and rightParent, so index i is slot i+1. Every
	/// other per-slot list is built in the same loop and shares that index.
	/// </summary>
	public List<Image> lefts = new List<Image>();
	public List<Image> rights = new List<Image>();

	/// <summary>
	/// The setter swaps the whole array. Lookups elsewhere index it by slot minus one, so a
	/// replacement needs room for nine slots.
	/// </summary>
	public string[] LeftsWuQi
	{
		get { return leftsWuQi; }
		set { leftsWuQi = value; }
	}

	public string[] RightsWuQi
	{
		get { return rightsWuQi; }
		set { rightsWuQi = value; }
	}

    /// <summary>
    /// Guards the one-time caching in init, so repeated calls don't add the slots, sliders or idle
    /// sequences to the lists a second time.
    /// </summary>
    private bool isFirst = true;
    /// <summary>
    /// Pool read by GetMoveImg, which takes from the front of the list before falling back to
    /// cloning skillMoveImage.
    /// </summary>
    public List<Image> moveImgs = new List<Image>();
    public List<Slider> leftXueTiaos = new List<Slider>();
    public List<Slider> leftMoTiaos = new List<Slider>();
    public List<Slider> rightXueTiaos = new List<Slider>();
    public List<Slider> rightMoTiaos = new List<Slider>();
    /// <summary>
    /// One looping idle sequence per slot, in slot order. Attacks pause the attacker's entry and
    /// play it again when the attack animation finishes.
    /// </summary>
    public List<Sequence> leftAdleList = new List<Sequence>();
    public List<Sequence> rightAdleList = new List<Sequence>();
    /// <summary>
    /// World position of every slot image as captured on the first init. init and goFuHuo use it to
    /// put an image back at its home spot after it has been moved.
    /// </summary>
    private Dictionary<Image, Vector3> pkPostion = new Dictionary<Image, Vector3>();
    /// <summary>
    /// Sprite key of the current model for each image. changeGw sets it after an evolution, and
    /// fuhuoAtTime and goFuHuo read it to restore the model after a death, so a revived image must
    /// already have an entry.
    /// </summary>
    public Dictionary<Image, string> lostModles = new Dictionary<Image, string>();
    
    #region assetbundle
    ///assetbundle
    public Dictionary<string, PkEffect> tempEffectRes = new Dictionary<string, PkEffect>();
    /// <summary>
    /// Effect and buff prefab caches looked up by name, along with tempEffectRes above. Every
    /// lookup uses the dictionary indexer, so each key an animation asks for must be present before
    /// it plays. pkDispose clears both caches.
    /// </summary>
    public Dictionary<string, GameObject> tempBuffRes = new Dictionary<string, GameObject>();
    #endregion

    /// <summary>
    /// Parents of the slot-5 images, one per side, used as the anchor for effects that cover a
    /// whole side.
    /// </summary>
    private RectTransform leftCenterImg;
    private RectTransform rightCentImg;

    /// <summary>
    /// Parallel lists: entry i is a target moved under beAttackView and the parent it came from.
    /// They are filled by ShowBlackGround and emptied by waitAnimOver or animAk's return step.
    /// </summary>
    private List<Transform> beAttackOldParent = new List<Transform>();
    private List<Transform> beAttackTranform = new List<Transform>();

    public MoveControl()
    {
    }

    /// <summary>
    /// Hands out an active Image for move effects: it reuses the first pooled image if the pool has
    /// any, otherwise it clones skillMoveImage under animView.
    /// </summary>
    public Image GetMoveImg()
    {
        if (moveImgs.Count > 0)
        {
            Image img = moveImgs[0];
            img.gameObject.SetActive(true);
            moveImgs.RemoveAt(0);
            return img;
        }
        else
        {
            // SetParent with false keeps the prefab's local layout instead of its world position,
            // so the clone sits relative to animView.
            GameObject go = Instantiate(skillMoveImage.gameObject);
            go.transform.SetParent(animView, false);
            go.SetActive(true);
            var img = go.GetComponent<Image>();
            return img;
        }
    }

    /// <summary>
    /// Prepares the board for a battle. The first call caches the slots, sliders and idle loops;
    /// every call resets each image to a bottom-centre pivot at its cached home position and hides
    /// all eighteen images.
    /// </summary>
    public void init()
    {
        if (isFirst)
        {
            isFirst = false;
            // Assumes leftParent and rightParent have at least nine children, each holding an
            // Image that itself has "shengming" and "mofa" Slider children.
            for (int i = 0; i < 9; i++)
            {
                var temImg = leftParent.GetChild(i).GetComponentInChildren<Image>();
                lefts.Add(temImg);
                pkPostion.Add(temImg,temImg.rectTransform.position);
	            
                temImg = rightParent.GetChild(i).GetComponentInChildren<Image>();
                rights.Add(temImg);
                pkPostion.Add(temImg,temImg.rectTransform.position);
	            
                // Builds the paused idle loop for this slot; animAdle appends to the side's list,
                // which keeps the loop at the same index as the slot.
                animAdle(lefts[i].rectTransform, true);
                animAdle(rights[i].rectTransform, false);

                leftXueTiaos.Add(lefts[i].rectTransform.Find("shengming").GetComponent<Slider>());
                leftMoTiaos.Add(lefts[i].rectTransform.Find("mofa").GetComponent<Slider>());
                rightXueTiaos.Add(rights[i].rectTransform.Find("shengming").GetComponent<Slider>());
                rightMoTiaos.Add(rights[i].rectTransform.Find("mofa").GetComponent<Slider>());
            }
            // Slot 5 (index 4) is the middle of the nine, so its parent works as the centre point
            // for side-wide effects.
            leftCenterImg = lefts[4].rectTransform.parent as RectTransform;
            rightCentImg = rights[4].rectTransform.parent as RectTransform;
        }

        // Runs on every init, so images moved or re-parented during the last battle return to the
        // positions they had on the first call.
        foreach (Image image in pkPostion.Keys)
        {
            image.rectTransform.pivot = new Vector2(0.5f,0);
            image.rectTransform.position = pkPostion[image];
        }

        for (int i = 0; i < 9; i++)
        {
            lefts[i].gameObject.SetActive(false);
            rights[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ends a battle: pauses every idle loop, destroys transient visuals, releases all buff
    /// objects, clears the per-battle caches and then asks Unity to unload assets nothing
    /// references.
    /// </summary>
    public void pkDispose()
    {
        // Expects init to have run first, since it indexes all nine entries of both idle lists.
        for (int i = 0; i < 9; i++)
        {
            leftAdleList[i].Pause();
            rightAdleList[i].Pause();
        }

        // Destroy is deferred to the end of the frame, so childCount stays the same inside the
        // loop and every child gets visited.
        for (int i = 0; i < skillsView.transform.childCount; i++)
        {
            Destroy(skillsView.transform.GetChild(i).gameObject);
        }


        // Each slot image carries a BuffModel. deleteRes runs for every buff before its dictionary
        // is cleared, so no buff visuals are left attached when the next battle reuses the slot.
        for (int i = 0; i < 9; i++)
        {
            var bgjBuffs = lefts[i].GetComponent<BuffModel>().buffs;
            var gjBuffs = rights[i].GetComponent<BuffModel>().buffs;
            foreach (var item in bgjBuffs.Values)
            {
                item.deleteRes();
            }

            foreach (var item in gjBuffs.Values)
            {
                item.deleteRes();
            }
            bgjBuffs.Clear();
            gjBuffs.Clear();
        }        
        lostModles.Clear();

        tempEffectRes.Clear();
        tempBuffRes.Clear();
        PC.monsterLeftList.Clear();
        PC.monsterRightList.Clear();
        // Runs after the caches are cleared, so the cached prefabs are no longer referenced here
        // and can be unloaded.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Builds the breathing idle for one slot: Y scale dips to 0.98 and back, looped forever in
    /// yo-yo mode. The sequence is stored paused, and callers start it with Play.
    /// </summary>
    public void animAdle(RectTransform img,bool isLeft)
    {
        Sequence sequence = DOTween.Sequence();
        // Each slot gets its own duration between 0.7 and 1.1 seconds per half, so neighbouring
        // units don't breathe in step.
        float f = UnityEngine.Random.Range(0.7f, 1.1f);
        Tweener t;
        t = img.DOScaleY(0.98f, f).SetEase(Ease.InOutSine);
        sequence.Append(t);
        t = img.DOScaleY(1f,f);
        sequence.Append(t);
        sequence.SetLoops(-1, LoopType.Yoyo);//设置Loops为-1时，表示动画循环起来没  
        sequence.Insert(1.0f, null);
        if (isLeft)
            leftAdleList.Add(sequence);
        else
            rightAdleList.Add(sequence);
        // Left paused so idle only starts when another method plays it; attacks pause and resume
        // it by slot index.
        sequence.Pause();
    }

    /// <summary>
    /// Spawns the "beiDong" effect under skillsView at the given image's world position. The key
    /// must be in tempEffectRes.
    /// </summary>
    private void BeiDongEffect(RectTransform RT)
    {
	    var go = tempEffectRes["beiDong"];
        PkEffect pe = Instantiate(go);
        pe.transform.SetParent(skillsView, false);
        pe.transform.position = RT.position;
    }

    /// <summary>
    /// Plays one skill granted after an evolution: p is the 1-based slot, the mofa slider loses
    /// jd's needMofa, and the skill name and the "beiDong" effect appear over the unit.
    /// </summary>
    public void showJiangLin(int p, JsonData jd, bool isLeft)
    {
        Image temImg = null;
        Slider slider;
        if (isLeft)
        {
            temImg = lefts[p-1];
            slider = leftMoTiaos[p - 1];
        }
        else
        {
            slider = rightMoTiaos[p - 1];
            temImg = rights[p-1];
        }
        // Slider.value clamps to the slider's range, so a cost larger than the current value
        // bottoms out at the minimum.
        slider.value = slider.value - int.Parse(jd["needMofa"].ToString());
        var point = temImg.transform.position;
        showSkilName(jd["skname"].ToString(), jd["skId"].ToString(), point);
        BeiDongEffect(temImg.rectTransform);
    }

    /// <summary>
    /// Spawns a skill-name popup under skillsView, 2.5 world units above mubiao, and hands the name
    /// and id to the SKillName component to display.
    /// </summary>
    public void showSkilName(string name, string skId, Vector3 mubiao)
    {
        GameObject skNamGm = Instantiate(skillNameGm);
        SKillName skillName = skNamGm.GetComponent<SKillName>();
        skNamGm.transform.SetParent(skillsView, false);
        skNamGm.transform.position = new Vector3(mubiao.x, mubiao.y + 2.5f, mubiao.z);
        skillName.showSkNmae(name, skId);
    }
    //动画结束后会调用的委托
    public delegate void animOvHandler();
    /// <summary>
    /// Raised by zhaohuanSkilss and waitAnimOver when an action's animation is done. It is invoked
    /// directly, so a handler must be subscribed first, because raising an event with no
    /// subscribers throws.
    /// </summary>
    public event animOvHandler animOver;

    /// <summary>
    /// Delayed showSkilName. Callers pass multiples of 0.8 seconds so several skill names appear
    /// one after another over the same unit.
    /// </summary>
    public IEnumerator showSkNameTool(float waitTime, Vector3 tagImg, string name, string id)
    {
        yield return new WaitForSeconds(waitTime);
        showSkilName(name, id, tagImg);
    }

    /// <summary>
    ///  怪物进化动画
    /// </summary>
    public IEnumerator changeGw(int gwP,int gwId, JsonData bgjData, bool isPlayer2, JsonData gjData,bool isZhaoHuan = false)
    {
        // Evolution animation. The current model is copied into a child image (Image2) and the new
        // model into an image under skillsView (Image3), the real image is hidden while the two
        // cross-fade and flicker, and then the real image takes the new sprite and size.
        // Afterwards any evolution skills play, and control passes either to the summon animation
        // or to PC.goPking. gwP is 1-based, and isPlayer2 selects the right side.
        Image gw = null;
        if (!isPlayer2)
        {
            gw = lefts[gwP - 1];
        }
        else
        {
            gw = rights[gwP - 1];
        }
        // Needs a non-null overrideSprite on the slot image; its name is used as the model key for
        // the copy of the old look.
        var oldImageNum = gw.overrideSprite.name;
        Vector2 vOld = new Vector2(gw.overrideSprite.texture.width, gw.overrideSprite.texture.height);

        #region Image2
        // Go is only a template for the two Instantiate calls; it is destroyed at the end along
        // with Image2.
        GameObject Go = new GameObject();
        GameObject Image2 = Instantiate(Go);
        GameObject Image3 = Instantiate(Go);
        Image2.transform.SetParent(gw.transform,false);
        Image2.name = "进化2图";
        Image3.transform.SetParent(skillsView,false);
        Image3.name = "进化3图";

        var gw2 = Image2.AddComponent<Image>();
        var gw3 = Image3.AddComponent<Image>();
        gw2.overrideSprite = JhUtils.getMonseterModel(oldImageNum);
        gw2.rectTransform.sizeDelta = gw.rectTransform.sizeDelta;

        showDianEffects(gw.rectTransform, "jh", isPlayer2);
        showSkilName("进化", "0", gw.rectTransform.position);
        #endregion
        Sprite tempSprite = gw.overrideSprite;
        // gwId above 0 means a new model. The weapon key from gjData is stored for this slot so
        // later attacks use the evolved unit's weapon animation.
        if (gwId > 0)
        {
            tempSprite = JhUtils.getMonseterModel(gwId.ToString());
            if (JHJsonUtils.optionJson(gjData, "wuQi") != null)
            {
                if(!isPlayer2)
                    leftsWuQi[gwP - 1] = gjData["wuQi"].ToString();
                else
                {
                    rightsWuQi[gwP - 1] = gjData["wuQi"].ToString();
                }    
            }

        }

        // If no sprite exists for the new id, the current sprite is reused so the animation still
        // runs with the old look.
        if (tempSprite == null)
        {
            Debug.Log(gwId + "    --------");
            tempSprite = gw.overrideSprite;
        }
        Vector2 vNew = new Vector2(tempSprite.texture.width, tempSprite.texture.height);
        gw3.overrideSprite = tempSprite;
        gw3.rectTransform.sizeDelta = vNew;
        var RT3 = gw3.GetComponent<RectTransform>();
        // A bottom-centre pivot, lowered by half the height, so the new model grows upward from
        // the same base as the slot image.
        RT3.pivot = new Vector2(0.5f, 0);
        RT3.anchoredPosition = new Vector2(RT3.anchoredPosition.x, RT3.anchoredPosition.y - RT3.sizeDelta.y / 2);
        // Right-side units face the other way, so the new image is mirrored in X.
        if (isPlayer2)
        {
            //反转图片
            RT3.localScale = new Vector3(-1, 1,1);
        }

        //初始化待进化的图片
        gw2.color = new Color(1, 1, 1, 1);
        // The real slot image stays disabled until the animation has finished; only the two
        // temporary images are visible.
        gw.enabled = false;
        gw3.color = new Color(1, 1, 1, 0);
        gw3.transform.position = gw.transform.position;

        // Timeline: 0.2 s old image rises 50 and shrinks to 80%, 0.2 s old fades to 0.1 while the
        // new one grows to 1.6 times and reaches 0.9 alpha, four 0.14 s steps swap the two alphas
        // while the new image jitters 5 units sideways, then 0.2 s moves the new image onto the
        // slot at its native size. Appended steps run one after another, and joined steps run
        // alongside the step before them.
        Sequence sq = DOTween.Sequence();
        Tweener t = gw2.rectTransform.DOLocalMoveY(gw2.transform.localPosition.y + 50, 0.2f);
        sq.Append(t);
        t = gw2.rectTransform.DOSizeDelta(new Vector2(vOld.x * 0.8f, vOld.y * 0.8f), 0.2f);
        sq.Join(t);
        t = gw2.DOColor(new Color(1, 1, 1, 0.1f), 0.2f);
        sq.Append(t);
        t = gw3.rectTransform.DOSizeDelta(new Vector2(vNew.x * 1.6f,
            vNew.y * 1.6f), 0.2f);
        sq.Join(t);
        t = gw3.DOColor(new Color(1, 1, 1, 0.9f), 0.2f);
        sq.Join(t);

        t = gw2.DOColor(new Color(1, 1, 1, 0.9f), 0.14f);
        sq.Append(t);
        t = gw3.DOColor(new Color(1, 1, 1, 0.5f), 0.14f);
        sq.Join(t);
        t = gw3.rectTransform.DOLocalMoveX(gw3.rectTransform.localPosition.x + 5, 0.14f);
        sq.Join(t);
        t = gw2.DOColor(new Color(1, 1, 1, 0.1f), 0.14f);
        sq.Append(t);
        t = gw3.DOColor(new Color(1, 1, 1, 0.9f), 0.14f);
        sq.Join(t);
        t = gw3.rectTransform.DOLocalMoveX(gw3.rectTransform.localPosition.x - 5, 0.14f);
        sq.Join(t);

        t = gw2.DOColor(new Color(1, 1, 1, 0.9f), 0.14f);
        sq.Append(t);
        t = gw3.DOColor(new Color(1, 1, 1, 0.5f), 0.14f);
        sq.Join(t);
        t = gw3.rectTransform.DOLocalMoveX(gw3.rectTransform.localPosition.x + 5, 0.14f);
        sq.Join(t);
        t = gw2.DOColor(new Color(1, 1, 1, 0.1f), 0.14f);
        sq.Append(t);
        t = gw3.DOColor(new Color(1, 1, 1, 0.9f), 0.14f);
        sq.Join(t);
        // Returns the new image to the x it had when the sequence was built, which ends the
        // jitter.
        t = gw3.rectTransform.DOLocalMoveX(gw3.rectTransform.localPosition.x, 0.07f);
        sq.Join(t);

        t = gw3.rectTransform.DOMove(gw.transform.position, 0.2f);
        sq.Append(t);
        t = gw3.rectTransform.DOSizeDelta(new Vector2(vNew.x * 1, vNew.y * 1),
            0.2f);
        sq.Join(t);

        // The coroutine paces itself with fixed waits (0.5 + 0.5 s) rather than waiting for the
        // sequence to complete.
        yield return new WaitForSeconds(0.5f);

        Transform jhAttUp = Instantiate(Resources.Load<Transform>("share/jhAttUp"));
        jhAttUp.SetParent(skillsView, false);
        jhAttUp.position = new Vector3(gw.transform.position.x, gw.transform.position.y + 1.5f, gw.transform.position.z);
        // From makes the label start at scale 3 and shrink to its prefab scale; after a 0.5 s
        // delay it drifts up to 4 units above the unit, and it is destroyed after 2 s.
        jhAttUp.DOScale(3, 0.3f).From();
        jhAttUp.DOMoveY(gw.transform.position.y + 4, 2).SetDelay(0.5f);
        Destroy(jhAttUp.gameObject, 2);
        yield return new WaitForSeconds(0.5f);
        Image shadowImage = gw.transform.Find("Shadow").GetComponent<Image>();
        gw.enabled = true;
        // lostModles is updated only when the model really changed, so a later revival restores
        // the evolved look.
        if (gwId > 0)
        {
            lostModles[gw] = gwId.ToString();
            gw.overrideSprite = tempSprite;
            shadowImage.overrideSprite = tempSprite;
        }
        gw.rectTransform.sizeDelta = vNew;
        gw.color = new Color(1, 1, 1, 1);

        // The shadow follows the new width at 70%, with a fixed height of 23.
        shadowImage.rectTransform.sizeDelta = new Vector2(vNew.x*0.7f,23);
        Destroy(Image2);
        Destroy(Image3, 0.3f);
        Destroy(Go);
        yield return new WaitForSeconds(0.8f);

        // Evolution skills play one at a time, 0.8 s apart. isLeft is !isPlayer2 because player 2
        // owns the right side.
        if (gwId > 0)
        {
            var hjSkills = JHJsonUtils.optionJson(gjData, "jhSkills");
            if (hjSkills != null)
            {
                for (int i = 0; i < hjSkills["sk"].Count; i++)
                {
                    showJiangLin(gwP, hjSkills["sk"][i], !isPlayer2);
                    yield return new WaitForSeconds(0.8f);
                }
            }
        }
        // The flag chooses the continuation: a summon animation, or the normal attack flow through
        // PC.goPking.
        if (isZhaoHuan)
        {
            StartCoroutine(zhaohuanSkilss(gwP, isPlayer2, gjData));
        }
        else
        {
            PC.goPking(bgjData, isPlayer2, gjData,gwP);
        }
    }
    /// <summary>
    /// 召唤动画
    /// </summary>
    public IEnumerator zhaohuanSkilss(int gwP, bool isPlayer2, JsonData gjData)
    {
#region 施放召唤技能
        // Summon animation. The caster first plays its pre-attack skills, then bounces with the
        // "guiJi" effect, shows the summon skill and its effect on the slot named by neMonInfo's
        // pkPostion (same side, 1-based), sets its mofa slider, asks PC to add the new monster,
        // and finally raises animOver.
        Image gjGw = null;
        Image tagM = null;
        var neMonInfo = gjData["neMonInfo"] as JsonData;
        // This local hides the class's pkPostion dictionary; here it is only the target slot
        // number.
        int pkPostion = int.Parse(neMonInfo["pkPostion"].ToString());
        Slider gjLan;
        Slider gjXue;
        if (!isPlayer2)
        {
            gjGw = lefts[gwP - 1];
            tagM = lefts[pkPostion -1];
            gjLan = leftMoTiaos[gwP - 1];
            gjXue = leftXueTiaos[gwP - 1];
        }
        else
        {
            gjGw = rights[gwP - 1];
            tagM = rights[pkPostion - 1];
            gjLan = rightMoTiaos[gwP - 1];
            gjXue = rightXueTiaos[gwP - 1];
        }
        var skills = gjData["beiGjTji"] as JsonData;
        JsonData huiheSkArrs = gjData["huiHeSills"];
        float huiheTime = huiheSkArrs.Count * 0.8f;
        doSkillsStart(huiheSkArrs, gjGw.rectTransform, gjLan, isPlayer2, skills, huiheTime, gjXue);
        // Waits until every queued skill name has appeared: each takes 0.8 s, and the skills from
        // doSkillsStart come after huiheTime.
        yield return new WaitForSeconds(skills.Count * 0.8f + huiheTime);

        var pgm = tempEffectRes["guiJi"];
        PkEffect gm = Instantiate(pgm);
        gm.transform.SetParent(gjGw.transform, false);
        gm.transform.position = gjGw.transform.position;
        // The effect's "core" child is mirrored for right-side casters so it faces the enemy.
        gm.transform.Find("core").localScale = new Vector3(isPlayer2 ? -1 : 1,1,1);
        Sequence sq = DOTween.Sequence();
        Tweener t;
        // All DOMoveY targets are computed now from the starting height, so the bounce is +1.2,
        // +1.1, +1.2 above the start rather than cumulative. The last step returns to the starting
        // local Y, for 0.9 s in total.
        t = gjGw.transform.DOMoveY(gjGw.transform.position.y+1.2f, 0.3f).SetEase(Ease.OutSine);
        sq.Append(t);
        t = gjGw.transform.DOMoveY(gjGw.transform.position.y + 1.1f, 0.2f).SetEase(Ease.OutSine);
        sq.Append(t);
        t = gjGw.transform.DOMoveY(gjGw.transform.position.y + 1.2f, 0.2f).SetEase(Ease.OutSine);
        sq.Append(t);
        t = gjGw.transform.DOLocalMoveY(gjGw.transform.localPosition.y, 0.2f).SetEase(Ease.OutSine);
        sq.Append(t);
        showSkilName(gjData["skName"].ToString(), gjData["skId"].ToString(), gjGw.rectTransform.position);
        showDianEffects(tagM.rectTransform,gjData["effectField"].ToString(),isPlayer2);
        yield return new WaitForSeconds(0.8f);
	    // The caster's mofa slider is set to the absolute value from gjData, not reduced by a
	    // cost.
	    gjLan.value = int.Parse(gjData["mofa"].ToString());
        PC.addMonsToSence(neMonInfo);
        yield return new WaitForSeconds(1f);
	    // Ends the summon turn. This path does not go through waitAnimOver, so nothing re-parented
	    // needs restoring here.
	    animOver();
#endregion
    }

    /// <summary>
    /// 显示复活动画
    /// </summary>
    private IEnumerator fuhuoAtTime(float time,Image img, string skName, string skId, string xue,Slider bgjXue,Slider bgjLan, string mofa, string effectName,bool isPlayer2,int pos)
    {
        // Revival shown after a delay: the sliders and Shadow come back, the revive effect and
        // skill name play, mofa is set, the health number is shown as non-damage with the slider
        // set to xue, and the model stored in lostModles replaces the death icon.
        yield return new WaitForSeconds(time);
        img.transform.Find("shengming").gameObject.SetActive(true);
        img.transform.Find("mofa").gameObject.SetActive(true);
        img.transform.Find("Shadow").gameObject.SetActive(true); 
        showDianEffects(img.rectTransform, effectName, isPlayer2);
        showSkilName(skName, skId, img.rectTransform.position);
        bgjLan.value = int.Parse(mofa);
        Sprite tempSprite = JhUtils.getMonseterModel(lostModles[img]);
        // isShanghai false skips the recoil motion and marks the number as non-damage, and the
        // wait of 0 shows it immediately.
        showShanghai(isPlayer2, xue, img.rectTransform, bgjXue, int.Parse(xue), false, false, 0, true);
        img.overrideSprite = tempSprite;
        img.gameObject.SetActive(true);

    }

    /// <summary>
    /// Builds the in-place skill pose used by atType 1 and 2 (the attacker is already under
    /// animView). atType 2 rises 150 with the "guiJi" effect and a 1.3x pulse; other types enlarge,
    /// fade and tilt, then sweep along a three-point Catmull-Rom curve and settle back to normal
    /// size and colour.
    /// </summary>
    private Sequence showSkAnim(int atType, ref RectTransform img,Slider gjXue, Slider gjLan, bool isRight)
    {
        Sequence sq = DOTween.Sequence();
        Tweener t;
        Image sprite = img.GetComponent<Image>();
        int dic = 1;
        // dic only flips the tilt; the path needs no flip because animView is mirrored in X for
        // right-side attackers.
        if (isRight)
        {
            dic = -1;
        }
        if (atType == 2)
        {
            var go = tempEffectRes["guiJi"];
            PkEffect gm = Instantiate(go);
            gm.transform.SetParent(img, false);
            gm.transform.position = img.position;
            gm.transform.Find("core").localScale = new Vector3(isRight ? -1 : 1, 1, 1);
            t = img.DOLocalMoveY(img.localPosition.y + 150, 0.4f).SetEase(Ease.OutSine);
            sq.Append(t);
            t = img.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.4f);
            sq.Join(t);
            t = img.DOScale(new Vector3(1f, 1f, 1f), 0.1f);
            sq.Append(t);

            return sq;
        }

        t = img.DOScale(new Vector3(2f, 2f, 1f), 0.2f).SetEase(Ease.OutSine);
        sq.Append(t);
        t = sprite.DOColor(new Color(1,1,1,0.5f), 0.2f);
        sq.Join(t);
        t = img.DORotate(new Vector3(0,0,10*dic),0.2f);
        sq.Join(t);

        // Path points are offsets from the position captured here, for example from (0,0) the
        // curve passes (300,-180), (350,0) and (270,250) in 0.23 s.
        Vector3 tempPoint = img.localPosition;
        t = img.DOLocalPath(new[] {
            new Vector3(tempPoint.x + 300, tempPoint.y-180),
            new Vector3(tempPoint.x+350, tempPoint.y),
            new Vector3(tempPoint.x+270, tempPoint.y + 250)
        }, 0.23f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Flash);
        sq.Append(t);
        t = img.DOScale(new Vector3(1.6f, 1.6f, 1f), 0.1f).SetEase(Ease.Flash);
        sq.Join(t);
        t = sprite.DOColor(new Color(1, 1, 1, 0.7f), 0.1f);
        sq.Join(t);
        t = img.DORotate(new Vector3(0, 0, 0), 0.1f);
        sq.Join(t);

        // Joined with a 0.08 s delay, so scale and alpha return to normal just after the path's
        // final 0.1 s step begins.
        t = img.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetDelay(0.08f).SetEase(Ease.Flash);
        sq.Join(t);
        t = sprite.DOColor(new Color(1, 1, 1, 1f), 0.1f).SetDelay(0.08f);
        sq.Join(t);
        return sq;
    }

    /// <summary>
    /// Resolves a target slot into its image, shengming slider, mofa slider and idle sequence.
    /// bgjPlayer 2 means the right side and any other value the left; beigongji is 1-based.
    /// </summary>
    private void getSanghaiPoint(int bgjPlayer, bool isShanghai, int beigongji, ref Image tagImg, ref Slider bgjXue,ref Sequence sq,ref Slider bgjMofa)
    {
        if (bgjPlayer == 2)
        {
            tagImg = rights[beigongji - 1];
            bgjXue = rightXueTiaos[beigongji - 1];
            bgjMofa = rightMoTiaos[beigongji - 1];
            sq = rightAdleList[beigongji - 1];
        }
        else
        {
            tagImg = lefts[beigongji - 1];
            bgjXue = leftXueTiaos[beigongji - 1];
            bgjMofa = leftMoTiaos[beigongji - 1];
            sq = leftAdleList[beigongji - 1];
        }
    }

    /// <summary>
    /// Adds or refreshes a named buff on a unit's BuffModel; at most one BuffData exists per
    /// buffName. A new buff is cloned from tempBuffRes, attached under the unit's "buffs" child
    /// with its icon under "shengming/buffImgs", and revealed after wait seconds.
    /// </summary>
    private void addBuff(string skId, RectTransform tagetImage,string buffName,string buffEff, int bfCount,int pkPostion,float wait = 0.5f)
    {
        var buffsModel = tagetImage.GetComponent<BuffModel>();
        var buffs = buffsModel.buffs;
        // For an existing buff only its count, position and icon are updated and init is called
        // again; no new object is created.
        if (buffs.ContainsKey(buffName))
        {
            buffs[buffName].buffName = buffName;
            buffs[buffName].bfCcount = bfCount;
            buffs[buffName].pkPostion = pkPostion;
            buffs[buffName].gmImg.GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(skId);
            buffs[buffName].init();
        }
        else
        {
            // The indexer needs the buffEff key to be present; the null check only covers a key
            // stored with a null prefab.
            GameObject go = tempBuffRes[buffEff];
            if (go != null)
            {
                GameObject newGo = Instantiate(go);
                newGo.SetActive(false);
                newGo.transform.SetParent(tagetImage.transform.Find("buffs").transform, false);
                var bd = newGo.AddComponent<BuffData>();
                bd.buffName = buffName;
                bd.bfCcount = bfCount;
                bd.pkPostion = pkPostion;
                var buffImg = bd.initSkImg(skId, tagetImage.Find("shengming/buffImgs").transform);
                bd.init();
                buffs.Add(buffName, bd);
                // The buff is registered straight away but shown later, so it appears in time with
                // the hit instead of before it.
                StartCoroutine(showGmforTime(newGo,buffImg,wait));
            }
        }
    }

    /// <summary>
    /// Shows a buff object and its icon after the delay. Unity's == null is also true for destroyed
    /// objects, so a buff destroyed during the wait is not reactivated.
    /// </summary>
    private IEnumerator showGmforTime(GameObject gm,GameObject buffImg,float wait)
    {
        yield return new WaitForSeconds(wait);
        if (gm != null)
        {
            gm.SetActive(true);
            buffImg.SetActive(true);
        }

    }

    /// <summary>
    /// 被动播放
    /// </summary>
    private void triggerBeiDong(Slider gjlan, JsonData bgjArrSks,RectTransform img, RectTransform tagImg, Slider bgjLan, Slider bgjjXue, Slider gjxue, ref bool gjIsDeath,ref bool isShowShangHai,int iszhaohuan,int bgjxueValue,bool isPlayer2,int pos,bool isNear,float offset)
    {
        // Plays a defender's passive reactions in array order, one skill name every 0.8 s. Each
        // entry sets the defender's mofa slider and may show an effect. "fanji" shows a number on
        // the attacker and kills it when gjShengMing is 0 or less, "shanbi" cancels the main
        // damage number through the ref flag, and "zhiliao" shows a non-damage number on the
        // defender. Null or empty input does nothing.
        if (bgjArrSks != null&&bgjArrSks.Count > 0)
        {
            for (int bei = 0; bei < bgjArrSks.Count; bei++)
            {
                int bgjMp = int.Parse(bgjArrSks[bei]["mofa"].ToString());
                // Parsed for every entry whatever its action, so skillsVal must always be an
                // integer string.
                int vule = int.Parse(bgjArrSks[bei]["skillsVal"].ToString());
                var effectField = JHJsonUtils.optionString(bgjArrSks[bei], "effectField");
                if (effectField != null)
                {
                    showDianEffects(tagImg,effectField,isPlayer2);
                }
                bgjLan.value = bgjMp;
                StartCoroutine(showSkNameTool(0.8f*bei, tagImg.position, bgjArrSks[bei]["skName"].ToString(), bgjArrSks[bei]["skId"].ToString()));
                //反击
                if (bgjArrSks[bei]["action"].ToString() == "fanji")
                {
                    string sVal = bgjArrSks[bei]["skillsVal"].ToString();
                    int gjShengMing = int.Parse(bgjArrSks[bei]["gjShengMing"].ToString());
                    var shType = bgjArrSks[bei]["shType"].ToString();
                    bool isbaoji = false;
                    if (bgjArrSks[bei]["skBaoJi"].ToString() == "1")
                    {
                        isbaoji = true;
                    }
                    bool isnear = false;
                    if (isNear)
                        isnear = true;
                    else
                        isnear = false;
                    // The delay is the entry index plus 0.3 s, so the first counter number appears
                    // at 0.3 s and the second at 1.3 s. shType "2" selects the alternate number
                    // set.
                    showShanghai(isPlayer2, sVal, img, gjxue, gjShengMing, isbaoji, true,bei+0.3f,false,isnear,offset, shType == "2" ? true: false);
                    if (gjShengMing <= 0)
                    {
                        Image temImg = img.GetComponent<Image>();
                        // isLeft is !isPlayer2 because the attacker is on the left when it isn't
                        // player 2. The death is shown 0.2 s after its counter number.
                        setDeath(gjxue, gjlan,temImg, iszhaohuan, bei+0.5f,pos, isPlayer2 ? false : true);
                        gjIsDeath = true;

                    }
                }
                if (bgjArrSks[bei]["action"].ToString() == "shanbi")
                {
                    isShowShangHai = false;
                }
                if (bgjArrSks[bei]["action"].ToString() == "zhiliao")
                {
                    // The slider is set to bgjxueValue, the defender's value after the hit, 0.5 s
                    // later.
                    showShanghai(isPlayer2, vule + string.Empty, tagImg, bgjjXue, bgjxueValue, false, false, 0.5f, true);
                }
            }
        }
    }

    /// <summary>
    /// 一回合攻击结束
    /// </summary>
    public IEnumerator waitAnimOver(float time)
    {
        // Restores each target ShowBlackGround moved under beAttackView, using the parallel lists
        // with matching indexes, then fades backBg out over 0.4 s and raises animOver after time
        // seconds.
        for (int i = 0; i < beAttackTranform.Count; i++)
        {
           beAttackTranform[i].SetParent(beAttackOldParent[i]); 
        }
        beAttackTranform.Clear();
        beAttackOldParent.Clear();
        backBg.DOColor(new Color(0, 0, 0, 0), 0.4f);
        yield return new WaitForSeconds(time);
        animOver();
    }

    /// <summary>
    /// Returns an unstarted-by-caller tween so the caller can add a delay or completion; the move
    /// is in world space with InOutSine easing.
    /// </summary>
    public Tweener gobackPostion(RectTransform img, Vector3 parent,float runTime = 0.2f)
    {
        return img.DOMove(parent,runTime).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Coroutine wrapper, so tween callbacks and plain methods can show a delayed number.
    /// </summary>
    public void showShanghai(bool isPlayer2, string shNum, RectTransform img,Slider xueSlider,int sliderValue, bool isbaoji = false, bool isShanghai = true, float wait = 0, bool isDong = true, bool isNear = false,float offset = 0f,bool ismf=false)
    {
        StartCoroutine(IEshowShanghai(isPlayer2, shNum, img, xueSlider, sliderValue, isbaoji, isShanghai,wait,isDong,isNear,offset,ismf));
    }

    /// <summary>
    /// 显示伤害
    /// </summary>
    private IEnumerator IEshowShanghai(bool isPlayer2, string value, RectTransform img, Slider xueSlider, int xueValue, bool isbaoji = false, bool isShanghai = true, float wait = 0,bool isDong = true,bool isNear = false,float Attackoffset = 0,bool ismf=false)
    {
        // Shows a hit or a floating number. On a damaging hit with motion, the unit recoils away
        // from the attacker, tinted red; after wait (plus 0.24 s for hits) recovery steps are
        // added and the number is spawned. The slider is set at the same moment the number
        // appears. value must be an integer string.
        Vector3 shanghPoint = new Vector3(img.position.x, img.position.y + 2.5f, img.position.z);
        // Captured before any motion, so the final recovery step aims at the position the unit had
        // when the hit began.
        Vector3 yuanshi = img.position;

        Sequence sq = DOTween.Sequence();
        Image sprite = img.GetComponent<Image>();
        {

            if (isDong)
            {
                // dic points away from the attacker: +1 when the attacker is on the left, pushing
                // the target right.
                float dic = -1;
                if (!isPlayer2)
                {
                    dic = 1;
                }
                Tweener t;
                if (isShanghai)
                {
                    t = img.DOLocalRotate(new Vector3(0f, 0f, -15f), 0.11f);
                    sq.Append(t);
                    t = img.DOScaleX(0.85f, 0.11f);
                    sq.Join(t);
                    t = sprite.DOColor(new Color(1, 0, 0, 1f), 0.11f);
                    sq.Join(t);
                    // The first 0.11 s pushes 0.7 units back and 0.5 down with a -15° tilt and an
                    // X squash to 0.85; the next 0.13 s reaches 1 unit back, tilts to 20° and
                    // returns to the starting height.
                    t = img.DOMoveX(img.position.x + dic * 0.7f, 0.11f);
                    sq.Join(t);
                    t = img.DOMoveY(img.position.y - 0.5f, 0.11f);
                    sq.Join(t);
                    t = img.DOMoveX(img.position.x + dic * 1f, 0.13f).SetEase(Ease.OutSine);
                    sq.Append(t);
                    t = img.DOLocalRotate(new Vector3(0f, 0f, 20f), 0.13f).SetEase(Ease.OutSine);
                    sq.Join(t);
                    t = img.DOMoveY(img.position.y, 0.13f);
                    sq.Join(t);
                }
            }

            yield return new WaitForSeconds(wait);
            // Recovery targets are neutral rotation, white tint, unit X scale and finally yuanshi,
            // reached after a 0.05 s delay.
            if (isDong && isShanghai)
            {
                yield return new WaitForSeconds(0.24f);
                Tweener t;
                t = img.DOMoveX(img.position.x + 0.5f, 0.1f);
                sq.Append(t);
                t = img.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.1f);
                sq.Join(t);
                t = sprite.DOColor(new Color(1, 1, 1, 1f), 0.1f);
                sq.Join(t);
                t = img.DOScaleX(1f, 0.1f);
                sq.Join(t);
                t = img.DOMove(yuanshi, 0.12f).SetDelay(0.05f).SetEase(Ease.OutSine);
                sq.Append(t);
            }
        }
        var go = shanghaiTxt;
        Shanghai txt = Instantiate(go).GetComponent<Shanghai>();
        // ismf switches to SN's alternate digit and isbaoji-visual set; the remaining fields
        // always come from the default set.
        if (ismf)
        {
            txt.bjNumbers = SN.mfbjNumbers;
            txt.shNumbers = SN.mfshNumbers;
            txt.baojiGm = SN.mfBaoJiGm;
        }
        else{
            txt.bjNumbers = SN.bjNumbers;
            txt.shNumbers = SN.shNumbers;
            txt.baojiGm = SN.baojiGm;    
        }
	    
        txt.baojiGmJiaXue = SN.baojiGmJiaXue;
        txt.numImg = SN.numImg;
        txt.numbers = SN.numbers;
        txt.transform.SetParent(skillsView, false);
        // isNear moves the number sideways by 2.2 plus the offset, to +X when isPlayer2 and -X
        // otherwise; for example an offset of -1.5 gives 0.7 units.
        if (isNear)
        {
            if (isPlayer2)
            {
                txt.transform.position = new Vector3(shanghPoint.x + 2.2f + Attackoffset, shanghPoint.y, shanghPoint.z);
            }
            else
            {
                txt.transform.position = new Vector3(shanghPoint.x - (2.2f + Attackoffset), shanghPoint.y, shanghPoint.z);
            }
        }
        else
            txt.transform.position = shanghPoint;

        txt.setText(int.Parse(value), isbaoji, isShanghai);
        xueSlider.value = xueValue;
    }

    /// <summary>
    /// Afterimage trail: after waitTime, ten half-transparent copies of the image's current sprite,
    /// size, rotation and scale are spawned 0.025 s apart, and each is destroyed 0.13 s after it
    /// appears, so about six exist at once.
    /// </summary>
    private IEnumerator ShowMoveShadow(Image img, float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);
        int temp = 10;
        while (temp > 0)
        {
            var _image = Instantiate(skillMoveImage);
            _image.transform.SetParent(animView, false);
            _image.rectTransform.sizeDelta = img.rectTransform.sizeDelta;
            _image.color = new Color(1, 1, 1, 0.5f);
            _image.transform.rotation = img.transform.rotation;
            _image.transform.localScale = img.transform.localScale;
            _image.overrideSprite = img.overrideSprite;
            _image.transform.position = img.transform.position;
            _image.DOColor(new Color(1, 1, 1, 0.5f), 0.05f);
            StartCoroutine(MoveShadowBack(_image));
            yield return new WaitForSeconds(0.025f);
            --temp;
        }
    }

    /// <summary>
    /// Removes one afterimage after 0.13 s.
    /// </summary>
    private IEnumerator MoveShadowBack(Image shadowImage)
    {
        yield return new WaitForSeconds(0.13f);
        Destroy(shadowImage.gameObject);
    }

    #region  武器动画
    /// <summary>
    /// 普通攻击跑动攻击
    /// </summary>
    public Sequence nomalActtick(RectTransform img, RectTransform tagImg,bool isRight,int shangHaiType,string wuQi,ref float offset)
    {
        // Plays the close-range strike once the attacker has reached its target. A "qiTiao" effect
        // marks the start (turned 180° for right-side attackers). For shangHaiType 0 with a known
        // weapon it returns that weapon's animation; otherwise it returns the charged strike.
        // offset returns a per-weapon sideways shift that animAk uses to place numbers near the
        // attacker.
        var pkEff = tempEffectRes["qiTiao"];
        PkEffect go = Instantiate(pkEff);

        go.transform.SetParent(skillsView, false);
        go.transform.position = img.position;
        Image sprite = img.GetComponent<Image>();
        // linDic (ro in the weapon methods) is -1 for a left-side attacker and 1 for a right-side
        // one; the weapon methods use it to place world-space effects relative to the target.
        int linDic = -1;
        if (isRight)
        {
            go.transform.Rotate(new Vector3(0, 180, 0));
            linDic = 1;
        }

        // "zhuang" and any weapon key not listed fall through to the charged strike, as does any
        // shangHaiType other than 0.
        if (shangHaiType == 0 && wuQi != "zhuang")
        {
            switch (wuQi)
            {
                case "zhua":
                    offset = -1.5f;
                    return NomallZhuaAttack(img, tagImg, linDic);
                case "kandao":
                    offset = -0.7f;
                    return NomallDaoAttack(img, tagImg, linDic);
                case "quantou":
                    offset = -1.5f;
                    return NomallQuanAttack(img, tagImg, linDic);
                case "qiang":
                    offset = -1.5f;
                    return NomallQiangAttack(img, tagImg, linDic);
                case "futou":
                    offset = -0.7f;
                    return NomallFuAttack(img, tagImg, linDic);
                case "bangzi":
                    offset = -0.9f;
                    return NomallBangAttack(img, tagImg, linDic);
                case "bishou":
                    offset = 0.4f;
                    return NomallRenAttack(img, sprite, tagImg,linDic);
            }
        }

        //蓄力攻击
        Sequence sq = DOTween.Sequence();
        // The charged strike always reports an offset of 1.2, pushing numbers further out than the
        // weapon strikes do.
        offset = 1.2f;
        Tweener t;
        var xulieGo = tempEffectRes["XuLiEffect"];
        PkEffect xl = Instantiate(xulieGo);
        xl.transform.SetParent(img, false);
        // The charge effect sits at half the attacker's height; its second child turns 15° over
        // 0.35 s independently of the sequence.
        xl.transform.localPosition = new Vector3(0, img.sizeDelta.y / 2, 0);
        xl.transform.GetChild(1).DORotate(new Vector3(0, 0, 15), 0.35f).SetEase(Ease.Flash);
        //第一部往上跳
        t = img.DOLocalMoveY(img.localPosition.y + 50, 0.08f);
        t = img.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.08f);
        sq.Join(t);
        sq.Append(t);
        // After a 0.3 s hold the attacker drops back to its starting height in 0.07 s, while it
        // shrinks to 1.1 and dashes 260 local units toward the target in 0.1 s.
        t = img.DOLocalMoveY(img.localPosition.y, 0.07f).SetDelay(0.3f).SetEase(Ease.InSine);
        sq.Append(t);
        t = img.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.05f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 260, 0.1f).SetEase(Ease.InSine);
        sq.Join(t);
        return sq;
    }

    /// <summary>
    /// 人类物理普通东攻击
    /// </summary>
    private Sequence NomallRenAttack(RectTransform img,Image sprite,RectTransform tagImg,int ro)
    {
        // Dagger strike. Every local offset is computed from the position when the sequence is
        // built, so +40 and then +210 ends 210 units from the start, not 250. The slash effect
        // spawns when a short scale tween finishes 0.07 s into the dash, and is destroyed after
        // 0.4 s.
        Sequence sq = DOTween.Sequence();
        Tweener t;

        t = img.DOLocalMoveX(img.localPosition.x + 40, 0.11f);
        sq.Append(t);
        t = img.DOLocalMoveY(img.localPosition.y + 10 + 15, 0.11f);
        sq.Join(t);
        t = img.DOScale(new Vector3(1.5f, 1.5f, 1), 0.11f);
        sq.Join(t);
        t = sprite.DOColor(new Color(1, 1, 1, 0.6f), 0.11f);
        sq.Join(t);

        t = img.DOLocalMoveX(img.localPosition.x + 90 + 120, 0.08f);
        sq.Append(t);
        t = img.DOLocalMoveY(img.localPosition.y - 10, 0.08f);
        sq.Join(t);
        t = img.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.01f).SetDelay(0.07f).OnComplete(() =>
        {
            //人类动画
            var renGo = Instantiate(RenEffect);
            renGo.transform.SetParent(skillsView, false);
            // The slash sits 0.2 units beyond the target from the attacker's side, 0.7 up, and is
            // turned 180° about Y for right-side attackers.
            renGo.transform.position = new Vector3(tagImg.position.x -ro* 0.2f, tagImg.position.y + 0.7f, tagImg.position.z);
            renGo.transform.eulerAngles = new Vector3(0,ro == -1?0:180,0);
            StartCoroutine(renGo.GetComponent<PkEffect>().showAudio());
            Destroy(renGo.gameObject, 0.4f);
        });
        sq.Join(t);
        return sq;
    }

    /// <summary>
    /// 普通棒
    /// </summary>
    private Sequence NomallBangAttack(RectTransform img, RectTransform tagImg, int ro)
    {
        // Club strike: the club appears at half the attacker's width, 60 up, and turns 250° in the
        // attack direction over 0.2 s while the attacker hops 40 forward and 70 up. A further 205°
        // turn in 0.05 s lands the blow, whose completion removes the club, spawns the impact
        // effect at the target and destroys it after 0.55 s.
        var bangGo = Instantiate(Bang);
        bangGo.transform.SetParent(img, false);
        float x = img.sizeDelta.x / 2;
        bangGo.anchoredPosition = new Vector3(x, 60f);
        StartCoroutine(bangGo.GetComponent<PkEffect>().showAudio());
        Image sprite = bangGo.GetComponent<Image>();
        sprite.color = new Color(1, 1, 1, 0);
        Sequence sq = DOTween.Sequence();
        Tweener t;
        t = bangGo.transform.DORotate(new Vector3(0, 0, ro * 250), 0.2f, RotateMode.WorldAxisAdd).SetEase(Ease.Flash)
            .OnComplete(() =>
            {
            });
        sq.Append(t);
        // The club fades in over 0.15 s of the 0.2 s wind-up, so it is fully visible before the
        // blow.
        t = sprite.DOColor(new Color(1, 1, 1, 1f), 0.15f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 40, 0.2f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y + 70, 0.2f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = bangGo.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f);
        sq.Join(t);

        t = bangGo.transform.DORotate(new Vector3(0, 0, ro * 205), 0.05f, RotateMode.WorldAxisAdd).SetEase(Ease.InSine)
            .OnComplete(() =>
            {
                Destroy(bangGo.gameObject, 0.2f);
                sprite.DOColor(new Color(1, 1, 1, 0), 0.1f).SetDelay(0.1f);
                RectTransform bangEffectGo = Instantiate(bangEffect);
                bangEffectGo.transform.SetParent(skillsView, false);
                // The impact is placed 0.6 units from the target's centre, on the far side from
                // the attacker, and 0.7 up.
                bangEffectGo.transform.position = new Vector3(tagImg.position.x - ro * 0.6f, tagImg.position.y + 0.7f,
                    tagImg.position.z);
                bangEffectGo.transform.eulerAngles = new Vector3(bangEffectGo.transform.localEulerAngles.x,
                    bangEffectGo.transform.localEulerAngles.x + (ro == -1 ? 0 : 180), bangEffectGo.transform.localEulerAngles.z);
                StartCoroutine(bangEffectGo.GetComponent<PkEffect>().showAudio());
                Destroy(bangEffectGo.gameObject, 0.55f);
            });
        sq.Append(t);
        t = bangGo.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.05f);
        sq.Join(t);

        // The attacker finishes 100 local units ahead of its start and 10 below it, moving
        // alongside the blow.
        t = img.DOLocalMoveX(img.localPosition.x + 100, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y - 10, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        return sq;
    }

    /// <summary>
    /// 斧头普通攻击
    /// </summary>
    private Sequence NomallFuAttack(RectTransform img, RectTransform tagImg, int ro)
    {

        // Axe strike: the axe appears at half the attacker's width, 60 up, and winds back 30° in
        // 0.15 s; the impact effect is spawned when that wind-up completes, ahead of the visible
        // swing. A 175° swing in 0.07 s follows, after which the axe fades and is destroyed.
        var fuTouGo = Instantiate(fuTou);
        fuTouGo.transform.SetParent(img, false);
        float x = img.sizeDelta.x / 2;
        fuTouGo.anchoredPosition = new Vector3(x, 60f);
        StartCoroutine(fuTouGo.GetComponent<PkEffect>().showAudio());
        Image fuTouSprite = fuTouGo.GetComponent<Image>();
        fuTouSprite.color = new Color(1, 1, 1, 0);
        Sequence sq = DOTween.Sequence();
        Tweener t;
        t = fuTouGo.transform.DORotate(new Vector3(0, 0, -ro * 30), 0.15f, RotateMode.WorldAxisAdd).SetEase(Ease.OutSine)
            .OnComplete(() =>
            {
                RectTransform fuTouEffectGo = Instantiate(fuTouEffect);
                fuTouEffectGo.transform.SetParent(skillsView, false);
                fuTouEffectGo.transform.position = new Vector3(tagImg.position.x - ro * 0.4f, tagImg.position.y - 0.15f,
                    tagImg.position.z);
                StartCoroutine(fuTouEffectGo.GetComponent<PkEffect>().showAudio());
                Destroy(fuTouEffectGo.gameObject, 0.65f);
            });
        sq.Append(t);
        t = fuTouSprite.DOColor(new Color(1, 1, 1, 0.7f), 0.1f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 40, 0.2f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y + 70, 0.2f).SetEase(Ease.OutSine);
        sq.Join(t);
        // The Z scale of 14 has no visible effect on a flat UI image.
        t = fuTouGo.transform.DOScale(new Vector3(1.4f, 1.4f, 14), 0.2f);
        sq.Join(t);

        t = fuTouGo.transform.DORotate(new Vector3(0, 0, ro * 175), 0.07f, RotateMode.WorldAxisAdd).SetEase(Ease.InSine)
            .OnComplete(() =>
            {
                Destroy(fuTouGo.gameObject, 0.2f);
                fuTouSprite.DOColor(new Color(1, 1, 1, 0), 0.1f).SetDelay(0.1f);
            });
        sq.Append(t);
        t = fuTouSprite.DOColor(new Color(1, 1, 1, 1), 0.03f);
        sq.Join(t);

        // While the axe swings, the attacker drops from its hop back to its starting height and
        // ends 120 local units ahead.
        t = img.DOLocalMoveX(img.localPosition.x + 120, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        return sq;
    }

    /// <summary>
    /// 枪普通攻击
    /// </summary>
    private Sequence NomallQiangAttack(RectTransform img, RectTransform tagImg, int ro)
    {

        // Spear strike: the spear sits at half width and a third of the height. Over 0.25 s the
        // attacker leans back 40 while the spear spins a full turn and slides 180 local units; on
        // completion the thrust effect appears at the target. A 0.1 s lunge of 30 follows, and the
        // spear is destroyed 0.2 s later.
        var qiangGo = Instantiate(qiang);
        qiangGo.transform.SetParent(img, false);
        float x = img.sizeDelta.x / 2;
        float y = img.sizeDelta.y / 3;
        qiangGo.anchoredPosition = new Vector3(x, y);
        Image qiangSprite = qiangGo.GetComponent<Image>();
        qiangSprite.color = new Color(1, 1, 1, 0);
        StartCoroutine(qiangGo.GetComponent<PkEffect>().showAudio());
        Sequence sq = DOTween.Sequence();
        Tweener t;
        t = img.DOLocalMoveX(img.localPosition.x - 40, 0.25f);
        sq.Append(t);
        t = qiangGo.transform.DORotate(new Vector3(0, 0, ro * 360), 0.25f, RotateMode.LocalAxisAdd).SetEase(Ease.Flash);
        sq.Join(t);
        t = qiangSprite.DOColor(new Color(1, 1, 1, 1), 0.1f);
        sq.Join(t);
        t = qiangGo.transform.DOLocalMoveX(qiangGo.transform.localPosition.x - 180, 0.25f).OnComplete(() =>
        {
            RectTransform qiangEffectGo = Instantiate(qiangEffect);
            qiangEffectGo.transform.SetParent(skillsView, false);
            // The effect takes the spear's current world height, not the target's, and is rotated
            // 90° about Y in the attack direction.
            qiangEffectGo.transform.position = new Vector3(tagImg.position.x - ro * 0.2f, qiangGo.position.y, tagImg.position.z);
            qiangEffectGo.transform.eulerAngles = new Vector3(0, -ro * 90, 0);
            StartCoroutine(qiangEffectGo.GetComponent<PkEffect>().showAudio());
            Destroy(qiangEffectGo.gameObject, 0.35f);
        });
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 30, 0.1f);
        sq.Append(t);
        t = qiangGo.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.1f);
        sq.Join(t);
        t = qiangGo.transform.DOLocalMoveX(qiangGo.transform.localPosition.x - 10, 0.1f).OnComplete(() =>
        {
            Destroy(qiangGo.gameObject, 0.2f);
        });
        sq.Join(t);
        return sq;
    }

    /// <summary>
    /// 抓系普通攻击
    /// </summary>
    private Sequence NomallZhuaAttack(RectTransform img, RectTransform tagImg, int conRoat)
    {
        // Claw strike. Here the claw effect is parented to skillsView rather than the attacker: it
        // starts 0.4 above the target, rises to 1.4 above it and grows to 1.6x while the attacker
        // dashes 150, then fades, drops back and on completion spawns the scratch effect.
        var concreteGo = Instantiate(concrete);
        concreteGo.transform.SetParent(skillsView, false);
        concreteGo.transform.position = new Vector3(tagImg.position.x, tagImg.position.y + 0.4f, tagImg.position.z);
        // conRoat -1 is a left-side attacker (no Y turn); 1 turns it 180°.
        concreteGo.transform.eulerAngles = new Vector3(0, conRoat == -1 ? 0 : 180, 1);
        Sequence sq = DOTween.Sequence();
        Tweener t;
        Image sprite = concreteGo.GetComponent<Image>();
        t = img.DOLocalMoveX(img.localPosition.x + 150, 0.15f);
        sq.Append(t);
        t = sprite.DOColor(new Color(1, 1, 1, 0.9f), 0.1f).SetEase(Ease.Flash);
        sq.Join(t);
        t = concreteGo.transform.DOMove(new Vector3(tagImg.position.x - conRoat * 0.5f, tagImg.position.y + 1.4f, tagImg.position.z), 0.15f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = concreteGo.transform.DOScale(new Vector3(1.6f, 1.6f, 1.6f), 0.15f);
        sq.Join(t);
        t = sprite.DOColor(new Color(1, 1, 1, 0f), 0.02f).SetEase(Ease.Flash).SetDelay(0.06f);
        sq.Append(t);
        t = concreteGo.transform.DOMove(new Vector3(tagImg.position.x, tagImg.position.y + 0.4f, tagImg.position.z), 0.08f)
            .SetEase(Ease.OutSine).OnComplete(() =>
            {
                RectTransform concreteEffectGo = Instantiate(concreteEffect);
                concreteEffectGo.transform.SetParent(skillsView, false);
                concreteEffectGo.transform.position = new Vector3(tagImg.position.x -conRoat * 0.3f, tagImg.position.y + 0.6f, tagImg.position.z);
                // X scale equal to conRoat mirrors the scratch for left-side attackers.
                concreteEffectGo.transform.localScale = new Vector3(conRoat, 1, 1);
                StartCoroutine(concreteEffectGo.GetComponent<PkEffect>().showAudio());
                Destroy(concreteEffectGo.gameObject, 0.6f);
            });
        sq.Join(t);
        t = concreteGo.transform.DOScale(new Vector3(1f, 1f, 1f), 0.08f).OnComplete(() =>
        {
            Destroy(concreteGo.gameObject, 0.15f);
        });
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 50, 0.08f).SetEase(Ease.InSine);
        sq.Join(t);

        return sq;
    }

    /// <summary>
    /// 刀普通攻击
    /// </summary>
    private Sequence NomallDaoAttack(RectTransform img, RectTransform tagImg, int ro)
    {
        // Sword strike, with the same structure as the axe but quicker: a 40° wind-up in 0.1 s
        // whose completion spawns the impact effect, a 145° swing in 0.06 s, and the attacker
        // hopping 60 up and ending 120 forward.
        var daoGo = Instantiate(dao);
        daoGo.transform.SetParent(img, false);
        float x = img.sizeDelta.x / 2;
        daoGo.anchoredPosition = new Vector3(x, 60f);
        Image daoSprite = daoGo.GetComponent<Image>();
        daoSprite.color = new Color(1, 1, 1, 0);
        StartCoroutine(daoGo.GetComponent<PkEffect>().showAudio());
        Sequence sq = DOTween.Sequence();
        Tweener t;
        t = daoGo.transform.DORotate(new Vector3(0, 0, -ro * 40), 0.1f, RotateMode.WorldAxisAdd).SetEase(Ease.OutSine)
            .OnComplete(() =>
            {
                RectTransform daoEffectGo = Instantiate(daoEffect);
                daoEffectGo.transform.SetParent(skillsView, false);
                daoEffectGo.transform.position = new Vector3(tagImg.position.x - ro * 0.4f, tagImg.position.y - 0.15f,
                    daoGo.transform.position.z);
                StartCoroutine(daoEffectGo.GetComponent<PkEffect>().showAudio());
                Destroy(daoEffectGo.gameObject, 0.5f);
            });
        sq.Append(t);
        t = daoSprite.DOColor(new Color(1, 1, 1, 0.7f), 0.1f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 40, 0.1f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y + 60, 0.1f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = daoGo.transform.DORotate(new Vector3(0, 0, ro * 145), 0.06f, RotateMode.WorldAxisAdd).SetEase(Ease.InSine)
            .OnComplete(() =>
            {
                Destroy(daoGo.gameObject, 0.2f);
                daoSprite.DOColor(new Color(1, 1, 1, 0), 0.1f).SetDelay(0.08f);
            });
        sq.Append(t);
        t = daoSprite.DOColor(new Color(1, 1, 1, 1), 0.04f);
        sq.Join(t);

        t = daoGo.transform.DOScale(new Vector3(1.4f, 1.4f, 14), 0.06f);
        sq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x + 120, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        t = img.DOLocalMoveY(img.localPosition.y, 0.06f).SetEase(Ease.InSine);
        sq.Join(t);
        return sq;
    }

    /// <summary>
    /// 普通武力全攻击
    /// </summary>
    private Sequence NomallQuanAttack(RectTransform img, RectTransform tagImg, int ro)
    {
        // Fist strike: the fist appears 2 units from the target toward the attacker and 4 above
        // it, tilted -45°, and fades in on its own over 0.3 s. When the attacker's 0.2 s rise of 1
        // unit completes, the fist drops onto the target in 0.1 s, fades and is destroyed after
        // 0.4 s.
        var quanGo = Instantiate(quan);
        quanGo.transform.SetParent(skillsView, false);
        quanGo.transform.position = new Vector3(tagImg.position.x + 2 * ro, tagImg.position.y + 4, tagImg.position.z);
        quanGo.transform.eulerAngles = new Vector3(0, ro == -1 ? 0 : 180, -45);
        Image quanImage = quanGo.GetComponent<Image>();
        quanImage.DOColor(new Color(1, 1, 1, 0.9f), 0.3f);
        StartCoroutine(quanGo.GetComponent<PkEffect>().showAudio());
        Sequence sq = DOTween.Sequence();
        Tweener t;
        t = img.DOMove(new Vector3(img.position.x, img.position.y + 1, img.position.z), 0.2f).OnComplete(() =>
        {
            quanGo.DOMove(new Vector3(tagImg.position.x, tagImg.position.y + 0.7f, tagImg.position.z), 0.1f)
                .SetEase(Ease.InSine).OnComplete(() =>
                {
                    quanImage.DOColor(new Color(1, 1, 1, 0), 0.1f).SetDelay(0.05f);
                    Destroy(quanGo.gameObject, 0.4f);
                });
        });
        sq.Append(t);
        // RotateMode.WorldAxisAdd makes the two turns relative: -20° during the rise and then +30°
        // during the 0.5-unit step back, ending 10° past the start.
        t = img.DORotate(new Vector3(0, 0, -ro * 20), 0.2f, RotateMode.WorldAxisAdd);
        sq.Join(t);
        t = img.DORotate(new Vector3(0, 0, ro * 30), 0.1f, RotateMode.WorldAxisAdd).SetEase(Ease.InSine);
        sq.Append(t);
        t = img.DOMove(new Vector3(img.position.x + -ro * 0.5f, img.position.y, img.position.z), 0.1f)
            .SetEase(Ease.InSine);
        sq.Join(t);
        return sq;
    }

    /// <summary>
    /// 魔法攻击动画
    /// </summary>
    private Sequence NomallMagicAttack(RectTransform img, RectTransform tagImg, bool isPlayer2, int shanghaiType)
    {
        // Staff strike for "fazhang" units: the staff appears above the head and is lowered and
        // tilted over 0.25 s, creating an orb at its "point" child. A 0.1 s flick detaches the orb
        // and flies it to 0.5 above the target. The staff then turns away and fades, and the final
        // callback destroys the staff and, 0.4 s later, the orb.
        RectTransform moBangGo = new RectTransform();
        RectTransform moLiBallGo = new RectTransform();

        Sequence sq = DOTween.Sequence();
        moBangGo = Instantiate(moBang);
        moBangGo.transform.SetParent(img, false);
        float y = img.sizeDelta.y;
        moBangGo.localPosition = new Vector3(0, y, 0);
        Image moBangSprite = moBangGo.GetComponent<Image>();
        moBangSprite.color = new Color(1, 1, 1, 0.5f);
        int dic = 1;
        // Unlike the other weapons, dic is -1 for the left side here, so -dic*50 turns the staff
        // the same way ro*50 would elsewhere.
        if (!isPlayer2)
            dic = -1;

        Tweener t;
        t = moBangSprite.DOColor(new Color(1, 1, 1, 1), 0.1f);
        sq.Append(t);
        t = moBangGo.DORotate(new Vector3(0f, 0f, -dic * 50), 0.25f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            StartCoroutine(moBangGo.GetComponent<PkEffect>().showAudio());
            // The lambda assigns the captured local, so the later callbacks see the orb created
            // here rather than the empty placeholder.
            moLiBallGo = Instantiate(moLiBall);
            moLiBallGo.transform.SetParent(moBangGo.Find("point").transform, false);
            moLiBallGo.transform.position = moBangGo.Find("point").position;
        });
        sq.Join(t);
        t = moBangGo.DOLocalMoveY(moBangGo.localPosition.y - 100, 0.25f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = moBangGo.DORotate(new Vector3(0f, 0f, dic * 10), 0.1f).SetEase(Ease.InSine).OnComplete(() =>
        {
            moLiBallGo.transform.SetParent(skillsView, false);
            moLiBallGo.transform.position = moBangGo.Find("point").position;
            moLiBallGo.DOMove(new Vector3(tagImg.position.x, tagImg.position.y + 0.5f, tagImg.position.z), 0.1f).SetEase(Ease.OutSine);
        });
        sq.Append(t);
        t = moBangGo.DORotate(new Vector3(0f, 0f, dic * 100), 0.1f).SetEase(Ease.OutSine);
        sq.Append(t);
        t = moBangSprite.DOColor(new Color(1, 1, 1, 0), 0.1f).SetDelay(0.1f);
        sq.Join(t);
        t = img.DOMoveY(img.position.y, 0.2f).SetEase(Ease.OutSine);
        sq.Join(t);
        t = img.DOMoveY(img.position.y + 0.1f, 0.2f);
        sq.AppendCallback(() =>
        {
            Destroy(moBangGo.gameObject);
            Destroy(moLiBallGo.gameObject, 0.4f);
        });
        return sq;
    }

    /// <summary>
    /// 远程攻击动画
    /// </summary>
    private Sequence NomallRowAttack(RectTransform img, RectTransform tagImg, bool isPlayer2, int shanghaiType,float runTime)
    {
        // Bow strike for "gongjian" units: the bow appears at 80% of the attacker's width. An
        // entry sequence fades the bow and arrow in, the string draws over 0.3 s with the "xian"
        // lines visible, and after a 0.4 s hold the arrow is released: it is removed and replaced
        // by a projectile flying to the target in runTime.
        var gongJianGo = Instantiate(gongJian);
        gongJianGo.transform.SetParent(img, false);
        RectTransform jianGo = gongJianGo.transform.Find("Jian").GetComponent<RectTransform>();
        Image jianImage = jianGo.GetComponent<Image>();
        Image sprite = gongJianGo.GetComponent<Image>();
        // The "Point" position is read once here, before any animation, so the projectile starts
        // from where that child was when the bow spawned.
        Vector3 point = gongJianGo.transform.Find("Point").position;
        GameObject xian1 = gongJianGo.transform.Find("xian1").gameObject;
        GameObject xian2 = gongJianGo.transform.Find("xian2").gameObject;
        gongJianGo.anchoredPosition = new Vector3(img.sizeDelta.x * 0.8f, 0, 0);
        sprite.color = new Color(1, 1, 1, 0);
        jianImage.color = new Color(1, 1, 1, 0);
        int dic = 1;
        int jianRota = 0;
        if (isPlayer2)
        {
            //右
            dic = -1;
            jianRota = 180;
        }
        Sequence sq = DOTween.Sequence();
        Tweener t;
        //进来准备动画
        Sequence std = DOTween.Sequence();
        t = gongJianGo.transform.DOLocalMoveY(gongJianGo.transform.localPosition.y - 30, 0.2f);
        std.Append(t);
        t = sprite.DOColor(new Color(1, 1, 1, 1), 0.2f);
        std.Join(t);
        t = jianImage.DOColor(new Color(1, 1, 1, 1), 0.2f);
        std.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x - 30, 0.2f);
        std.Join(t);
        t = gongJianGo.transform.DORotate(new Vector3(0, 0, dic * 20), 0.3f).OnPlay(() =>
        {
            StartCoroutine(gongJianGo.GetComponent<PkEffect>().showAudio());
        });
        sq.Append(t);
        t = jianGo.DOLocalMoveX(0, 0.3f).OnComplete(() =>
        {
            xian1.SetActive(true);
            xian2.SetActive(true);
        });
        sq.Join(t);
        t = jianGo.DOLocalMoveX(80, 0.1f).SetDelay(0.4f).SetEase(Ease.InSine).OnComplete(() =>
        {
            xian1.SetActive(false);
            xian2.SetActive(false);
            Destroy(jianGo.gameObject);
            RectTransform JianEffectGo = Instantiate(jianEffect);
            JianEffectGo.transform.SetParent(skillsView, false);
            JianEffectGo.transform.position = point;
            // Vector3.Angle returns 0–180°, which is folded into 0–90° and made negative when the
            // shot starts above the target. For example, a start 3 units left of and 1 unit above
            // the target gives 161.6°, then 18.4°, then -18.4°.
            float rota = Vector3.Angle(JianEffectGo.position - tagImg.position, Vector3.right);
            if (rota > 90)
            {
                rota = 180 - rota;
            }
            if (JianEffectGo.position.y > tagImg.position.y)
            {
                rota = -rota;
            }
            JianEffectGo.transform.rotation = Quaternion.Euler(0, jianRota, rota);
            JianEffectGo.DOMove(new Vector3(tagImg.position.x, tagImg.position.y + 0.5f, tagImg.position.z), runTime).OnComplete(() =>
            {
                Destroy(JianEffectGo.gameObject, 0.3f);
            }).SetEase(Ease.Flash);
        });
        sq.Append(t);
        t = sprite.DOColor(new Color(1, 1, 1, 0), 0.15f).SetDelay(0.05f).OnComplete(() =>
         {
             Destroy(gongJianGo.gameObject);
         });
        sq.Append(t);
        // The attacker drifts back to its starting x over runTime, undoing the step back.
        t = img.DOLocalMoveX(img.localPosition.x, runTime);
        sq.Join(t);
        return sq;
    }
   
    #endregion


    /// <summary>
    /// 施放特效动画
    /// </summary>
    public void showActtick(Vector3 tagImg, float wait, bool isRight)
    {
	    // Spawns the "namalAttick" effect at a world position, turned 180° about Y for the right
	    // side; used for "zhuang" units when they reach their target.
	    var pkEff = tempEffectRes["namalAttick"];
        PkEffect go = Instantiate(pkEff);
        StartCoroutine(go.showAudio());
        go.transform.SetParent(skillsView, false);
        go.transform.position = tagImg;
        if (isRight)
        {
            go.transform.Rotate(new Vector3(0, 180, 0));
        }
    }

    /// <summary>
    /// Coroutine wrapper around ieEffect so effects can be started from tween callbacks.
    /// </summary>
    public void showDianEffects(RectTransform tagetImage,string effectName,bool isRight)
    {
        
        StartCoroutine(ieEffect(tagetImage, effectName,  isRight));
    }

    /// <summary>
    /// 屏幕动画
    /// </summary>
    private IEnumerator ieEffect(RectTransform tagetImage, string effectName, bool isRight)
    {
        // A blank or whitespace-only name only logs and spawns nothing. Otherwise the key must be
        // in tempEffectRes; a null entry logs a warning, and a real one is spawned under
        // skillsView at the target, turned 180° for the right side.
        if (effectName.Trim() == string.Empty)
        {
            Debug.Log(effectName + "特效为空");
            yield return 0;
        }
        else
        {
            var pkEff = tempEffectRes[effectName];
            if (pkEff == null)
            {
                Debug.LogWarning("effectError2make");
            }
            else
            {
                PkEffect go = Instantiate(pkEff);
                StartCoroutine(go.showAudio());
                go.transform.SetParent(skillsView, false);
                go.transform.position = tagetImage.position;
                if (isRight)
                {
                    go.transform.Rotate(new Vector3(0, 180, 0));
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Maps a slot to its group of three: 1–3 give 1, 4–6 give 2 and 7 or more give 3; 0 and
    /// negative values also give 1.
    /// </summary>
    private int attackLayerNum(int place)
    {
        if (place <= 3)
        {
            return 1;
        }
        if (place > 3 && place <= 6)
        {
            return 2;
        }
        if (place > 6)
        {
            return 3;
        }
        return 0;
    }

    /// <summary>
    /// Chooses and starts the attacker's movement. It first derives runTime, the travel time, from
    /// how far apart the slot groups are. atType 3 moves to the target and plays a weapon
    /// animation; other types move to the centre of animView and play showSkAnim. Every branch
    /// resumes the attacker's idle loop and calls animAk when its animation finishes.
    /// </summary>
    private void goAkAnim(float huiheTime, Transform defaultParent, int shanghaiType, RectTransform img, JsonData skills,
        int atType, Slider gjLan, Slider gjXue, float shTime, JsonData gjData, RectTransform centerImg,JsonData bgjdata, bool isPlayer2, bool isShanghai, Image tagImg, Slider bgjXue,Slider bgjMofa,int gongJi,string wuQi)
    {
        string ishunluan = JHJsonUtils.optionString(gjData, "ishunluan");//ishunluan

        int bgjp = int.Parse(bgjdata[0]["bgjP"].ToString());
        int bgjPlayer = int.Parse(bgjdata[0]["bgjPlayer"].ToString());
        int layNum = attackLayerNum(bgjp) + attackLayerNum(gongJi);
        float runTime = 0.1f;
        // True when the first target is on the attacker's own side; then only the attacker's group
        // matters: 0.1, 0.15 or 0.2 s.
        if ((isPlayer2&&bgjPlayer != 1)||(!isPlayer2&&bgjPlayer == 1))
        {
            if (attackLayerNum(gongJi) == 1)
            {
                runTime = 0.1f;
            }
            if (attackLayerNum(gongJi) == 2)
            {
                runTime = 0.15f;
            }
            if (attackLayerNum(gongJi) == 3)
            {
                runTime = 0.2f;
            }
            
        }
        else
        {
            // Across sides, the two group numbers are added: for example attacker slot 8 (group 3)
            // and target slot 2 (group 1) give 4, so 0.175 s.
            switch (layNum)//[2-6]0.125 0.15 0.175 0.2 0.225
            {
                case 2:
                    runTime = 0.125f;
                    break;
                case 3:
                    runTime = 0.15f;
                    break;
                case 4:
                    runTime = 0.175f;
                    break;
                case 5:
                    runTime = 0.2f;
                    break;
                case 6:
                    runTime = 0.225f;
                    break;
            }
        }
        if (atType == 3)
        {
            // The attacker stops 2.5 units short of the target on its own side: +2.5 for a
            // right-side attacker, -2.5 for a left-side one, or 1.5 when ishunluan is present.
            float addDis = 2.5f;
            if (!isPlayer2)
            {
                addDis = -2.5f;
                leftAdleList[gongJi-1].Pause();
            }
            else
            {
                rightAdleList[gongJi-1].Pause();
            }

            if (ishunluan != null)
            {
                if (isPlayer2)
                {
                    addDis = 1.5f;
                }
                else
                {
                    addDis = -1.5f;
                }
            }
            Vector3 nexpoint = new Vector3(tagImg.rectTransform.position.x + addDis, tagImg.rectTransform.position.y, tagImg.rectTransform.position.z);
            int timeWait = 0;

            // Non-zero shanghaiType adds a 1 s pause, darkens the background and starts the
            // afterimage trail for when the move begins.
            if (shanghaiType != 0)
            {
                timeWait = 1;
                ShowBlackGround(isPlayer2,bgjdata,gongJi);
                // All delays in this method wait for the queued skill names: 0.8 s per entry in
                // skills plus huiheTime, so 2 pre-round skills, 1 skill and a non-zero
                // shanghaiType give 1.6 + 0.8 + 1 = 3.4 s.
                StartCoroutine(ShowMoveShadow(img.GetComponent<Image>(),skills.Count * 0.8f + timeWait+huiheTime));
            }

            if (shanghaiType == 0&&wuQi == "fazhang")
            {
                // Staff and bow units attack from their slot without moving, so the Shadow is
                // hidden but isNear is false and the offset is 0.
                img.transform.Find("Shadow").gameObject.SetActive(false);
                NomallMagicAttack(img, tagImg.rectTransform, isPlayer2, shanghaiType)
                    .SetEase(Ease.Flash).SetDelay(skills.Count * 0.8f + timeWait + huiheTime).OnComplete(() =>
                    {
                        if (isPlayer2)
                        {
                            rightAdleList[gongJi-1].Play();
                        }
                        else
                        {
                            leftAdleList[gongJi - 1].Play();
                        }
                        animAk(shanghaiType, ishunluan,defaultParent, atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue, gjLan, img, shTime, gongJi, false, runTime, 0f);
                    });
            }
            else if (shanghaiType == 0&&wuQi == "gongjian")
            {
                NomallRowAttack(img, tagImg.rectTransform, isPlayer2, shanghaiType,runTime)
                    .SetEase(Ease.Flash).SetDelay(skills.Count * 0.8f + timeWait + huiheTime).OnComplete(() =>
                    {
                        if (isPlayer2)
                        {
                            rightAdleList[gongJi-1].Play();
                        }
                        else
                        {
                            leftAdleList[gongJi - 1].Play();
                        }
                        animAk(shanghaiType, ishunluan,defaultParent, atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue, gjLan, img, shTime, gongJi, false, runTime, 0f);
                    }
                    );
            }
            else
            {
                // The "reXue" effect is timed to the start of the move.
                StartCoroutine(AttackEffect(skills.Count * 0.8f + timeWait + huiheTime, img, false));
                img.DOMove(nexpoint, runTime).SetDelay(skills.Count * 0.8f + timeWait+huiheTime).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    float nomallAttaackOffset = 0;
                    img.transform.Find("Shadow").gameObject.SetActive(false);
                    if (shanghaiType == 0&&wuQi == "zhuang")
                    {
                        showActtick(tagImg.rectTransform.position, 0, isPlayer2);
                    }
                    // Recorded after the move, so the recovery sequence below returns the attacker
                    // to its stopping point in front of the target, not to its slot.
                    var nowPos = img.transform.localPosition;
                    nomalActtick(img, tagImg.rectTransform, isPlayer2, shanghaiType,wuQi,ref nomallAttaackOffset).SetEase(Ease.Flash).OnComplete(() =>
                    { 
                        if (isPlayer2)
                        {
                            rightAdleList[gongJi - 1].Play();
                        }
                        else
                        {
                            leftAdleList[gongJi - 1].Play();
                        }
                        // animAk is started before the recovery steps; its own return tween is
                        // delayed, so the attacker settles first and then flies home.
                        animAk(shanghaiType, ishunluan,defaultParent, atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue, gjLan, img, shTime, gongJi,true,runTime,nomallAttaackOffset);
                        Sequence sq = DOTween.Sequence();
                        Image sprite = img.GetComponent<Image>();
                        Tweener t;
                        t = img.DOLocalMoveX(img.localPosition.x-10,0.1f).SetEase(Ease.Flash);
                        sq.Append(t);
                        t = img.DOScale(new Vector3(1f,1f,1f),0.1f);
                        sq.Join(t);
                        t = sprite.DOColor(new Color(1, 1, 1, 1f), 0.1f);
                        sq.Join(t);
                        t = img.DORotate(new Vector3(0,0,0),0.1f);
                        sq.Join(t);
                        t = img.DOLocalMoveX(nowPos.x, 0.1f).SetEase(Ease.Flash);
                        sq.Append(t);
                        t = img.DOLocalMoveY(nowPos.y, 0.1f).SetEase(Ease.Flash);
                        sq.Join(t);
                    });
                });
            }
        }
        else
        {
            // Ranged skills move the attacker to 1.5 units below animView's centre after a fixed 1
            // s plus the skill-name delays; atType 2 uses the "lengJing" effect and other types
            // "reXue".
            Vector3 potion = new Vector3(animView.position.x, animView.position.y - 1.5f, animView.position.z);
            if (!isPlayer2)
            {
                leftAdleList[gongJi-1].Pause();
            }
            else
            {
                rightAdleList[gongJi-1].Pause();
            }
            StartCoroutine(AttackEffect(1 + skills.Count * 0.8f + huiheTime, img, atType == 2 ? true : false));
            img.DOMove(potion, runTime).SetDelay(1 + skills.Count * 0.8f+huiheTime).SetEase(Ease.OutSine).OnComplete(() =>
            {
                ShowBlackGround(isPlayer2, bgjdata, gongJi);
                img.transform.Find("Shadow").gameObject.SetActive(false);
                showSkAnim(atType, ref img, gjLan, gjXue, isPlayer2).OnComplete(() =>
                {
                    if (atType == 1)
                    {
                        var vv = JHJsonUtils.optionJson(gjData, "effectField");
                        if (vv != null)
                        {
                            showDianEffects(centerImg, vv.ToString(), isPlayer2);
                            // The side-wide effect already played here, so shTime drops by 1 s and
                            // every number delay in animAk comes a second sooner.
                            shTime--;
                        }
                    }
                    img.DOMove(potion, 0.1f).SetEase(Ease.Flash).OnComplete(() =>
                    {
                        if (isPlayer2)
                        {
                            rightAdleList[gongJi-1].Play();
                        }
                        else
                        {
                            leftAdleList[gongJi-1].Play();
                        }
                        animAk(shanghaiType, ishunluan,defaultParent,atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai,tagImg, bgjXue,bgjMofa,gjXue, gjLan, img, shTime,gongJi, false, runTime, 0f);
                    });
                });
            });
        }
    }

    /// <summary>
    /// Darkens backBg to 60% and lifts each target except the attacker itself into beAttackView,
    /// recording where each came from so it can be restored.
    /// </summary>
    private void ShowBlackGround(bool isPlayer2, JsonData bgjdata, int gongJi)
    {
        backBg.DOColor(new Color(0, 0, 0, 0.6f), 0.4f);
        for (int i = 0; i < bgjdata.Count; i++)
        {
            // Any bgjPlayer other than "2" is treated as the left side; the attacker's own slot is
            // skipped when it is among the targets.
            if (bgjdata[i]["bgjPlayer"].ToString() != "2")//左
            {
                if (!isPlayer2 && gongJi == int.Parse(bgjdata[i]["bgjP"].ToString()))
                continue;
                // beAttackView's X scale is set per target, so the last target processed decides
                // its mirroring.
                beAttackView.transform.localScale = new Vector3(1,1,1);
                var pos = lefts[int.Parse(bgjdata[i]["bgjP"].ToString()) - 1].transform;
                beAttackOldParent.Add(pos.parent);
                beAttackTranform.Add(pos);
                pos.SetParent(beAttackView);
            }
            else
            {
                if (isPlayer2 && gongJi == int.Parse(bgjdata[i]["bgjP"].ToString()))
                    continue;
                beAttackView.transform.localScale = new Vector3(-1, 1, 1);
                var pos = rights[int.Parse(bgjdata[i]["bgjP"].ToString()) - 1].transform;
                beAttackOldParent.Add(pos.parent);
                beAttackTranform.Add(pos);
                pos.SetParent(beAttackView);
            }
        }
    }

    /// <summary>
    /// Attaches a charge effect to the attacker after waitTime: "lengJing" when mofa is true,
    /// "reXue" otherwise. Both keys must be in tempEffectRes.
    /// </summary>
    private IEnumerator AttackEffect(float waitTime, RectTransform img, bool mofa)
    {
        if (mofa)
        {
            yield return new WaitForSeconds(waitTime);
            var gm3 = Instantiate(tempEffectRes["lengJing"]);
            gm3.transform.SetParent(img, false);
            gm3.transform.position = img.position;
        }
        else
        {
            yield return new WaitForSeconds(waitTime);
            var gm2 = Instantiate(tempEffectRes["reXue"]);
            gm2.transform.SetParent(img, false);
            gm2.transform.position = img.position;
        }

    }
    /// <summary>
    /// Resolves the hit on every entry of bgjdata: effects, buffs, buff removals, passive
    /// reactions, life drain, slider updates, floating numbers, revivals and deaths. It then sends
    /// the attacker home after waitTime, or runs Death when a counter killed it. The bgjImg, bgjXue
    /// and bgjMofa arguments are replaced for each entry by getSanghaiPoint.
    /// </summary>
    private void animAk(int shangHaiType, string ishunluan,Transform defaultParent, int atType,JsonData gjData,RectTransform centerImg,JsonData bgjdata, bool isPlayer2, bool isShanghai, Image bgjImg, Slider bgjXue,Slider bgjMofa, Slider gjXue, Slider gjLan,RectTransform gonggJiImg,float shTime,int gongJi, bool isNear,float runTime,float nomallAttackOffsets = 0)
    {
        // waitTime starts at shTime and grows once per kind of extra: 0.5 s for life drain, 0.5 s
        // for an in-place revival, 0.7 s for a revival skill and 0.8 s per passive in the longest
        // bgjArrSks, plus 0.22 s. For example shTime 1, life drain and two passives give 1 + 0.5 +
        // 1.6 + 0.22 = 3.32 s.
        float waitTime =shTime;
        //播放的动作拿出来单独设置
        int showEfAll = JHJsonUtils.optionInt(gjData, "showEfAll");
        var effectField = JHJsonUtils.optionJson(gjData, "effectField");
	    
        if (effectField != null)
        {
            // showEfAll 1 plays the effect once on the side's centre; atType 1 is skipped because
            // goAkAnim already showed it there.
            if (showEfAll == 1)
            {
                if (atType != 1)
                {
                    showDianEffects(centerImg, effectField.ToString(), isPlayer2);
                }

            }

		}
        int xixue = JHJsonUtils.optionInt(gjData, "xixueVal");
        // Flags for the extra delays: index 0 holds the largest passive count, and indexes 1–3
        // record whether life drain, in-place revival and revival skill have already added their
        // time.
        int[] feLevel = new int[4];
        bool gjIsDeath = false;
        for (int i = 0; i < bgjdata.Count; i++)
        {
            int beigongji = int.Parse(bgjdata[i]["bgjP"].ToString());
            Sequence sq = null;
            int bgjPlayer = int.Parse(bgjdata[i]["bgjPlayer"].ToString());
            getSanghaiPoint(bgjPlayer, isShanghai, beigongji, ref bgjImg, ref bgjXue,ref sq,ref bgjMofa);
            if (effectField != null)
            {
                if (showEfAll == 0)
                {
                    if (atType != 1)
                    {
                        // For melee (atType 3) a per-target effect plays only on the first target;
                        // other types play it on every target.
                        if (atType == 3)
                        {
                            if (i == 0)
                            {
                                showDianEffects(bgjImg.rectTransform, effectField.ToString(), isPlayer2);
                            }
                        }
                        else
                        {
                            showDianEffects(bgjImg.rectTransform, effectField.ToString(), isPlayer2);
                        }

                    }
                }
            }

            //buff
            JsonData buffArray = bgjdata[i]["buff"];//buff
            // Each entry must have a "buff" field. An empty one has a Count of 0 and adds nothing;
            // otherwise the buff appears 0.5 s after shTime, just after the hit.
            if (buffArray.Count > 0)
            {
                int bfc = int.Parse(buffArray["buffCount"].ToString());
                addBuff(buffArray["skId"].ToString(), bgjImg.rectTransform, buffArray["bfName"].ToString(), buffArray["buffEff"].ToString(), bfc, beigongji,0.5f+shTime);
            }

            //被攻击buff  beiGongJiBuff
            var beiGongJiBuff = JHJsonUtils.optionJson(bgjdata[i], "beiGongJiBuff");//beiGongJiBuff
            if (beiGongJiBuff != null)
            {
                for (int j = 0; j < beiGongJiBuff.Count; j++)
                {
                    if (beiGongJiBuff[j].Count < 1)
                    {
                        continue;
                    }
                    int bfc = JHJsonUtils.optionInt(beiGongJiBuff[j], "buffCount");
                    if (bfc < 1)
                    {
                        continue;
                    }
                    // mubiao "ziji" buffs the target; anything else buffs the attacker. Entries
                    // that are empty or have a buffCount below 1 are skipped.
                    if (beiGongJiBuff[j]["mubiao"].ToString() == "ziji")
                    {
                        addBuff(beiGongJiBuff[j]["skId"].ToString(), bgjImg.rectTransform, beiGongJiBuff[j]["bfName"].ToString(), beiGongJiBuff[j]["buffEff"].ToString(), bfc, beigongji,0.5f +shTime);
                    }
                    else
                    {
                        addBuff(beiGongJiBuff[j]["skId"].ToString(), gonggJiImg, beiGongJiBuff[j]["bfName"].ToString(), beiGongJiBuff[j]["buffEff"].ToString(), bfc, beigongji,0.5f + shTime);
                    }
                }
            }

            //削弱BUFF
            // jianBuffyArr
            var jb = JHJsonUtils.optionJson(bgjdata[i], "jianBuffyArr");//jianBuffyArr
            if (jb != null && jb.Count > 0)
            {
                BuffModel bm = bgjImg.GetComponent<BuffModel>();
                for (int k = 0; k < jb.Count; k++)
                {
                    Debug.Log(jb[k].ToString()+"-------");
                    // Each listed buff is removed from the target's BuffModel and its visuals are
                    // released; a name that isn't present is logged and shown in a message.
                    if (bm.buffs.ContainsKey(jb[k].ToString()))
                    {
                        BuffData bd = bm.buffs[jb[k].ToString()];
                        bm.buffs.Remove(jb[k].ToString());
                        bd.deleteRes();
                    }
                    else
                    {
                        Debug.LogError(jb[k].ToString() + "-------");
                        AppGlobal.UM.messageRect.showMessage(jb[k].ToString()+"致命错误！！");
                    }
                }
            }

            //被动触发 bgjArrSks
            var bgjArrSks = JHJsonUtils.optionJson(bgjdata[i], "bgjArrSks");//bgjArrSks
            if (bgjArrSks != null && bgjArrSks.Count > feLevel[0])
            {
                feLevel[0] = bgjArrSks.Count;
            }
            bool isShowShangHai = true;
            int iszhaohuan = JHJsonUtils.optionInt(bgjdata[i], "isZhaoHuan");//isZhaoHuan
            int bgjxueValue = int.Parse(bgjdata[i]["isDeth"].ToString());//isDeth
            triggerBeiDong(gjLan, bgjArrSks, gonggJiImg, bgjImg.rectTransform, bgjMofa, bgjXue, gjXue, ref gjIsDeath,ref isShowShangHai,iszhaohuan,bgjxueValue,isPlayer2,gongJi,isNear,nomallAttackOffsets);

            // gjHp is the attacker's value after this hit; it feeds both the life drain number and
            // the attacker's shengming slider.
            int vv = int.Parse(bgjdata[i]["gjHp"].ToString());//gjHp
            if (xixue > 0)
            {
                showShanghai(isPlayer2, xixue + string.Empty, gonggJiImg, gjXue, vv, false, false, 0.5f, true, isNear, nomallAttackOffsets);
                if (feLevel[1] == 0)
                {
                    feLevel[1] = 1;
                    waitTime += 0.5f;
                }
            }
            //掉蓝掉血动画
            bgjMofa.value = int.Parse(bgjdata[i]["bgjMp"].ToString());//bgjMp
            gjLan.value = int.Parse(gjData["mofa"].ToString());
            gjXue.value = vv;

            //伤害数字
            if (gjData["action"].ToString() == "zengyi")
            {
                isShowShangHai = false;
            }
            bool isbaoji = false;
            if (bgjdata[i]["isbaoji"].ToString() == "1")//isbaoji
            {
                isbaoji = true;
            }

            bool isDongZuo = true;
            // When ishunluan is present the target shows the number without the recoil motion.
            if (ishunluan != null)
            {
                isDongZuo = false;
            }

            if (isShowShangHai)
            {
                // The number waits shTime. shangHaiType 2 picks the alternate digit set, and the
                // target's shengming slider is set to isDeth's value when the number appears.
                showShanghai(isPlayer2, bgjdata[i]["shanghai"].ToString(),bgjImg.rectTransform, bgjXue, bgjxueValue, isbaoji, isShanghai, shTime,isDongZuo,false,0,shangHaiType == 2?true:false);//shanghai
            }

            int isfuWhol = JHJsonUtils.optionInt(bgjdata[i], "isFuhuo");
            if (isfuWhol == 1)
            {
                // isFuhuo 1 revives in place: after shTime the sliders return, the stored model is
                // restored and the image moves back to its cached home position.
                StartCoroutine(goFuHuo(bgjImg, shTime,beigongji,isPlayer2));
                if (feLevel[2] == 0)
                {
                    feLevel[2] = 1;
                    waitTime += 0.5f;
                }
            }


            if (bgjxueValue <= 0)
            {
                // Under ishunluan the target is on the attacker's own side, so the side flag is
                // inverted before setDeath. The change is made to the parameter, so later entries
                // and the return step also see the inverted value.
                if (ishunluan != null)
                {
                    if (isPlayer2)
                    {
						isPlayer2=false;
                    }
                    else
                    {
                        isPlayer2 = true;
                    }
                }
                Image temImg = bgjImg.GetComponent<Image>();
                 setDeath(bgjXue, bgjMofa, temImg, iszhaohuan,shTime, beigongji, isPlayer2);
                //复活几率
                var fun = JHJsonUtils.optionJson(bgjdata[i], "fuHuoArrSk");//fuHuoArrSk
                if (fun != null)
                {
                    string shengmign = fun["shengming"].ToString();//shengming
                    string mofa = fun["mofa"].ToString();//mofa
                    
                    if (feLevel[3] == 0)
                    {
                        feLevel[3] = 1;
                        waitTime += 0.7f;
                    }
                    // The revival skill uses waitTime as it stands at this point, so it comes
                    // after the extra time that earlier entries have added.
                    StartCoroutine(fuhuoAtTime(waitTime, temImg, fun["skName"].ToString(), fun["skId"].ToString(), shengmign, bgjXue, bgjMofa, mofa, fun["effectField"].ToString(),isPlayer2,beigongji));
                }
            }
        }
        //华丽退出
        waitTime = waitTime + feLevel[0] * 0.8f + 0.22f;
        // A counter-killed attacker is not flown home; Death re-parents it after 0.26 s and ends
        // the round.
        if (gjIsDeath)
        {
            StartCoroutine(Death(gonggJiImg, defaultParent, gjLan));
        }
        else
        {
            gjXue.gameObject.SetActive(true);
            gjLan.gameObject.SetActive(true);
            gjLan.transform.parent.Find("info").gameObject.SetActive(true);
            gjLan.transform.parent.Find("Shadow").gameObject.SetActive(true);
            // After waitTime the attacker returns to its slot in 0.2 s, is re-parented there,
            // shows the "jh" text and ends the round through waitAnimOver.
            gobackPostion(gonggJiImg, defaultParent.position, 0.2f).SetDelay(waitTime).OnComplete(() =>
            {
                gonggJiImg.SetParent(defaultParent);
                StartCoroutine(waitAnimOver(0.2f));
                setjhTxtAnim(gjData["jh"].ToString(), gjXue);
                for (int i = 0; i < beAttackTranform.Count; i++)
                {
                    beAttackTranform[i].SetParent(beAttackOldParent[i]);
                }
                beAttackTranform.Clear();
                beAttackOldParent.Clear();
                animView.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0), 0.4f);
            });
        }
    }

    /// <summary>
    /// Used when the attacker dies: after 0.26 s it goes back under its slot parent, the "info"
    /// panel reappears and the round ends one second later.
    /// </summary>
    private IEnumerator Death(RectTransform Rt, Transform T, Slider S)
    {
        yield return new WaitForSeconds(0.26f);
        Rt.SetParent(T);
        S.transform.parent.Find("info").gameObject.SetActive(true);
        StartCoroutine(waitAnimOver(1f));

    }

    /// <summary>
    /// In-place revival: after time seconds the sliders come back, the model from lostModles
    /// replaces the death icon, and the image moves back to its cached home position in 0.2 s.
    /// </summary>
    private IEnumerator goFuHuo(Image tagImg, float time,int bgj,bool isPlayer2)
    {
        yield return new WaitForSeconds(time);
        tagImg.transform.Find("shengming").gameObject.SetActive(true);
        tagImg.transform.Find("mofa").gameObject.SetActive(true);
        Sprite tempSprite = JhUtils.getMonseterModel(lostModles[tagImg]);
        tagImg.overrideSprite = tempSprite;
        tagImg.rectTransform.DOMove(pkPostion[tagImg], 0.2f);
    }

    /// <summary>
    /// Coroutine wrapper so a death can be scheduled after a delay.
    /// </summary>
    public void setDeath(Slider gjxue, Slider gjlan, Image temImg, int iszhaohuan, float wait,int pos,bool isLeft)
    {
        StartCoroutine(setDeathIE(gjxue, gjlan, temImg, iszhaohuan, wait, pos, isLeft));
    }

	/// <summary>
	/// After wait, the unit shows deathIcon and its sliders and Shadow are hidden; a summoned unit
	/// (iszhaohuan 1) is hidden entirely instead of being left as an icon.
	/// </summary>
	private IEnumerator setDeathIE(Slider gjxue, Slider gjlan, Image temImg, int iszhaohuan, float wait, int pos, bool isLeft)
	{
		yield return new WaitForSeconds(wait);
		temImg.overrideSprite = deathIcon;
		gjxue.gameObject.SetActive(false);
		gjlan.gameObject.SetActive(false);
		// The Shadow is found through the slider's parent, which is the unit's image.
		gjlan.transform.parent.Find("Shadow").gameObject.SetActive(false);
		if (iszhaohuan == 1)
		{
			temImg.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Starts one attack. gongji is the attacker's 1-based slot and gjIsPlayer2 its side; the first
	/// bgjdata entry picks the main target and which side's centre anchors side-wide effects.
	/// bgjPlayer 1 is the left side, any other value the right.
	/// </summary>
	public void startAttack(int gongji, JsonData gjData, JsonData bgjdata,bool gjIsPlayer2 = true)
	{
		RectTransform tomove = null;
		Image img = null;
		Slider bgjXue = null;
		Slider bgjMofa = null;
		Slider gjMofa;
		Slider gjXue;
		RectTransform centerImg = null;
		int bgjPlayer = int.Parse(bgjdata[0]["bgjPlayer"].ToString());
		int bgjp = int.Parse(bgjdata[0]["bgjP"].ToString());
	    if (bgjPlayer == 1)
		{
		    img = lefts[bgjp - 1];
            centerImg = leftCenterImg;
		    bgjXue = leftXueTiaos[bgjp - 1];
		    bgjMofa = leftMoTiaos[bgjp - 1];
		}
		else
		{
		    img = rights[bgjp - 1];
            centerImg = rightCentImg;
		    bgjXue = rightXueTiaos[bgjp - 1];
		    bgjMofa = rightMoTiaos[bgjp - 1];
		}
		string wuqi;
		if (!gjIsPlayer2)
		{
			tomove = lefts[gongji - 1].rectTransform;
			gjMofa = leftMoTiaos[gongji - 1];
			gjXue = leftXueTiaos[gongji - 1];
	        wuqi = leftsWuQi[gongji- 1];
		}
		else
		{
			gjMofa = rightMoTiaos[gongji - 1];
			tomove = rights[gongji - 1].rectTransform;
			gjXue = rightXueTiaos[gongji - 1];
		    wuqi = rightsWuQi[gongji - 1];
		}
		// The attacker's sliders and its "info" panel are hidden while it acts; animAk or Death
		// shows them again.
		gjMofa.gameObject.SetActive(false);
		gjXue.gameObject.SetActive(false);
		Transform defaultParent = tomove.parent;
		// animView is mirrored in X for right-side attackers, so the local +x moves in every
		// attack animation head toward the enemy from either side.
		if (gjIsPlayer2)
		{
			animView.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		else
		{
			animView.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		// SetParent keeps the world position by default, so the attacker does not jump when it
		// moves under animView.
		tomove.SetParent(animView);

		gjMofa.transform.parent.Find("info").gameObject.SetActive(false);
		bool isShanghai = true;
		// Any mubiao other than "diren" marks the action as non-damaging; the numbers are shown
		// without the hit motion.
		if (gjData["mubiao"].ToString() != "diren")//攻击敌人
		{
			isShanghai = false;

		}
		
		//攻击技能施放
		float shTime = 0;
		JsonData huiheSkArrs = gjData["huiHeSills"];
		float huiheTime = huiheSkArrs.Count * 0.8f;
		int shanghaiType = JHJsonUtils.optionInt(gjData, "shanghaiType");
	    JsonData skills = gjData["beiGjTji"];
	    //攻击类型
	    int afType = int.Parse(gjData["atType"].ToString());
	    doSkillsStart(huiheSkArrs, tomove, gjMofa, gjIsPlayer2, skills, huiheTime, gjXue);
	    // shTime is read only for non-zero shanghaiType; otherwise it stays 0 and the numbers
	    // appear as soon as the attack animation finishes.
	    if (shanghaiType != 0)
	    {
	        shTime = float.Parse(gjData["shTime"].ToString());
            StartCoroutine(showSkNameTool(skills.Count * 0.8f + huiheTime, tomove.position, gjData["skName"].ToString(), gjData["skId"].ToString()));
        }
	    // The mofa slider takes its final value before any animation, so the cost shows at once.
	    gjMofa.value = int.Parse(gjData["mofa"].ToString());
	    goAkAnim(huiheTime, defaultParent, shanghaiType, tomove, skills, afType, gjMofa, gjXue, shTime, gjData, centerImg,bgjdata, gjIsPlayer2, isShanghai, img , bgjXue,bgjMofa, gongji,wuqi);
	}

    /// <summary>
    /// Queues the skills that play before the attack. Each pre-round skill gets the "beiDong"
    /// effect at once and its name at i × 0.8 s; "jinghua" removes named buffs from the unit, and
    /// "zengyi" adds to its mofa slider at once or shows a "shengming" increase after i seconds.
    /// The names in skills follow after huiheTime.
    /// </summary>
    private void doSkillsStart(JsonData huiheSkArrs, RectTransform img, Slider gjLan, bool gjIsPlayer2, JsonData skills,float huiheTime,Slider gjXue)
    {
        // With two pre-round skills and two skills, the names appear at 0, 0.8, 1.6 and 2.4 s,
        // which is the delay goAkAnim and zhaohuanSkilss wait for.
        for (int i = 0; i < huiheSkArrs.Count; i++)
        {
            BeiDongEffect(img);
            StartCoroutine(showSkNameTool(i * 0.8f, img.position, huiheSkArrs[i]["name"].ToString(), huiheSkArrs[i]["id"].ToString()));
            if (huiheSkArrs[i]["action"].ToString() == "jinghua")
            {
                var jh = JHJsonUtils.optionJson(huiheSkArrs[i], "clrearBuffName");
                if (jh == null)
                {
                    // A "jinghua" entry with no clrearBuffName list is skipped entirely, including
                    // the "zengyi" checks below.
                    continue;
                }
                else
                {
                    BuffModel bm = img.GetComponent<BuffModel>();
                    for (int b = 0; b < jh.Count; b++)
                    {
                        if (bm.buffs.ContainsKey(jh[b].ToString()))
                        {
                            BuffData bd = bm.buffs[jh[b].ToString()];
                            bm.buffs.Remove(jh[b].ToString());
                            bd.deleteRes();
                        }
                        else
                        {
                            Debug.LogError(jh[b].ToString());
                            AppGlobal.UM.messageRect.showMessage("游戏错误请截图联系客服:"+jh[b].ToString());
                        }
                    }
                }
				
            }
            if (huiheSkArrs[i]["action"].ToString() == "zengyi")//zengyi
            {
                if (huiheSkArrs[i]["shziduan"].ToString() == "mofa")//蓝
                {
                    int zengyiVal = JHJsonUtils.optionInt(huiheSkArrs[i], "zengyiVal");
                    gjLan.value = gjLan.value + zengyiVal;
                }
                if (huiheSkArrs[i]["shziduan"].ToString() == "shengming")//血
                {
                    int zengyiVal = JHJsonUtils.optionInt(huiheSkArrs[i], "zengyiVal");
                    // The new slider value is computed now from the current value, even though the
                    // number and slider update come i seconds later.
                    showShanghai(gjIsPlayer2, zengyiVal + string.Empty, img, gjXue, (int)gjXue.value + zengyiVal, false, false, i, true);
                }

            }
        }

        for (int i = 0; i < skills.Count; i++)
        {
            BeiDongEffect(img);
            StartCoroutine(showSkNameTool((i * 0.8f) + huiheTime, img.position, skills[i]["name"].ToString(), skills[i]["skId"].ToString()));
        }
    }

    /// <summary>
    /// Shows str in the first child of the slider's "jh" object and pops it in from triple size
    /// over 0.7 s.
    /// </summary>
    private void setjhTxtAnim(string str, Slider xue)
    {
        Text jochengText = xue.transform.Find("jh").GetChild(0).GetComponent<Text>();
        jochengText.text = str;
        jochengText.transform.DOScale(3, 0.7f).From();
    }
}
