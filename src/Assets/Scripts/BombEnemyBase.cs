/*
 * An enemy in the grid minigame. initEnemyData sets its cell, its type-based speed scaled by
 * stage, its hit points and its first skill timer. Each frame Update stops when the enemy is
 * uninitialised, dead, spawning or facing a dead player. Otherwise it counts down hurt protection,
 * then runs updateSkill (bombs, shots, dash) and then updateMove. Movement goes cell by cell:
 * row/col is the last cell reached and targetRow/targetCol the cell being entered. chooseNext is
 * called only on arrival, and a bomb placed ahead turns the enemy back mid-step. The controller
 * calls isDeadByHurt to apply damage.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

//炸弹人小游戏的怪物：按格子行走，不同类型（bombEnemyType）有不同的本领
//Normal 普通行走；PassWall 能穿过石头；HighSpeed 走得快；Bomb 会放炸弹；
//Shoot 与玩家同行或同列时射击；Accelerate 发现同行同列的玩家时冲刺；Boss1/Boss2 向四方射击，Boss2还会放炸弹
public class BombEnemyBase : MonoBehaviour
{
    public Image showImg; //怪物形象
    public Slider hpSlider; //血条，只有boss显示
    public Bomb bombPrefab; //会放炸弹的怪物用
    public BombBullet bulletPrefab; //会射击的怪物用

    [HideInInspector] public bombEnemyType enemyType = bombEnemyType.Normal;
    [HideInInspector] public string score = "200|"; //被玩家炸死得到的分数
    /// <summary>
    /// While this is true, Update returns early, attackLevel reads 0 and isDeadByHurt ignores
    /// damage.
    /// </summary>
    [HideInInspector] public bool isWhoseYourDaddy = false; //无敌：出生过程中不会受伤，也不会伤人

    private int attack = 1;

    //碰到玩家时的攻击，出生过程中为0
    public int attackLevel
    {
        // A 0 here matters because BombPlayerCtrl.isDeadByHurt ignores attack levels of 0 or less.
        get { return isWhoseYourDaddy ? 0 : attack; }
    }

    private float gird_width;
    private float gird_height;
    private float mapHeight;
    private int stageLv = 1;
    private bool isInit = false;
    private bool isDead = false;
    private bool isBoss = false;
    private int hp = 1;

    /// <summary>
    /// These change only when the enemy reaches the exact centre of the target cell, so between
    /// centres the enemy sits between the two cells.
    /// </summary>
    private int row; //最近到达的格子
    private int col;
    private int targetRow; //正在走向的格子
    private int targetCol;
    private bool isMoving = false;
    private Bomb_Direction dir = Bomb_Direction.DOWN;
    private float speed = 1.5f; //每秒走的格数
    /// <summary>
    /// Set to 0.5 s when all four neighbours are blocked, so the enemy retries after a pause
    /// instead of every frame.
    /// </summary>
    private float idleTime = 0f; //四面被堵时原地等待

    /// <summary>
    /// Set to 1 s after a hit that does not kill, so one explosion whose flames overlap for several
    /// frames costs only one hit point.
    /// </summary>
    private float hurtTime = 0f; //受伤后的短暂无敌，避免同一次爆炸连续扣血
    private float skillTimer = 0f; //放炸弹、射击、冲刺的计时
    private float accTime = 0f; //冲刺剩余时间
    private Bomb_Direction chaseDir = Bomb_Direction.DOWN; //冲刺方向
    /// <summary>
    /// dropBomb does nothing while this compares non-null. Unity's overloaded null check makes a
    /// destroyed bomb compare equal to null.
    /// </summary>
    private Bomb myBomb; //自己放的炸弹，爆炸前不再放
    public float bulletSpeed = 4f; //子弹每秒飞行的格数
    public int shootDis = 6; //射击距离（格）

    /// <summary>
    /// Must run before Update does anything, since isInit gates it. It can be called again on a
    /// pooled enemy, because it resets the death and movement flags.
    /// </summary>
    public void initEnemyData(float w, float h, int row, int col, float mapH, bombEnemyType type, string score,
        int stageLv, int hp, bool showSlider, bool isBoss)
    {
        gird_width = w;
        gird_height = h;
        mapHeight = mapH;
        this.row = row;
        this.col = col;
        targetRow = row;
        targetCol = col;
        enemyType = type;
        this.score = score;
        this.stageLv = stageLv;
        this.hp = hp;
        this.isBoss = isBoss;
        isDead = false;
        isMoving = false;

        switch (type)
        {
            case bombEnemyType.HighSpeed:
                speed = 2.5f;
                break;
            case bombEnemyType.PassWall:
            case bombEnemyType.Shoot:
                speed = 1.2f;
                break;
            case bombEnemyType.Boss1:
            case bombEnemyType.Boss2:
                speed = 1f;
                break;
            default:
                speed = 1.5f;
                break;
        }

        //关卡越高走得越快
        speed *= 1f + 0.1f * (stageLv - 1);
        // Starting from a full interval delays the first skill. Types with no skill get 0 here,
        // and updateSkill then parks them at float.MaxValue.
        skillTimer = getSkillInterval();

        GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        transform.localPosition = getCenterPos(row, col);
        hpSlider.gameObject.SetActive(showSlider);
        hpSlider.maxValue = hp;
        hpSlider.value = hp;
        if (isBoss)
        {
            showImg.transform.localScale = Vector3.one * 1.3f;
        }

        isInit = true;
    }

    public void setSprite(Sprite sp)
    {
        showImg.overrideSprite = sp;
    }

    /// <summary>
    /// Hurt protection counts down before skills and movement, and skills run before movement, so a
    /// dash started this frame already affects this frame's step.
    /// </summary>
    void Update()
    {
        if (!isInit || isDead || isWhoseYourDaddy)
        {
            return;
        }

        //玩家死亡后怪物停下
        BombPlayerCtrl player = BombGameCtrl.instance.player;
        if (player == null || player.playerState == Bomb_State.Dead)
        {
            return;
        }

        if (hurtTime > 0)
        {
            hurtTime -= Time.deltaTime;
        }

        updateSkill(player);
        updateMove();
    }

    Vector3 getCenterPos(int r, int c)
    {
        return new Vector3((c + 0.5f) * gird_width, mapHeight - (r + 0.5f) * gird_height, 0);
    }

    //怪物中心所在的格子，x为行，y为列
    Vector2 getRowAndCol()
    {
        Vector3 pos = transform.localPosition;
        // Truncating toward zero picks the cell holding the centre. For example, with mapHeight
        // 400, h 40 and pos (140, 300): (400 − 300) / 40 = 2.5 gives row 2, and 140 / 40 = 3.5
        // gives col 3.
        return new Vector2((int) ((mapHeight - pos.y) / gird_height), (int) (pos.x / gird_width));
    }

    static int dirRow(Bomb_Direction d)
    {
        // Rows grow downward, so UP is −1 and DOWN is +1.
        return d == Bomb_Direction.UP ? -1 : (d == Bomb_Direction.DOWN ? 1 : 0);
    }

    static int dirCol(Bomb_Direction d)
    {
        return d == Bomb_Direction.LEFT ? -1 : (d == Bomb_Direction.RIGHT ? 1 : 0);
    }

    static Bomb_Direction reverseDir(Bomb_Direction d)
    {
        switch (d)
        {
            case Bomb_Direction.UP:
                return Bomb_Direction.DOWN;
            case Bomb_Direction.DOWN:
                return Bomb_Direction.UP;
            case Bomb_Direction.LEFT:
                return Bomb_Direction.RIGHT;
            default:
                return Bomb_Direction.LEFT;
        }
    }

    //格子能不能走：铁块不能走，石头只有PassWall能走，有炸弹不能走
    bool canWalk(int r, int c)
    {
        BombGameCtrl ctrl = BombGameCtrl.instance;
        // Cells off the map count as blocked, so movement can never leave the grid.
        if (r < 0 || c < 0 || r >= ctrl.totalRow || c >= ctrl.totalcol)
        {
            return false;
        }

        if (ctrl.isInTieKuai(r, c))
        {
            return false;
        }

        if (enemyType != bombEnemyType.PassWall && ctrl.isInGird(r, c))
        {
            return false;
        }

        // A cell with any bomb is blocked for new moves. A bomb dropped under an enemy already in
        // that cell does not stop it from leaving, because only target cells are checked.
        return !ctrl.isHaveBombInPos(new Vector2(r, c));
    }

    Bomb getBombAt(int r, int c)
    {
        // Linear search over all live bombs; it returns the first match, or null when the cell has
        // none.
        List<Bomb> bombs = BombGameCtrl.instance._bombs;
        for (int i = 0; i < bombs.Count; i++)
        {
            if (bombs[i].row == r && bombs[i].col == c)
            {
                return bombs[i];
            }
        }

        return null;
    }

    void setDir(Bomb_Direction d)
    {
        dir = d;
        // The target is always one cell away from the current cell, never further.
        targetRow = row + dirRow(d);
        targetCol = col + dirCol(d);
        isMoving = true;
        if (d == Bomb_Direction.LEFT)
        {
            showImg.transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        else if (d == Bomb_Direction.RIGHT)
        {
            showImg.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }

    //到达一个格子后选下一步：多半沿原方向走，有时随机拐弯，尽量不回头
    void chooseNext()
    {
        // The cast from 0 to 3 relies on the four directions being the enum values 0 to 3.
        List<Bomb_Direction> free = new List<Bomb_Direction>();
        for (int i = 0; i < 4; i++)
        {
            Bomb_Direction d = (Bomb_Direction) i;
            if (canWalk(row + dirRow(d), col + dirCol(d)))
            {
                free.Add(d);
            }
        }

        // Fully boxed in: the enemy stays put, isMoving stays false, and updateMove returns early.
        if (free.Count == 0)
        {
            idleTime = 0.5f;
            return;
        }

        //冲刺中朝玩家的方向一直往前冲
        if (accTime > 0 && free.Contains(chaseDir))
        {
            setDir(chaseDir);
            return;
        }

        // Random.Range with ints excludes the upper bound, so values 1 to 3 out of 0 to 3 keep the
        // current heading 3 times in 4.
        if (free.Contains(dir) && Random.Range(0, 4) > 0)
        {
            setDir(dir);
            return;
        }

        // Going back is removed only when another choice exists, so a dead end still lets the
        // enemy turn around.
        if (free.Count > 1)
        {
            free.Remove(reverseDir(dir));
        }

        setDir(free[Random.Range(0, free.Count)]);
    }

    void updateMove()
    {
        // The dash timer runs down whether or not the enemy is moving.
        if (accTime > 0)
        {
            accTime -= Time.deltaTime;
        }

        if (!isMoving)
        {
            if (idleTime > 0)
            {
                idleTime -= Time.deltaTime;
                return;
            }

            // A new direction is chosen only when the enemy is at rest on a cell centre.
            chooseNext();
            if (!isMoving)
            {
                return;
            }
        }

        //前面的格子放了炸弹（且自己不在炸弹上）就掉头
        Bomb b = getBombAt(targetRow, targetCol);
        // Bombs on the enemy's cantCollisionObjs list are ignored, so it can walk off a bomb it
        // was standing on. Otherwise it turns around and heads back to the cell it came from.
        if (b != null && b.sureReadyBomb && !b.cantCollisionObjs.Contains(this))
        {
            dir = reverseDir(dir);
            targetRow = row;
            targetCol = col;
        }

        // While dashing, speed is 2.5 times normal. For example, 1.5 cells/s becomes 3.75.
        float cellSpeed = accTime > 0 ? speed * 2.5f : speed;
        bool isHorizontal = dir == Bomb_Direction.LEFT || dir == Bomb_Direction.RIGHT;
        // Speed is in cells, so the step uses the cell size along the axis of travel, which
        // matters when cells are not square.
        float step = cellSpeed * Time.deltaTime * (isHorizontal ? gird_width : gird_height);
        Vector3 target = getCenterPos(targetRow, targetCol);
        // MoveTowards lands exactly on the target when the remaining distance is at most one step,
        // which lets the exact equality test below succeed.
        Vector3 pos = Vector3.MoveTowards(transform.localPosition, target, step);
        transform.localPosition = pos;
        if (pos.x == target.x && pos.y == target.y)
        {
            row = targetRow;
            col = targetCol;
            isMoving = false;
        }
    }

    float getSkillInterval()
    {
        switch (enemyType)
        {
            case bombEnemyType.Bomb:
                // The float overload returns a value from 3 to 6 seconds, so bomb drops come at
                // irregular times.
                return Random.Range(3f, 6f);
            case bombEnemyType.Shoot:
                // Stage 1 gives 3 s, stage 6 gives 2 s, and from stage 9 the 1.5 s floor applies
                // (3 − 1.6 = 1.4 is raised to 1.5).
                return Mathf.Max(1.5f, 3f - 0.2f * (stageLv - 1));
            case bombEnemyType.Boss1:
            case bombEnemyType.Boss2:
                // Bosses fire every 4 s at stage 1, going down by 0.2 s per stage to a floor of 2
                // s from stage 11.
                return Mathf.Max(2f, 4f - 0.2f * (stageLv - 1));
            case bombEnemyType.Accelerate:
                return 4f;
            default:
                return 0f;
        }
    }

    void updateSkill(BombPlayerCtrl player)
    {
        // While the timer runs, nothing else happens this frame, so at most one skill fires per
        // interval.
        if (skillTimer > 0)
        {
            skillTimer -= Time.deltaTime;
            return;
        }

        switch (enemyType)
        {
            case bombEnemyType.Bomb:
                dropBomb();
                skillTimer = getSkillInterval();
                break;
            case bombEnemyType.Shoot:
            {
                Bomb_Direction d;
                if (findPlayerDir(player, shootDis, out d))
                {
                    shoot(d);
                    skillTimer = getSkillInterval();
                }
                else
                {
                    // No clear line to the player, so check again in 0.2 s instead of waiting a
                    // full interval.
                    skillTimer = 0.2f;
                }
            }
                break;
            case bombEnemyType.Accelerate:
            {
                Bomb_Direction d;
                if (findPlayerDir(player, 5, out d))
                {
                    //朝玩家冲刺：正背对玩家时立即掉头，否则到下个格子时转向玩家
                    accTime = 2f;
                    // chooseNext turns toward chaseDir at the next cell while accTime lasts. The
                    // check below covers the case where the enemy is heading directly away from
                    // the player.
                    chaseDir = d;
                    // Turning around mid-step means retargeting the cell just left, the same move
                    // used when a bomb blocks the way.
                    if (isMoving && d == reverseDir(dir))
                    {
                        dir = d;
                        targetRow = row;
                        targetCol = col;
                    }

                    // The sound plays only when the enemy is near the player.
                    if (DistacneForPlayer())
                    {
                        AppGlobal.UM.playAudio(BombGameCtrl.instance.audio_acc);
                    }

                    skillTimer = getSkillInterval();
                }
                else
                {
                    skillTimer = 0.2f;
                }
            }
                break;
            case bombEnemyType.Boss1:
            case bombEnemyType.Boss2:
                // Fires one bullet in each of the four enum directions 0 to 3.
                for (int i = 0; i < 4; i++)
                {
                    shoot((Bomb_Direction) i);
                }

                if (enemyType == bombEnemyType.Boss2)
                {
                    dropBomb();
                }

                skillTimer = getSkillInterval();
                break;
            default:
                // Types with no skill park the timer at float.MaxValue, so this branch effectively
                // never runs again.
                skillTimer = float.MaxValue;
                break;
        }
    }

    //玩家与自己同行或同列、距离不超过dis、中间没有铁块时，给出朝向玩家的方向
    bool findPlayerDir(BombPlayerCtrl player, int dis, out Bomb_Direction d)
    {
        // d is assigned up front because it is an out parameter. The false paths leave it as the
        // current heading.
        d = dir;
        Vector2 p = player.getRowAndCol();
        Vector2 m = getRowAndCol();
        // Both positions are reduced to cells by truncating their centres.
        int pr = (int) p.x, pc = (int) p.y, mr = (int) m.x, mc = (int) m.y;
        // Requiring different columns rules out the player standing in the enemy's own cell.
        if (pr == mr && pc != mc && Mathf.Abs(pc - mc) <= dis)
        {
            d = pc < mc ? Bomb_Direction.LEFT : Bomb_Direction.RIGHT;
        }
        else if (pc == mc && pr != mr && Mathf.Abs(pr - mr) <= dis)
        {
            d = pr < mr ? Bomb_Direction.UP : Bomb_Direction.DOWN;
        }
        else
        {
            return false;
        }

        // Checks only the cells strictly between the two. Only iron blocks (isInTieKuai) block the
        // line; stones and bombs do not. For example, enemy at (3,2) and player at (3,6) gives
        // RIGHT, and the loop checks (3,3), (3,4) and (3,5).
        int r = mr + dirRow(d), c = mc + dirCol(d);
        while (r != pr || c != pc)
        {
            if (BombGameCtrl.instance.isInTieKuai(r, c))
            {
                return false;
            }

            r += dirRow(d);
            c += dirCol(d);
        }

        return true;
    }

    void shoot(Bomb_Direction d)
    {
        BombGameCtrl ctrl = BombGameCtrl.instance;
        BombBullet b = Instantiate(bulletPrefab);
        b.transform.SetParent(ctrl.gameLayer, false);
        //子弹从怪物所在格子的中线射出
        Vector2 m = getRowAndCol();
        // The bullet keeps the enemy's position along its flight axis and is snapped to the cell
        // centre across it, so it travels down the middle of a lane.
        Vector3 pos = transform.localPosition;
        Vector3 center = getCenterPos((int) m.x, (int) m.y);
        if (d == Bomb_Direction.LEFT || d == Bomb_Direction.RIGHT)
        {
            pos.y = center.y;
        }
        else
        {
            pos.x = center.x;
        }

        // The y component is negated because rows grow downward while local y grows upward. The
        // raw attack is passed, not attackLevel.
        b.initBullet(pos, new Vector3(dirCol(d), -dirRow(d), 0), bulletSpeed, gird_width, gird_height, attack);
        // Adding the bullet to the controller's list is what lets it be tested for hits.
        ctrl._enemyBullets.Add(b);
        if (DistacneForPlayer())
        {
            AppGlobal.UM.playAudio(ctrl.audio_Shoot);
        }
    }

    //在所在格子放炸弹，怪物的炸弹不会伤到会放炸弹、射击、冲刺的怪物和boss
    void dropBomb()
    {
        BombGameCtrl ctrl = BombGameCtrl.instance;
        Vector2 pos = getRowAndCol();
        // Only one bomb per enemy at a time, and never on a cell that already has a bomb.
        if (myBomb != null || ctrl.isHaveBombInPos(pos))
        {
            return;
        }

        Bomb b = Instantiate(bombPrefab);
        b.transform.SetParent(ctrl.gameLayer, false);
        // Moving the bomb to the first sibling draws it beneath the characters in the game layer.
        b.transform.SetAsFirstSibling();
        // Range is 1 + (stageLv − 1) / 2 with integer division: stages 1 and 2 give 1, stages 3
        // and 4 give 2, stage 5 gives 3. Harm is 1, and the bomb is marked as not from the player.
        b.initBomb(gird_width, gird_height, (int) pos.x, (int) pos.y, mapHeight, 1 + (stageLv - 1) / 2, 1, false);
        ctrl._bombs.Add(b);
        myBomb = b;
    }

    public Rect getCollisionRect()
    {
        Vector3 pos = transform.localPosition;
        // The 80% box lets an enemy pass a neighbouring cell without touching what is in it.
        float w = gird_width * 0.8f;
        float h = gird_height * 0.8f;
        return new Rect(pos.x - w / 2, pos.y - h / 2, w, h);
    }

    //是否在玩家附近（大约一屏之内），用来决定是否播放声音
    public bool DistacneForPlayer()
    {
        BombPlayerCtrl player = BombGameCtrl.instance.player;
        if (player == null)
        {
            return false;
        }

        Vector2 p = player.getRowAndCol();
        Vector2 m = getRowAndCol();
        // Strict bounds: up to 5 rows and 7 columns away, measured in cells.
        return Mathf.Abs(p.x - m.x) < 6 && Mathf.Abs(p.y - m.y) < 8;
    }

    //受到爆炸伤害，死亡时返回true；被玩家炸死时加分
    public bool isDeadByHurt(int harm, bool isFromPlayer)
    {
        // Returns false without changing hp while dead, spawning or still protected after the last
        // hit.
        if (isDead || isWhoseYourDaddy || hurtTime > 0)
        {
            return false;
        }

        // The slider updates even when hidden, so it is already correct if shown later.
        hp -= harm;
        hpSlider.value = hp;
        if (hp <= 0)
        {
            isDead = true;
            // Only a player's blast adds score; an enemy's bomb can kill without giving any.
            if (isFromPlayer)
            {
                BombGameCtrl.instance.addScore(score);
            }

            return true;
        }

        hurtTime = 1f;
        // Six yoyo loops of 0.1 s give a 0.6 s flash. With an even count the alpha ends where it
        // started.
        showImg.DOFade(0.3f, 0.1f).SetLoops(6, LoopType.Yoyo);
        return false;
    }
}
