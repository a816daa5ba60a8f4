/*
 * Runs one enemy on the tank map. While the game is in the Run state, each frame it picks a target
 * and faces it. It walks toward the target unless a stone or leaf trigger blocks it or the target
 * is within attackRange, and it fires every shootInteval seconds. GetTarget uses the base found by
 * tag in Start and switches to the player when the player is active, alive and nearer. hurt lowers
 * hp and the bar; Death adds score, may drop a prop and destroys the enemy, and isDeath stops
 * further updates and hits.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 敌人坦克：从地图上方朝伙伴（基地）前进，守护者离得更近时转而攻击守护者，
/// 每隔 shootInteval 秒用自己的子弹攻击一次，血量为0时死亡并给玩家加分
/// </summary>
public class EnemyTank : MonoBehaviour
{
    public float initialHp = 3;         //初始血量（生成时按难度增加）
    private float hp;
    public float shootInteval = 4;      //攻击间隔（秒）
    private float shootTimer;
    public float speed = 1;             //移动速度
    public float resistance = 1;        //抗穿透能力，子弹的穿透力大于它时可以穿过
    public int[] monsterId = { 16, 22, 34, 68, 97 };   //敌人形象（怪物id），生成时随机取一个

    public GameObject bullet;           //子弹预制体，子弹自身的 bulletType 决定攻击方式（普通/砍击/炸弹）
    public float bulletSpeed = 4;       //子弹速度
    public float attack = 1;            //子弹伤害
    public float attackRange = 400;     //攻击距离，目标进入此范围后停止前进
    public string score = "100|";       //击杀得分
    public GameObject[] props;          //死亡后可能掉落的道具
    public float propRate = 0.3f;       //道具掉落概率
    public Scrollbar hpSlider;          //血条

    private Transform baseTarget;       //伙伴（基地）
    private Transform obstacle;         //挡住去路的障碍物
    private bool isDeath;

    void Start()
    {
        hp = initialHp;
        // Only direct children of mapLayer are checked. With several tagged children the last one
        // wins; with none, baseTarget stays null, so GetTarget yields the player or null.
        foreach (Transform child in TankGameCtrl.instance.mapLayer)
        {
            if (child.tag == TankConstDefine.baseTag)
            {
                baseTarget = child;
            }
        }
    }

    void Update()
    {
        if (isDeath || TankGameCtrl.instance.gameStates != GameStates.Run)
        {
            return;
        }
        Transform target = GetTarget();
        if (target == null)
        {
            //找不到目标时一直向下走
            transform.Translate(Vector2.down * speed * Time.deltaTime);
            return;
        }

        // The x sign of offset sets the facing below, and Attack later reads that back from
        // localScale.x for cut bullets. The range check uses offset's length without z: offset
        // (300,300) is about 424 long, beyond the default 400, so the enemy keeps moving.
        Vector3 offset = target.localPosition - transform.localPosition;
        //面向目标
        transform.localScale = new Vector3(offset.x < 0 ? -1 : 1, 1, 1);
        //没有被障碍物挡住且还没进入攻击距离时向目标前进
        if (obstacle == null && ((Vector2)offset).magnitude > attackRange)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        }

        // The timer only runs in frames that have a target, and a shot is fired even while the
        // target is still out of range.
        shootTimer += Time.deltaTime;
        if (shootTimer >= shootInteval)
        {
            shootTimer = 0;
            Attack(target, offset);
        }
    }

    /// <summary>
    /// 攻击目标：默认攻击伙伴，守护者活着且离得更近时攻击守护者
    /// </summary>
    Transform GetTarget()
    {
        GameObject player = TankGameCtrl.instance.player;
        if (player != null && player.activeSelf && PlayerInfo.instance.isAlive)
        {
            // A distance tie goes to the base; a missing base makes the player the target whenever
            // the player is active and alive.
            if (baseTarget == null || Distance(player.transform) < Distance(baseTarget))
            {
                return player.transform;
            }
        }
        return baseTarget;
    }

    float Distance(Transform other)
    {
        return ((Vector2)(other.localPosition - transform.localPosition)).magnitude;
    }

    /// <summary>
    /// 发射子弹
    /// </summary>
    void Attack(Transform target, Vector3 offset)
    {
        GameObject go = Instantiate(bullet);
        go.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
        go.transform.localPosition = transform.localPosition;
        Bullet bul = go.GetComponent<Bullet>();
        bul.level = attack;
        bul.setFromWhich(false);
        switch (bul.bulletType)
        {
            case BulletType.Cut:    //近身砍击，刀光朝向目标
                float face = transform.localScale.x;
                // Vector3.Angle returns 0 to 180, so the sign comes from offset.y: facing 1 with
                // offset (100,100) gives 45, which is turned into -45.
                float angle = Vector3.Angle(new Vector3(face, 0, 0), offset);
                if (offset.y > 0)
                {
                    angle = -angle;
                }
                go.transform.localScale = new Vector3(face, 1, 1);
                bul.BulletCut(angle, face);
                TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioCut, false);
                break;
            case BulletType.Bomb:   //追踪目标的炸弹
                bul.BulletBomb(target, bulletSpeed);
                TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBlomb, false);
                break;
            default:                //普通子弹，直线射向目标
                bul.setSpeed((Vector2)Vector3.Normalize(offset) * bulletSpeed);
                TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBlackFire, false);
                break;
        }
    }

    /// <summary>
    /// 受到伤害
    /// </summary>
    /// <param name="damage"></param>
    public void hurt(float damage)
    {
        if (isDeath)
        {
            return;
        }
        hp -= damage;
        // Clamped so the bar never goes negative: with initialHp 3, hits of 1 and then 5 give
        // sizes 0.667 and then 0.
        hpSlider.size = Mathf.Max(hp, 0) / initialHp;
        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioEnemyHit, false);
        if (hp <= 0)
        {
            Death();
        }
    }

    /// <summary>
    /// 死亡：加分（连杀计数），可能掉落道具，销毁自己
    /// </summary>
    void Death()
    {
        isDeath = true;
        TankGameCtrl.instance.addScore(score);
        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioEnemyDeath, false);
        // With propRate 0.3, about 30% of deaths drop something. The int Random.Range excludes its
        // upper bound, so each entry of props is equally likely.
        if (props.Length > 0 && Random.Range(0f, 1f) < propRate)
        {
            GameObject prop = Instantiate(props[Random.Range(0, props.Length)]);
            prop.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
            prop.transform.localPosition = transform.localPosition;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// 碰到石头或木桩时停止前进
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == TankConstDefine.StoneTag || collider.tag == TankConstDefine.LeafTag)
        {
            // Only the latest obstacle is held, and OnTriggerExit2D clears it only when that same
            // collider leaves.
            obstacle = collider.transform;
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.transform == obstacle)
        {
            obstacle = null;
        }
    }
}
