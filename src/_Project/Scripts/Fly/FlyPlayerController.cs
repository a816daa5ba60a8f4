/*
 * Runs the fly mini-game around the player. It holds the round state that the other Fly scripts
 * read through the static Instance, turns button and key input into jump, dive, attack and shield
 * actions, and keeps the score as a "number|" string. A round begins in Begin, enters Run on the
 * first Jump, goes to Pause in Death, and returns to Stop in ToAgain. ToAgain records the score
 * and rewires the panel button to upload it. Update raises difficulty through EnemyBorn and drives
 * the attack cooldown and the shield countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
//游戏状态转换
//  开始----运行
//  运行-----停止页面
//  停止页面----停止页面
//      跳：开始
//  结束:回到初始状态
//  初始（每次进入游戏更新）

public class FlyPlayerController : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so it holds whichever controller woke last; enemies, barriers and pickups
    /// all call through it.
    /// </summary>
    public static FlyPlayerController Instance;
    //启动页面---结果页面
    public GameObject startPanel;
    private Button BeginBt;
    //飞行角色
    public GameObject player;

    public EnemyBorn enemyBorn;

    public GameStates gameStates = GameStates.Stop;

    public Transform buttonPanel;
    //获取图片
    private Image jumpBtImage;

    //减速bt图片
    private Image downBtImage;
    //攻击图片
    private GameObject attackGo;


    //攻击协程
    private Image attackMask;
    public Button attackBt;
    //被攻击是cd时间
    private float attackColdTimes = 4f;
    /// <summary>
    /// Counts down from attackColdTimes while the attack cools. It is reset to the full 4 s when
    /// the cooldown ends or on death.
    /// </summary>
    private float attackColdTimer = 4;
    private bool isColdAttack = false;

    //护盾协程
    public Button protectBt;
    private Image protectMask;
    //护盾被激活的时间
    private float protectKeepTimes = 3f;
    /// <summary>
    /// Counts up from 0 to protectKeepTimes while the shield is active.
    /// </summary>
    private float protectKeepTimer = 0;
    private bool isUseProtect = false;
    private GameObject protectGo;
    private Text protectShowTime;

    public float jumpSpeed;
    private Vector3 beginPs;
    //游戏开始提示
    public GameObject tipsText;
    //结果页面文本
    private Text resultText;
    //减速
    public GameObject downBt;
    //时间差
    private float runTime = 0;
    public float ChangeDifficultyTime = 10f;

    #region player

    private Image playerImage;
    //角色死亡精灵
    public Sprite deathImage;
    //角色原始精灵
    private Sprite playerOldImage;

    //吃东西特效
    public ParticleSystem eatPropEffect;

    #endregion
    private Rigidbody rig;
    private string score = "0|";

    //防止结算页面多次点击
    private bool inStopPanel = false;

    //分数文本
    public Text scoreText;
    public Text addScoreText;
    //加速相关的分数
    private float scoreRate = 1f;
    /// <summary>
    /// Multiplier applied to points while an accelerate pickup is in effect.
    /// </summary>
    public float scoreAddRate = 3.0f;
    //游戏所有声音片段

    public AudioClip audioFlying;
    public AudioClip audioAttack;

    public AudioClip audioBeHit;

    public AudioClip audioLose;
    public AudioClip audioGetProtect;
    public AudioClip audioGetScore;
    public AudioClip audioCloud;
    public AudioClip audioProtect;
    public AudioClip audioGetAccelerate;
    public AudioClip audioAgainBt;




    //文本渐出
    private Tween downBtTween;
    public string Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
            //刷新分数
            scoreText.text = getInt(score).ToString();
        }
    }



    //得到具体int值
    public int getInt(string Grade)
    {
        // Parses the text before the first '|', so "240|" gives 240. int.Parse throws if that part
        // is not an integer.
        return int.Parse(Grade.Split('|')[0]);
    }
    /// <summary>
    /// int字符串转化为规定格式int ：1=》1|
    /// </summary>
    /// <param name="temp"></param>
    /// <returns></returns>
    public string getString(int temp)
    {
        return temp + "|";
    }
    void Awake()
    {
        // Children are found by name; "Attack" and "fanghuzhao" are the same names EnemyMove
        // checks on contact.
        Instance = this;
        attackGo = player.transform.Find("Attack").gameObject;
        protectGo = player.transform.Find("fanghuzhao").gameObject;
        attackMask = attackBt.transform.Find("mask").gameObject.GetComponent<Image>();
        protectMask = protectBt.transform.Find("mask").gameObject.GetComponent<Image>();
        protectShowTime = protectBt.transform.Find("Text").gameObject.GetComponent<Text>();
        playerImage = player.transform.Find("image").GetComponent<Image>();
        resultText = startPanel.transform.Find("TipsText").GetComponent<Text>();
        BeginBt = startPanel.transform.Find("BeginButton").GetComponent<Button>();

    }

    void Start()
    {
        InitializeImage();
        beginPs = player.transform.localPosition;
        rig = player.GetComponent<Rigidbody>();
        // Kinematic keeps the player still until the first Jump turns physics on.
        rig.isKinematic = true;
        playerImage.overrideSprite = JhUtils.getMonseterModel(AppGlobal.UM.HeadId);
        playerImage.SetNativeSize();
        // Scales the native sprite to 70% and the collider to 80% of that. For example, 200x100
        // becomes an image of 140x70 and a box of 112x56x10.
        playerImage.rectTransform.sizeDelta = new Vector2(playerImage.rectTransform.sizeDelta.x * 7 / 10, playerImage.rectTransform.sizeDelta.y * 7 / 10);
        player.GetComponent<BoxCollider>().size = new Vector3(playerImage.rectTransform.sizeDelta.x * 8 / 10, playerImage.rectTransform.sizeDelta.y * 8 / 10, 10);
        BeginBt.onClick.AddListener(Begin);
        AppGlobal.UM.loding.closeLoding();
    }

    void Update()
    {

        if (inStopPanel)
        {
            return;
        }
        //进行游戏
        if (gameStates == GameStates.Run)
        {
            runTime += Time.deltaTime;
            //改变难度
            if (runTime >= ChangeDifficultyTime)
            {
                // After each ChangeDifficultyTime seconds of play (10 by default), the spawner
                // speeds up and restarts its spawning, and the count starts over.
                enemyBorn.ChangeSpeed();
                enemyBorn.AgainIEC();
                runTime = 0f;
            }
        }
        //按键
        if (Input.GetKeyDown(KeyCode.K) && attackBt.gameObject.activeSelf == true)
        {
            // Keys mirror the on-screen buttons and work only while the matching button object is
            // active.
            Attack();
        }
        if (Input.GetKeyDown(KeyCode.J) && protectBt.gameObject.activeSelf == true)
        {
            UseProtect();
        }
        if (Input.GetKeyDown(KeyCode.W) && jumpBtImage.gameObject.activeSelf == true)
        {
            Jump();
        }
        if (Input.GetKeyDown(KeyCode.D) && downBt.activeSelf == true)
        {
            Down();
        }
        if (isColdAttack)
        {
            attackColdTimer -= Time.deltaTime;
            // Fill drops from 1 to 0 over the cooldown; for example, 3 s left of 4 gives 0.75.
            attackMask.fillAmount = attackColdTimer / attackColdTimes;
            if (attackColdTimer <= 0)
            {
                isColdAttack = false;
                attackBt.enabled = true;
                attackColdTimer = attackColdTimes;
            }
        }
        if (isUseProtect)
        {
            protectKeepTimer += Time.deltaTime;
            protectMask.fillAmount = protectKeepTimer / protectKeepTimes;
            // For example, 0.5 s into the shield this shows 3, and at 2.5 s it shows 1.
            protectShowTime.text = ((int)(protectKeepTimes - protectKeepTimer + 1)).ToString();
            if (protectKeepTimer >= protectKeepTimes)
            {
                protectGo.SetActive(false);
                isUseProtect = false;
                protectShowTime.text = " ";
                // When the 3 s run out, the shield and its button are both hidden, so each pickup
                // gives one use.
                protectBt.gameObject.SetActive(false);
            }
        }
    }



    public void Jump()
    {
        // Starting from Stop also falls into the Run branch below, so the first press both starts
        // the round and flaps.
        if (gameStates == GameStates.Stop)
        {
            gameStates = GameStates.Run;
            //生成器
            enemyBorn.RunBegin();
            //关闭提示
            tipsText.SetActive(false);
            //让物体上升
            rig.isKinematic = false;
            player.transform.Find("lengJing").gameObject.SetActive(true);
        }
        if (gameStates == GameStates.Run)
        {
            rig.velocity = Vector3.up * jumpSpeed;
            //让动画更加-生动
            playerImage.rectTransform.DOScaleY(1.2f, 0.2f);
            playerImage.rectTransform.DOScaleX(1f, 0f);
            Invoke("ImageSizeReturn", 0.2f);
            // Kills the previous fade and restarts the CloseDown timer. The dive button then stays
            // available for 0.8 s after the latest jump and starts fading from alpha 140/255 after
            // 0.2 s.
            downBtTween.Kill();
            //让减速按钮显示（主要表现二次按下效果）
            downBt.SetActive(true);
            downBtImage.color = new Color(1, 1, 1, 140 / 255f);

            downBtTween = downBtImage.DOColor(new Color(1, 1, 1, 0), 0.6f).SetDelay(0.2f);
            CancelInvoke("CloseDown");
            Invoke("CloseDown", 0.8f);

            playAudio(audioFlying);
        }
    }
    public void Down()
    {
        if (gameStates == GameStates.Run)
        {
            // Dives at 70% of jumpSpeed and hides the button, allowing one dive per jump.
            rig.velocity = -Vector3.up * (jumpSpeed * 0.7f);//往下的速度
            playerImage.rectTransform.DOScaleY(0.85f, 0.2f);
            Invoke("ImageSizeReturn", 0.2f);

            playAudio(audioFlying);
            downBt.SetActive(false);
        }
    }
    /// <summary>
    /// 减速
    /// </summary>
    private void CloseDown()
    {
        downBt.SetActive(false);
    }
    private void ImageSizeReturn()
    {
        playerImage.rectTransform.DOScaleY(1f, 0.3f);
    }
    public void Attack()
    {
        if (gameStates == GameStates.Run && !isColdAttack)
        {
            // The Attack child is the hitbox EnemyMove reacts to, and it stays live for 0.27 s.
            attackGo.SetActive(true);
            StartCoroutine(HideAttack());

            playAudio(audioAttack);

            attackBt.enabled = false;
            isColdAttack = true;
        }
    }
    IEnumerator HideAttack()
    {
        yield return new WaitForSeconds(0.27f);
        attackGo.SetActive(false);

    }
    //获得盾牌后的初始化
    public void GetProtect()
    {
        protectBt.gameObject.SetActive(true);
        // UseProtect removes this listener, so the button starts the shield once per pickup.
        protectBt.onClick.AddListener(UseProtect);
        protectMask.fillAmount = 0;
        eatPropEffect.gameObject.SetActive(false);
        var main = eatPropEffect.main;
        main.startColor = new Color(255 / 255f, 100 / 255f, 0 / 255f, 180f / 255);
        eatPropEffect.gameObject.SetActive(true);
        playAudio(audioGetProtect);
    }
    /// <summary>
    /// 开启盾牌
    /// </summary>
    public void UseProtect()
    {
        // Refused only in Stop. A call from EnemyMove while the shield is up resets the timer to
        // 0, which extends it.
        if (gameStates == GameStates.Stop) return;
        protectGo.SetActive(true);
        isUseProtect = true;
        protectKeepTimer = 0;
        protectBt.onClick.RemoveListener(UseProtect);

        playAudio(audioProtect);

    }
    public void ShowStopPanel()
    {
        //panel上 传分
        BeginBt.onClick.RemoveAllListeners();
        // After a loss the panel button no longer calls Begin; it uploads the score, and that
        // upload call is given ExitGame.
        BeginBt.onClick.AddListener(upLoadScore);
        resultText.text = "很遗憾,游戏结束,你的得分是\n" + getInt(Score).ToString() + "分";
        exitBtText = BeginBt.transform.Find("Text").GetComponent<Text>();
        exitBtText.text = "离开游戏";
        startPanel.SetActive(true);
        rig.isKinematic = true;
        inStopPanel = true;
        player.transform.eulerAngles = new Vector3(0f, 0f, 0f);
    }
    public IEnumerator Death()
    {
        // Pause is set before the first yield, so callers see it at once. Shield and attack are
        // cleared, and the player is knocked back with velocity (-3, 9).
        gameStates = GameStates.Pause;
        RefreshProtect();
        RefreshAttack();
        ShowHitEffect();
        Image image = playerImage;
        rig.velocity = Vector3.up * 9;
        rig.velocity += Vector3.left * 3;
        playAudio(audioBeHit);
        player.transform.Find("lengJing").gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        image.overrideSprite = deathImage;
    }
    public IEnumerator ToAgain()
    {
        yield return new WaitForSeconds(0.1f);
        // Stop ends the round here and is also the state Jump needs to start the next one.
        gameStates = GameStates.Stop;
        LoseGame();

        playAudio(audioLose);
    }
    public void Begin()
    {
        // A fresh ScoreManager is made each round; LoseGame and upLoadScore use it, so they depend
        // on Begin having run.
        scoreManager = new ScoreManager();
        player.transform.localPosition = beginPs;
        inStopPanel = false;
        tipsText.SetActive(true);
        CleanScroe();
        attackBt.gameObject.SetActive(true);
        jumpBtImage.gameObject.SetActive(true);
        runTime = 0;
        startPanel.SetActive(false);
        playAudio(audioAgainBt);
    }
    public void LoseGame()
    {
        scoreManager.addScore(Score);
        ShowStopPanel();
    }

    /// <summary>
    /// 上传分数
    /// </summary>
    void upLoadScore()
    {
        // Passes the recorded score, the "congLin" string and ExitGame to the upload call.
        otherGameManager.uploadScorce(scoreManager.getScore(), "congLin", ExitGame);
    }
    /// <summary>
    /// 退出游戏
    /// </summary>
    public void ExitGame()
    {
        // The guide step runs only at maoxianLevel 11, before the controller's object is
        // destroyed.
        if (AppGlobal.UM.maoxianLevel == 11)
        {
            AppGlobal.UM.newPlayerGuide.OverLuoSenDeGround();
        }
        Destroy(gameObject);
    }


    [HideInInspector]
    public OtherGameManager otherGameManager;
    public AudioSource audioSource;
    public void playAudio(AudioClip ap, bool isStop = false)
    {
        if (isStop)
        {
            audioSource.Stop();
        }
        // PlayOneShot lets clips overlap; isStop calls Stop on the source first.
        audioSource.PlayOneShot(ap);
    }
    private void RefreshAttack()
    {
        attackColdTimer = attackColdTimes;
        isColdAttack = false;
        attackMask.fillAmount = 0;
        attackBt.enabled = true;
    }
    private void RefreshProtect()
    {
        isUseProtect = false;
        protectGo.SetActive(false);
        protectKeepTimer = 0;
        protectShowTime.text = " ";
        protectBt.gameObject.SetActive(false);

    }

    public void ShowHitEffect()
    {
        GameObject go = player.transform.Find("Hit").gameObject;
        go.SetActive(true);
        StartCoroutine(CloseHitEffect(go));
    }
    IEnumerator CloseHitEffect(GameObject go)
    {
        yield return new WaitForSeconds(0.8f);
        go.SetActive(false);
    }

    public Image scoreTipsImage;
    public Image protectTipsImage2;
    public Image accelerateTipsImage;
    /// <summary>
    /// 加分
    /// </summary>
    /// <param name="value"></param>
    public void AddScore(string value = "80|")
    {
        // Points are value times scoreRate, truncated. For example, "80|" at rate 3 adds 240, and
        // at rate 1 it adds 80.
        Score = getString(getInt(Score) + (int)(getInt(value) * scoreRate));
        // Values under 90, such as the default 80, only change the total; the popup, sound and
        // effect are reserved for larger rewards.
        if (getInt(value) < 90)
        {
            return;
        }
        // The popup shows the product, so "100|" at rate 3 gives "+300". It fades in over 0.2 s,
        // and ScoreReturnColor fades it out 0.8 s later.
        addScoreText.text = "+" + getInt(value) * scoreRate;
        playAudio(audioGetScore);
        addScoreText.DOColor(new Color(255 / 255f, 250 / 255f, 77 / 255f, 204f / 255), 0.2f);
        Invoke("ScoreReturnColor", 0.8f);
        //吃东西效果
        eatPropEffect.gameObject.SetActive(false);
        var main = eatPropEffect.main;
        main.startColor = new Color(230 / 255f, 220 / 255f, 170 / 255f, 180f / 255);
        eatPropEffect.gameObject.SetActive(true);
    }
    private void ScoreReturnColor()
    {
        addScoreText.DOColor(new Color(255 / 255f, 250 / 255f, 77 / 255f, 0), 0.5f);
    }
    /// <summary>
    /// 得分加倍
    /// </summary>
    /// <param name="rate"></param>
    /// <param name="keepTime"></param>
    public void ChangeScoreRate(float rate, float keepTime)
    {
        // CleanScoreRate sets the rate back to 1 after keepTime seconds.
        scoreRate = rate;
        StartCoroutine(CleanScoreRate(keepTime));
    }
    IEnumerator CleanScoreRate(float keepTime)
    {
        yield return new WaitForSeconds(keepTime);
        scoreRate = 1f;
    }
    public void CleanScroe()
    {
        Score = "0|";
    }
    //吃加速
    public void Accelerate()
    {
        enemyBorn.EatAccelerate();
        // Uses the spawner's accelerateKeepTime as the duration of the score multiplier.
        ChangeScoreRate(scoreAddRate, enemyBorn.accelerateKeepTime);
        eatPropEffect.gameObject.SetActive(false);
        var main = eatPropEffect.main;
        main.startColor = new Color(75 / 255f, 200 / 255f, 150 / 255f, 180f / 255);
        eatPropEffect.gameObject.SetActive(true);

        playAudio(audioGetAccelerate);
        playAudio(audioCloud);
    }

    /// <summary>
    /// 退出系统
    /// </summary>
    public void ExitFlyClick()
    {
        // Confirming calls ExitGame directly, so this path skips upLoadScore.
        AppGlobal.UM.dialogisOK.openDialog("本次结果将不会上传，确定要退出游戏吗？", "确定", "取消", ExitGame, null);
    }

    private Text exitBtText;
    /// <summary>
    /// 图片初始化赋值
    /// </summary>
    void InitializeImage()
    {
        //跳跃图片初始化
        jumpBtImage = buttonPanel.transform.Find("Jump").GetComponent<Image>();

        //下降图片初始化
        downBtImage = buttonPanel.transform.Find("Down").GetComponent<Image>();

        scoreTipsImage.overrideSprite = JhUtils.getWuPiIcon("1", false);
        protectTipsImage2.overrideSprite = JhUtils.getWuPiIcon("5", false);
        accelerateTipsImage.overrideSprite = JhUtils.getWuPiIcon("4", false);
    }

    private ScoreManager scoreManager;
}
