/*
 * Runs a grid-based bomb game on a Unity UI canvas. It builds a bordered tile map of fixed walls
 * and breakable blocks, spawns the player, and releases timed enemy waves that end in a boss. Each
 * frame it resolves overlaps between the player, enemies, enemy bullets, bombs, props and blast
 * tiles. A detonating bomb calls bombPos, which lays pooled blast tiles in four directions and
 * returns them to the pool after bombEffTime. Once a boss wave is cleared, passStage raises
 * stageLv and ResetInit rebuilds the map and the player. The public lists of walls, blocks, bombs,
 * enemies and bullets are the shared state, reachable through the static instance, and Update does
 * nothing until startGame has run initMap and then initPlayer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BombGameCtrl : MonoBehaviour
{
    /// <summary>
    /// Grid size in cells. initMap turns the outer ring into walls, so with the defaults the
    /// walkable interior is rows 1 to 10 and columns 1 to 29.
    /// </summary>
    public int totalRow = 12;
    public int totalcol = 31;
    /// <summary>
    /// Cell size in map units, set in Awake as map size divided by the cell counts. Tiles, the
    /// player, enemies, props and blast tiles are all placed with it.
    /// </summary>
    private float gird_width;
    private float gird_height;

    [HideInInspector] public OtherGameManager otherGameManager;
    private ScoreManager scoreManager;

    public Transform Map; //真正现实在屏幕上的地图
    public Transform bgLayer; //背景层
    public Transform gameLayer; //游戏物体层
    public Transform effLayer; //游戏特效层
    /// <summary>
    /// Map height from the RectTransform, also passed to every tile so that row 0 sits at the top:
    /// a cell's y is mapHeight minus (row + 0.5) * gird_height.
    /// </summary>
    private float mapHeight; //地图的宽高

    public float mapWidth;
    public GameObject startUI;
    public Button startAndExitBtn;

    /// <summary>
    /// Indestructible tiles, both the border ring and the inner pillars. Blast rays stop on them
    /// without drawing a blast tile, and enemy bullets burst on them.
    /// </summary>
    public List<BombGird> _walls = new List<BombGird>();
    /// <summary>
    /// Breakable blocks. A blast tile on the same cell or an overlapping enemy bullet removes one
    /// from this list and calls ShowProp on it.
    /// </summary>
    public List<BombGird> _girds = new List<BombGird>();
    /// <summary>
    /// Bombs on the map. Cells are matched by row and col in isHaveBombInPos, and each bomb's
    /// cantCollisionObjs is kept current by checkBombsCanCollision.
    /// </summary>
    public List<Bomb> _bombs = new List<Bomb>();
    public List<BombEnemyBase> enemys = new List<BombEnemyBase>();
    public List<BombBullet> _enemyBullets = new List<BombBullet>();
    private List<BombProp> _props = new List<BombProp>();
    /// <summary>
    /// Share of free interior cells turned into blocks, truncated: 151 free cells * 0.5 gives 75
    /// blocks.
    /// </summary>
    private float stoneArea = 0.5f;
    /// <summary>
    /// The counter starts equal to the interval, so the first spawn attempt happens on the first
    /// frame of play. After each spawn the interval becomes min(1 + stageLv, 10): 2 s at stage 1
    /// and 10 s from stage 9 on.
    /// </summary>
    private float addEnemyInterVal = 2f;
    private float addEnemyCounter = 2f;
    public int stageLv = 1;
    private AudioManager audioManager;
    public GameObject bulletBurstEffect;
    private Vector2 screenInfo;

    public Sprite[] wallSp;
    public Sprite[] girdSp;

    public BombPlayerCtrl playerPrefab;
    [HideInInspector] public BombPlayerCtrl player;

    public BombEnemyBase[] enemyPrefab;
    /// <summary>
    /// Cells with no tile on them. They are filled in initMap, shrink as blocks are placed, grow
    /// again when a blast breaks a block, and are the only cells where enemies are spawned.
    /// </summary>
    private List<Vector2> emptyPos;
    /// <summary>
    /// Count of spawns in the current stage. Its divisibility picks each new enemy's kind, and the
    /// 17th spawn is the boss.
    /// </summary>
    private int haveAddEnemyCount = 0;

    /// <summary>
    /// Set when the boss spawns. It stops further spawning, and the stage passes once the enemys
    /// list is empty, ordinary enemies included.
    /// </summary>
    private bool isInBoss = false;
    private bool isGameStart = false;

    /// <summary>
    /// Pool of blast tiles. Tiles in runningEffs are checked against the player, enemies, blocks
    /// and bombs until removeEffAfterWhile moves them back to freeEffs.
    /// </summary>
    private List<BombEff> freeEffs = new List<BombEff>();
    private List<BombEff> runningEffs = new List<BombEff>();
    public float bombEffTime = 0.4f;

    public Image head;
    public Text nameTxt;
    private Text warningText;
    private Tweener warningTween;
    private Image resetMask;
    public GameObject prowTips;
    public GameObject CountTips;

    public Text scoreText;

    public BombGird girdPrefab;
    private int randomNum;
    public BombProp propPrefab;

    public GameObject bornEff;
    public BombEff bombEff;
    public Text stageLvText;

    public GameObject dieEffect;
    public GameObject addScoreText;
    public static BombGameCtrl instance = null;

    public AudioClip audio_Bomb;
    public AudioClip audio_Prop;
    public AudioClip audio_Exit;
    public AudioClip audio_Shoot;
    public AudioClip audio_ShowProp;
    public AudioClip audio_acc;
    public AudioClip audio_EnemyBorn;

    /// <summary>
    /// Looks up scene objects by name and path, so "Window", "AudioManager" and the UILayer
    /// children must exist before this component wakes.
    /// </summary>
    private void Awake()
    {
        instance = this;
        screenInfo = GameObject.Find("Window").GetComponent<RectTransform>().sizeDelta;
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        resetMask = transform.Find("UILayer/ResetMask").GetComponent<Image>();
        prowTips = transform.Find("UILayer/PropTips/Lenght").gameObject;
        CountTips = transform.Find("UILayer/PropTips/Num").gameObject;
        prowTips.GetComponent<Image>().overrideSprite= AssetManager.instance.LoadAssetImg("wupinicon3",3.ToString());
        CountTips.GetComponent<Image>().overrideSprite= AssetManager.instance.LoadAssetImg("wupinicon2",2.ToString());
        warningText = resetMask.transform.Find("Warnimg").GetComponent<Text>();
        // Infinite yoyo (-1 loops) pulsing the warning text toward translucent red every 0.3 s. It
        // is paused here and only played while ShowWarning's text is visible.
        warningTween = warningText.DOColor(new Color(1, 0, 0, 0.2f), 0.3f).SetLoops(-1, LoopType.Yoyo);
        warningTween.Pause();
        
        scoreManager = new ScoreManager();
        mapWidth = Map.GetComponent<RectTransform>().sizeDelta.x;
        mapHeight = Map.GetComponent<RectTransform>().sizeDelta.y;
        
        // For example, a 3100-wide map over 31 columns gives cells 100 wide.
        gird_width = mapWidth / totalcol;
        gird_height = mapHeight / totalRow;
        isGameStart = false;
        player = null;

        head.overrideSprite = AssetManager.instance.LoadAssetImg("MonsterHead" + AppGlobal.UM.HeadId ,AppGlobal.UM.HeadId);
        nameTxt.text =  AppGlobal.UM.nickName.text;
    }
    
    /// <summary>
    /// Score strings use the "number|" form that GetScore reads. The manager accumulates them and
    /// the label is refreshed from its total.
    /// </summary>
    public void addScore(string s)
    {
        scoreManager.addScore(s);
        scoreText.text = scoreManager.getScore();
    }
    
    private void Start()
    {
        // The start button both starts the game and plays the open sound; GameOver later replaces
        // this listener.
        startAndExitBtn.onClick.AddListener(() =>
        {
            startGame();
            playOpenAudio();
        });
    }

    /// <summary>
    /// isGameStart is set only after the map and the player exist, so Update never runs against a
    /// half-built stage. At stage 1 the message shows a bomb limit of 4 and a range limit of 3.
    /// </summary>
    private void startGame()
    {
        startUI.SetActive(false);
        initMap();
        initPlayer();
        isGameStart = true;
        ShowWarning("消灭所有的怪物可进入下一关" + "\n" + "炸弹数量上限" + (4 + instance.stageLv - 1) + "\n" + "爆炸范围上限" + (3 + instance.stageLv - 1));
    }

    /// <summary>
    /// Stops Update and reuses the start panel as a result screen. All listeners are replaced, so
    /// the same button now uploads the score and exits instead of restarting.
    /// </summary>
    public void GameOver()
    {
        AppGlobal.UM.playAudio(audio_Exit);
        isGameStart = false;
        string overTips = "角色死亡，游戏结束，你的得分是" + scoreManager.getScore();
        startUI.transform.Find("TipsText").GetComponent<Text>().text = overTips;
        startUI.SetActive(true);
        playOverAudio();
        startAndExitBtn.GetComponentInChildren<Text>().text = "退出游戏";
        startAndExitBtn.onClick.RemoveAllListeners();
        startAndExitBtn.onClick.AddListener(() =>
        {
            upLoadScore();
            playOpenAudio();
        });
    }

    /// <summary>
    /// GameExit is passed as the callback, so the game object is destroyed only when the upload
    /// call reports back.
    /// </summary>
    private void upLoadScore()
    {
        otherGameManager.uploadScorce(scoreManager.getScore(), "Bomb", GameExit);
    }

    /// <summary>
    /// Destroying the object also disables it, so OnDisable runs clearStorage and the pooled
    /// effects, tiles, bombs and enemies are destroyed with it.
    /// </summary>
    void GameExit()
    {
        if (AppGlobal.UM.maoxianLevel == 11)
        {
            AppGlobal.UM.newPlayerGuide.OverLuoSenDeGround();
        }
        Destroy(gameObject);
    }
    
    /// <summary>
    /// On confirm this goes straight to GameExit and skips upLoadScore; cancel passes no handler.
    /// </summary>
    public void showExitGameUI()
    {
        AppGlobal.UM.dialogisOK.openDialog("本次结果将不会上传，确定要退出游戏吗？", "确定", "取消",GameExit,null);
    }

    public void playOpenAudio()
    {
        AppGlobal.UM.playAudio(audioManager.b_OPEN);
    }

    public void playOverAudio()
    {
        AppGlobal.UM.playAudio(audioManager.b_CLOSE);
    }

    /// <summary>
    /// Lays out the grid row by row. Border cells become walls; interior cells with an even row and
    /// an even column become pillars four times in five; all other interior cells become candidates
    /// in emptyPos, except those in rows 1 and 2 or columns 1 and 2, which stay clear because the
    /// player starts at (1,1).
    /// </summary>
    void initMap()
    {
        emptyPos = new List<Vector2>();
        //此时设置Map的localPosition位置，可以让Map铺的位置，进行触发 往x的正方向还有y轴的正方向轴移动，目的是将总的地图进行恰当的显示阅读
        Map.localPosition = new Vector3(0, screenInfo.y - mapHeight, 0);
        for (int i = 0; i < totalRow; i++)
        {
            for (int j = 0; j < totalcol; j++)
            {
                //周边设置墙
                if (i == 0 || i == totalRow - 1 || j == 0 || j == totalcol - 1)
                {
                    BombGird wall = Instantiate(girdPrefab);
                    wall.transform.SetParent(bgLayer, false);
                    wall.gird_type = BombGirdType.Wall;
                    // Picks one of the first two wall sprites, so wallSp needs at least two
                    // entries.
                    randomNum = Random.Range(0, 2);
                    wall.setSprite(wallSp[randomNum]);
                    wall.setWHRC(gird_width, gird_height, i, j, mapHeight);
                    _walls.Add(wall);
                }
                else if (i % 2 == 0 && j % 2 == 0)
                {
                    //内部除去起始区域，按照一定比例放置墙。
                    if (Random.Range(0, 5) > 0)
                    {
                        // Random.Range(0, 5) on ints yields 0 to 4, so a pillar is placed for 1 to
                        // 4. An even-even cell left without a pillar is not added to emptyPos
                        // either, so it never gets a block or an enemy.
                        BombGird statWall = Instantiate(girdPrefab);
                        statWall.transform.SetParent(bgLayer, false);
                        statWall.gird_type = BombGirdType.Wall;
                        randomNum = Random.Range(0, 2);
                        statWall.setSprite(wallSp[randomNum]);
                        statWall.setWHRC(gird_width, gird_height, i, j, mapHeight);
                        _walls.Add(statWall);
                    }
                }
                else if (i != 2 && j != 1 &&i != 1 && j != 2)
                {
                    // Only these cells can receive a block or an enemy spawn.
                    emptyPos.Add(new Vector2(i, j));
                }
            }
        }

        // Picks girdTotal distinct cells by removing each pick from emptyPos. Because of this, the
        // cells left in emptyPos are exactly the open ones used for spawning.
        int girdTotal = (int) (emptyPos.Count * stoneArea);
        List<Vector2> girdPos = new List<Vector2>();
        //按照设置的比列，设置石头格子的位置
        for (int i = 0; i < girdTotal; i++)
        {
            int random = Random.Range(0, emptyPos.Count);
            girdPos.Add(emptyPos[random]);
            emptyPos.RemoveAt(random);
        }

        foreach (Vector2 pos in girdPos)
        {
            int row = (int) pos.x;
            int col = (int) pos.y;

            BombGird gird = Instantiate(girdPrefab);
            gird.transform.SetParent(bgLayer, false);
            gird.gird_type = BombGirdType.Gird;
            // Each block gets any sprite from girdSp at random.
            gird.setSprite(girdSp[Random.Range(0, girdSp.Length)]);
            gird.setWHRC(gird_width, gird_height, row, col, mapHeight);
            _girds.Add(gird);
        }

        girdPos.Clear();
    }

    /// <summary>
    /// Replaces any previous player object and spawns a new one at row 1, column 1, which initMap
    /// keeps clear. It passes two stage-scaled values: 6 + 0.3 per stage past the first (6.6 at
    /// stage 3) and 3 + 1 per stage (5 at stage 3).
    /// </summary>
    void initPlayer()
    {
        if (player != null)
        {
            Destroy(player.gameObject);
            player = null;
        }

        player = Instantiate(playerPrefab);
        player.transform.SetParent(gameLayer, false);
        // The player sprite comes from the same head id as the portrait set in Awake.
        player.setSprite(AssetManager.instance.LoadAssetImg("MonsterModel" + AppGlobal.UM.HeadId,AppGlobal.UM.HeadId));
        player.initPlayerData(gird_width, gird_height, 1, 1, mapHeight, 6f + (stageLv - 1) * 0.3f,
            3 + (stageLv - 1), 1);
    }

    /// <summary>
    /// Bomb pass-through flags are refreshed before movement, so updatePlayerMove sees this frame's
    /// state. Steps that act on the player pause while the player is dead, but bullets and blasts
    /// keep being resolved.
    /// </summary>
    void Update()
    {
        if (isGameStart)
        {
            checkBombsCanCollision();
            //增加自己的碰撞检测
            if (player != null && player.playerState != Bomb_State.Dead)
            {
                updatePlayerMove();
                updateMapPos();
                updateColOfPlayer();
                startAddEnemy();
            }

            enemyBulletWithGirdsAndBomb();
            updateBombEffCollision();
        }
    }

    /// <summary>
    /// The prop sound plays only if the cell is within 5 rows and 7 columns of the player, because
    /// the bounds are strict. Random.Range(2, 5) yields prop type values 2, 3 or 4. The prop grows
    /// in over 1 s and then pulses between 1 and 1.1 scale. After 18 s it blinks through 4
    /// half-second fades (2 s in total), then is destroyed and dropped from _props.
    /// </summary>
    public void addProp(int r, int c)
    {
        Vector2 pos = player.getRowAndCol();
        if (r > pos.x - 6 && r < pos.x + 6 && c > pos.y - 8 && c < pos.y + 8)
        {
            AppGlobal.UM.playAudio(audio_ShowProp);
        }
        BombProp prop = Instantiate(propPrefab);
        prop.transform.SetParent(gameLayer, false);
        prop.transform.SetAsFirstSibling();
        prop.initProp((BombPropType) Random.Range(2, 5), r, c, gird_width, gird_height, mapHeight);
        _props.Add(prop);
        prop.transform.localScale = new Vector3(0, 0, 0);
        prop.transform.DOScale(new Vector3(1f, 1f, 1f), 1f).OnComplete(() =>
        {
            prop.transform.DOScale(new Vector3(1.1f, 1.1f, 1f), 1f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
        });
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(18f);
        mySequence.Append(prop.showImg.DOColor(new Color(prop.showImg.color.r, prop.showImg.color.g,
            prop.showImg.color.b, 0f),0.5f).SetLoops(4,LoopType.Yoyo).OnComplete(
            () =>
            {
                Destroy(prop.gameObject);
                _props.Remove(prop);
            }));
    }

    /// <summary>
    /// Resolves the player against props, enemies, enemy bullets and blast tiles. Picked props
    /// apply their effect and are removed, with i-- keeping the index on the next item. Only the
    /// first overlapping enemy and the first overlapping bullet hurt the player in a frame. Every
    /// overlapping blast tile hurts, the player's own included, since isFromPlayer is not checked
    /// here.
    /// </summary>
    void updateColOfPlayer()
    {
        for (int i = 0; i < _props.Count; i++)
        {
            BombProp p = _props[i];
            if (player.getCollisionRect().Overlaps(p.getCollisionRect()))
            {
                AppGlobal.UM.playAudio(audio_Prop);
                switch (p._type)
                {
                    case BombPropType.BombCount:
                        player.addDBCount();
                        break;
                    case BombPropType.BombSpeed:
                        player.openExtraSpeed();
                        break;
                    case BombPropType.BombPowDis:
                        player.addPowLv();
                        break;
                }

                Destroy(p.gameObject);
                _props.Remove(p);
                i--;
            }
        }

        for (int i = 0; i < enemys.Count; i++)
        {
            if (enemys[i].getCollisionRect().Overlaps(player.getCollisionRect()))
            {
                // Later siblings draw on top on a canvas. When the enemy is more than 5 units
                // lower, the player is moved just before it so the enemy draws over the player;
                // when it is more than 5 units higher, the order is reversed; inside that 5-unit
                // band the order is left as it is.
                if (enemys[i].transform.localPosition.y < player.transform.localPosition.y-5)//人下怪上
                {
                    player.transform.SetSiblingIndex(enemys[i].transform.GetSiblingIndex()-1);
                    enemys[i].transform.SetSiblingIndex(player.transform.GetSiblingIndex()+1);
                }
                if (enemys[i].transform.localPosition.y > player.transform.localPosition.y+5)
                {
                    player.transform.SetSiblingIndex(enemys[i].transform.GetSiblingIndex()+1);
                    enemys[i].transform.SetSiblingIndex(player.transform.GetSiblingIndex()-1);
                }
                
                player.isDeadByHurt(enemys[i].attackLevel);
                break;
            }
        }

        for (int i = 0; i < _enemyBullets.Count; i++)
        {
            BombBullet b = _enemyBullets[i];
            if (b.getCollisionRect().Overlaps(player.getCollisionRect()))
            {
                player.isDeadByHurt(b.attackLevel);
                // The bullet leaves the list before BurstEffect, so no later check in this frame
                // can hit it again.
                _enemyBullets.Remove(b);
                b.BurstEffect();
                i--;
                break;
            }
        }

        for (int i = 0; i < runningEffs.Count; i++)
        {
            if (runningEffs[i].getCollisionRect().Overlaps(player.getCollisionRect()))
            {
                player.isDeadByHurt(runningEffs[i].attackLevel);
            }
        }
    }

    /// <summary>
    /// Keeps each bomb's cantCollisionObjs in step with the player and every enemy. An object is
    /// added while it overlaps the bomb and removed as soon as it stops overlapping.
    /// updatePlayerMove blocks the player only on bombs whose list leaves the player out, so the
    /// player can step off a bomb it stands on but cannot walk back onto it.
    /// </summary>
    private void checkBombsCanCollision()
    {
        for (int i = 0; i < _bombs.Count; i++)
        {
            if (!_bombs[i].cantCollisionObjs.Contains(player))
            {
                if (player.getCollisionRect().Overlaps(_bombs[i].getCollisionRect()))
                {
                    _bombs[i].cantCollisionObjs.Add(player);
                }
            }
            else
            {
                if (!player.getCollisionRect().Overlaps(_bombs[i].getCollisionRect()))
                {
                    _bombs[i].cantCollisionObjs.Remove(player);
                }
            }
        }

        for (int j = 0; j < _bombs.Count; j++)
        {
            for (int i = 0; i < enemys.Count; i++)
            {
                if (!_bombs[j].cantCollisionObjs.Contains(enemys[i]))
                {
                    if (enemys[i].getCollisionRect().Overlaps(_bombs[j].getCollisionRect()))
                    {
                        _bombs[j].cantCollisionObjs.Add(enemys[i]);
                    }
                }
                else
                {
                    if (!enemys[i].getCollisionRect().Overlaps(_bombs[j].getCollisionRect()))
                    {
                        _bombs[j].cantCollisionObjs.Remove(enemys[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawning is timed by frame time. The coroutine resets addEnemyCounter before its first
    /// yield, so the next frame already sees 0. If no spawn cell is free the counter is not reset,
    /// and a new attempt starts every frame until a cell opens.
    /// </summary>
    private void startAddEnemy()
    {
        if (!isInBoss)
        {
            addEnemyCounter += Time.deltaTime;

            if (addEnemyCounter >= addEnemyInterVal)
            {
                StartCoroutine("addEnemy");
            }
        }
        else
        {
            if (enemys.Count == 0)
            {
                passStage();
            }
        }
    }

    /// <summary>
    /// Spawns one enemy on a random free cell that is not the player's cell. The kind is tested in
    /// the order 17, 5, 3, 7, 4 on haveAddEnemyCount: 15 gives Accelerate because 5 is tested
    /// before 3, 21 gives Bomb, 7 or 28 gives Shoot, 8 gives PassWall, and 1, 2, 11 or 13 stay
    /// Normal. enemyPrefab needs at least six entries because indices 0, 1, 2, 4 and 5 are used.
    /// </summary>
    IEnumerator addEnemy()
    {
        List<Vector2> tempEnemyPoss = new List<Vector2>();
        tempEnemyPoss.AddRange(emptyPos);
        if (player != null)
        {
            Vector2 playerPos = player.getRowAndCol();
            // List.Remove uses Vector2 equality, so only an exact match with the player's cell is
            // dropped.
            tempEnemyPoss.Remove(playerPos);
        }

        if (tempEnemyPoss.Count > 0)
        {
            haveAddEnemyCount++;
            addEnemyCounter = 0f;
            addEnemyInterVal = Mathf.Min(1f + stageLv, 10f);
            Vector2 bornPos = tempEnemyPoss[Random.Range(0, tempEnemyPoss.Count)];

            int iconId = 2;
            int enemyHp = 1;
            string enemyScore = "220|";
            bombEnemyType enemyType = bombEnemyType.Normal;
            BombEnemyBase pre = enemyPrefab[0];
            
            bool showSlider = false;
            bool isBoss = false;
            if (haveAddEnemyCount % 17 == 0)
            {
                enemyHp = 4;
                showSlider = true;
                enemyScore = "600|";
                enemyType = bombEnemyType.Boss2;
                iconId = 96;
                pre = enemyPrefab[4];
                isBoss = true;
                isInBoss = true;
                ShowWarning("boss出现！！请小心");
            }
            else if (haveAddEnemyCount % 5 == 0)
            {
                enemyScore = "300|";
                iconId = 9;
                enemyType = bombEnemyType.Accelerate;
                pre = enemyPrefab[5];
            }
            else if (haveAddEnemyCount % 3 == 0)
            {
                enemyScore = "220|";
                iconId = 53;
                enemyType = bombEnemyType.Bomb;
                pre = enemyPrefab[1];
            }
            else if (haveAddEnemyCount % 7 == 0)
            {
                enemyScore = "240|";
                iconId = 127;
                enemyType = bombEnemyType.Shoot;
                pre = enemyPrefab[2];
            }
            else if (haveAddEnemyCount % 4 == 0)
            {
                enemyScore = "200|";
                iconId = 79;
                enemyType = bombEnemyType.PassWall;
                pre = enemyPrefab[0];
            }

            // The enemy joins enemys at once but stays inactive for one second while the birth
            // effect plays. It is already counted by the boss-stage empty check and by the
            // collision loops during that second.
            BombEnemyBase enemy = Instantiate(pre);
            enemy.transform.SetParent(gameLayer, false);
            enemy.setSprite(JhUtils.getMonseterModel(iconId.ToString()));
            enemy.initEnemyData(gird_width, gird_height, (int) bornPos.x, (int) bornPos.y, mapHeight, enemyType,
                enemyScore, stageLv, enemyHp, showSlider, isBoss);
            enemy.gameObject.SetActive(false);
            GameObject eff = GameObject.Instantiate(bornEff);
            enemys.Add(enemy);
            eff.transform.SetParent(enemy.transform, false);
            eff.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            enemy.isWhoseYourDaddy = true;
            yield return new WaitForSeconds(1f);
            if (enemy.DistacneForPlayer())
            {
                AppGlobal.UM.playAudio(BombGameCtrl.instance.audio_EnemyBorn);
            }
            enemy.gameObject.SetActive(true);
            enemy.isWhoseYourDaddy = false;
        }

        tempEnemyPoss.Clear();
        tempEnemyPoss = null;
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// goWalk moves the player, and any overlap with a wall or block then undoes the step through
    /// resertWalk. The counting loops stop at 2 because only none, exactly one or more than one
    /// matters. With exactly one tile hit, VerticalOffset receives that tile's position, held in
    /// pos. A ready bomb the player is not listed on also undoes the step.
    /// </summary>
    private void updatePlayerMove()
    {
        //角色是否处于移动状态
        if (player.playerState == Bomb_State.Walk)
        {
            player.goWalk();
            Vector2 pos = Vector2.zero;
            int wallCount = 0;
            for (int i = 0; i < _walls.Count; i++)
            {
                if (player.getCollisionRect().Overlaps(_walls[i].getCollisionRect()))
                {
                    wallCount++;
                    pos = _walls[i].transform.localPosition;
                }

                if (wallCount >= 2)
                {
                    break;
                }
            }

            int girdCount = 0;
            for (int i = 0; i < _girds.Count; i++)
            {
                if (player.getCollisionRect().Overlaps(_girds[i].getCollisionRect()))
                {
                    girdCount++;
                    pos = _girds[i].transform.localPosition;
                }

                if (girdCount >= 2)
                {
                    break;
                }
            }

            if ((wallCount + girdCount) >= 1)
            {
                player.resertWalk();
            }

            if (wallCount + girdCount == 1)
            {
                player.VerticalOffset(pos);
            }

            for (int i = 0; i < _bombs.Count; i++)
            {
                if (_bombs[i].sureReadyBomb && (!_bombs[i].cantCollisionObjs.Contains(player)))
                {
                    if (player.getCollisionRect().Overlaps(_bombs[i].getCollisionRect()))
                    {
                        player.resertWalk();
                        break;
                    }
                }
            }
        }
    }

    //让地图移动，保持地图一直有人
    private void updateMapPos()
    {
        //获得屏幕的一半的长度
        float half_width = screenInfo.x / 2;
        //地图的距离减去屏幕距离 的到地图最右边的值
        float right = mapWidth - half_width;
        //在判断的时候往回减去半个屏幕的值，然后再乘以-1，否则地图变化与实际玩家所站位置不相对
        float x = Mathf.Min(Mathf.Max(0, player.transform.localPosition.x - half_width), right - half_width) * -1;

        //获得屏幕的一半的高
        float half_height = screenInfo.y / 2;
        //地图的距离高度减去屏幕距离 的到地图最顶部的距离
        float top = mapHeight - half_height;
        //在判断的时候往回减去半个屏幕的值，然后再乘以-1，否则地图变化与实际玩家所站位置不相对
        float y = Mathf.Min(Mathf.Max(0, player.transform.localPosition.y - half_height), top - half_height) * -1;
        //设置地图的位置
        Map.localPosition = new Vector3(x, y, 0);
    }

    //敌人子弹碰撞检测，包括墙和炸弹
    private void enemyBulletWithGirdsAndBomb()
    {
        // Three passes over enemy bullets. A bullet on a block breaks the block and releases its
        // prop, and both leave their lists; unlike a blast, this does not add the cell back to
        // emptyPos. A bullet on a ready bomb sets it off through startBomb. A bullet on a wall
        // just bursts. Each i-- keeps the index on the next item after a removal.
        for (int i = 0; i < _girds.Count; i++)
        {
            BombGird gird = _girds[i];
            for (int j = 0; j < _enemyBullets.Count; j++)
            {
                if (_enemyBullets[j].getCollisionRect().Overlaps(gird.getCollisionRect()))
                {
                    _girds.Remove(gird);
                    gird.ShowProp();
                    _enemyBullets[j].BurstEffect();
                    _enemyBullets.Remove(_enemyBullets[j]);
                    i--;
                    break;
                }
            }
        }

        for (int i = 0; i < _enemyBullets.Count; i++)
        {
            BombBullet b = _enemyBullets[i];
            for (int j = 0; j < _bombs.Count; j++)
            {
                if (_bombs[j].sureReadyBomb)
                {
                    if (b.getCollisionRect().Overlaps(_bombs[j].getCollisionRect()))
                    {
                        _enemyBullets.Remove(b);
                        b.BurstEffect();
                        _bombs[j].startBomb();
                        i--;
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < _enemyBullets.Count; i++)
        {
            BombBullet b = _enemyBullets[i];
            for (int j = 0; j < _walls.Count; j++)
            {
                if (b.getCollisionRect().Overlaps(_walls[j].getCollisionRect()))
                {
                    _enemyBullets.Remove(b);
                    b.BurstEffect();
                    i--;
                    break;
                }
            }
        }
    }

    //掉炸弹，玩家按下切换按钮触发炸弹生成
    public void dropBomb()
    {
        // A bomb is dropped only while the player has fewer live bombs than its maximum and no
        // bomb already sits on the player's cell.
        if (player != null && player.currentBombCount < player.getMaxCount())
        {
            Vector2 playerPos = player.getRowAndCol();
            if (!isHaveBombInPos(playerPos))
            {
                player.dropBombPos((int) playerPos.x, (int) playerPos.y);
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_OPEN);
            }
        }
    }

    //根据位置查找是否有炸弹
    public bool isHaveBombInPos(Vector2 pos)
    {
        // The row and col ints are compared with the float components, which is exact because grid
        // positions are whole numbers.
        for (int i = 0; i < _bombs.Count; i++)
        {
            if (_bombs[i].row == pos.x && _bombs[i].col == pos.y)
            {
                return true;
            }
        }

        return false;
    }

    private void OnEnable()
    {
        // Fills the effect pool each time the object is enabled, while OnDisable empties it again.
        StartCoroutine(loadResources());
    }

    private void OnDisable()
    {
        clearStorage();
    }

    private void clearStorage()
    {
        // Destroys both pools and every tile, bomb and enemy, then clears the lists. emptyPos is
        // null-checked because initMap may never have run.
        foreach (BombEff b in freeEffs)
        {
            Destroy(b.gameObject);
        }

        foreach (BombEff b in runningEffs)
        {
            Destroy(b.gameObject);
        }

        freeEffs.Clear();
        runningEffs.Clear();
        foreach (BombGird b in _walls)
        {
            Destroy(b.gameObject);
        }

        _walls.Clear();
        foreach (BombGird b in _girds)
        {
            Destroy(b.gameObject);
        }

        _girds.Clear();
        foreach (Bomb b in _bombs)
        {
            Destroy(b.gameObject);
        }

        _bombs.Clear();
        foreach (BombEnemyBase e in enemys)
        {
            Destroy(e.gameObject);
        }

        enemys.Clear();
        if (emptyPos != null)
        {
            emptyPos.Clear();
        }
    }

    IEnumerator loadResources()
    {
        // The loop bound is inclusive, so 21 blast tiles are created, parented to effLayer and
        // left inactive.
        for (int i = 0; i <= 20; i++)
        {
            BombEff b = Instantiate(bombEff);
            b.transform.SetParent(effLayer, false);
            freeEffs.Add(b);
            b.gameObject.SetActive(false);
        }
        yield return new WaitForEndOfFrame();
    }

    public BombEff getFreeBombEff()
    {
        // Takes the oldest free tile and moves it to runningEffs. When the pool is empty a new
        // tile is created. That tile also returns through removeEffAfterWhile into freeEffs, so
        // the pool grows to the peak number of tiles in use at once.
        if (freeEffs.Count > 0)
        {
            BombEff b = freeEffs[0];
            b.gameObject.SetActive(true);
            freeEffs.RemoveAt(0);
            runningEffs.Add(b);
            return b;
        }

        BombEff b1 = Instantiate(bombEff);
        b1.transform.SetParent(effLayer, false);
        b1.gameObject.SetActive(true);
        runningEffs.Add(b1);
        return b1;
    }

    //模拟额炸弹的发射
    public void bombPos(Bomb b)
    {
        // Casts a blast from the bomb's cell in four directions, up to fwDis() cells each, clamped
        // to the grid. The up ray starts on the bomb's own cell, so that cell gets a tile, while
        // the other rays start one cell out. A block cell gets a tile and ends the ray, so
        // updateBombEffCollision can break it; a wall ends the ray with no tile. For example, a
        // bomb at (3,5) with range 2 in an open area covers rows 3, 2 and 1 upward, rows 4 and 5
        // downward, columns 4 and 3 to the left and columns 6 and 7 to the right.
        int r = b.row;
        int c = b.col;
        //向4个方向判断
        int top = r - b.fwDis();
        //保证top大于0
        top = Mathf.Max(0, top);

        int bottom = r + b.fwDis();
        //保证bottom小于总行
        bottom = Mathf.Min(totalRow, bottom);

        int left = c - b.fwDis();
        //保证left大于0
        left = Mathf.Max(0, left);

        int right = c + b.fwDis();
        //保证right小于总列
        right = Mathf.Min(totalcol, right);

        //上
        for (int i = r; i >= top; i--)
        {
            if (isInGird(i, c))
            {
                addBombEffAtRowAndCol(i, c, b);
                break;
            }

            if (isInTieKuai(i, c))
            {
                break;
            }

            addBombEffAtRowAndCol(i, c,b);
        }
        //下
        for (int i = r + 1; i <= bottom; i++)
        {
            if (isInGird(i, c))
            {
                addBombEffAtRowAndCol(i, c, b);
                break;
            }

            if (isInTieKuai(i, c))
            {
                break;
            }

            addBombEffAtRowAndCol(i, c,b);
        }
        //左
        for (int i = c - 1; i >= left; i--)
        {
            if (isInGird(r, i))
            {
                addBombEffAtRowAndCol(r, i, b);
                break;
            }

            if (isInTieKuai(r, i))
            {
                break;
            }

            addBombEffAtRowAndCol(r, i , b);
        }
        //右
        for (int i = c + 1; i <= right; i++)
        {
            if (isInGird(r, i))
            {
                addBombEffAtRowAndCol(r, i, b);
                break;
            }

            if (isInTieKuai(r, i))
            {
                break;
            }

            addBombEffAtRowAndCol(r, i, b);
        }

        // Returns the slot to the player's live-bomb count, and only for the player's bombs,
        // before the bomb is removed and destroyed.
        if (b.isFromPlayer)
        {
            player.currentBombCount--;
        }

        _bombs.Remove(b);
        Destroy(b.gameObject);
    }

    //炸弹特效的更新
    private void updateBombEffCollision()
    {
        //与石头的交互
        for (int i = 0; i < _girds.Count; i++)
        {
            // Blocks are matched to blast tiles by cell rather than by rectangle. A broken block
            // releases its prop, scores 10 if the blast was the player's, and frees its cell for
            // spawning (the local emptyPos shadows the field, hence this.emptyPos). The tile is
            // then dropped from runningEffs, so it stops hurting anything, but it stays visible
            // until removeEffAfterWhile puts it back in freeEffs.
            BombGird gird = _girds[i];
            for (int j = 0; j < runningEffs.Count; j++)
            {
                if (gird.row == runningEffs[j].row && gird.col == runningEffs[j].col)
                {
                    //将石头去掉
                    _girds.Remove(gird);
                    //放出道具
                    gird.ShowProp();
                    if (runningEffs[j].isFromPlayer)
                    {
                        ShowAddScore(gird.transform, "10|");
                        addScore("10|");
                    }
                    i--;
                    //移除爆炸特效
                    Vector2 emptyPos = new Vector2(runningEffs[j].row, runningEffs[j].col);

                    if (!this.emptyPos.Contains(emptyPos))
                    {
                        //增加新的空位置
                        this.emptyPos.Add(emptyPos);
                    }

                    runningEffs.Remove(runningEffs[j]);
                    break;
                }
            }
        }

        //与敌人的交互
        for (int i = 0; i < enemys.Count; i++)
        {
            BombEnemyBase e = enemys[i];
            for (int j = 0; j < runningEffs.Count; j++)
            {
                // Only the first overlapping tile counts for each enemy per frame, but the tile
                // lives for bombEffTime and can hit again on later frames. An enemy removed here
                // goes to EnemyDie, which awards score only for player blasts.
                if (runningEffs[j].getCollisionRect().Overlaps(e.getCollisionRect()))
                {
                    if (runningEffs[j].isFromPlayer)
                    {
                        if (e.isDeadByHurt(runningEffs[j].harm,true))
                        {
                            enemys.RemoveAt(i);
                            EnemyDie(e,true);
                            i--;
                        }
                    }
                    else
                    {
                        // Blasts from enemy bombs hurt only enemies outside these five types, such
                        // as Normal and PassWall.
                        if (!(e.enemyType==bombEnemyType.Boss2||e.enemyType==bombEnemyType.Boss1||
                              e.enemyType==bombEnemyType.Bomb||e.enemyType==bombEnemyType.Accelerate
                              ||e.enemyType==bombEnemyType.Shoot))
                        {
                            if (e.isDeadByHurt(runningEffs[j].harm, false))
                            {
                                enemys.RemoveAt(i);
                                EnemyDie(e,false);
                                i--;
                            }
                        }
                    }

                    break;
                }
            }
        }

        // Chain reaction: a ready bomb whose cell holds a blast tile gets its wait time cut to
        // 0.01.
        for (int i = 0; i < _bombs.Count; i++)
        {
            for (int j = 0; j < runningEffs.Count; j++)
            {
                if ((_bombs[i].sureReadyBomb) && _bombs[i].row == runningEffs[j].row &&
                    _bombs[i].col == runningEffs[j].col)
                {
                    _bombs[i].setWaitTime(0.01f);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Places a pooled tile at the cell centre and copies the bomb's origin and harm onto it, which
    /// the collision passes read later. The return to the pool is scheduled at once.
    /// </summary>
    private void addBombEffAtRowAndCol(int r, int c, Bomb b)
    {
        BombEff bombEff = getFreeBombEff();
        //计算出中心点
        Vector3 pos = getMidleCenterPosAt(r, c);
        bombEff.transform.localPosition = pos;
        bombEff.setRowAndCol(r, c, gird_width, gird_height);
        bombEff.isFromPlayer = b.isFromPlayer;
        bombEff.harm = b.harm;
        removeEffAfterWhile(bombEff);
    }

    private void removeEffAfterWhile(BombEff eff)
    {
        // The Unity null check skips tiles already destroyed by clearStorage. If
        // updateBombEffCollision has already dropped the tile from runningEffs, the Remove here
        // does nothing.
        if (eff != null)
        {
            var mySequence = DOTween.Sequence();
            mySequence.AppendInterval(bombEffTime).OnComplete(() =>
            {
                if (eff != null)
                {
                    eff.gameObject.SetActive(false);
                    freeEffs.Add(eff);
                    runningEffs.Remove(eff);
                }
            });
        }
    }


    /// <summary>
    /// Linear scans over the tile lists. A cell is a block if any _girds entry has that row and
    /// col.
    /// </summary>
    public bool isInGird(int r, int c)
    {
        for (int i = 0; i < _girds.Count; i++)
        {
            if (_girds[i].row == r && _girds[i].col == c)
            {
                return true;
            }
        }

        return false;
    }

    public bool isInTieKuai(int r, int c)
    {
        for (int i = 0; i < _walls.Count; i++)
        {
            if (_walls[i].row == r && _walls[i].col == c)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Row 0 is at the top of the map. With 100 by 100 cells and a mapHeight of 1200, cell (1,1)
    /// centres at x = 150, y = 1050.
    /// </summary>
    Vector3 getMidleCenterPosAt(int row, int col)
    {
        float x = (col + 0.5f) * gird_width;
        float y = (mapHeight - (row + 0.5f) * gird_height);
        Vector3 pos = new Vector3(x, y, 0);
        return pos;
    }

    /// <summary>
    /// A cell counts as occupied if it holds a block, a wall or a bomb. The checks go through the
    /// static instance rather than this object.
    /// </summary>
    public bool isHaveThing(Vector2 rightPos)
    {
        if (instance.isInGird((int) rightPos.x, (int) rightPos.y) ||
            instance.isInTieKuai((int) rightPos.x, (int) rightPos.y)
            || instance.isHaveBombInPos(rightPos))
        {
            return true;
        }

        return false;
    }

    //闯关过关，在boss关卡的所有敌人被消灭后，自动调用
    public void passStage()
    {
        // isGameStart is cleared so Update stops while the screen fades. ResetInit, run once the
        // mask is opaque, turns play back on.
        isInBoss = false;
        stageLv++;
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi);
        ShowWarning("进入第" + stageLv + "关" + "\n" + "炸弹数量上限提升" + "\n" + "炸弹范围上限提升" + "\n" + "敌人更强大了！！");
        isGameStart = false;
        ResetCheckpoint();
    }

    //核心,重置地图
    void ResetCheckpoint()
    {
        // The mask fades in over 1 s; the stage is then rebuilt under it, and after a 2 s delay it
        // fades out over 1 s. Play resumes at the rebuild, while the mask is still opaque.
        resetMask.DOFade(1f, 1f).OnComplete(() =>
        {
            stageLvText.text = stageLv.ToString();
            ResetInit();
            resetMask.DOFade(0, 1).SetDelay(2);
        });
    }

    /// <summary>
    /// Destroys every tile, bomb, enemy, bullet and prop, then runs initMap before initPlayer, as
    /// startGame does. haveAddEnemyCount is reset so the next boss again arrives on the 17th spawn.
    /// addEnemyCounter and addEnemyInterVal keep their values.
    /// </summary>
    void ResetInit()
    {
        //重置墙1
        for (int i = 0; i < _walls.Count; i++)
        {
            Destroy(_walls[i].gameObject);
        }

        _walls.Clear();
        //重置墙2
        for (int i = 0; i < _girds.Count; i++)
        {
            Destroy(_girds[i].gameObject);
        }

        _girds.Clear();
        //将炸弹置空
        for (int i = 0; i < _bombs.Count; i++)
        {
            Destroy(_bombs[i].gameObject);
        }

        _bombs.Clear();
        //将敌人置空
        for (int i = 0; i < enemys.Count; i++)
        {
            Destroy(enemys[i].gameObject);
        }

        enemys.Clear();
        //将子弹置空
        for (int i = 0; i < _enemyBullets.Count; i++)
        {
            Destroy(_enemyBullets[i].gameObject);
        }

        _enemyBullets.Clear();
        //将道具置空
        for (int i = 0; i < _props.Count; i++)
        {
            Destroy(_props[i].gameObject);
        }

        _props.Clear();
        //地图重置
        initMap();
        //玩家重置
        initPlayer();
        //敌人增加时间重置
        haveAddEnemyCount = 0;
        //boss重置
        isInBoss = false;
        //游戏开启
        isGameStart = true;
    }

    void ResetPlayer()
    {
        player.initPlayerData(gird_width, gird_height, 1, 1, mapHeight, 6f + (stageLv - 1) * 0.3f,
            4 + (stageLv - 1), 1);
    }

    /// <summary>
    /// Shows the text with its pulse running and hides it again after 3 s through CloseWarning.
    /// </summary>
    void ShowWarning(string dis)
    {
        warningText.gameObject.SetActive(true);
        warningTween.Play();
        warningText.text = dis;
        Invoke("CloseWarning", 3);
    }

    void CloseWarning()
    {
        warningText.gameObject.SetActive(false);
        warningTween.Pause();
    }

    /// <summary>
    /// The death effect appears 40 units above the enemy. The enemy object is destroyed after 0.4
    /// s, having already been dropped from enemys by the caller.
    /// </summary>
    void EnemyDie(BombEnemyBase e,bool isFromPlayer)
    {
        GameObject effect = Instantiate(dieEffect);
        effect.transform.SetParent(effLayer, false);
        effect.transform.localPosition =
            new Vector3(e.transform.localPosition.x, e.transform.localPosition.y + 40, e.transform.localPosition.z);
        if (isFromPlayer)
        {
            ShowAddScore(effect.transform, e.score);
        }
        
        Destroy(e.gameObject, 0.4f);
    }

    /// <summary>
    /// The floating label rises 100 units over 3 s while it fades in to yellow over 1.5 s. It is
    /// destroyed 0.1 s after the fade ends, so it disappears before the rise finishes.
    /// </summary>
    void ShowAddScore(Transform TF, string score)
    {
        GameObject ScoreTips = Instantiate(addScoreText);
        ScoreTips.transform.SetParent(gameLayer, false);
        ScoreTips.transform.localPosition = TF.localPosition;
        ScoreTips.transform.SetAsLastSibling();
        ScoreTips.transform.DOLocalMoveY(TF.localPosition.y + 100, 3f).SetEase(Ease.InOutSine);
        Text ScoreTipsText = ScoreTips.GetComponent<Text>();
        ScoreTipsText.color = new Color(1, 1, 0, 0);
        ScoreTipsText.text = "+" + GetScore(score);
        ScoreTipsText.DOColor(Color.yellow, 1.5f).SetEase(Ease.OutSine).SetLoops(1, LoopType.Yoyo).OnComplete(() =>
        {
            Destroy(ScoreTips, 0.1f);
        });
    }
    
    /// <summary>
    /// Returns the text before the first '|': "220|" gives "220". A string without '|' comes back
    /// whole.
    /// </summary>
    public string GetScore(string s)
    {
        string[] ary = s.Split('|');
        return ary[0];
    }

    /// <summary>
    /// Builds the "number|" form that GetScore reads: "10" becomes "10|".
    /// </summary>
    public string SetScore(string s)
    {
        string ss = s + "|";
        return ss;
    }

    /// <summary>
    /// The direction button currently held, 1-based, with 0 meaning none. dirBt is indexed with
    /// dirNum - 1.
    /// </summary>
    private int dirKey2;
    public Image[] dirBt;
    public void SetDir(int dirNum)
    {
        if (!isGameStart)
        {
            return;
        }

        // While one direction is held, other presses are ignored, so the player never gets a
        // second direction until the first is released.
        if(dirKey2==0)
        {
            player.dirKey = dirNum;
            dirKey2 = dirNum;
            dirBt[dirNum-1].transform.DOScale(Vector3.one*1.5f, 0.1f);
            dirBt[dirNum-1].DOFade(1, 0.1f);
        }
    }

    public void UpKey(int UpNum)
    {
        if (!isGameStart)
        {
            return;
        }

        // Only releasing the held button clears the direction. The button scales back to 1 and
        // fades to 0.7 alpha from its pressed 1.5 scale and full alpha.
        if (dirKey2==UpNum)
        {
            dirKey2 = 0;
            player.dirKey = 0;
            dirBt[UpNum-1].transform.DOScale(Vector3.one*1f, 0.1f);
            dirBt[UpNum-1].DOFade(0.7f, 0.1f);
        }
    }
}
