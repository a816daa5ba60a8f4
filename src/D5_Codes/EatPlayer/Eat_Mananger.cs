/*
 * Holds the mini-game's state, which other scripts reach through the static Instance set in Awake.
 * Grade and scores are kept as "N|" strings converted with getInt and getString, and their setters
 * refresh the on-screen text. Begin starts both spawners, and setting Score can trigger a level-up
 * that pauses play and respawns enemies. StopGame records the total, shows the end panel and
 * resets all values.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public enum GameStates
{
    Run = 0,
    Pause,
    Stop
}

public class Eat_Mananger : MonoBehaviour {

    public static Eat_Mananger Instance;

    public GameStates gameStates = GameStates.Stop;

    /// <summary>
    /// Grade used for eat-or-be-eaten checks; it equals the player grade except while a size prop
    /// adds 3.
    /// </summary>
    public int PKGrade = 1;
    /// <summary>
    /// 玩家等级
    /// </summary>
    string playerGrade = "1|";
    /// <summary>
    /// Setting the grade also resets PKGrade, which ends any prop boost early.
    /// </summary>
    public string PlayerGrade
    {
        get { return playerGrade; }
        set
        {
            playerGrade = value;
            PKGrade = getInt(playerGrade);
            gradeTempText.text = getInt(playerGrade).ToString();
        }
    }

    /// <summary>
    /// 获取分隔符"|"前面的数据
    /// </summary>
    /// <param name="Grade">包含分隔符的字符串"|"</param>
    /// <returns>分隔符前的数据</returns>
    public int getInt(string Grade)
    {
        // Example: "250|" gives 250; text without a leading integer makes int.Parse throw.
        return int.Parse(Grade.Split('|')[0]);
    }

    /// <summary>
    /// 组合
    /// </summary>
    public string getString(int temp)
    {
        return temp + "|";
    }

    string score = "0|";
    public string Score
    {
        get { return score; }
        set
        {
            // CheckPlayerGrade runs before the text update and may reset Score to "0|", so the
            // label then shows 0.
            score = value;
            CheckPlayerGrade();
            scoreText.text = getInt(score).ToString();
        }
    }

    string upGradeScore = "1000|";
    public string UpGradeScore
    {
        get { return upGradeScore; }
        set
        {
            upGradeScore = value;
            upGradeScoreText.text = getInt(upGradeScore).ToString();
        }
    }

    string sumScore = "0|";
    public string SumScore
    {
        get { return sumScore; }
        set
        {
            sumScore = value;
            sumScoreText.text = getInt(sumScore).ToString();
        }
    }


    public GameObject Player;
    public GameObject StartPanel;
    Button btn;
    public GameObject evolutionEffect;
    public GameObject numValuePanel;
    Text scoreText;
    Text upGradeScoreText;
    Text gradeTempText;
    Text sumScoreText;
    public Image jiChuXiBaoTipsImage;
    public Image jiaSuXiBaoTipsImage;
    public Image xueMaiXiBaoTipsImage;

    public bool isPropsUpGrade = false;
    public Eat_Born bornLeft;
    public Eat_Born bornRight;

    public Eat_JoyStick joyStick;

    public Sprite[] modelList;
    ScoreManager scoreManager;
    [HideInInspector]
    public OtherGameManager otherGameManager;

    public AudioSource audioSource;
    public AudioSource BgSource;
    public AudioClip audioEating;
    public AudioClip audioPaoXiao;
    public AudioClip audioGradeUp;
    public AudioClip audioLose;
    public int[] enemyNumberList;

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        scoreText = numValuePanel.transform.Find("ScoreTemp").GetComponent<Text>();
        upGradeScoreText = numValuePanel.transform.Find("NextScoreTemp").GetComponent<Text>();
        gradeTempText = numValuePanel.transform.Find("GradeTemp").GetComponent<Text>();
        sumScoreText = numValuePanel.transform.Find("SumScoreTemp").GetComponent<Text>();
        btn = StartPanel.transform.Find("BeginBt").GetComponent<Button>();
        jiChuXiBaoTipsImage.overrideSprite = JhUtils.getWuPiIcon("1", false);
        jiaSuXiBaoTipsImage.overrideSprite = JhUtils.getWuPiIcon("4", false);
        xueMaiXiBaoTipsImage.overrideSprite = JhUtils.getWuPiIcon("7", false);
        // On first use the button starts the game; Begin removes this listener, and ShowStartPanel
        // later rewires the same button to upload.
        btn.onClick.AddListener(() =>
        {
            Begin();
            AppGlobal.UM.setActiveForAnim(StartPanel, false);
        });
        GetMonseterModel();
        AppGlobal.UM.loding.closeLoding();
    }


    /// <summary>
    /// A new ScoreManager per game; StopGame uses it, so Begin must run first.
    /// </summary>
    public void Begin()
    {
        scoreManager = new ScoreManager();
        gameStates = GameStates.Run;
        bornLeft.BeginBorn();
        bornRight.BeginBorn();
        joyStick.joyEnable = true;
        btn.onClick.RemoveAllListeners();
        StartPanel.SetActive(false);
    }

    void CheckPlayerGrade()
    {
        // Score past the threshold is not carried. Example: 900 plus 250 gives 1150 against 1000,
        // so the grade rises, score restarts at 0 and the next threshold is 1500.
        if (getInt(Score) >= getInt(UpGradeScore))
        {
            PlayerGrade = getString(getInt(PlayerGrade) + 1);
            // Reset before the threshold rises, so the nested CheckPlayerGrade compares 0 with the
            // old threshold and does not fire again.
            Score =  "0|";
            UpGradeScore = getString(getInt(UpGradeScore) + 500);
            ShowEvolutionEffect();
            UpGradePause(2.0f);
            UpdateEnemyBorn();
            playAudio(audioGradeUp);
        }
    }

    /// <summary>
    /// 清理玩家数据
    /// </summary>
    void CleanPlayerGrade()
    {
        PlayerGrade = "1|";
        Score = "0|";
        UpGradeScore = "1000|";
        SumScore = "0|";
    }

    /// <summary>
    /// Order matters: the total is recorded and shown on the panel before CleanPlayerGrade clears
    /// it.
    /// </summary>
    public void StopGame()
    {
        gameStates = GameStates.Stop;
        scoreManager.addScore(SumScore);
        ShowStartPanel();
        CleanPlayerGrade();
        StopEnemyBorn();
        Player.GetComponent<EatPlayer>().ReturnZero();
        joyStick.joyEnable = false;
    }

    void upLoadScore()
    {
        // GameExit, which destroys this manager, is passed as the close callback.
        otherGameManager.uploadScorce(scoreManager.getScore(), "shiZhe", new OtherGameManager.needCloseFun(GameExit));
    }
    void ShowStartPanel()
    {
        playAudio(audioLose);
        Text tsText = StartPanel.transform.Find("TipsText").GetComponent<Text>();
        Text btnText = StartPanel.transform.Find("BeginBt").GetComponentInChildren<Text>();
        tsText.text = "你坚持到了第" + getInt(PlayerGrade) + "层食物链!" + "\n总分为" + getInt(SumScore);
        btnText.text = "退出";
        StartPanel.SetActive(true);
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(upLoadScore);
    }

    void GameExit()
    {
        Destroy(gameObject);
    }

    void UpdateEnemyBorn()
    {
        bornLeft.NextBornGrade();
        bornRight.NextBornGrade();
    }

    void StopEnemyBorn()
    {
        bornLeft.StopBorn();
        bornRight.StopBorn();
    }

    public void AddScore(string score)
    {
        Score = getString(getInt(Score) + getInt(score));
        // The total gets half of each gain by integer division, so 250 adds 125.
        SumScore = getString(getInt(SumScore) + getInt(score) / 2);
        playAudio(audioEating);
    }

    public void ShowEvolutionEffect()
    {
        evolutionEffect.SetActive(true);
        Invoke("StopEvolutionEffect",2.3f);
    }

    void StopEvolutionEffect()
    {
        evolutionEffect.SetActive(false);
    }

    void UpGradePause(float PauseTime)
    {
        // While paused, enemies and props stand still and ignore contact; spawning restarts 1.5 s
        // into the 2 s pause.
        gameStates = GameStates.Pause;
        Invoke("RunGame", PauseTime);
    }

    void RunGame()
    {
        gameStates = GameStates.Run;
    }

    public void PropsUpGrade()
    {
        // Each pickup adds 3 and schedules its own restore, and the first restore to fire sets
        // PKGrade back to the player grade.
        PKGrade += 3;
        isPropsUpGrade = true;
        Player.GetComponent<EatPlayer>().PropsAddSize();
        playAudio(audioPaoXiao);
        Invoke("RestoreGrade",3.5f);
    }

    void RestoreGrade()
    {
        PKGrade = getInt(PlayerGrade);
        isPropsUpGrade = false;
    }

    public void playAudio(AudioClip ap, bool isStop = false)
    {
        // isStop cuts clips still playing before the new one starts.
        if (isStop == true) { audioSource.Stop(); }
        audioSource.PlayOneShot(ap);
        
    }

    public void ExitEatClick()
    {
        AppGlobal.UM.dialogisOK.openDialog("本次结果将不会上传，确定要退出游戏吗？", "确定", "取消", GameExit);
    }

    void GetMonseterModel()
    {
        // Sprites are indexed by enemy grade, which is the player grade plus up to 5.
        modelList = new Sprite[50];
        for (int i = 0; i < enemyNumberList.Length; i++)
        {
            modelList[i] = JhUtils.getMonseterModel(enemyNumberList[i] + "");
        }
    }
}
