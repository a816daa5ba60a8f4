/*
 * Plays a dialogue list one entry at a time, showing each entry on a left or right speaker panel
 * whose portrait runs a looping scale tween. startTk resets the state and then shows the first
 * entry. Each later nextTk call shows the next one, but calls are ignored for 0.5 seconds after
 * any accepted call. Once the list runs out, the panel hides, the stored callback runs and both
 * tweens pause.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class Talk : MonoBehaviour
{
    List<TalkContentModel> talks;
    int tkIndex;

    public delegate void mHandle();
    public event mHandle tkOver;

    public TalkModel leftModel;
    public TalkModel rightModel;
    public UIUtilManager UM;

    DG.Tweening.Tween leftTween;
    DG.Tweening.Tween rightTween;

    void Awake()
    {
        // Endless yoyo between the current Y scale and 1.02; it starts paused and plays only while
        // that side speaks.
        leftTween = leftModel.imgModel.transform.DOScaleY(1.02f, 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        leftTween.Pause();

        rightTween = rightModel.imgModel.transform.DOScaleY(1.02f, 0.9f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        rightTween.Pause();
    }

    public void startTk(List<TalkContentModel> tk,mHandle tag = null)
    {
        
        // Cleared so a new sequence can start even during the previous cooldown.
        canNext = true;
        if (tk == null)
        {
            if (tag != null)
                tag();
            return;
        }
        gameObject.SetActive(true);
        leftModel.gameObject.SetActive(false);
        rightModel.gameObject.SetActive(false);
        // Replaces any earlier subscriber, so only this call's callback fires.
        tkOver = null;
        tkOver = tag;
        tkIndex = 0;
        talks = tk;
        nextTk();
    }
    /// <summary>
    /// 这次对话结束
    /// </summary>
    public void nextTk()
    {
        if (!canNext)
            return;
        canNext = false;
        // Cooldown: two calls 0.2 s apart advance once. It also starts on the finishing call.
        Invoke("setNextTrue", 0.5f);
        if (tkIndex >= talks.Count)
        {
            gameObject.SetActive(false);
            if (tkOver != null)
                tkOver();
            leftTween.Pause();
            rightTween.Pause();
            return;
        }
        TalkContentModel tm = talks[tkIndex];
        if (tm.isLeft)
        {
            leftModel.gameObject.SetActive(true);
            rightModel.gameObject.SetActive(false);
            if (tm.headId == null)
            {
                // The fallback is written back into the entry, changing the caller's list.
                tm.headId = UM.HeadId;
            }
            leftModel.imgModel.overrideSprite = JhUtils.getMonseterModel(tm.headId);
            leftModel.imgModel.SetNativeSize();
            leftTween.Play();
            leftModel.content.text = tm.content;
            leftModel.nickName.text = tm.nickName;
        }
        else
        {
            leftModel.gameObject.SetActive(false);
            rightModel.gameObject.SetActive(true);
            rightModel.imgModel.overrideSprite = JhUtils.getMonseterModel(tm.headId);
            rightModel.imgModel.SetNativeSize();
            rightTween.Play();
            rightModel.content.text = tm.content;
            rightModel.nickName.text = tm.nickName;
        }
        
        // Advanced after display, so tkIndex always points at the next entry to show.
        tkIndex++;
    }

    bool canNext = true;
    void setNextTrue()
    {
        canNext = true;
    }
}

public class TalkContentModel
{
    public string headId;
    // 角色名
    public string nickName;
    // 说话内容
    public string content;
    // 是否在左边
    public bool isLeft;
}
