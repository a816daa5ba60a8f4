/*
 * Plays a monster evolution reveal as a chain of DOTween callbacks. AnimBegin sets the sprites and
 * the result text and drops the stone. When the stone lands it bursts and MoveFragment runs; its
 * four fragments fly outward, and only the last one's completion calls FragmentToMon.
 * FragmentToMon pulls the fragments into the monster, pops the monster in, and then shows the
 * close button and, when a new skill was given, its icon. Awake must have found the named children
 * before AnimBegin runs.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
public class evolution : MonoBehaviour {
    /// <summary>
    /// 进阶返回的文字
    /// </summary>
    public Text resultTxt;
    /// <summary>
    /// 背景黑
    /// </summary>
    Image blackView;
    /// <summary>
    /// 进化石图片
    /// </summary>
    Image evolutionStone;
    /// <summary>
    /// 怪物图片
    /// </summary>
    Image monImage;
    /// <summary>
    /// 4个碎片 1234 依次是左上-右上-左下-右下
    /// </summary>
    public Transform[] Fragments;
    /// <summary>
    /// 进化石爆破特效
    /// </summary>
    GameObject burstEffect;
    /// <summary>
    /// 怪物出现特效
    /// </summary>
    GameObject monEffect;
    Button closeBt;
    Image newSkill;
    /// <summary>
    /// Stays false unless skillId parses above zero; it is read only at the end of the sequence.
    /// </summary>
    bool haveNewSkill;
    /// <summary>
    /// 恭喜XXX成功进阶为XXXX
    /// </summary>
    Text tips;
    /// <summary>
    /// Looks up children by exact name; if BlackView, stone, monImage, burstEffect, MonEffect,
    /// Close, Skill or Text is missing, this throws.
    /// </summary>
    void Awake() {
        blackView = transform.Find("BlackView").GetComponent<Image>();
        evolutionStone = transform.Find("stone").GetComponent<Image>();
        monImage = transform.Find("monImage").GetComponent<Image>();
        burstEffect = transform.Find("burstEffect").gameObject;
        monEffect = transform.Find("MonEffect").gameObject;
        closeBt = transform.Find("Close").GetComponent<Button>();
        newSkill = transform.Find("Skill").GetComponent<Image>();
        tips = transform.Find("Text").GetComponent<Text>();
        closeBt.onClick.AddListener(DestroyEvo);
    }
    void Start() {
       // An endless yoyo from the current Y scale to 1.03 gives the monster a breathing motion.
       monImage.transform.DOScaleY(1.03f,0.85f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
    }
    /// <summary>
    /// 试玩第一步淡出界面 出现石头移动
    /// </summary>
    /// <param name="monId"></param>
    /// <param name="wpId"></param>
    /// <param name="skillId"></param>
    /// <param name="msg">返回的成功后的字段，有就显示，没有为空字符串</param>
    public void AnimBegin(string monId, string wpId, string skillId,string msg) {
        // skillId must be an integer string; int.Parse throws otherwise, before any animation
        // starts.
        if (int.Parse(skillId)>0) {
            haveNewSkill = true;
            newSkill.overrideSprite = JhUtils.getSkillIcon(skillId);
        }
        resultTxt.text = msg;
        Debug.LogError("播放进阶动画 怪物" + monId + " 物品" + wpId + " 技能" + skillId);
        blackView.DOFade(0.8f,0.3f);
        monImage.overrideSprite = JhUtils.getMonseterModel(monId);
        monImage.SetNativeSize();
        monImage.DOFade(1,2f);
        monImage.transform.DOLocalMoveY(90,2f,false);
        evolutionStone.overrideSprite = JhUtils.getWuPiIcon(wpId, false);
        // The stone's fall drives the rest: the burst effect turns on when it lands, and
        // MoveFragment runs only after the stone has faded out and been hidden.
        evolutionStone.transform.DOLocalMoveY(-165, 2f, false).SetEase(Ease.OutBack).OnComplete(()=> {
            burstEffect.SetActive(true);
           evolutionStone.DOFade(0,0.1f).OnComplete(()=> {
               evolutionStone.gameObject.SetActive(false);
               MoveFragment();
           });
        });
    }
    /// <summary>
    /// 碎片移动
    /// </summary>
    void MoveFragment() {
        Fragments[0].gameObject.SetActive(true);
        Fragments[0].DOLocalMove(new Vector2(242, 250), 1f,false).SetEase(Ease.InSine).OnComplete(()=> {
        });
        Fragments[1].gameObject.SetActive(true);
        Fragments[1].DOLocalMove(new Vector3(-255, 288, 0), 1f, false).SetEase(Ease.InSine).OnComplete(() => {
        });
        Fragments[2].gameObject.SetActive(true);
        Fragments[2].DOLocalMove(new Vector3(-370, -126, 0), 1f, false).SetEase(Ease.InSine).OnComplete(() => {
        });
        Fragments[3].gameObject.SetActive(true);
        // All four tweens last 1 second with the same ease, so the last fragment's callback stands
        // in for all of them and starts FragmentToMon.
        Fragments[3].DOLocalMove(new Vector3(360,-50, 0), 1f, false).SetEase(Ease.InSine).OnComplete(() => {
            FragmentToMon();
        });
        
    }
    void FragmentToMon() {
        monEffect.SetActive(true);
        Fragments[0].DOLocalMove(new Vector3(0,110, 0), 1f, false).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[0].gameObject.SetActive(false);
        });
        Fragments[1].DOLocalMove(new Vector3(0, 110, 0), 1f, false).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[1].gameObject.SetActive(false);
        });
        Fragments[2].DOLocalMove(new Vector3(0, 110, 0), 1f, false).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[2].gameObject.SetActive(false);
        });
        Fragments[3].DOLocalMove(new Vector3(0, 110, 0), 1f, false).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[3].gameObject.SetActive(false);
            // Yoyos forever between 90, reached in AnimBegin, and 100, as the monster's idle
            // float.
            monImage.transform.DOLocalMoveY(100, 1.1f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            float monImageX = monImage.rectTransform.sizeDelta.x;
            float monImageY = monImage.rectTransform.sizeDelta.y;
            // Pop-in: the size from SetNativeSize grows 1.5 times and tweens back in 0.5 seconds
            // while alpha goes from 0 to 1, e.g. 200x300 to 300x450 and back.
            monImage.rectTransform.sizeDelta = new Vector2(monImageX * 1.5f, monImageY * 1.5f);
            monImage.color = new Color(1,1,1,0);
            monImage.rectTransform.DOSizeDelta(new Vector2(monImageX, monImageY), 0.5f, false);
            monImage.DOFade(1, 0.5f).OnComplete(()=> {
                // Close appears only once the monster is fully visible.
                closeBt.gameObject.SetActive(true);
                if (haveNewSkill) {
                    newSkill.gameObject.SetActive(true);
                    newSkill.color = new Color(1,1,1,0);
                    newSkill.DOFade(1, 0.5f);
                    newSkill.transform.DOLocalMoveY(-165, 0.9f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
                }
            });
            tips.gameObject.SetActive(true);
            // Starts transparent, then fades in over 1 second while rising to 250 and scaling to
            // 1.
            tips.color = new Color(1,1,1,0);
            tips.DOFade(1, 1f);
            tips.transform.DOLocalMoveY(250, 2f, false).SetEase(Ease.InOutSine);
            tips.transform.DOScale(Vector2.one,1f);
        });
    }
    public void DestroyEvo() {
       Destroy(gameObject);
    }
}
