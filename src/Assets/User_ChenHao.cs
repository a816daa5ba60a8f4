/*
 * Lists the player's titles as toggles, shows the selected one's description, and lets the player
 * equip or unequip it through the server. OnEnable finds the user panel and requests the list;
 * every successful reply, from the list, use or cancel actions, goes through updateUI, which
 * destroys the toggles and rebuilds them. The equipped title is written to the header, the user
 * panel's chenHaoTxt and AppGlobal.UM._selfChenHao. OnDisable destroys the toggles and forgets the
 * equipped id.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class UserChenHao : MonoBehaviour {
    public Transform leftChItemParent;
    public Toggle chItem;
    public Text explaintext,sourcetext, currentChtext;
	public GameObject chState;
    UserScript uScript;
    /// <summary>
    /// Selected title id, "-1" for none. resetData leaves it alone, so after a rebuild the same
    /// title is selected again.
    /// </summary>
    private string currentId = "-1";
    private string usingChId = "-1";
    void resetData()
    {
        usingChId = "-1";
    }

    void OnEnable()
    {
        // Looked up by path on every enable; updateUI writes the equipped title into it.
        uScript = GameObject.Find("Window/dialog").transform.Find("userInfo").GetComponent<UserScript>();
        getCHInfo();
    }
    void OnDisable()
    {
        clearItems();
        resetData();
    }
    void clearItems()
    {
        foreach (Transform tr in leftChItemParent)
        {
            Destroy(tr.gameObject);
        }
    }
    void getCHInfo()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil htt = new HtppUtil();
        WWWForm wd = new WWWForm();
		htt.resultHandler += new HtppUtil.ResultEvent(getCHInfo_resultHandler);
		htt.post(AppGlobal.SERVER_IP + ServerAction.getChInfo, wd);
    }
    void getCHInfo_resultHandler(WWW www, LitJson.JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        updateUI(jd);

    }
    void updateUI(LitJson.JsonData jd)
    {
        clearItems();
        resetData();
        // data is an array of titles with id, name, des and source, plus optional uid, isUse and
        // outTime. The header starts at the default text and changes only if an entry is in use.
        LitJson.JsonData chs = jd["data"];
        currentChtext.text = "未使用称号";
        uScript.chenHaoTxt.text = "<color=#FFCC47FF>" + currentChtext.text + "</color>";
		if (chState.activeSelf) {
			chState.gameObject.SetActive (false);
		}
        // An empty list shows the chState placeholder and builds no toggles.
        if (chs.Count == 0)
        {
						chState.gameObject.SetActive (true);
            return;
        }
        for (int i = 0; i < chs.Count; i++)
        {
            Toggle gm = Instantiate(chItem);
            gm.group = leftChItemParent.GetComponent<ToggleGroup>();
            Transform itemTf = gm.transform;
            itemTf.SetParent(leftChItemParent, false);
            Image itemImage = itemTf.GetComponent<Image>();
            string id = chs[i]["id"].ToString();
            string name = chs[i]["name"].ToString();
            string des = chs[i]["des"].ToString();
            string source = chs[i]["source"].ToString();
            int chuid = JHJsonUtils.optionInt(chs[i], "uid");
            int chIsUse = JHJsonUtils.optionInt(chs[i], "isUse");
            string tempName = name;
            string outTime = JHJsonUtils.optionString(chs[i], "outTime");
            // An expiry date, when present, is reformatted to yyyy-MM-dd and wrapped in a smaller
            // size tag; it is appended to the description when the toggle is selected.
            if (outTime != null)
            {
                outTime = System.DateTime.Parse(outTime).ToString("yyyy-MM-dd");
                outTime = "<size=25>(有效日期至" + outTime + ")</size>";
            }
            // uid above zero marks a title the player holds; isUse 1 marks the equipped one, whose
            // id goes into usingChId for useCh's check. Titles not held are greyed and suffixed.
            if (chuid > 0)
            {
                if (chIsUse == 1)
                {
                    name += "<color=yellow>(使用中)</color>";
                    currentChtext.text = tempName;
                    uScript.chenHaoTxt.text = "<color=#FFCC47FF>" + currentChtext.text + "</color>";
                    AppGlobal.UM._selfChenHao = currentChtext.text;
                    usingChId = id;
					itemTf.Find("select").GetComponent<Text>().text = name;
                }
                else {
					itemTf.Find("select").GetComponent<Text>().text = name;
                }

            }
            else {
				itemTf.Find("select").GetComponent<Text>().text = "<color=#949494FF>" + name + "(未获得)</color>";
				itemTf.Find("select").GetComponent<Outline>().effectColor = Color.HSVToRGB(148, 148, 148);
            }
            // The listener captures this entry's locals, so each toggle shows its own text.
            // Turning on records currentId and fades the background to white; turning off fades it
            // to 180/255 grey.
            itemTf.GetComponent<Toggle>().onValueChanged.AddListener((sa) =>
            {
                if (sa)
                {
                    currentId = id;
                    explaintext.text = des+"\n\n"+ outTime;
                    sourcetext.text = source;
					itemImage.DOColor(new Color(1,1,1,1),0.3f);
                }
                else {
					itemImage.DOColor(new Color(180.0f/255.0f, 180.0f / 255.0f, 180.0f / 255.0f, 1), 0.3f);
                }
            });
            // With nothing chosen yet the first toggle is selected, otherwise the one matching
            // currentId. Setting isOn runs the listener above, filling the description, and the
            // ToggleGroup turns the previous one off.
            if(i == 0 && currentId == "-1")
            {
                gm.isOn = true;
            }else if(currentId == id)
            {
                gm.isOn = true;
            }
        }

    }
    public void exit()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// Stops locally when nothing is selected or the selection is already equipped; otherwise sends
    /// the encrypted id. The reply's msg is shown whether or not it succeeded, and only state "1"
    /// rebuilds the list.
    /// </summary>
    public void useCh()
    {
        if (currentId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要使用的称号!");
            return;
        }
        if (currentId == usingChId)
        {
            AppGlobal.UM.messageRect.showMessage("你正在使用该称号!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil htt = new HtppUtil();
        WWWForm wd = new WWWForm();
        wd.AddField("currentId", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        htt.resultHandler += new HtppUtil.ResultEvent(useCh_resultHandler);
        htt.post(AppGlobal.SERVER_IP + ServerAction.useCh, wd);
    }
    void useCh_resultHandler(WWW www, LitJson.JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        updateUI(jd);

    }

    /// <summary>
    /// Has no local check and sends currentId as it is, "-1" included. After a successful rebuild
    /// the global title is set to empty, replacing any value updateUI just wrote.
    /// </summary>
    public void cancelCh()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil htt = new HtppUtil();
        WWWForm wd = new WWWForm();
        wd.AddField("currentId", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        htt.resultHandler += new HtppUtil.ResultEvent(cancelCh_resultHandler);
        htt.post(AppGlobal.SERVER_IP + ServerAction.cancelCh, wd);
    }
    void cancelCh_resultHandler(WWW www, LitJson.JsonData jd)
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
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        updateUI(jd);
        AppGlobal.UM._selfChenHao = string.Empty;

    }
}
