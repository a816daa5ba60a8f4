/*
 * Shows the entries for one level and lets the player view, like and submit them, all through
 * encrypted form posts. openGl posts the level, and getMaoXianGlv_resultHandler rebuilds the list
 * from the d1 and d2 arrays, one cloned button per new id, then opens the first d1 entry. Clicking
 * an entry calls itemClick, which stores currentId and fetches its text into currentTxt; doGood
 * then acts on that currentId. editGongLv opens the editor only once the player is past the level,
 * and upGongLv posts the editor text with opLv. Every request shows the loading overlay, and its
 * handler closes it first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
public class MaoXianGongLv : MonoBehaviour {
    public Button maoXianItem;
    public Transform parentContent;
    public Text currentTxt;
    public Button goodBt;
    public GameObject editorGm;
    public InputField contentTxt;
    /// <summary>
    /// Level passed to openGl, parsed to an int; editGongLv compares against it and upGongLv sends
    /// it back. A non-numeric string makes int.Parse throw before any request is sent.
    /// </summary>
    private int opLv = 1;
    /// <summary>
    /// Ids that already have buttons. It is never cleared when the list is rebuilt, so an id seen
    /// in an earlier response on this component gets no new button.
    /// </summary>
    private List<string> dic = new List<string>();
    /// <summary>
    /// Ids liked during this component's life; itemClick hides the like button for them.
    /// </summary>
    List<string> zanS = new List<string>();
    /// <summary>
    /// Id of the entry last opened by itemClick; it stays -1 until one is opened.
    /// </summary>
    string currentId = "-1";

	public void openGl (string lv) {
       opLv= int.Parse(lv);
       // The like button stays hidden until an entry is opened, so doGood is not reachable with
       // the initial currentId.
       goodBt.gameObject.SetActive(false);
		  AppGlobal.UM.loding.showLoding();
           HtppUtil hu = new HtppUtil();
           WWWForm form= new WWWForm();
           form.AddField("lv", JHCodeUtil.Encrypt(lv, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(getMaoXianGlv_resultHandler);
        hu.post(AppGlobal.SERVER_IP+ServerAction.getMaoXianGlv, form);
	}

    void getMaoXianGlv_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error or an unparsed response destroys the whole panel, while a state other
        // than 1 only shows the server message and keeps the panel open.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            Destroy(this.gameObject);
            return;
        }
        if (jd == null)
        {
            Destroy(this.gameObject);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Destroy is deferred to the end of the frame, so childCount stays the same during this
        // loop and each index still points at a live child.
        for (int i = 0; i < parentContent.childCount; i++)
        {
            Destroy(parentContent.GetChild(i).gameObject);
        }
        JsonData c1 = jd["d1"];
        for (int i = 0; i < c1.Count; i++)
        {
            // Skips ids already in dic; this also drops an id that appears in both d1 and d2 after
            // its first button.
            if (dic.Contains(c1[i]["id"].ToString()))
            {
                continue;
            }
            dic.Add(c1[i]["id"].ToString());
            Button item= Instantiate(maoXianItem);
            item.transform.Find("Text").GetComponent<Text>().text = c1[i]["nickName"].ToString();
            item.transform.Find("good/zan").GetComponent<Text>().text = "×" + c1[i]["good"].ToString();
            item.transform.SetParent(parentContent, false);
            // tId is declared inside the loop, so each listener captures its own id rather than
            // the last one.
            string tId = c1[i]["id"].ToString();
            // Only the first d1 element opens automatically; if it was skipped as a duplicate, no
            // entry opens and currentTxt keeps its old text.
            if (i == 0)
            {
                itemClick(tId);
            }
            item.onClick.AddListener(() =>
            {
                itemClick(tId);
            });
        }
        // d2 entries get buttons the same way but are never opened automatically.
        JsonData c2 =jd["d2"];
        for (int i = 0; i < c2.Count; i++)
        {
            if (dic.Contains(c2[i]["id"].ToString()))
            {
                continue;
            }
            dic.Add(c2[i]["id"].ToString());
            Button item = Instantiate(maoXianItem);
            item.transform.Find("Text").GetComponent<Text>().text = c2[i]["nickName"].ToString();
            item.transform.Find("good/zan").GetComponent<Text>().text = "×" + c2[i]["good"].ToString();
            item.transform.SetParent(parentContent, false);
            string tId = c2[i]["id"].ToString();
            item.onClick.AddListener(() =>
            {
                itemClick(tId);
            });
        }
      
    }
    void itemClick(string id)
    {
        // The like button shows only for ids not yet liked here; after doGood on id 7, returning
        // to id 7 keeps it hidden.
        if (!zanS.Contains(id))
        {
            goodBt.gameObject.SetActive(true);
        }
        else
        {
            goodBt.gameObject.SetActive(false);
        }
        // The editor text is cleared each time an entry is opened.
        contentTxt.text = string.Empty;
        currentId = id;
         AppGlobal.UM.loding.showLoding();
           HtppUtil hu = new HtppUtil();
           WWWForm form= new WWWForm();
           form.AddField("id", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
          hu.resultHandler += new HtppUtil.ResultEvent(getMaoXianGlvInfo_resultHandler);
          hu.post(AppGlobal.SERVER_IP + ServerAction.getMaoXianGlvInfo, form);
    }

    void getMaoXianGlvInfo_resultHandler(WWW www, JsonData jd)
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
          // Only the des field of a state 1 response is shown.
          currentTxt.text =jd["des"].ToString();
    }
	public void close () {
	  Destroy(this.gameObject);	
	}
    public void doGood()
    {
        // currentId is recorded before the request and is not removed if the request fails, so the
        // button stays hidden for that id afterwards.
        zanS.Add(currentId);
        AppGlobal.UM.loding.showLoding();
        goodBt.gameObject.SetActive(false);
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("currentId", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(doGood_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.doGood, form);
    }

    void doGood_resultHandler(WWW www, JsonData jd)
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
        // The server message is shown whatever the state.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
    }
    public void editGongLv()
    {
        // maoxianLevel must be strictly above opLv: with opLv 5, level 5 shows the message and
        // level 6 opens the editor.
        if (AppGlobal.UM.maoxianLevel <= opLv)
        {
            AppGlobal.UM.messageRect.showMessage("通过本关卡，即可编写该关卡攻略！");
            return;
        }
        editorGm.SetActive(true);
    }

    public void edCloseOk()
    {
        editorGm.SetActive(false);
    }

    public void upGongLv()
    {
        // The minimum applies to the trimmed text but the maximum to the raw length, so 10 letters
        // plus spaces pass, while 380 letters plus 10 spaces (390) fail.
        if (contentTxt.text.Trim().Length < 10)
        {
            AppGlobal.UM.messageRect.showMessage("攻略最少10个字噢");
            return;
        }
        if (contentTxt.text.Length > 388)
        {
            AppGlobal.UM.messageRect.showMessage("攻略最高支持388个字符,当前："+contentTxt.text.Length);
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("txt", JHCodeUtil.Encrypt(contentTxt.text, AppGlobal.MMKey));
        form.AddField("lv", JHCodeUtil.Encrypt(opLv.ToString(), AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(upGongLv_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.upGongLv, form);
    }

    void upGongLv_resultHandler(WWW www, JsonData jd)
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
        // The message always shows; the editor closes only on state 1 and otherwise stays open
        // with its text.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        editorGm.SetActive(false);
    }
}
