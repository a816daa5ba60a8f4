/*
 * Shows the tribe boss challenge. While enabled it polls the server every five seconds for boss,
 * player and tribe ranking data, then redraws the boss model, remaining HP, challenges left, the
 * ranking list, the player's contribution and the tribe's resources. canGet gates the polling:
 * goGetInfo turns it on and sends a request, and each reply schedules the next request through
 * Invoke for as long as canGet stays on. Pressing challenge posts a fight request; on success
 * polling stops, the reward panel is filled and the fight starts, and the fight's callback resumes
 * polling.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 部落挑战
/// </summary>
public class TribalPeriphery : MonoBehaviour
{
    /// <summary>
    /// Filled once in Awake from every Text under itemParent, and the ranking loop writes one line
    /// per Text, so the number of ranking rows is fixed by the scene.
    /// </summary>
    private Text[] paiItems;

    public Transform itemParent;

    public Text shengMing;

    public Text coldText;

    public Image modelImg;

    public GameObject promp;

    public Text gongxianText;

    public Text ziYuanText;

    public RectTransform shadow;

    bool canGet;

    /// <summary>
    /// Only the first request shows the loading overlay, so the five-second polls refresh without
    /// it.
    /// </summary>
    private bool first = true;

    private void Awake()
    {
        paiItems = itemParent.GetComponentsInChildren<Text>();
        first = true;
        canGet = true;

        float dt = UnityEngine.Random.Range(0.6f, 1.2f);
        // A random duration between 0.6 and 1.2 seconds drives an endless yoyo squash of the model
        // down to 98% height.
        modelImg.transform.DOScale(new Vector3(1, 0.98f, 1), dt).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnEnable()
    {
        goGetInfo();
    }

    private void getBossInfo()
    {
        if (first)
        {
            AppGlobal.UM.loding.showLoding();
            first = false;
        }
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        zch.resultHandler += getBossInfo_result;
        zch.post(AppGlobal.SERVER_IP + ServerAction.getBuLuoBossInfo, mwf);
    }
    void getBossInfo_result(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // The next poll is scheduled before the error checks, so polling continues even after a
        // failed or refused reply.
        if (canGet)
        {
            Invoke("getBossInfo", 5);
        }
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Only state "0" counts as failure here, and any other state is drawn.
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        updateUI(jd);
    }
    private void updateUI(JsonData jd)
    {
        // The UI is first reset to the no-boss look, with the prompt and default icon shown and
        // the shadow and HP hidden; only a boss with leftHp above 0 replaces that look.
        promp.SetActive(true);
        modelImg.overrideSprite = AppGlobal.UM.defaultSkIcon;
        shadow.gameObject.SetActive(false);
        shengMing.text = "当前生命值:0";
        shengMing.gameObject.SetActive(false);
        JsonData bossDt = jd["bossData"];
        if (bossDt.Count > 0)
        {
            int leftHp = JHJsonUtils.optionInt(bossDt[0], "leftHp");
            int mid = JHJsonUtils.optionInt(bossDt[0], "mid");
            if (leftHp > 0)
            {
                promp.SetActive(false);
                modelImg.overrideSprite = JhUtils.getMonseterModel(mid.ToString());
                modelImg.SetNativeSize();
                shadow.gameObject.SetActive(true);
                // The shadow is 80% of the model's native width and a fixed 35 high, so a model
                // 200 wide gets a 160 by 35 shadow.
                shadow.sizeDelta = new Vector2(modelImg.rectTransform.sizeDelta.x * 0.8f,35);
                shengMing.text = "当前生命值:" + leftHp.ToString();
                shengMing.gameObject.SetActive(true);
            }
        }

        JsonData userDt = jd["userData"];
        int pkCnt = 0;
        if (userDt.Count > 0)
        {
            pkCnt = JHJsonUtils.optionInt(userDt[0], "pkCount");
        }
        // Challenges left is 1 minus pkCount: with no userData row it shows 1, and after one fight
        // it shows 0.
        coldText.text = "可挑战次数：" + (1 - pkCnt).ToString();
        JsonData blbdt = jd["buluoData"];
        // Rows beyond the ranking data get a dash, so names left over from an earlier poll are
        // overwritten.
        for (int i = 0; i < paiItems.Length; i++)
        {
            if (i < blbdt.Count)
            {
                paiItems[i].text = "<color=#FFC52EFF>" + (i + 1) + ". </color>" + blbdt[i]["blName"].ToString() + "<color=red><size=25> " + blbdt[i]["sh"].ToString() + "</size></color>";
            }
            else
            {
                paiItems[i].text = "<color=#FFC52EFF>" + (i + 1) + ".</color>  -";
            }
        }
        // Both values are read from the first entry of zyAndGx.
        gongxianText.text = "个人贡献:" + JHJsonUtils.optionInt(jd["zyAndGx"][0], "canGongXian");
        ziYuanText.text = "部落资源:" + JHJsonUtils.optionInt(jd["zyAndGx"][0], "ziyuan");
    }

    private void goGetInfo()
    {
        canGet = true;
        getBossInfo();
    }

    private void cancelGetInfo()
    {
        // Clearing canGet stops a reply already in flight from scheduling another poll, and
        // CancelInvoke drops a poll that is already queued; both are needed to stop polling fully.
        canGet = false;
        CancelInvoke("getBossInfo");
    }

    //挑战按钮
    public void tzBoss()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        zch.resultHandler += huPk_resultHandler;
        zch.post(AppGlobal.SERVER_IP + ServerAction.pkBlBoss, mwf);
    }

    void huPk_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Polling stops before the fight starts, and the callback passed to startPK turns it back
        // on.
        cancelGetInfo();

        AppGlobal.UM.PC.JL.gameObject.SetActive(true);
        AppGlobal.UM.PC.JL.msgTxt.gameObject.SetActive(true);

        AppGlobal.UM.PC.JL.expTxt.text = "资源+" + jd["ziyuan"].ToString();
        AppGlobal.UM.PC.JL.jinbiTxt.text = "贡献+" + jd["gongxiang"].ToString();
        AppGlobal.UM.PC.JL.msgTxt.text = jd["msg"].ToString();

        string bossName = jd["BOSSName"].ToString();

        string[] vs = new string[] { AppGlobal.UM.nickName.text, bossName };
        AppGlobal.UM.PC.currentMaoXianLv = -1;
        AppGlobal.UM.PC.startPK(jd, vs, delegate ()
        {
            goGetInfo();
        }, 2, 0);

    }
    public void close()
    {
        cancelGetInfo();
        // Resets the blzzResult red-point value to "0" through the HttpGetMsg on
        // Window/dialog/getMsg, then destroys the panel.
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().setRedPointData("blzzResult", "0");
        Destroy(gameObject);
    }
}
