/*
 * Runs a grid snake game, 15 rows by 27 columns of 50-unit cells by default, stepping once per
 * timed tick while the state is Normal. Each tick first resolves the bomb, change and unknown
 * pickups under the head. It then ends the game on a wall, body or stone hit, moves the body and
 * head, checks food and passes directions down the body. Growing spawns a stone or a prop at the
 * new tail, and history lists force props and missing prop kinds. Joystick events set the wanted
 * direction, and GameOver rewires the begin button to upload and destroy the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

public class SnakeGameCtrl : MonoBehaviour
{
    #region UI物体
    public Text scoreText;
    public SnakeItem itemPre;
    public Sprite appleImage;
    public Sprite faecesImage;
    public Sprite bombImage;
    public Sprite changeImage;
    public Sprite unknownImage;
    #endregion

    #region 变量
    private SnakeItem snakeHead;
    /// <summary>
    /// Grid size; HitRectOrBody treats any row outside 0..row-1 or col outside 0..col-1 as a wall,
    /// and initMap tiles the same bounds.
    /// </summary>
    public int row = 15;
    public int col = 27;
    /// <summary>
    /// Body segments run from index 0, just behind the head, to the tail at the end; EatFood
    /// appends new segments at the tail.
    /// </summary>
    private List<SnakeItem> snakeBodys = new List<SnakeItem>();
    private SnakeItem food;
    /// <summary>
    /// Update does nothing unless this is Normal, which initGame sets and GameOver resets to Dead.
    /// </summary>
    private SnakeGameState s_state = SnakeGameState.Dead;
    private Eat_JoyStick js;
    public static SnakeGameCtrl instance;
    private SnakeDir currentJoySticDir;
    /// <summary>
    /// Base interval; a tick fires when timeCounter reaches updateTime + 0.1, so 0.11 gives a step
    /// every 0.21 s, and each item eaten lengthens it.
    /// </summary>
    private float updateTime = 0.11f;
    private float timeCounter = 0;

    //粪便
    private List<SnakeItem> faecesList = new List<SnakeItem>();
    public Transform bgLayer;
    public Transform thingsLayer;

    public GameObject BgPrefab;
    public Eat_JoyStick stickBg;

    public AudioClip gameOverClip;
    public AudioClip eatClip;
    public AudioClip bombClip;

    public GameObject xiaochuEffPre;
    public GameObject appleEffect;
    public GameObject bombEffect;

    public GameObject startPanel;
    private Button beginButton;

    //全部炸弹
    private List<SnakeItem> bombList = new List<SnakeItem>();

    //全部能量转换块
    private List<SnakeItem> changeList = new List<SnakeItem>();

    /// <summary>
    /// Copy of faecesList taken when a change block is picked up; its indices must match faecesList
    /// because EatStoneChange and CheckBomb remove the same index from both.
    /// </summary>
    private List<SnakeItem> stoneChangeList = new List<SnakeItem>();

    //未知块
    private List<SnakeItem> unKnownList = new List<SnakeItem>();
   
    //判断未知方块是否使用--->混乱

    private bool isConfusion;
    public GameObject hunLuan;
    /// <summary>
    /// Handle of the running ConfusionReturn, so a second confusion can cancel it and restart the 5
    /// s timer.
    /// </summary>
    private Coroutine confusionRoutine;

    //判断转化特效是否已经启动
    private bool isStoneToFood = false;

    //积分管理类
    private ScoreManager scoreManager;
    //分数
    private string scoreOfFood = "200|";

    /// <summary>
    /// Queue of spawn cells: one pushed per growth, and one dropped from the front on each tick
    /// without eating. EatFood compares a new spawn cell with its oldest entry.
    /// </summary>
    private List<int> productRowList = new List<int>();
    private List<int> productColList = new List<int>();
    /// <summary>
    /// Cell where EatFood and makeProp place the next stone or prop.
    /// </summary>
    private int productRow;
    private int productCol;
    private bool propPastHave = false;//判断5次内是否已产生道具

    /// <summary>
    /// Codes used in this history: 1 for a prop, 2 for a stone.
    /// </summary>
    private List<int> pastProduct = new List<int>();  //过去5次产生物体--道具--或--石头
    /// <summary>
    /// Codes used here: 1 bomb, 2 change, 3 unknown.
    /// </summary>
    private List<int> pastProp = new List<int>();     //过去3次产生道具
    private bool bombPastNum = false;   //判断3次内是否有炸弹；
    private bool changePastNum = false;   //判断3次内是否有转化；
    private bool unKnowPastNum = false;  //判断3次内是否有未知；

    /// <summary>
    /// Hidden in the Inspector and assigned from outside; upLoadScore calls it.
    /// </summary>
    [HideInInspector]
    public OtherGameManager otherGameManager;
    #endregion


    #region 方法
    /// <summary>
    /// Registers the static instance, hooks the joystick event and builds the background before
    /// Start wires the begin button; needs an Eat_JoyStick in the scene and a BeginButton child
    /// under startPanel.
    /// </summary>
    void Awake()
    {
        instance = this;
        js = FindObjectOfType<Eat_JoyStick>();
        js.OnJoyStickTouchMove += OnJoyStickMove;
        initMap();
        beginButton = startPanel.transform.Find("BeginButton").GetComponent<Button>();
    }

    private void initMap()
    {
        // Places a tile only where both indices are even, so the default 15 by 27 grid gets 8 by
        // 14 = 112 tiles.
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                if (i % 2 == 0 && j % 2 == 0)
                {
                    initMapAtRowAndCol(i, j);
                }
            }
        }
    }

    private GameObject xuanYunGo;

    private void initMapAtRowAndCol(int r, int c)
    {
        GameObject go = GameObject.Instantiate(BgPrefab);
        go.transform.SetParent(bgLayer, false);
        go.transform.localPosition = getLocalPosByRowAndCol(r, c);
    }

    void Start()
    {
        StartGame();
    }

    //开始按钮事件
    void StartGame()
    {
        // Resets the score label; the listener below is the only path to initGame, and GameOver
        // later removes it.
        clearItem();
        beginButton.onClick.AddListener(
            delegate ()
            {
                startPanel.SetActive(false);
                initGame();
                stickBg.joyEnable = true;
            });
    }

    private void clearItem()
    {
        scoreText.text = "当前得分:" + 0;
    }

    private void initGame()
    {
        scoreManager = new ScoreManager();
        // Starting at updateTime makes the first tick come about 0.1 s after the round begins.
        timeCounter = updateTime;


        snakeHead = GameObject.Instantiate(itemPre.gameObject).GetComponent<SnakeItem>();
        snakeHead.transform.SetParent(thingsLayer, false);
        // As first sibling, the head is drawn behind the later children of thingsLayer.
        snakeHead.transform.SetAsFirstSibling();
        // The head starts at row 5, col 5, which getLocalPosByRowAndCol maps to local (275, 475).
        snakeHead.s_row = 5;
        snakeHead.s_col = 5;
        snakeHead.transform.localPosition = getLocalPosByRowAndCol(snakeHead.s_row, snakeHead.s_col);
        snakeHead.des = snakeHead.transform.localPosition;
        snakeHead.s_type = SnakeType.Head;
        Sprite spr =    JhUtils.getMonseterModel( AppGlobal.UM.HeadId );
        snakeHead.img.overrideSprite = spr;
        snakeHead.img.SetNativeSize();
        // Keeps the sprite's aspect ratio at a height of 70: a 100x50 native sprite has ratio 2
        // and becomes 160x70.
        float spriteBL = snakeHead.img.rectTransform.sizeDelta.x / snakeHead.img.rectTransform.sizeDelta.y;

        snakeHead.img.rectTransform.sizeDelta = new Vector2(80 * spriteBL, 70);
        // The joystick direction and tempDir both start from the head's own direction, so the
        // first tick does not turn it.
        currentJoySticDir = snakeHead.s_dir;
        tempDir = currentJoySticDir;


        food = GameObject.Instantiate(itemPre.gameObject).GetComponent<SnakeItem>();
        food.transform.SetParent(thingsLayer, false);
        // As last sibling, the food is drawn above the head, the body and the spawned items.
        food.transform.SetAsLastSibling();
        GameObject effect = GameObject.Instantiate(appleEffect);
        effect.transform.SetParent(food.transform, false);
        food.GoRandomPosition(snakeBodys, faecesList, bombList, changeList, unKnownList);
        food.img.overrideSprite = appleImage;
        food.img.rectTransform.sizeDelta = new Vector2(food.img.rectTransform.sizeDelta.x * 1.3f, food.img.rectTransform.sizeDelta.y * 1.3f);
        food.s_dir = SnakeDir.None;
        food.s_type = SnakeType.Food;
        // Setting Normal last lets Update start ticking only after the head and food exist.
        s_state = SnakeGameState.Normal;
    }

    public void GameOver()
    {
        AppGlobal.UM.playAudio(gameOverClip, false);
        // Dead stops Update, so no further ticks run.
        s_state = SnakeGameState.Dead;
        startPanel.transform.Find("TipsText").GetComponent<Text>().text = "游戏结束\n本轮游戏你获得了" + scoreManager.getScore() + "分";

        // Removing the start listener leaves the button able only to upload and exit, so this
        // instance starts no second round.
        beginButton.onClick.RemoveAllListeners();
        beginButton.transform.Find("Text").GetComponent<Text>().text = "退出";
        beginButton.onClick.AddListener(upLoadScore);
        startPanel.SetActive(true);
        Destroy(food.gameObject);
    }


    void upLoadScore()
    {
        // GameExit is handed to the uploader as a callback; it destroys this whole game object.
        otherGameManager.uploadScorce(scoreManager.getScore(), "TanChiShe", GameExit);
    }
 
    /// <summary>
    /// One tick. Pickups and collisions are tested on the cell the head reached last tick, before
    /// it moves. A transformed stone eaten in checkFood is already gone from faecesList by then, so
    /// entering one does not end the game, while entering a normal stone ends it at the start of
    /// the next tick.
    /// </summary>
    private void UpdateLogic()
    {
        //--判断是否碰撞到特效--
        CheckBomb();
        CheckChange();
        CheckUnKnow();

        if (HitRectOrBody())
        {
            GameOver();
            return;
        }
        // The direction chosen in Update is applied only here, once per tick.
        snakeHead.s_dir = this.tempDir;
        // Body segments move before the head, each in its own stored direction.
        foreach (SnakeItem s in snakeBodys)
        {
            s.GoWithDir(this.updateTime);
        }
        snakeHead.GoWithDir(updateTime);

        checkFood();
        // Runs after the move, so each segment takes its predecessor's direction for the next
        // tick.
        UpdateBodyDir();
    }

    /// <summary>
    /// An unknown block under the head has two equally likely outcomes: 800 points with an effect,
    /// or confusion, which inverts the joystick mapping for 5 s.
    /// </summary>
    private void CheckUnKnow()
    {
        if (isUnKnow())
        {
            // Range(0, 2) with ints yields 0 or 1.
            int random = UnityEngine.Random.Range(0, 2);
            if (random == 0)
            {
                int score = scoreManager.addScore("800|");
                scoreText.text = "当前得分:" + score;

                GameObject effect1  = GameObject.Instantiate(xiaochuEffPre);
                effect1.transform.SetParent(thingsLayer, false);
                effect1.transform.localPosition = snakeHead.des;
                Destroy(effect1, 1f);
            }
            else
            {

                if (!isConfusion)
                {
                    isConfusion = true;
                    //创建--混乱图标--
                    xuanYunGo = GameObject.Instantiate(hunLuan);
                    xuanYunGo.transform.SetParent(snakeHead.transform, false);


                    // Moves the icon's first child 46.2 units up and shows it at half scale.
                    RectTransform rt = xuanYunGo.transform.GetChild(0).GetComponent<RectTransform>();
                    rt.localPosition = new Vector3(0, 46.2f, 0);
                    rt.localScale = new Vector3(0.5f, 0.5f, 1);
                    //协程-按时间返回颠倒状态-销毁图标gameobject
                    confusionRoutine = StartCoroutine(ConfusionReturn(xuanYunGo));
                    snakeHead.Reciprocal();
                }
                else
                {
                    //--销毁正在执行的协程--
                    if (confusionRoutine != null)
                    {
                        // Stopping the old timer keeps it from clearing isConfusion and destroying
                        // the reused icon before the new 5 s are up.
                        StopCoroutine(confusionRoutine);
                    }
                    //--继续协程--继续协程时间边长
                    confusionRoutine = StartCoroutine(ConfusionReturn(xuanYunGo));
                    // Restarts the head's Reciprocal effect from the beginning.
                    snakeHead.StopReciprocal();
                    snakeHead.Reciprocal();
                }
            }
        }
    }

    /// <summary>
    /// Finds the unknown block on the head's cell, destroys and unlists it, and reports whether one
    /// was found; at most one is consumed per call.
    /// </summary>
    private bool isUnKnow()
    {
        int row = snakeHead.s_row;
        int col = snakeHead.s_col;
        for (int i = 0; i < unKnownList.Count; i++)
        {
            if (unKnownList[i].s_col == col && unKnownList[i].s_row == row)
            {
                // Destroy is deferred to the end of the frame, so the element can still be used
                // for Remove.
                Destroy(unKnownList[i].gameObject);
                unKnownList.Remove(unKnownList[i]);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// After 5 s, ends confusion and removes the icon; getStateByVec reads isConfusion on each
    /// joystick event, so only input after this returns to the normal mapping.
    /// </summary>
    private IEnumerator ConfusionReturn(GameObject effect)
    {
        yield return new WaitForSeconds(5);
        //--返回-恢复操作状态

        isConfusion = false;
        //--清除冒气泡
        Destroy(effect);
    }

    /// <summary>
    /// A change block gives every stone that exists now an apple look for 5 s. During that time
    /// checkFood lets the head eat them through EatStoneChange. Stones spawned later in the window
    /// still end the game, because they are not in the copy.
    /// </summary>
    private void CheckChange()
    {
        if (isChange())
        {
            if (!isStoneToFood)
            {
                isStoneToFood = true;
                // A copy, not a reference, so its indices line up with faecesList at this moment;
                // later stones are appended to faecesList after them and leave that alignment
                // intact.
                stoneChangeList = new List<SnakeItem>(faecesList);
                //--先将所有粪便图片--变成食物图片--
                for (int i = 0; i < stoneChangeList.Count; i++)
                {
                    stoneChangeList[i].img.overrideSprite = appleImage;
                    stoneChangeList[i].Reciprocal();
                }
                // StoneReturn restores the stone sprites and clears isStoneToFood after 5 s.
                Invoke("StoneReturn", 5);
            }
            else
            {
                //--取消invoke--，吃掉多个石头，重新将时间延长
                CancelInvoke();
                //--清空粪便list--
                stoneChangeList.Clear();
                // Copies again, so stones created since the first pickup also become edible.
                stoneChangeList = new List<SnakeItem>(faecesList);

                //--再次将所生成的粪便--变成食物图片--
                int a = 0;
                for (int i = 0; i < stoneChangeList.Count; i++)
                {
                    a = i;
                    stoneChangeList[a].img.overrideSprite = appleImage;
                    stoneChangeList[a].StopReciprocal();
                    stoneChangeList[i].Reciprocal();
                }
                // CancelInvoke with no name cancels every pending Invoke on this component, so the
                // window restarts at a full 5 s.
                Invoke("StoneReturn", 5);

            }
        }
    }
    /// <summary>
    /// Same lookup as isUnKnow, for change blocks.
    /// </summary>
    private bool isChange()
    {
        int row = snakeHead.s_row;
        int col = snakeHead.s_col;
        for (int i = 0; i < changeList.Count; i++)
        {
            if (changeList[i].s_col == col && changeList[i].s_row == row)
            {
                Destroy(changeList[i].gameObject);
                changeList.Remove(changeList[i]);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Runs by Invoke after 5 s; resets the sprite of every stone in faecesList and ends the edible
    /// window, so checkFood stops calling EatStoneChange.
    /// </summary>
    private void StoneReturn()
    {
        //--恢复粪便图片，顺便把list清空掉
        for (int j = 0; j < faecesList.Count; j++)
        {
            faecesList[j].img.overrideSprite = faecesImage;
        }
        stoneChangeList.Clear();
        isStoneToFood = false;
    }

    /// <summary>
    /// A bomb under the head clears every stone within 3 cells on both axes, then is removed
    /// itself. Bombs are not in HitRectOrBody, so driving over one never counts as a collision.
    /// </summary>
    private void CheckBomb()
    {
        int col = 0;
        int row = 0;
        int num = 0;

        if (isBomb(ref col, ref row, ref num))
        {
            //--脱离list是i循环，i多次,多次相同物体,,移除list物体，list会越来越小，但i依旧加到初始值时的值
            for (int i = faecesList.Count - 1; i >= 0; i--)
            {
                // The test covers a 7x7 square: a bomb at row 5, col 5 clears rows 2 to 8 and cols
                // 2 to 8.
                if (Mathf.Abs(faecesList[i].s_col - col) < 4 && Mathf.Abs(faecesList[i].s_row - row) < 4)
                {
                    //--创建爆炸特效
                    GameObject bombeff = GameObject.Instantiate(bombEffect);
                    bombeff.transform.SetParent(thingsLayer, false);
                    bombeff.transform.position = faecesList[i].transform.position;
                    Destroy(bombeff, 0.9f);
                    //--移除物体，清空内存
                    Destroy(faecesList[i].gameObject);
                    //--从石头转化列表移除
                    if (i < stoneChangeList.Count)
                    {
                        // Removes the same index from the copy so it stays aligned with
                        // faecesList; the bounds test covers stones spawned after the copy was
                        // taken.
                        stoneChangeList.RemoveAt(i);
                    }
                    //--从粪便列表移除
                    faecesList.Remove(faecesList[i]);
                    //--播放音效
                    AppGlobal.UM.playAudio(bombClip, false);

                }

            }
            //--移除物体，移除list,清空内存
            Destroy(bombList[num].gameObject);
            // num is the index isBomb found; the stone loop does not touch bombList, so the index
            // still points at that bomb.
            bombList.Remove(bombList[num]);
        }
    }

    /// <summary>
    /// Returns the first bomb on the head's cell through the ref parameters without removing it;
    /// CheckBomb does the removal.
    /// </summary>
    private bool isBomb(ref int bombCol, ref int bombRow, ref int bombNum)
    {

        int row = snakeHead.s_row;
        int col = snakeHead.s_col;
        for (int i = 0; i < bombList.Count; i++)
        {
            if (bombList[i].s_col == col && bombList[i].s_row == row)
            {
                bombCol = bombList[i].s_col;
                bombRow = bombList[i].s_row;
                bombNum = i;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Called after the move. The apple grows the snake and moves itself; an edible stone grows the
    /// snake but leaves the apple where it is; an ordinary step drops the oldest queued spawn cell.
    /// </summary>
    private void checkFood()
    {
        if (snakeHead.s_row == food.s_row && snakeHead.s_col == food.s_col)
        {
            EatFood(false);
            // Lengthens the tick interval: after 10 apples updateTime is 0.115, so a step comes
            // every 0.215 s.
            updateTime += 0.0005f;
            int newScore = scoreManager.addScore(scoreOfFood);
            scoreText.text = "当前得分:" + newScore;
        }
        //--吃到了特效，断言是否吃到石头，成功则停止石头图片变化--创建石头--
        else if (isStoneToFood && EatStoneChange())
        {
            EatFood(true);
            updateTime += 0.0004f;
            int newScore = scoreManager.addScore(scoreOfFood);
            scoreText.text = "当前得分:" + newScore;
        }
        else
        {
            //--划入空白区域，移除产生蛇身道路--
            if (productColList.Count != 0 && productRowList.Count != 0)
            {
                // Remove by value takes the first equal entry, which here is index 0.
                productColList.Remove(productColList[0]);
                productRowList.Remove(productRowList[0]);
            }
        }
    }

    /// <summary>
    /// Eats the transformed stone on the head's cell and removes index i from both lists, which
    /// works only because the copy is aligned with faecesList.
    /// </summary>
    private bool EatStoneChange()
    {
        int row = snakeHead.s_row;
        int col = snakeHead.s_col;
        for (int i = 0; i < stoneChangeList.Count; i++)
        {
            if (stoneChangeList[i].s_col == col && stoneChangeList[i].s_row == row)
            {
                Destroy(stoneChangeList[i].gameObject);
                //--同时清空石头转化列表和粪便列表
                stoneChangeList.Remove(stoneChangeList[i]);
                faecesList.Remove(faecesList[i]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Parses the text before the first '|', so "200|" gives 200; text there that is not a number
    /// makes float.Parse throw.
    /// </summary>
    public float getfloat(string hp)
    {
        return float.Parse(hp.Split('|')[0]);
    }

    /// <summary>
    /// True when the head's cell is outside the grid or shares a cell with any body segment or
    /// stone; all three checks run even after a hit.
    /// </summary>
    private bool HitRectOrBody()
    {
        bool result = false;
        int row = snakeHead.s_row;
        int col = snakeHead.s_col;
        if (row < 0 || row >= this.row || col < 0 || col >= this.col)
        {
            result = true;
        }
        for (int i = 0; i < snakeBodys.Count; i++)
        {
            if (snakeBodys[i].s_row == row && snakeBodys[i].s_col == col)
            {
                result = true;
            }
        }
        for (int i = 0; i < faecesList.Count; i++)
        {
            if (faecesList[i].s_row == row && faecesList[i].s_col == col)
            {
                result = true;
            }
        }
        return result;
    }

    private SnakeDir tempDir;

    void Update()
    {
        if (s_state != SnakeGameState.Normal) return;
        // Rejects a joystick direction whose SnakeDir value differs from the head's by exactly 2;
        // any other direction becomes the pending turn.
        if (Mathf.Abs(currentJoySticDir - snakeHead.s_dir) != 2)
        {
            tempDir = currentJoySticDir;
        }
        timeCounter += Time.deltaTime;
        // Fires at updateTime + 0.1 s; the counter resets to zero, so any time past the threshold
        // is dropped.
        if (timeCounter >= updateTime + 0.1f)
        {
            timeCounter = 0;
            UpdateLogic();
            if (updateTime <= 0)
            {
                updateTime = 0;
            }
        }
    }

    /// <summary>
    /// Walks from the tail forward so each segment copies its predecessor's old direction; going
    /// forward instead would spread one direction down the whole body in a single tick. A turn
    /// therefore travels one segment per tick: body 0 takes the head's direction now, body 1 on the
    /// next tick.
    /// </summary>
    private void UpdateBodyDir()
    {
        if (snakeBodys.Count >= 1)
        {
            for (int i = snakeBodys.Count - 1; i >= 1; i--)
            {
                snakeBodys[i].s_dir = snakeBodys[i - 1].s_dir;
            }
            snakeBodys[0].s_dir = snakeHead.s_dir;
        }
    }

    //isStone->是否仅仅创建蛇身
    /// <summary>
    /// 前一个生成物体的位置需要发生改变
    /// </summary>
    /// <param name="isStone"></param>
    public void EatFood(bool isStone)
    {
        //身体的创建
        SnakeItem item = GameObject.Instantiate(itemPre.gameObject).GetComponent<SnakeItem>();
        // Creates a body segment; isStone true leaves the apple in place. The segment goes behind
        // the head, or behind the tail once a body exists, and that tail cell is where the stone
        // or prop is spawned.
        item.transform.SetParent(thingsLayer, false);
        item.transform.SetAsFirstSibling();

        item.s_type = SnakeType.Body;
        // Range(1, 8) on ints picks 1 to 7, selecting one of seven body icons.
        int index = UnityEngine.Random.Range(1, 8);


        item.img.overrideSprite = AssetManager.instance.LoadAssetImg("wupinicon"+index.ToString(), index.ToString());
        item.s_dir = snakeHead.s_dir;
        setRowAndColtByDir(item, snakeHead);
        item.transform.localPosition = getLocalPosByRowAndCol(item.s_row, item.s_col);
        // 产生粪便或者道具

        if (snakeBodys.Count > 0)
        {
            // The new segment takes the tail's direction and the cell behind the tail, replacing
            // the head-based cell set above.
            SnakeItem s = snakeBodys[snakeBodys.Count - 1];
            item.s_dir = s.s_dir;
            setRowAndColtByDir(item, s);
            //--物体产生行和列
            productRow = item.s_row;
            // The spawn defaults to the new tail cell. If that cell equals the oldest queued cell,
            // the spawn moves to the body segment at num minus the queue length; with 4 segments
            // and 2 queued cells, that is snakeBodys[2].
            productCol = item.s_col;
            //身体数
            int num = snakeBodys.Count;
            //--产生特效行列和蛇身暂存行列至少--大于其长度
            if (productColList.Count != 0 && productRowList.Count != 0 && productRow == productRowList[0] && productCol == productColList[0])
            {
                //--产生特效行列与蛇身原路径行列
                productRow = snakeBodys[num - productRowList.Count].s_row;
                productCol = snakeBodys[num - productColList.Count].s_col;
            }

            item.transform.localPosition = getLocalPosByRowAndCol(item.s_row, item.s_col);

            //蛇身前一个物体-所产生的物体--随机数

            int random = UnityEngine.Random.Range(0, 4);
            //-提前生成道具

            //--过去5次是否已产生道具--true开始不用担心强制生成道具数值为0
            propPastHave = false;
            // Scans the spawn history for a prop; the flag is reset first, so only the current
            // history counts.
            for (int i = 0; i < pastProduct.Count; i++)
            {
                if (pastProduct[i] == 1)
                {
                    propPastHave = true;
                    Debug.LogError("5次内曾产生道具");
                    break;
                }

                print(pastProduct);
            }
            //--之前道具未生成，5次次后，提前生成道具--
            if (this.pastProduct.Count > 4 && !propPastHave)
            {
                //提前生成道具；；
                Debug.LogError("强制生成--道具--");
                //将数值强制变成0
                random = 0;
            }

            // With 5 spawns recorded and none a prop, random is forced to 0, so at most 5 stones
            // come in a row; otherwise a prop has a 1 in 4 chance from Range(0, 4).
            if (random == 0)
            {
                //--0产生道具，1-3生成石头--
                makeProp();
                //--产生道具--
                this.pastProduct.Add(1);
            }
            else
            {
                //**--产生粪便--
                this.Product(productRow, productCol, faecesImage, faecesList);
                //--产生石头
                this.pastProduct.Add(2);
            }
            //--计数器长度快超出是移除索引0，等待下次添加--
            if (this.pastProduct.Count > 5)
            {
                // Trims the history back to 5 entries.
                this.pastProduct.RemoveAt(0);
            }
        }
        // The new segment is added after the spawn, so num above counted only the older segments.
        snakeBodys.Add(item);
        //-添加蛇身暂存行列
        productRowList.Add(productRow);
        productColList.Add(productCol);

        if (!isStone)
        {
            food.GoRandomPosition(snakeBodys, faecesList, bombList, changeList, unKnownList);
        }
        AppGlobal.UM.playAudio(eatClip, false);

        GameObject xiaochuEffect = GameObject.Instantiate(xiaochuEffPre);
        xiaochuEffect.transform.SetParent(thingsLayer, false);
        xiaochuEffect.transform.localPosition = snakeHead.des;
        Destroy(xiaochuEffect, 1.2f);
    }


    private void makeProp()
    {
        // Range(1, 4) picks 1, 2 or 3 before any forcing.
        int index = UnityEngine.Random.Range(1, 4);
        bombPastNum = false;
        changePastNum = false;
        unKnowPastNum = false;
        for (int i = 0; i < pastProp.Count; i++)
        {
            switch (pastProp[i])
            {
                case 1:
                    bombPastNum = true;
                    break;
                case 2:
                    changePastNum = true;
                    break;
                case 3:
                    unKnowPastNum = true;
                    break;
            }
        }

        // Once 3 props are recorded, any missing kind is forced. The checks run change, then bomb,
        // then unknown, so a later one overrides an earlier one: history [1, 1, 1] lacks both 2
        // and 3 and ends with index 3.
        if (pastProp.Count == 3)
        {
            //超过2次未产生道具，开始强制生成
            if (!changePastNum)
            {
                Debug.LogError("强制生成转换道具");
                index = 2;
            }
            if (!bombPastNum)
            {
                Debug.LogError("强制生成炸药道具");
                index = 1;
            }
            if (!unKnowPastNum)
            {
                Debug.LogError("强制生成未知道具");
                index = 3;
            }
        }


        if (index == 1)
        {
            //1炸弹，2转化，3未知
            this.Product(productRow, productCol, bombImage, bombList);
            this.pastProp.Add(1);
        }
        else if (index == 2)
        {
            this.Product(productRow, productCol, changeImage, changeList);
            this.pastProp.Add(2);
        }
        else if (index == 3)
        {
            this.Product(productRow, productCol, unknownImage, unKnownList);
            this.pastProp.Add(3);
        }

        //-计数器最大3（类似上面的计数器）

        if (this.pastProp.Count > 3)
        {
            // Keeps only the last 3 kinds.
            this.pastProp.RemoveAt(0);
        }
    }

    //生成物体
    private void Product(int row, int col, Sprite productImage, List<SnakeItem> productList)
    {
        // Creates a stone or prop at the given cell and adds it to the given list, which decides
        // how the tick treats it; s_type and s_dir are not set here.
        SnakeItem item = GameObject.Instantiate(itemPre.gameObject).GetComponent<SnakeItem>();
        item.transform.SetParent(thingsLayer, false);
        item.transform.SetAsFirstSibling();
        item.img.overrideSprite = productImage;

        item.s_row = row;
        item.s_col = col;

        productList.Add(item);
        item.transform.localPosition = getLocalPosByRowAndCol(row,col);
    }

    /// <summary>
    /// Puts des one cell behind source, against its direction. Row grows downward, so behind an Up
    /// mover is row + 1, and behind a Left mover is col + 1; None leaves des on source's cell.
    /// </summary>
    private void setRowAndColtByDir(SnakeItem des, SnakeItem source)
    {
        int tempRow = source.s_row;
        int tempCol = source.s_col;
        switch (source.s_dir)
        {
            case SnakeDir.Up:
                tempRow = source.s_row + 1;
                tempCol = source.s_col;
                break;
            case SnakeDir.Down:
                tempRow = source.s_row - 1;
                tempCol = source.s_col;
                break;
            case SnakeDir.Left:
                tempRow = source.s_row;
                tempCol = source.s_col + 1;
                break;
            case SnakeDir.Right:
                tempRow = source.s_row;
                tempCol = source.s_col - 1;
                break;
        }
        des.s_row = tempRow;
        des.s_col = tempCol;
    }


    /// <summary>
    /// Gives cell centres on a 50-unit grid with row 0 at the top: (0, 0) maps to (25, 725), and
    /// row 14, col 26 maps to (1325, 25).
    /// </summary>
    private Vector3 getLocalPosByRowAndCol(int row, int col)
    {
        return new Vector3(50 * col + 25, 750 - (1 + row) * 50 + 25, 0);
    }

    /// <summary>
    /// Returns a 50-unit step pointing against d in local space, so Up gives (0, -50) and None
    /// gives zero.
    /// </summary>
    Vector3 getOffsetByDir(SnakeDir d)
    {
        Vector3 re = Vector3.zero;
        switch (d)
        {
            case SnakeDir.None:
                break;
            case SnakeDir.Up:
                re = new Vector3(0, -50, 0);
                break;
            case SnakeDir.Down:
                re = new Vector3(0, 50, 0);
                break;
            case SnakeDir.Left:
                re = new Vector3(50, 0, 0);
                break;
            case SnakeDir.Right:
                re = new Vector3(-50, 0, 0);
                break;
        }
        return re;
    }

    /// <summary>
    /// 摇杆移动
    /// </summary>
    /// <param name="vec"></param>
    private void OnJoyStickMove(Vector2 vec)
    {
        // Only records the wanted direction; Update turns it into the pending turn, and the tick
        // applies it.
        currentJoySticDir = getStateByVec(vec);
    }

    private SnakeDir getStateByVec(Vector2 v)
    {
        // Input of length 0.05 or less keeps the previous direction. Otherwise the larger axis
        // wins, with ties going to the vertical axis, and confusion swaps each result for its
        // opposite.
        if (v.magnitude <= 0.05f)
        {
            //不变
            return currentJoySticDir;
        }
        SnakeDir re = SnakeDir.None;
        if (Mathf.Abs(v.x) > Mathf.Abs(v.y))//right and left
        {
            if (v.x > 0)
            {
                re = isConfusion ? SnakeDir.Left : SnakeDir.Right;
            }
            else
            {
                re = isConfusion ? SnakeDir.Right : SnakeDir.Left;
            }
        }
        else
        {
            if (v.y > 0)
            {
                re = isConfusion ? SnakeDir.Down : SnakeDir.Up;
            }
            else
            {
                re = isConfusion ? SnakeDir.Up : SnakeDir.Down;
            }
        }
        return re;
    }

    /// <summary>
    /// Destroys the whole game object, ending the round; used both as the upload callback and as
    /// the confirm action of the exit dialog.
    /// </summary>
    void GameExit()
    {
        Destroy(this.gameObject);
    }

    public void exitShouSnack()
    {
        // On confirm, exits through GameExit without calling upLoadScore; the cancel button gets
        // no callback.
        AppGlobal.UM.dialogisOK.openDialog("本论分数将不会上传，确定要退出游戏吗？","确定","取消",this.GameExit, null);
    }
    #endregion
}
