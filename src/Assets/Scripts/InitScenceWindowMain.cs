/*
 * Sets up the main scene window. Awake frees unused assets, starts the background music and
 * message listening, and activates needOpenGM; at adventure level 1 it also starts the first guide
 * talk. Start begins chat polling, ticks the stamina countdown once a second and opens the
 * opening-activities dialog after 0.4 s. It also writes a fresh GUID to both AppGlobal.Single and
 * PlayerPrefs. checkSingle then compares the two every 5 s and loads the loading scene when they
 * differ.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class InitScenceWindowMain : MonoBehaviour
{

    public GameObject[] needOpenGM;
    public HttpGetMsg hgm;
    public UIUtilManager UM;

    public Talk TK;

    public Button mapBt;
    public MaoXianControl MXC;
    public ChatGetMessage CM;
    public Text huifuTiLiTxt;
    private void Start()
    {
        CM.currentCor = StartCoroutine(CM.getMsg(true, false));
        InvokeRepeating("updateTime", 0, 1);
        Invoke("OpenOpenServiceActivities", .4f);
        string single = System.Guid.NewGuid().ToString();

        AppGlobal.Single = single;
        PlayerPrefs.SetString("single", single);
        Invoke("checkSingle", 2);

    }

    private void OpenOpenServiceActivities()
    {
        // Players below level 3, read from the UM.level text, get no dialog; that text must parse
        // as an integer.
        if (int.Parse(AppGlobal.UM.level.text)<3)
        {
            return;
        }
        openServiceActivities aa = Instantiate(Resources.Load<openServiceActivities>("dialog/openServiceActivities")); 
        aa.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
        aa.transform.SetAsLastSibling();
        aa.isLogin = true;

    }
    void checkSingle()
    {
        string single = PlayerPrefs.GetString("single", string.Empty);
        // A later launch writes its own GUID under the same key, so the stored value no longer
        // matches this instance's AppGlobal.Single.
        if (single == string.Empty || AppGlobal.Single != single)
        {
            AppGlobal.ErrorInfo = "不能同时开启多个进化岛噢！";
            SceneManager.LoadScene("loading");
        }else
        {
            // The check reschedules itself only while it passes; after a mismatch it stops and the
            // scene changes.
            Invoke("checkSingle", 5);
        }
    }
    private void Awake()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        UM.playBackMusic(UM.audioManager.bg_Default, 1f);
        hgm.RecMsg(1);//监听个人消息、公会消息
        foreach (GameObject go in needOpenGM)
        {
            go.SetActive(true);
        }
        
        if (UM.maoxianLevel == 1)
        {
             AppGlobal.UM.newPlayerGuide.firstGuideTalk();
        }
    }
    private void CLoseNewPlayer()
    {
    }

    /// <summary>
    /// Type 1 is gold and type 2 is stamina. Each shows a hint and opens the exchange dialog for
    /// item "13" or "12"; any other value does nothing.
    /// </summary>
    public void addBtClick(int type){
        if(type == 1){
            UM.messageRect.showMessage("金币可以可以通过冒险，活动，任务获得。也可以在交易中心购买【地精的金币】直接获得金币噢！");
            UM.diamondExchangeUICtrl.openDialog("13",null,null);
        }else if(type == 2){
            UM.messageRect.showMessage("体力每2小时会恢复20点，也可以在交易中心购买野果来增加体力！");
            UM.diamondExchangeUICtrl.openDialog("12",null,null);
        }
    }
    /// <summary>
    /// 返回还需要多长时间
    /// </summary>
    /// <returns></returns>
    private long getNeedTime()
    {
       
        // loginTime is a count of seconds that updateTime moves forward once per second.
        long currentTime = long.Parse(AppGlobal.loginTime);
        //恢复间隔
        int recNum = 2;
        currentTime += 8 * 3600;
        // Example: loginTime 1000 gives (1000 + 28800) % 7200 = 1000, so the method returns 6200.
        // At an exact boundary the remainder is 0 and it returns a full 7200.
        currentTime = currentTime % (3600 * recNum);
        return 3600 * recNum - currentTime ;
    }

    private void updateTime()
    {
        long time = getNeedTime();
        // Example: 6200 s splits into h = 1, m = 43, s = 20, shown as 01:43:20.
        int h = (int)(time / 3600);
        int m = (int)((time % 3600) / 60);
        int s = (int)((time % 60));
        huifuTiLiTxt.text = "体力恢复:" + h.ToString("D2") + "<color=green>:</color>" + m.ToString("D2") + "<color=green>:</color>" + s.ToString("D2");

        long at = long.Parse(AppGlobal.loginTime);
        // Advances the shared AppGlobal.loginTime by one second per tick, so it keeps counting
        // locally after login.
        ++at;
        AppGlobal.loginTime = at.ToString();
    }
}
