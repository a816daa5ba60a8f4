/*
 * The player in the grid minigame. initPlayerData sets size, position, speed and bomb levels.
 * Setting dirKey picks a heading and a walk or idle state. Each frame the controller is expected
 * to call goWalk and then, on collision, resertWalk or VerticalOffset, because goWalk records the
 * position that resertWalk restores. Props raise the bomb count, blast range or speed within caps
 * from maxLv. Any positive attack sets the Dead state once and calls GameOver.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

//炸弹人小游戏的玩家：由BombGameCtrl实例化，方向键控制行走，放炸弹，吃道具
public class BombPlayerCtrl : MonoBehaviour
{
    public Image showImg; //玩家形象
    public Bomb bombPrefab; //玩家放下的炸弹

    [HideInInspector] public Bomb_State playerState = Bomb_State.Idle;
    [HideInInspector] public Bomb_Direction playerDir = Bomb_Direction.DOWN;
    [HideInInspector] public int currentBombCount = 0; //场上自己的炸弹数量

    private float gird_width;
    private float gird_height;
    private float mapHeight;

    /// <summary>
    /// getCellSpeed halves this. For example, speed 4 gives 2 cells per second, or 3 with the 1.5
    /// boost.
    /// </summary>
    private float speed; //移动速度，单位：半格/秒
    private float extraSpeedTime = 0f; //加速道具剩余时间
    public float extraSpeedDuration = 8f;
    public float extraSpeedRate = 1.5f;

    /// <summary>
    /// For example, maxLv 3 caps the blast range at 3 and the bomb count at 4.
    /// </summary>
    private int maxLv; //本关炸弹范围上限（炸弹数量上限为它+1）
    private int bombCountLv; //可同时放置的炸弹数
    private int powLv; //炸弹爆炸范围

    /// <summary>
    /// Overwritten at the start of every goWalk, so resertWalk can undo only the latest step.
    /// </summary>
    private Vector3 lastPos; //走这一步之前的位置，碰到东西时退回
    private int _dirKey = 0;

    //方向键：0 松开，1上 2下 3左 4右（与Bomb_Direction顺序一致）
    public int dirKey
    {
        get { return _dirKey; }
        set
        {
            // The raw key is stored even when dead, but it no longer changes the state or heading.
            _dirKey = value;
            if (playerState == Bomb_State.Dead)
            {
                return;
            }

            if (value > 0)
            {
                // Keys 1 to 4 map to enum values 0 to 3.
                playerDir = (Bomb_Direction) (value - 1);
                playerState = Bomb_State.Walk;
                //向左走时翻转形象
                if (playerDir == Bomb_Direction.LEFT)
                {
                    showImg.transform.localRotation = Quaternion.Euler(0, 180, 0);
                }
                else if (playerDir == Bomb_Direction.RIGHT)
                {
                    showImg.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }
            }
            else
            {
                // Releasing the key keeps playerDir, so the last heading is remembered for turns.
                playerState = Bomb_State.Idle;
            }
        }
    }

    public void initPlayerData(float w, float h, int row, int col, float mapH, float speed, int maxLv, int lv)
    {
        gird_width = w;
        gird_height = h;
        mapHeight = mapH;
        this.speed = speed;
        this.maxLv = maxLv;
        // Bomb count and blast range both start at the same level.
        bombCountLv = lv;
        powLv = lv;
        currentBombCount = 0;
        extraSpeedTime = 0f;
        playerState = Bomb_State.Idle;
        _dirKey = 0;
        GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        transform.localPosition = new Vector3((col + 0.5f) * w, mapH - (row + 0.5f) * h, 0);
        // lastPos starts at the spawn point, so resertWalk before any step keeps the player where
        // it was placed.
        lastPos = transform.localPosition;
    }

    public void setSprite(Sprite sp)
    {
        showImg.overrideSprite = sp;
    }

    void Update()
    {
        if (extraSpeedTime > 0)
        {
            extraSpeedTime -= Time.deltaTime;
        }
    }

    //当前每秒移动的格数
    float getCellSpeed()
    {
        // Scales the speed field and applies the boost while its timer runs; Update counts the
        // timer down.
        float s = speed * 0.5f;
        if (extraSpeedTime > 0)
        {
            s *= extraSpeedRate;
        }

        return s;
    }

    //按方向走一步，BombGameCtrl随后检测碰撞
    public void goWalk()
    {
        // Saving the position before moving is what lets resertWalk undo exactly this step.
        lastPos = transform.localPosition;
        float step = getCellSpeed() * Time.deltaTime;
        Vector3 pos = lastPos;
        // UP adds to y and DOWN subtracts, because local y grows toward the top of the map.
        switch (playerDir)
        {
            case Bomb_Direction.UP:
                pos.y += step * gird_height;
                break;
            case Bomb_Direction.DOWN:
                pos.y -= step * gird_height;
                break;
            case Bomb_Direction.LEFT:
                pos.x -= step * gird_width;
                break;
            case Bomb_Direction.RIGHT:
                pos.x += step * gird_width;
                break;
        }

        // Only the position changes here; blocking is left to the caller's collision check.
        transform.localPosition = pos;
    }

    //碰到墙、石头或炸弹，退回这一步之前的位置
    public void resertWalk()
    {
        // Puts the player back where the last goWalk started, cancelling that whole frame's step.
        transform.localPosition = lastPos;
    }

    //只碰到一个格子时，若人偏离格子中线较多，就往垂直方向滑开，方便拐进通道
    public void VerticalOffset(Vector2 girdPos)
    {
        Vector3 pos = transform.localPosition;
        float step = getCellSpeed() * Time.deltaTime;
        // Sliding is across the direction of travel: vertical when walking left or right,
        // horizontal when walking up or down.
        if (playerDir == Bomb_Direction.LEFT || playerDir == Bomb_Direction.RIGHT)
        {
            float d = pos.y - girdPos.y;
            // Nothing slides when the player is within a quarter cell of the blocking cell's
            // centre line, so a near head-on hit just stops.
            if (Mathf.Abs(d) >= gird_height * 0.25f)
            {
                // The slide is at most one frame's step and stops once the offset reaches a full
                // cell. For example, with h = 40, d = 38 and a step of 3, it moves 2.
                float move = Mathf.Min(step * gird_height, gird_height - Mathf.Abs(d));
                // Movement is away from the blocking cell's centre, in the direction the player is
                // already offset, toward the free lane beside it.
                pos.y += d > 0 ? move : -move;
            }
        }
        else
        {
            float d = pos.x - girdPos.x;
            if (Mathf.Abs(d) >= gird_width * 0.25f)
            {
                float move = Mathf.Min(step * gird_width, gird_width - Mathf.Abs(d));
                pos.x += d > 0 ? move : -move;
            }
        }

        transform.localPosition = pos;
    }

    //人所在的格子，x为行，y为列
    public Vector2 getRowAndCol()
    {
        Vector3 pos = transform.localPosition;
        // Uses the player's centre, truncated, so the player belongs to whichever cell holds its
        // midpoint.
        int row = (int) ((mapHeight - pos.y) / gird_height);
        int col = (int) (pos.x / gird_width);
        return new Vector2(row, col);
    }

    public Rect getCollisionRect()
    {
        Vector3 pos = transform.localPosition;
        float w = gird_width * 0.8f;
        float h = gird_height * 0.8f;
        return new Rect(pos.x - w / 2, pos.y - h / 2, w, h);
    }

    public int getMaxCount()
    {
        return bombCountLv;
    }

    //道具：炸弹数量+1，上限为范围上限+1
    public void addDBCount()
    {
        // The count can go one above the range cap.
        bombCountLv = Mathf.Min(bombCountLv + 1, maxLv + 1);
    }

    //道具：爆炸范围+1
    public void addPowLv()
    {
        // The range is capped at maxLv itself.
        powLv = Mathf.Min(powLv + 1, maxLv);
    }

    //道具：一段时间内加速
    public void openExtraSpeed()
    {
        // Picking up another boost restarts the timer at the full length; time left over is not
        // added.
        extraSpeedTime = extraSpeedDuration;
    }

    public void dropBombPos(int row, int col)
    {
        Bomb bomb = Instantiate(bombPrefab);
        bomb.transform.SetParent(BombGameCtrl.instance.gameLayer, false);
        bomb.transform.SetAsFirstSibling();
        // Player bombs use the current blast range and harm 1, and they are marked as from the
        // player so kills give score.
        bomb.initBomb(gird_width, gird_height, row, col, mapHeight, powLv, 1, true);
        BombGameCtrl.instance._bombs.Add(bomb);
        // This method only increments the count.
        currentBombCount++;
    }

    //被怪物、子弹或爆炸碰到：玩家一碰就死，游戏结束
    public bool isDeadByHurt(int attackLevel)
    {
        // Attack levels of 0 or less are ignored, which is how spawning enemies do no harm. The
        // Dead check makes GameOver run only once.
        if (playerState == Bomb_State.Dead || attackLevel <= 0)
        {
            return false;
        }

        // With the Dead state set, the dirKey setter stops changing the state and enemies stop in
        // their Update.
        playerState = Bomb_State.Dead;
        showImg.DOFade(0.3f, 0.5f);
        // Called on the first fatal hit only.
        BombGameCtrl.instance.GameOver();
        return true;
    }
}
