/*
 * Runs a pick-one-of-three chest panel. A chest click sends a request and records which chest was
 * chosen. On success the chosen chest shows the won item, the other two show items from ewWps, and
 * each revealed chest calls openZbInfo with its item id. Further opens stay locked until
 * showBaoXiang resets the lock.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class BaoXiang : MonoBehaviour {
    public Image[] baoxiangs = new Image[3];
    /// <summary>
    /// Set only after a successful open and cleared by showBaoXiang; while it is true, chest clicks
    /// do nothing.
    /// </summary>
    private bool isLq = false;
    public Sprite defaultBaoxiangIcon;
    public GameObject bgClose;
    /// <summary>
    /// Carried from the click to the response handler; the request itself has no fields.
    /// </summary>
    int currentBaoXiangindex = 0;
    public Transform showWpSelectGm;
    public AudioClip kaisuoAudio;
   
    public void showBaoXiang() {
        isLq = false;
        AppGlobal.UM.setActiveForAnim(gameObject, true);
    }

    public void closeBaoXiang() {
        bgClose.SetActive(false);
        AppGlobal.UM.setActiveForAnim(gameObject, false);
        for (int i = 0; i < baoxiangs.Length; i++) {
            baoxiangs[i].transform.Find("border").gameObject.SetActive(false);
            baoxiangs[i].overrideSprite = defaultBaoxiangIcon;
        }
        showWpSelectGm.gameObject.SetActive(false);
    }

    public void openBaoXiang(int baoxiangIndex) {
        if (isLq)
            return;
        AppGlobal.UM.playAudio(kaisuoAudio);
        currentBaoXiangindex = baoxiangIndex;
        AppGlobal.UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm wf = new WWWForm();
        htpp.resultHandler += openBaoXiang_resultHandler;
        htpp.post(AppGlobal.SERVER_IP + ServerAction.openBaoXiang, wf);
    }
    void OnDisable () {
        for(int i = 0; i < 3; i++) {
            // Each successful open adds listeners to the chests; clearing them here stops an old
            // item's info click from firing after the panel reopens.
            baoxiangs[i].GetComponent<Button>().onClick.RemoveAllListeners(); 
        }
    }

    void openBaoXiang_resultHandler(WWW www, JsonData jd) {
       
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
     
        // Failures return before isLq is set, so the player can click a chest again.
        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        isLq = true;
        bgClose.SetActive(true);
        var wpData = jd["wpData"];
        baoxiangs[currentBaoXiangindex].transform.Find("border").gameObject.SetActive(true);
        baoxiangs[currentBaoXiangindex].overrideSprite = JhUtils.getWuPiIcon(wpData["wupinId"].ToString(),false);
        string wpId = wpData["wupinId"].ToString();
        baoxiangs[currentBaoXiangindex].GetComponent<Button>().onClick.AddListener(()=> {
            AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
            Debug.Log(wpId);
        });
        showWpSelectGm.gameObject.SetActive(true);
        int j = 0;
        var ewWps = jd["ewWps"];
        // j walks ewWps over the two unchosen chests in order: choosing chest 1 puts ewWps[0] on
        // chest 0 and ewWps[1] on chest 2. The break stops after two.
        for (int i = 0; i < 3; i++) {
            if (currentBaoXiangindex != i) {
                baoxiangs[i].transform.Find("border").gameObject.SetActive(true);
                baoxiangs[i].overrideSprite = JhUtils.getWuPiIcon(ewWps[j].ToString(), false);
                // Copied on each iteration so each listener keeps its own item id.
                string ewWpId = ewWps[j].ToString();
                baoxiangs[i].GetComponent<Button>().onClick.AddListener(() => {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(ewWpId);
                    Debug.Log(ewWpId + "   ----");
                });
                j++;
                if(j > 1)
                    break;

            }
        }
        showWpSelectGm.localPosition = baoxiangs[currentBaoXiangindex].transform.localPosition;
        // Only the chosen chest's item is passed to addUserWuPin.
        JHDataTools.addUserWuPin(wpData);
    }
}
