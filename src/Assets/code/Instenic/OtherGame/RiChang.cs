/*
 * Gates the daily-activity panel's entries by player progress and shows or clears red-dot tips on
 * two of them. OnEnable parses the level text in AppGlobal.UM.level and hides each entry's lock
 * mask once its threshold is reached. The dig entry is the exception: it is checked against
 * maoxianLevel instead. The open* handlers repeat the same thresholds, so clicking an entry that
 * is still masked only shows a message. A successful open hides this panel and then either
 * animates in a given GameObject or instantiates a prefab by path. The red-dot flags come from
 * HGM.getRedPointData, and every tip is removed again on disable or close.
 */
using UnityEngine;

public class RiChang : MonoBehaviour {
    /// <summary>
    /// HGM supplies the red-point JSON that OnEnable reads under the keys "zlldResult" and
    /// "xyxResult".
    /// </summary>
    public HttpGetMsg HGM;
    /// <summary>
    /// Each mask overlays one entry, and red-dot tips are attached to the mask's parent transform.
    /// </summary>
    public GameObject husonMask;
    public GameObject qianCengMask;
    public GameObject paiWeiMask;
    public GameObject tongLingMask;
    public GameObject ranShaoMask;
    public GameObject lingDiMask;
    public GameObject minGameMask;
    public GameObject dantiaoMask;
    public GameObject daTiMask;
    public GameObject moShouMask;
    public GameObject pk3v3Mask;
    public GameObject daoMuMask;
    private void OnEnable()
    {
        // int.Parse throws if the level text is not a plain integer. Example: "23" unmasks the
        // entries at 7, 10, 15, 21 and 23 and leaves 24 and above masked.
        int shiPinLianLev = int.Parse(AppGlobal.UM.level.text);
        // The dig entry alone is gated on maoxianLevel (9) rather than on the parsed level.
        if (AppGlobal.UM.maoxianLevel >= 9)
        {
            daoMuMask.SetActive(false);
        }
        if (shiPinLianLev >= 10)
        {
            daTiMask.SetActive(false);
        }
        if (shiPinLianLev >= 7)
        {
            husonMask.SetActive(false);
        }
        if (shiPinLianLev >= 26)
        {
            qianCengMask.SetActive(false);
        }
        if (shiPinLianLev >= 15)
        {
            lingDiMask.SetActive(false);
        }
        if (shiPinLianLev >= 21)
        {
            minGameMask.SetActive(false);
        }
        if (shiPinLianLev >= 24)
        {
            paiWeiMask.SetActive(false);
        }
        if (shiPinLianLev >= 23)
        {
            tongLingMask.SetActive(false);
        }
        if (shiPinLianLev >= 27)
        {
            ranShaoMask.SetActive(false);
        }
        if (shiPinLianLev >= 25)
        {
            pk3v3Mask.SetActive(false);
        }
        if (shiPinLianLev >= 30)
        {
            dantiaoMask.SetActive(false);
        }
        if (shiPinLianLev >= 32)
        {
            moShouMask.SetActive(false);
        }
        // A positive value under zlldResult attaches a tip at local offset (64.5, 50.5) on the
        // entry; zero or a missing key destroys any tip already there.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "zlldResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(lingDiMask.transform.parent, new Vector3(64.5f, 50.5f, 1f), new Vector3(1f, 1f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(lingDiMask.transform.parent);
        }
        // Same rule for the mini-game entry. RiskGame.exit resets xyxResult to "0", so after that
        // this branch clears the tip.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "xyxResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(minGameMask.transform.parent, new Vector3(64.5f, 50.5f, 1f), new Vector3(1f, 1f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(minGameMask.transform.parent);
        }
    }

    public void openDaoMu(GameObject daoMuGm)
    {
        if (AppGlobal.UM.maoxianLevel < 9)
        {
            AppGlobal.UM.messageRect.showMessage("开启考古，需要冒险等级达到9级哦！");
            return;
        }
        // Deactivating this panel also runs OnDisable, which clears all red-dot tips before the
        // target panel is animated in.
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(daoMuGm, true, 0f, true);
    }

    public void openDaTi(GameObject daTiGm)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 10)
        {
            AppGlobal.UM.messageRect.showMessage("开麦迪文考验，需要食物链达到10段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(daTiGm, true, 0f, true);
    }

    public void openHuSongCaiBao(GameObject husonGm) {
        if (int.Parse(AppGlobal.UM.level.text) < 7)
        {
            AppGlobal.UM.messageRect.showMessage("开启护送功能，需要食物链达到7段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(husonGm, true, 0f, true);
    }
    public void openQianCeng(GameObject qianCeng)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 26)
        {
            AppGlobal.UM.messageRect.showMessage("开启千层塔，需要食物链达到26段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(qianCeng, true, 0f, true);
    }

    public void openLingDi(GameObject lingdi)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 15)
        {
            AppGlobal.UM.messageRect.showMessage("开启领地之争，需要食物链达到15段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(lingdi, true, 0f, true);
    }

    public void openPaiWei(GameObject paiwei)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 24)
        {
            AppGlobal.UM.messageRect.showMessage("开启排位赛，需要食物链达到24段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(paiwei, true, 0f, true);
    }

    /// <summary>
    /// Path-based handlers like this one pass the path to instenceGm instead of activating an
    /// existing object; the threshold check and hiding follow the same pattern.
    /// </summary>
    public void opeTongLing(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 23)
        {
            AppGlobal.UM.messageRect.showMessage("开启通灵神殿，需要食物链达到23段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
    }

    public void opeRanShao(GameObject ranShao)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 27)
        {
            AppGlobal.UM.messageRect.showMessage("开启燃烧军团，需要食物链达到27段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.setActiveForAnim(ranShao, true, 0f, true);
    }

    public void opPk3V3(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 25)
        {
            AppGlobal.UM.messageRect.showMessage("开启《战斗到底》，需要食物链达到25段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
    }

    public void opeDanTiao(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 30)
        {
            AppGlobal.UM.messageRect.showMessage("开启单挑之王，需要食物链达到30段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
    }

    public void opeMinGame(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 21)
        {
            AppGlobal.UM.messageRect.showMessage("开启小游戏大挑战，需要食物链达到21段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
    }

    public void opeMoShou(string path)
    {
        if (int.Parse(AppGlobal.UM.level.text) < 32)
        {
            AppGlobal.UM.messageRect.showMessage("开启上古魔兽副本，需要食物链达到32段哦！");
            return;
        }
        gameObject.SetActive(false);
        AppGlobal.UM.instenceGm(path);
    }

    void OnDisable()
    {
        CloseRedPoint();
    }

    /// <summary>
    /// closeGM is asked to close this panel first, then the tips are cleared directly, in addition
    /// to the clearing done by OnDisable.
    /// </summary>
    public void CloseRiChang()
    {
        AppGlobal.UM.closeGmScritp.closeGM(gameObject);
        CloseRedPoint();
    }

    void CloseRedPoint()
    {
        AppGlobal.UM.DestoryTipsHas(lingDiMask.transform.parent);
        AppGlobal.UM.DestoryTipsHas(minGameMask.transform.parent);
        // The third tip sits on the richang button found under the scene object "Window".
        // GameObject.Find returns null when that object is missing or inactive, and this line then
        // throws.
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/richang").transform);
    }
}
