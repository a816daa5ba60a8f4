/*
 * Wires the adventure stage buttons, marks progress on them and sends clicks to
 * LevelControl.goLevel. Awake numbers the ten buttons under each lv group as consecutive stages
 * from 1. It lights the stages up to maoxianLevel with their earned stars and moves the selection
 * marker onto the current stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaoXianControl : MonoBehaviour {

    public Transform[] lv;
    private LevelControl LC;
    [HideInInspector]
    public System.Collections.Generic.List<Button> maoxians = new System.Collections.Generic.List<Button>();

	void Awake () {
        LC = GetComponent<LevelControl>();
        for (int i = 0; i < lv.Length; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                // Declared inside the loop, so each handler keeps its own stage number; group 1,
                // child 4 is stage 15.
                int it = i*10+j+1;
                Button mButton = lv[i].GetChild(j).GetComponent<Button>();
                mButton.onClick.AddListener(delegate
                {
                    // Only the current stage above 14 asks first, and only when the player level
                    // is below half the stage: stage 20 at level 9 recommends (int)(20 * 0.6 + 1)
                    // = 13, and declining runs goShiWuLian.
                    if (AppGlobal.UM.maoxianLevel== it && int.Parse(AppGlobal.UM.level.text) < it/2 && it > 14) {
                        AppGlobal.UM.dialogisOK.openDialog("当前关卡为:"+ it + "  建议你的<color=yellow>食物链</color>达到【" + (int)((it * 0.6f + 1)) + "】段再挑战，确定继续挑战吗？", "继续挑战", "提升食物链", delegate {
                                LC.goLevel(it);
                            },goShiWuLian);
                    }
                    else {
                        LC.goLevel(it);
                    }
                    
                });
                maoxians.Add(mButton);
            }
        }
        for (int i = 0; i < maoxians.Count; i++)
        {
            // Stages 1 to maoxianLevel get a full white tint, and for N recorded stars their first
            // N star images are lit.
            if (AppGlobal.UM.maoxianLevel> i)
            {
                maoxians[i].image.color = new Color(1, 1, 1, 1);
                if (UserInfoJH.userStarInfo.ContainsKey((i + 1).ToString()))
                {
                    Image[] g = maoxians[i].transform.Find("Grade").GetComponentsInChildren<Image>();
                    for (int j = 0; j < UserInfoJH.userStarInfo[(i + 1).ToString()]; j++)
                    {
                        g[j].color = new Color(1, 1, 1, 1);
                    }
                }
            }
            updateMinGame();
        }
        // When maoxianLevel points past the last button, for example 31 with three groups, no
        // stage is current and the marker is hidden.
        if(AppGlobal.UM.maoxianLevel-1< maoxians.Count)
        {
            LC.selectEffGm.SetParent(maoxians[AppGlobal.UM.maoxianLevel - 1].transform, false);
            LC.selectEffGm.anchoredPosition = new Vector2(0, 0);
        }
        else
        {
            LC.selectEffGm.gameObject.SetActive(false);
        }

    }

    private void goShiWuLian()
    {
        AppGlobal.UM.newPlayerGuide.shiWuLianGo.SetActive(true);
    }

    public void updateMinGame()
    {
        // A group's "gm" object appears once its tenth stage is passed; for the first group that
        // is from maoxianLevel 11.
        if (AppGlobal.UM.maoxianLevel > 10)
        {
            lv[0].Find("gm").gameObject.SetActive(true);
        }
        if (AppGlobal.UM.maoxianLevel > 20)
        {
            lv[1].Find("gm").gameObject.SetActive(true);
        }
        if (AppGlobal.UM.maoxianLevel > 30)
        {
            lv[2].Find("gm").gameObject.SetActive(true);
        }
    }
}
