/*
 * Starts mini-games after a server check and reports their scores. Each openX method stores its
 * matching openX1 launcher in gameEvt and posts the encrypted game type. If the reply's state is
 * "1", the music changes, one item leaves the user's inventory and gameEvt instantiates the game
 * prefab under Window/dialog with this manager attached. Games call uploadScorce, which either
 * posts the score or hands it to a RiskGame on the parent; on success the stored callback runs and
 * rewards, coins and capture results are shown.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OtherGameManager : MonoBehaviour
{
    public delegate void GameDelete();
    /// <summary>
    /// Holds the launcher for the game currently being requested. Each openX assigns it with =, so
    /// only the latest request opens.
    /// </summary>
    public event GameDelete gameEvt;
    /// <summary>
    /// Success callback kept between uploadScorce and its response; a newer upload replaces it.
    /// </summary>
    public needCloseFun tempFun;
    public delegate void needCloseFun();
    /// <summary>
    /// 1 游戏中获取   2 风控界面获取
    /// </summary>
    public int g_type = 1;

    /// <summary>
    /// Each check uses a fresh HtppUtil whose result handler is wired before posting; the type is
    /// encrypted with AppGlobal.MMKey.
    /// </summary>
    private void checkGameBi(string type)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil httpMgr = new HtppUtil();
        WWWForm form = new WWWForm();
        httpMgr.resultHandler += doGame_resultHandler;
        form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        httpMgr.post(AppGlobal.SERVER_IP + ServerAction.doGame, form);
    }
    private void doGame_resultHandler(WWW www, JsonData jd)
    {
        // The loading view is closed first, so it is hidden on every path, errors included.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server message is shown whatever state the reply has.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_shiWuLian, 1F);
            // Removes one unit of the inventory entry named by usWpId.
            JHDataTools.removeUserWuPin(jd["usWpId"].ToString(), 1);
            // Relies on an openX method having set gameEvt before the request was sent.
            gameEvt();
        }
    }
    /** 
    * 解此寿虎
    */
    public void openShouHuGame()
    {
        gameEvt = () => { openShouHuGame1(); };
        checkGameBi("shouHu");
    }
    public void openShouHuGame1()
    {
        // Every launcher follows the same steps: find the dialog container, load the prefab's
        // controller, store this manager on it, then clone it into the container.
        GameObject tContainer = GameObject.Find("Window/dialog");
        TankGameCtrl ctrl = Resources.Load<TankGameCtrl>("Game/TankGame");
        // The manager reference is written to the loaded prefab component before it is cloned.
        ctrl.otherGameManager = this;
        GameObject play = Instantiate(ctrl.gameObject);
        play.transform.SetParent(tContainer.transform, false);
    }
    /**
    * 食者生存
    */
    public void openShiZheShengCun()
    {
        gameEvt = () => { openShiZheShengCun1(); };
        checkGameBi("shiZhe");
    }
    public void openShiZheShengCun1()
    {
        GameObject tContainer = GameObject.Find("Window/dialog");
        Eat_Mananger ctrl = Resources.Load<Eat_Mananger>("Game/EatEnemy");
        ctrl.otherGameManager = this;
        GameObject play = Instantiate(ctrl.gameObject);
        play.transform.SetParent(tContainer.transform, false);
    }
    /** 
    * 从林诈唬 
    */
    public void openFlyGame()
    {
        gameEvt = () => { openFlyGame1(); };
        checkGameBi("congLin");
    }
    public void openFlyGame1()
    {
        GameObject tContainer = GameObject.Find("Window/dialog");
        FlyPlayerController ctrl = Resources.Load<FlyPlayerController>("Game/FlyGame");
        ctrl.otherGameManager = this;
        GameObject play = Instantiate(ctrl.gameObject);
        play.transform.SetParent(tContainer.transform, false);
    }
    /**
    * 英雄无敌
    */
    public void openYingXiongWuDi()
    {
        gameEvt = () => { openYingXiongWuDi1(); };
        checkGameBi("bingQi");
    }
    public void openYingXiongWuDi1()
    {
        GameObject tContainer = GameObject.Find("Window/dialog");
        MonsterGameCtrl ctrl = Resources.Load<MonsterGameCtrl>("Game/MonsterFight");
        ctrl.otherGameManager = this;
        GameObject play = Instantiate(ctrl.gameObject);
        play.transform.SetParent(tContainer.transform, false);
        
    }

    /*
     * 贪吃蛇
     */
    public void openTanChiShe()
    {
        gameEvt = () => { openTanChiShe1(); };
        checkGameBi("TanChiShe");
    }
    public void openTanChiShe1()
    {
        GameObject tContainer = GameObject.Find("Window/dialog");
        SnakeGameCtrl ctrl = Resources.Load<SnakeGameCtrl>("Game/SnakeGame");
        ctrl.otherGameManager = this;
        GameObject play = Instantiate(ctrl.gameObject);
        play.transform.SetParent(tContainer.transform, false);
    }


    /*
    * 三消
    */
    public void openSanXiao()
    {
        gameEvt = () => { openSanXiao1(); };
        checkGameBi("SanXiao");
    }
    public void openSanXiao1()
    {
        GameObject tContainer = GameObject.Find("Window/dialog");
        GameControl ctrl = Resources.Load<GameControl>("Game/clearScene");
        ctrl.otherGameManager = this;
        GameObject play = Instantiate(ctrl.gameObject);
        play.transform.SetParent(tContainer.transform, false);
    }

    /**
    * 炸弹
    */
    public void openBom()
    {
        gameEvt = () => { openBom1(); };
        checkGameBi("Bomb");
    }
    public void openBom1()
    {
        GameObject tContainer = GameObject.Find("Window/dialog");
        BombGameCtrl ctrl = Resources.Load<BombGameCtrl>("Game/BombGame");
        ctrl.otherGameManager = this;
        GameObject play = Instantiate(ctrl.gameObject);
        play.transform.SetParent(tContainer.transform, false);
    }

    public void uploadScorce(string scorce, string type, needCloseFun fun)
    {
        // Only 1 posts to the server; any other value goes to the RiskGame component, which the
        // parent must have.
        if (g_type == 1)
     {
             tempFun = fun;
             AppGlobal.UM.loding.showLoding();
             HtppUtil httpMgr = new HtppUtil();
            //提交数据
            WWWForm form = new WWWForm();
             form.AddField("gameScore", JHCodeUtil.Encrypt(scorce, AppGlobal.MMKey));
             form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
             httpMgr.resultHandler += hu_resultHandler;
             //提交地址
             httpMgr.post(AppGlobal.SERVER_IP + ServerAction.updateLoadScore, form);
     }
        else
        {
            transform.parent.GetComponent<RiskGame>().tjScore(scorce, type, fun);
        }

    }
    private void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("网络连接失败，请重试！");
            return;
        }
        else if (jd == null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器异常!");
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // The callback runs before the rewards are shown.
            if (tempFun != null)
            {
                tempFun();
            }
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
            // Adds the reward to the coin label's number, e.g. "120" plus "30" gives "150". Both
            // must parse as integers.
            AppGlobal.UM.jinBi.text = (int.Parse(AppGlobal.UM.jinBi.text) + int.Parse(jd["adJb"].ToString())).ToString();
            //显示捕捉
            JsonData buzhua = jd["buZhuaArr"];
            // The capture dialog appears only when buZhuaArr holds at least one entry.
            if (buzhua != null && buzhua.Count > 0)
            {
                BuZhuo tempItem = Instantiate(Resources.Load<BuZhuo>("dialog/buzhuaDG"));
                tempItem.gameObject.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                tempItem.init(buzhua);
            }
        }
    }

}
