/*
 * Keeps a difficulty of 0, 1 or 2 for each of seven maps, indexed by currentMap, and saves them as
 * one slash-separated string in UserInfoJH. Awake reads that string back, then finds the buttons
 * and wires them to SetDifficulty. The star total from Adventure unlocks the choices: 10 stars for
 * level 1 and 20 for level 2. star stays 0 until ReshLevelDifficlty runs, so before that only
 * level 0 can be picked.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelDifficulty : MonoBehaviour {

    public int currentMap = 0;
    private Adventure AD;
    private MapControl MC;
    private Button easyBt;
    private Button normallBt;
    private Button hardBt;
    private Button outChoiceBt;
    private Text choiceBtText;
    private GameObject DC;

    private int star;

    /// <summary>
    /// One entry per map; ReadInfo needs at least seven parts in the saved string.
    /// </summary>
    public int[] currentDifficulty = new int[7];

    private void Awake()
    {
        ReadInfo();
        AD = GameObject.Find("Window/Adventure").GetComponent<Adventure>();
        MC = GameObject.Find("Window/maps").GetComponent<MapControl>();
        outChoiceBt = GetComponent<Button>();
        choiceBtText = outChoiceBt.transform.Find("Label").GetComponent<Text>();
        DC = transform.Find("DifficultyChoice").gameObject;
        easyBt = transform.Find("DifficultyChoice/Easy").GetComponent<Button>();
        normallBt = transform.Find("DifficultyChoice/Normall").GetComponent<Button>();
        hardBt = transform.Find("DifficultyChoice/Hard").GetComponent<Button>();
        InitEvent();
    }

    private void InitEvent()
    {
        outChoiceBt.onClick.AddListener(OpenDifficultChoice);
        easyBt.onClick.AddListener(() =>
        {
            SetDifficulty(0);
        });
        normallBt.onClick.AddListener(() =>
        {
            SetDifficulty(1);
        });
        hardBt.onClick.AddListener(() =>
        {
            SetDifficulty(2);
        });
    }


    void OpenDifficultChoice()
    {
        DC.SetActive(true);
        DC.transform.localScale = new Vector3(0, 1, 1);
        DC.transform.DOScaleX(1, 0.2f).SetEase(Ease.OutBack);

        // Difficulties that are still locked are greyed out but can still be clicked;
        // SetDifficulty refuses them with a message.
        if (star < 10)
        {
            normallBt.image.color = new Color(150f / 255f, 150f / 255f, 150f / 255f, 1);
            hardBt.image.color = new Color(150f / 255f, 150f / 255f, 150f / 255f, 1);
        }
        else if (star < 20)
        {
            normallBt.image.color = Color.white;
            hardBt.image.color = new Color(150f / 255f, 150f / 255f, 150f / 255f, 1);
        }
        else
        {
            normallBt.image.color = Color.white;
            hardBt.image.color = Color.white;
        }
    }


    public void CloseDifficultChoice()
    {
        DC.transform.DOScaleX(0, 0.1f).SetEase(Ease.Flash).OnComplete(()=> {
            DC.SetActive(false);
        });
    }

    /// <summary>
    /// 设置难度方法
    /// </summary>
    /// <param name="difficultCount">0普通 1困难 2非常困难</param>
    public void SetDifficulty(int difficultCount)
    {
        switch (difficultCount)
        {
            case 0:
                choiceBtText.text = "普通难度";
                break;
            // A refused level returns early, so neither the stored value nor the label changes.
            case 1:
                if (star >= 10)
                    choiceBtText.text = "困难难度";
                else
                {
                    AppGlobal.UM.messageRect.showMessage("普通难度通关后才能开启困难难度");
                    return;
                }
                break;
            case 2:
                if (star >= 20)
                    choiceBtText.text = "地狱难度";
                else
                {
                    AppGlobal.UM.messageRect.showMessage("困难难度通关后才能开启地狱难度");
                    return;
                }
                break;
        }
        // Saved and the popup closed on every accepted choice, including calls from
        // ReshLevelDifficlty.
        currentDifficulty[currentMap] = difficultCount;
        SaveInfo();
        CloseDifficultChoice();
    }

    /// <summary>
    /// 获得当前关卡难度
    /// </summary>
    public int GetDifficulty()
    {
        return currentDifficulty[currentMap];
    }


    //刷新当前关卡难度
    public void ReshLevelDifficlty()
    {
        star = AD.GetSumStar(currentMap + 1);
        // Lowers the choice to the highest level that is unlocked. For example, 15 stars give
        // 15/10 = 1, so a stored 2 becomes 1.
        if (currentDifficulty[currentMap] > star / 10)
        {
            currentDifficulty[currentMap] = star / 10;
        }
        SetDifficulty(currentDifficulty[currentMap]);
    }


    private void SaveInfo()
    {
        string currentDIf = string.Empty;
        for (int i = 0; i < currentDifficulty.Length; i++)
        {
            // For example, {0,1,0,0,0,0,0} becomes "0/1/0/0/0/0/0/". The trailing slash leaves an
            // empty eighth part, which ReadInfo never reads.
            currentDIf += currentDifficulty[i] + "/";
        }
        UserInfoJH.userLevelDiffculty = currentDIf;
        MC.SetString();
    }

    private void ReadInfo()
    {
        // Reads only the first seven parts.
        string[] dif = UserInfoJH.userLevelDiffculty.Split('/');
        for(int i = 0; i < currentDifficulty.Length; i++)
        {
            currentDifficulty[i] = int.Parse(dif[i]);
        }
    }

}
