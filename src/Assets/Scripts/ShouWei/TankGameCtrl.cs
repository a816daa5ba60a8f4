/*
 * Runs a defend-the-base round. Awake sets the static instance and finds the UI, Start spawns the
 * player and base, and GameAgain resets score, base HP, the player and spawn timers before
 * entering the Run state. Each frame Update counts down a dead player's revival and, while
 * spawning is on, BornEnemyController spawns four enemy types on separate shrinking timers, each
 * boss raising the bonuses given to later enemies. Base HP is a "number|" string whose setter
 * clamps it, updates the bar and calls GameOver at zero. GameOver clears the map and turns the
 * main button into score upload followed by GameExit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using DG.Tweening;


public class TankGameCtrl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently woken controller; other scripts reach the game through it.
    /// </summary>
    public static TankGameCtrl instance;
    public Transform mapLayer;
    private Transform bornTipsPanel;
    public GameObject PlayerPrefabs;
    public GameObject[] EnemyPrefabs;
    public GameObject bornTipsItem;

    /// <summary>
    /// Created by initPlayer in Start unless already assigned, and reactivated by PlayerReborn.
    /// </summary>
    [HideInInspector]
    public GameObject player;
    private GameObject base1;
    public GameObject basePre;
    public GameStates gameStates = GameStates.Stop;
    public bool isGameOver;
    public Image baseHeadImage;
    public int playerID = 2;
    /// <summary>
    /// Monster id whose model and head icon initBase shows for the base; Open overwrites it.
    /// </summary>
    private int baseID = 114;
    public Text btnGm;
    /// <summary>
    /// Base spawn delays in seconds, indexed 0 to 3 for the four enemy types in
    /// BornEnemyController, so it needs at least four entries, as does EnemyPrefabs.
    /// </summary>
    public float[] enemyBornTime;
    public Text showScoreTxt;
    private Scrollbar baseHpSlider;
    private Text baseHpText;
    public Transform UILayer;
    public GameObject Stone;
    public GameObject Leaf;
    public int needAddEnemyNum = 20;
    public ArrayList enemys = new ArrayList();
    /// <summary>
    /// Maximum base HP, in the same "number|" form as baseHp; the setter clamps to it and divides
    /// by it for the bar.
    /// </summary>
    private string initialBaseHp = "5|";
    /// <summary>
    /// The setter clamps the value between zero and the maximum before updating the UI. With the
    /// maximum "5|", assigning "7|" stores "5|", assigning "-1|" stores "0|", and the bar size is
    /// hp divided by 5. Reaching zero calls GameOver from inside the setter, so baseHpSlider and
    /// baseHpText must already be found.
    /// </summary>
    public string BaseHp { get { return baseHp; } set {
            baseHp = value;
            if (getfloat(baseHp) >= getfloat(initialBaseHp))
            {
                baseHp = initialBaseHp;
            }
            if (getfloat(baseHp) <= 0) baseHp = "0|";
            baseHpSlider.size = getfloat(baseHp) / getfloat(initialBaseHp);
            baseHpText.text = getfloat(baseHp)+"/"+ getfloat(initialBaseHp);
            if (getfloat(baseHp) <= 0) { GameOver(); }
            }
    }
    private string baseHp = "5|";

    /// <summary>
    /// Parses the text before the first '|' as a float, so "3|" gives 3; text with no number there
    /// makes float.Parse throw.
    /// </summary>
    public float getfloat(string hp)
    {
        return float.Parse(hp.Split('|')[0]);
    }

    /// <summary>
    /// Goes through the BaseHp setter, so the result is clamped: at 4 with hp 2 the stored value
    /// becomes "5|". The green recovery message shows for one second even when the clamp leaves HP
    /// unchanged.
    /// </summary>
    public void BaseHpAdd(float hp)
    {
        float tempHp = getfloat(baseHp);
        tempHp += hp;
        BaseHp = tempHp + "|";
        ToShowWarning("<color=green>伙伴血量恢复！</color>", 1);
    }

    /// <summary>
    /// While true, Update counts deathTimer down and revives the player at zero.
    /// </summary>
    private bool playerIsDeath;
    /// <summary>
    /// Value deathTimer is reloaded with after each revival.
    /// </summary>
    public float deathTimes;
    private float deathTimer = 3;
    private Text deathTimerText;


    /// <summary>
    /// Gates BornEnemyController in Update; GameAgain sets it and GameOver clears it.
    /// </summary>
    private bool isBornEnemy;
    /// <summary>
    /// Spawn counters per type, post-incremented after each spawn to shorten the next delay;
    /// CleanEnemyBornTime resets them to 1.
    /// </summary>
    private float enemy1BornLessTime = 1;
    private float enemy2BornLessTime = 1;
    private float enemy3BornLessTime = 1;
    private float enemy4BornLessTime = 1;

    public GameObject startPanel;
    private Text startTipsText;

    public Image shotShootImage;
    public Image penetrateShootImage;
    public Image multipleShootImage;
    public Image speedTipsImage;
    public Image baseHpTipsImage;
    public Image hpTipsImage;
    public Image speedPropTipsImage;

    public Eat_JoyStick joyStick;

    private Text hitWarningText;
    private Text doubleHitText;
    [HideInInspector]
    public OtherGameManager otherGameManager;
    private ScoreManager scoreManager;
    /// <summary>
    /// Kills with no gap of 4 seconds between them; drives the combo text and FireLevel.
    /// </summary>
    private int doubleHitNum;
    private int addFireLevel;

    public Image bulletBtImage;
    /// <summary>
    /// Initialize must run before the hitWarnimg lookup, because it assigns baseHpSlider, which
    /// that search starts from.
    /// </summary>
    private void Awake()
    {
        instance = this;
        Initialize();
        // The main button starts a round; GameOver later replaces this listener with score upload.
        btnGm.transform.parent.GetComponent<Button>().onClick.AddListener(GameAgain);
        hitWarningText = baseHpSlider.transform.Find("hitWarnimg").GetComponent<Text>();
        // Endless yoyo of the warning text toward 0.2-alpha red every 0.1 s; ToShowWarning and
        // ShowWarning switch its visibility.
        hitWarningText.DOColor(new Color(1, 0, 0, 0.2f), 0.1f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// initBase reads baseID here, so a value passed to Open only counts if it arrives before this
    /// first Start.
    /// </summary>
    private void Start()
    {
        if (player == null)
        {
            initPlayer();
        }
        if (base1 == null)
        {
            initBase();
        }

        shotShootImage.overrideSprite = JhUtils.getSkillIcon("193");
        penetrateShootImage.overrideSprite = JhUtils.getSkillIcon("91");
        speedTipsImage.overrideSprite = JhUtils.getSkillIcon("13");
        multipleShootImage.overrideSprite = JhUtils.getSkillIcon("151");

        baseHpTipsImage.overrideSprite = JhUtils.getWuPiIcon("4009", false);
        hpTipsImage.overrideSprite = JhUtils.getWuPiIcon("14", false);
        speedPropTipsImage.overrideSprite = JhUtils.getSkillIcon("13");
        AppGlobal.UM.loding.closeLoding();
    }

    /// <summary>
    /// Looks up UI children by path. The BaseHp assignment comes after baseHpSlider and baseHpText
    /// are found, because the setter writes to both. The start panel keeps the intro text until
    /// GameAgain hides it.
    /// </summary>
    private void Initialize()
    {
        baseHpSlider = UILayer.transform.Find("BaseHpSlider").GetComponent<Scrollbar>();
        deathTimerText = UILayer.transform.Find("PlayerDeathTimer").GetComponent<Text>();
        baseHpText = baseHpSlider.transform.Find("BaseHpText").GetComponent<Text>();
        startTipsText = startPanel.transform.Find("TipsText").GetComponent<Text>();
        bornTipsPanel = UILayer.Find("EnemyBornTips");

        doubleHitText = UILayer.Find("ScoreImage/doubleHitText").GetComponent<Text>();
        audioSource = GetComponent<AudioSource>();
        BaseHp = initialBaseHp;
        baseHpSlider.size = 1;
        startPanel.SetActive(true);
        startTipsText.alignment = TextAnchor.UpperLeft;
        startTipsText.text = "你们被困在诺德森平原，你的战友受伤了。你必须在此守护战友并等待救援，但是接下来要面对的会是什么呢？";

    }

    /// <summary>
    /// Spawns one enemy in mapLayer at y 860 and a random x from -600 to 599. It adds EnemyHp to
    /// initialHp and addSpeed to speed, and cuts the shot interval by ShootIntevalLess. The sprite
    /// is a random entry of monsterId, scaled by size. A tip icon is placed at the same spot in
    /// bornTipsPanel and given the enemy's transform.
    /// </summary>
    private void BornEnemy(GameObject Pr, float size, float EnemyHp, float ShootIntevalLess, float addSpeed)
    {
        GameObject go = Instantiate(Pr);
        go.transform.SetParent(mapLayer, false);
        int RandomPos = UnityEngine.Random.Range(-600, 600);
        go.transform.localPosition = new Vector3(RandomPos, 860, 0);
        EnemyTank enemy = go.GetComponent<EnemyTank>();
        enemy.initialHp += EnemyHp;
        enemy.shootInteval -= ShootIntevalLess;
        // Floor of 2 s: an interval of 3 reduced by 1.8 gives 1.2, which is raised to 2.
        if (enemy.shootInteval < 2)
        {
            enemy.shootInteval = 2;
        }
        enemy.speed += addSpeed;
        Image enemyImage = enemy.transform.Find("EnemyImage").GetComponent<Image>();
        int index = UnityEngine.Random.Range(0, enemy.monsterId.Length);
        enemyImage.overrideSprite = JhUtils.getMonseterModel(enemy.monsterId[index].ToString());
        enemyImage.SetNativeSize();
        enemyImage.rectTransform.sizeDelta = new Vector2(enemyImage.rectTransform.sizeDelta.x * size, enemyImage.rectTransform.sizeDelta.y * size);
        // Collider is 80% of the scaled width and 90% of its height: a 200x300 sprite at size 0.5
        // becomes 100x150 with an 80x135 collider.
        go.GetComponent<BoxCollider2D>().size = new Vector2(enemyImage.rectTransform.sizeDelta.x * 0.8f, enemyImage.rectTransform.sizeDelta.y * 0.9f);
        GameObject bornTips = Instantiate(bornTipsItem);
        bornTips.transform.SetParent(bornTipsPanel, false);
        bornTips.transform.localPosition = go.transform.localPosition;
        bornTips.GetComponent<BornTipsItem>().enemyPos = go.transform;
        bornTips.GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(enemy.monsterId[index].ToString());
    }

    private void initPlayer()
    {
        player = GameObject.Instantiate(PlayerPrefabs);
        player.transform.SetParent(mapLayer, false);
        player.transform.localPosition = new Vector3(100, -390, 0);
    }

    /// <summary>
    /// Places the base at y -590, shows the baseID model and head icon, and bobs the model image
    /// between local y 67 and 72 forever, 1.5 s each way.
    /// </summary>
    private void initBase()
    {
        base1 = GameObject.Instantiate(basePre);
        base1.transform.SetParent(mapLayer, false);
        base1.transform.localPosition = new Vector3(0, -590, 0);
        Image baseImage = base1.transform.GetChild(0).GetComponent<Image>();
        baseImage.overrideSprite = JhUtils.getMonseterModel(baseID.ToString());
        baseHeadImage.overrideSprite = JhUtils.getMonseterIcon(baseID.ToString());
        baseImage.gameObject.transform.localPosition = new Vector3(0, 67, 0);
        Tween t = DOTween.To(() => baseImage.gameObject.transform.localPosition, x => baseImage.gameObject.transform.localPosition = x, new Vector3(0, 72, 0), 1.5f);
        t.SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    public void GameOver()
    {
        // Reached from the BaseHp setter at zero. scoreManager is created only in GameAgain, so
        // this expects a round to have started. It stops coroutines and spawning, removes the map
        // contents, and swaps the button listeners for upLoadScore, so the same button now leaves
        // the game instead of restarting it.
        startPanel.SetActive(true);
        startTipsText.alignment = TextAnchor.MiddleCenter;
        startTipsText.text = "游戏结束\n本轮游戏你获得了" + scoreManager.getScore() + "分";
        PlayerInfo.instance.RefreshPlayer();
        PlayerMove.instance.shootPos.gameObject.SetActive(false);
        joyStick.joyEnable = false;
        StopAllCoroutines();
        isBornEnemy = false;
        CleanScene();
        btnGm.text = "退出游戏";
        Button bt = btnGm.transform.parent.GetComponent<Button>();
        bt.onClick.RemoveAllListeners();
        bt.onClick.AddListener(upLoadScore);
        showScoreTxt.text = scoreManager.getScore();
        gameStates = GameStates.Stop;

        playAudio(audioGameOver, true);
    }
    /// <summary>
    /// Sends the score with the string "shouHu" and passes GameExit as the callback.
    /// </summary>
    void upLoadScore()
    {
        otherGameManager.uploadScorce(scoreManager.getScore(), "shouHu", GameExit);
    }

    /// <summary>
    /// Cancelling the pending ShowWarning first means a new message stays for its own keepTime
    /// instead of being hidden by an earlier timer.
    /// </summary>
    public void ToShowWarning(string message, float keepTime)
    {
        CancelInvoke("ShowWarning");
        hitWarningText.text = message;
        hitWarningText.gameObject.SetActive(true);
        Invoke("ShowWarning", keepTime);
    }

    private void ShowWarning()
    {
        hitWarningText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 游戏重新开始
    /// </summary>
    public void GameAgain()
    {
        // Resets score and base HP, re-enables the joystick and shooting point, and revives the
        // player. The spawn timers are zeroed, so enemy types 1 and 4 appear on the first Update
        // after this.
        scoreManager = new ScoreManager();
        BaseHp = initialBaseHp;
        startPanel.SetActive(false);
        PlayerInfo.instance.isAlive = true;
        PlayerMove.instance.shootPos.gameObject.SetActive(true);
        joyStick.joyEnable = true;
        PlayerReborn();
        isBornEnemy = true;
        PlayerAttack.instance.isShoot = false;
        CleanEnemyBornTime();
        gameStates = GameStates.Run;

        playAudio(audioBeginBt);
    }

    /// <summary>
    /// Also reached as the upload callback and from the exit dialog; destroys the player, the base
    /// and this controller's GameObject.
    /// </summary>
    public void GameExit()
    {
        playAudio(audioBeginBt);
        Destroy(player);
        Destroy(base1);
        startPanel.SetActive(false);
        Destroy(gameObject);
    }

    #region 计分系统
    /// <summary>
    /// Each score restarts a 4-second timer; if no new score arrives within it, StopDoubleHit ends
    /// the combo.
    /// </summary>
    public void addScore(string score)
    {
        showScoreTxt.text = scoreManager.addScore(score).ToString();
        CancelInvoke("StopDoubleHit");
        Invoke("StopDoubleHit", 4);
        ShowDoubleHitText();
    }

    /// <summary>
    /// Ends a combo: clears the counter and text and sets FireLevel back to 1.
    /// </summary>
    private void StopDoubleHit()
    {
        doubleHitNum = 0;
        doubleHitText.text = string.Empty;
        PlayerInfo.instance.FireLevel = 1;
    }

    /// <summary>
    /// The first kill of a combo shows nothing. From the second kill on, FireLevel rises by 0.1 per
    /// full ten kills through integer division: 25 kills gives 25 / 10 = 2 and FireLevel 1.2. The
    /// text then pops from 1.5 scale and transparent red to normal size and full red in 0.3 s.
    /// </summary>
    private void ShowDoubleHitText()
    {
        doubleHitNum++;
        if (doubleHitNum <= 1)
        {
            doubleHitText.text = string.Empty;
            return;
        }
        addFireLevel = doubleHitNum / 10;
        PlayerInfo.instance.FireLevel = 1 + addFireLevel / 10f;
        doubleHitText.text = "连杀X" + doubleHitNum + "\n<size=40>攻击X" + PlayerInfo.instance.FireLevel + "</size>";
        doubleHitText.gameObject.SetActive(true);
        doubleHitText.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        doubleHitText.color = new Color(1, 0, 0, 0);
        doubleHitText.DOColor(new Color(1, 0, 0, 1), 0.3f);
        doubleHitText.rectTransform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
    }
    #endregion
    #region 射击按钮
    /// <summary>
    /// Ignored once isGameOver is set; otherwise turns on PlayerAttack shooting while the button is
    /// held and greys the button.
    /// </summary>
    public void shootPointDown()
    {
        if (instance.isGameOver)
        {
            return;
        }

        Debug.Log("shootPointDown");
        PlayerAttack.instance.isShoot = true;
        bulletBtImage.DOColor(new Color(0.8f, 0.8f, 0.8f, 1f), 0.1f);
    }

    /// <summary>
    /// Counterpart of shootPointDown: stops shooting and restores the button's white tint.
    /// </summary>
    public void shootPointUp()
    {
        if (instance.isGameOver)
        {
            return;
        }

        Debug.Log("shootPointUp");
        PlayerAttack.instance.isShoot = false;
        bulletBtImage.DOColor(new Color(1, 1, 1, 1f), 0.1f);
    }
    #endregion

    #region 道具拾取与生成
    /// <summary>
    /// Shows the stone button with a count such as "X3" when num is positive, and hides it at zero
    /// or below.
    /// </summary>
    public void GetStonePropNum(int num)
    {
        Transform stoneButton = UILayer.Find("StoneButton");
        if (num > 0)
        {
            stoneButton.gameObject.SetActive(true);
            Text countTxt = stoneButton.transform.Find("temp").GetComponent<Text>();
            countTxt.text = "X" + num;
        }
        else
        {
            stoneButton.gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// int.Parse throws on a non-numeric id before the object is activated.
    /// </summary>
    public void Open(string headId)
    {
        baseID = int.Parse(headId);
        gameObject.SetActive(true);
    }

    private void Update()
    {
        // The countdown text shows the truncated timer plus one, so 2.3 s left reads 3. At zero
        // the timer reloads from deathTimes and the player is revived.
        if (playerIsDeath)
        {
            deathTimer -= Time.deltaTime;
            deathTimerText.text = "守护者力尽，距离恢复还有" + ((int)deathTimer + 1) + "秒";

            if (deathTimer <= 0)
            {
                playerIsDeath = false;
                deathTimer = deathTimes;
                PlayerReborn();
            }
        }
        if (isBornEnemy)
        {
            BornEnemyController();
        }
    }
    /// <summary>
    /// 敌人重生系统
    /// </summary>
    public float enemy2FirstBorn;
    /// <summary>
    /// Seconds of Timer before type 3, the boss, starts its own countdown; enemy2FirstBorn does the
    /// same for type 2.
    /// </summary>
    public float enemy3FirstBorn;
    private float enemy1BornTimer;
    private float enemy2BornTimer;
    private float enemy3BornTimer;
    private float enemy4BornTimer;
    /// <summary>
    /// Seconds since spawning began in this round; compared with the first-born delays.
    /// </summary>
    private float Timer;
    /// <summary>
    /// Number of bosses spawned so far. Each spawn scales its extra HP, shot-interval cut and speed
    /// by it, so the bonuses are zero until the first boss.
    /// </summary>
    private float AddEnemy;
    /// <summary>
    /// Each type counts down on its own timer. At zero it spawns, then reloads from enemyBornTime
    /// minus a step that grows with the type's spawn count. For type 1 with a base of 3 s, the
    /// first reload gives 3 − 0.008 × 1 = 2.992 and the tenth gives 2.92, never below 1.5. Types 2
    /// and 3 only count once Timer passes their first-born delays.
    /// </summary>
    void BornEnemyController()
    {
        Timer += Time.deltaTime;

        enemy1BornTimer -= Time.deltaTime;
        enemy4BornTimer -= Time.deltaTime;
        if (enemy1BornTimer <= 0)
        {
            enemy1BornTimer = enemyBornTime[0];
            BornEnemy(EnemyPrefabs[0], 0.5f, AddEnemy, AddEnemy * 0.6f, AddEnemy * 0.5f);
            enemy1BornTimer -= 8 * 0.001f * enemy1BornLessTime++;
            if (enemy1BornTimer <= 1.5f)
            {
                enemy1BornTimer = 1.5f;
            }
        }
        if (enemy4BornTimer <= 0)
        {
            enemy4BornTimer = enemyBornTime[3];
            BornEnemy(EnemyPrefabs[3], 0.5f, AddEnemy, AddEnemy * 0.1f, AddEnemy * 0.4f);
            enemy4BornTimer -= 15 * 0.001f * enemy4BornLessTime++;
            if (enemy4BornTimer <= 5)
            {
                enemy4BornTimer = 5f;
            }
        }

        if (Timer >= enemy2FirstBorn)
        {
            enemy2BornTimer -= Time.deltaTime;
            if (enemy2BornTimer <= 0)
            {
                enemy2BornTimer = enemyBornTime[1];
                BornEnemy(EnemyPrefabs[1], 0.55f, AddEnemy, AddEnemy * 0.4f, AddEnemy * 0.4f);
                enemy2BornTimer -= 15 * 0.001f * enemy2BornLessTime++;
                if (enemy2BornTimer <= 4)
                {
                    enemy2BornTimer = 4;
                }
            }
        }

        if (Timer >= enemy3FirstBorn)
        {
            enemy3BornTimer -= Time.deltaTime;
            if (enemy3BornTimer <= 0)
            {
                enemy3BornTimer = enemyBornTime[2];
                BornEnemy(EnemyPrefabs[2], 0.8f, AddEnemy * 10, AddEnemy * 0.5f, AddEnemy * 0.3f);
                // Boss delay drops by a whole 4 s per boss, with a 50 s floor. The boss gets ten
                // times the HP bonus at the old AddEnemy, and then the increment raises the
                // bonuses for every later enemy.
                enemy3BornTimer -= 4 * enemy3BornLessTime++;
                AddEnemy++;
                if (enemy3BornTimer <= 50)
                {
                    enemy3BornTimer = 50;
                }

                ToShowWarning("当心！头目出现！敌人变强了！！", 3f);
            }
        }
    }

    /// <summary>
    /// All timers at zero make types 1 and 4 spawn at once, and types 2 and 3 spawn as soon as
    /// Timer passes their first-born delays.
    /// </summary>
    private void CleanEnemyBornTime()
    {
        enemy1BornLessTime = 1f;
        enemy2BornLessTime = 1f;
        enemy3BornLessTime = 1f;
        enemy4BornLessTime = 1f;
        enemy1BornTimer = 0f;
        enemy2BornTimer = 0f;
        enemy3BornTimer = 0f;
        enemy4BornTimer = 0f;
        Timer = 0;
    }

    /// <summary>
    /// 控制树叶按钮是否激活
    /// </summary>
    /// <param name="num"></param>
    public void GetLeafPropNum(int num)
    {
        // Same rule as GetStonePropNum, applied to the leaf button.
        Transform leafButton = UILayer.Find("LeafButton");
        if (num > 0)
        {
            leafButton.gameObject.SetActive(true);
            Text countTxt = leafButton.transform.Find("temp").GetComponent<Text>();
            countTxt.text = "X" + num;
        }
        else
        {
            leafButton.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 生成障碍，道具系统生成
    /// </summary>
    /// <param name="V3"></param>
    /// <param name="propType"></param>
    public void PlaceObstacle(Vector3 V3, PropType propType)
    {
        // Both kinds go under ObstacleLayer at V3 and take one from PlayerInfo's count. A stone
        // removes itself after 1.2 s, while a leaf has no timer; other prop types do nothing.
        Transform temp = mapLayer.transform.Find("ObstacleLayer");
        if (propType == PropType.StoneProp)
        {
            GameObject go = Instantiate(Stone);
            PlayerInfo.instance.StoneNum -= 1;
            go.transform.SetParent(temp, false);
            go.transform.localPosition = V3;
            Destroy(go, 1.2f);
        }
        else if (propType == PropType.LeafProp)
        {
            GameObject go = Instantiate(Leaf);
            PlayerInfo.instance.LeafNum -= 1;
            go.transform.SetParent(temp, false);
            go.transform.localPosition = V3;
        }
    }

    /// <summary>
    /// 玩家死亡
    /// </summary>
    public void PlayerDeath()
    {
        // Starts the revival countdown in Update and stops shooting. deathTimer is raised by one
        // here, so the wait is one second longer than the value it held.
        playerIsDeath = true;
        deathTimerText.gameObject.SetActive(true);
        PlayerInfo.instance.RefreshPlayer();
        PlayerAttack.instance.isShoot = false;
        deathTimer++;
    }

    /// <summary>
    /// Reactivates the player and hides the countdown; shooting is reset only while the state is
    /// Run.
    /// </summary>
    private void PlayerReborn()
    {
        player.SetActive(true);
        PlayerInfo.instance.isAlive = true;
        deathTimerText.gameObject.SetActive(false);
        if (gameStates==GameStates.Run)
        {
            PlayerAttack.instance.isShoot=false;
        }
    }

    /// <summary>
    /// 移除场景的所有物体
    /// </summary>
    private void CleanScene()
    {
        // Obstacles and props are removed by destroying their parent objects, and the map layer's
        // position is reset to zero at the end.
        EnemyTank[] enemys = mapLayer.transform.GetComponentsInChildren<EnemyTank>();
        for (int i = 0; i < enemys.Length; i++)
        {
            Destroy(enemys[i].gameObject);
        }
        Transform ObstacleLayer = mapLayer.transform.Find("ObstacleLayer");
        ObstacleControl[] obs = ObstacleLayer.GetComponentsInChildren<ObstacleControl>();
        for (int i = 0; i < obs.Length; i++)
        {
            Destroy(obs[i].transform.parent.gameObject);
        }

        Bullet[] bul = mapLayer.transform.GetComponentsInChildren<Bullet>();
        for (int i = 0; i < bul.Length; i++)
        {
            Destroy(bul[i].gameObject);
        }
        Prop[] pr = mapLayer.transform.GetComponentsInChildren<Prop>();
        for (int i = 0; i < pr.Length; i++)
        {
            Destroy(pr[i].transform.parent.gameObject);
        }
        mapLayer.localPosition = Vector3.zero;
    }
    #region 声音
    private AudioSource audioSource;
    public AudioClip audioProp;
    public AudioClip audioEnemyDeath;
    public AudioClip audioEnemyHit;
    public AudioClip audioBlackFire;
    public AudioClip audioCut;
    public AudioClip audioBleed;
    public AudioClip audioBlomb;
    public AudioClip audioBaseHit;
    public AudioClip audioPlayerDeath;
    public AudioClip audioGameOver;
    public AudioClip audioBeginBt;
    public AudioClip audioStone;
    public AudioClip audioLeaf;
    public AudioClip audioSpeed;


    /// <summary>
    /// PlayOneShot lets clips overlap; isStop first stops whatever the source is playing, as
    /// GameOver does.
    /// </summary>
    public void playAudio(AudioClip ap, bool isStop = false)
    {
        if (isStop)
            audioSource.Stop();
        audioSource.PlayOneShot(ap);
    }
    #endregion

    /// <summary>
    /// 关闭玩家效果
    /// </summary>
    public void ClosePlayerEffect()
    {
        // Hides the player's shootPos child; OpenPlayerEffect shows it again.
        GameObject temp = player.transform.Find("shootPos").gameObject;
        temp.SetActive(false);
    }

    /// <summary>
    /// 打开玩家效果
    /// </summary>
    public void OpenPlayerEffect()
    {
        GameObject temp = player.transform.Find("shootPos").gameObject;
        temp.SetActive(true);
    }

    public void exitShouWeiClick()
    {
        // Confirming calls GameExit directly and skips upLoadScore; cancelling does nothing.
        AppGlobal.UM.dialogisOK.openDialog("本论分数将不会上传，确定要退出游戏吗？", "确定", "取消", GameExit, null);
    }
}
