/*
 * Drives the screen shown to a player with no tribe. Each time it is enabled it fetches the tribe
 * list from the server and builds one row per tribe, each row with an apply button. The player can
 * also click a race icon and submit a trimmed name to create a tribe. Every request shows the
 * loading overlay first, and each result handler closes it before checking, in order, for a
 * network error, a null JSON body and a state other than "1". currentZhongzu is shared between
 * zhongzuClick and createBl, so a race must be clicked before creation can pass its check, and a
 * successful creation hides this page and activates inBuLuo.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 无部落页面
/// </summary>
public class NotBuluo : MonoBehaviour
{
    //主场景工具
    UIUtilManager UM;

    /// <summary>
    /// The item parent.
    /// </summary>
    public Transform itemParent;
    /// <summary>
    /// The item.
    /// </summary>
    public GameObject item;

    /// <summary>
    /// 选择Select Zhongzu.
    /// </summary>
    public Transform selectZhongzu;

    /// <summary>
    /// 当前选中的种族
    /// </summary>
    private string currentZhongzu;
    /// <summary>
    /// 部落名
    /// </summary>
    public InputField blNameTxt;

    public GameObject inBuLuo;

    private void Awake()
    {
        // Looks up the object named MainCameraUM once, and every later request and message on this
        // page goes through UM, so that object must exist when this component wakes.
        UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
    }
    /// <summary>
    /// Ons the enable.
    /// </summary>
    private void OnEnable()
    {
        // Reloads the tribe list every time the page is shown, not only the first time.
        init();
    }
    public void init()
    {
        // Posts an empty form to the tribe list action, and pkDwon_resultHandler receives the
        // reply.
        UM.loding.showLoding();
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        zch.resultHandler += pkDwon_resultHandler;
        zch.post(AppGlobal.SERVER_IP + ServerAction.buLuoList, mwf);
    }
    private void pkDwon_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Destroy takes effect only at the end of the frame, so childCount stays fixed during this
        // loop and every old row is removed before the new rows are added.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        if (jd["state"].ToString() == "1")
        {
            JsonData items = jd["data"];
            for (int i = 0; i < items.Count; i++)
            {
                GameObject sd = Instantiate(item);
                sd.transform.SetParent(itemParent, false);
                Text mingci = sd.transform.Find("mingci").GetComponent<Text>();
                // The race code from the server is passed through JhDataInfo.getZhongzu, and the
                // returned text is shown in the mingci slot.
                mingci.text = JhDataInfo.getZhongzu(items[i]["zhongzu"].ToString());
                Text val1 = sd.transform.Find("val1").GetComponent<Text>();
                val1.text = items[i]["blName"].ToString();
                Text val2 = sd.transform.Find("val2").GetComponent<Text>();
                val2.text = items[i]["lv"].ToString();
                // blid and shenqin are declared inside the loop, so each row's listener captures
                // its own tribe id and its own button.
                string blid = items[i]["id"].ToString();
                Button shenqin = sd.transform.Find("val3").GetComponent<Button>();
                shenqin.onClick.AddListener(delegate
                {
                    // The button is hidden as soon as it is clicked, before the server replies, so
                    // the same row cannot send a second application.
                    shenqin.gameObject.SetActive(false);
                    blClick(blid);
                });
            }
            // The guide step runs only when at least one tribe was listed and UM.level shows
            // exactly "8".
            if (items.Count > 0 && UM.level.text == "8")
            {
                AppGlobal.UM.newPlayerGuide.shenQingBuLuo();
            }
        }

    }

    void blClick(string blId)
    {
        UM.loding.showLoding();
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        // The chosen tribe id is sent encrypted with AppGlobal.MMKey, and the reply goes to
        // shenQinBl_resultHandler.
        mwf.AddField("blId", JHCodeUtil.Encrypt(blId, AppGlobal.MMKey));
        zch.resultHandler += shenQinBl_resultHandler;
        zch.post(AppGlobal.SERVER_IP + ServerAction.shenQingBuLuo, mwf);
    }

    void shenQinBl_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server's msg is shown whatever the state, so the player sees both success and
        // refusal, and nothing else on the page changes.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
    }

    /// <summary>
    /// 种族点击.
    /// </summary>
    /// <param name="clickT">Click t.</param>
    public void zhongzuClick(Transform clickT)
    {
        selectZhongzu.gameObject.SetActive(true);
        // Moves the selection marker onto the clicked icon and records the icon's GameObject name
        // as the race code, so icon names must match the codes the server expects.
        selectZhongzu.localPosition = clickT.localPosition;
        currentZhongzu = clickT.name;
    }

    /// <summary>
    /// Creates the bl.
    /// </summary>
    public void createBl()
    {
        // The trimmed text is written back into the field, and lengths 1 to 6 pass; for example "
        // ab " becomes "ab", length 2, and goes on to the race check.
        blNameTxt.text = blNameTxt.text.Trim();
        if (blNameTxt.text.Length < 1 || blNameTxt.text.Length > 6)
        {
            UM.messageRect.showMessage("部落的名字应该大于1个字符小于6位");
            return;
        }
        // currentZhongzu stays null until a race icon has been clicked at least once.
        if (currentZhongzu == null)
        {
            UM.messageRect.showMessage("请选择你部落的种族");
            return;
        }
        UM.loding.showLoding();
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        mwf.AddField("blName", JHCodeUtil.Encrypt(blNameTxt.text, AppGlobal.MMKey));
        mwf.AddField("zhongzu", JHCodeUtil.Encrypt(currentZhongzu, AppGlobal.MMKey));
        zch.resultHandler += createBl_resultHandler;
        zch.post(AppGlobal.SERVER_IP + ServerAction.createBl, mwf);
    }
    void createBl_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }

        // On success the new tribe id and the diamond count from the reply are stored on UM before
        // the page switches over to inBuLuo.
        UM.blId = jd["blId"].ToString();
        UM.zuanShi.text = jd["zuanshi"].ToString();

        this.gameObject.SetActive(false);
        inBuLuo.SetActive(true);
    }

    public void blClickAll()
    {
        // Posts the same apply action as blClick but with an empty form, and reuses
        // shenQinBl_resultHandler to show the reply.
        UM.loding.showLoding();
        HtppUtil zch = new HtppUtil();
        WWWForm mwf = new WWWForm();
        zch.resultHandler += shenQinBl_resultHandler;
        zch.post(AppGlobal.SERVER_IP + ServerAction.shenQingBuLuo, mwf);
    }
}
