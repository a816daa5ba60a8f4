/*
 * A projectile set up by its spawner. setFromWhich marks it as the player's or an enemy's, and
 * setSpeed gives it a straight velocity. BulletBomb makes it home on a target each physics step
 * while its collider grows, and BulletCut rotates it for a short-lived slash. On trigger, player
 * bullets hurt enemies and may pass through them; enemy bullets hurt the player or the base
 * according to bulletType.
 */
using UnityEngine;
/// <summary>
/// 子弹类
/// </summary>
public class Bullet  : MonoBehaviour
{
    public float level;
    private Rigidbody2D rigdBody; //刚体
    private float speed;
    private bool fromPlayer; //自己或者敌人的

    public BulletType bulletType;   //子弹类型

    private bool isTrack = false;  //此子弹是否为追踪子弹，
    private Transform target;   //目标物体，追踪子弹使用
    public GameObject bulletEffect; //子弹击中对方后的特效  基础子弹特有的
    public float penetratePrower =1;   //穿透能力
    private void Awake()
    {
        rigdBody = GetComponent<Rigidbody2D>();
        // Default lifetime. Later Destroy calls with shorter delays end it sooner, since the first
        // timer to expire removes it.
        Destroy(this.gameObject, 6);    //子弹的存在时间
    }

    private void FixedUpdate()
    {
        if (isTrack == true)
        {
            BombMove();
        }
    }


    public void setFromWhich(bool fromPlayer)
    {
        this.fromPlayer = fromPlayer;
    }

    public void setSpeed(Vector2 sV)
    {
        rigdBody.velocity = sV;
    }


    /// <summary>
    /// 炸弹类
    /// </summary>
    /// <param name="targetGo"></param>
    public void BulletBomb(Transform targetGo, float bulletSpeed)
    {
        this.target = targetGo;
        speed = bulletSpeed;
        isTrack = true;     //激活追踪功能
        // With the 6-second timer from Awake also pending, a bomb lasts 1.8 seconds.
        Destroy(this.gameObject, 1.8f);    //子弹的存在时间
    }

    private void BombMove()
    {
        if (target == null)
        {
            return;
        }
        // Steps at most speed*3 local units per physics step toward the target, e.g. 6 units for
        // speed 2.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, target.transform.localPosition, speed*3);
        CircleCollider2D colli = GetComponent<CircleCollider2D>();

        // Grows the blast by 0.8 per step while the radius is at most 50, so it stops just past 50
        // (49.6 becomes 50.4). A CircleCollider2D is required.
        if (colli.radius <= 50)
        {
            colli.radius += 0.8f;       //爆炸效果变大
        }
    }

    public void BulletCut(float angle, float enemyface)
    {
        // The angle's sign follows enemyface, e.g. angle 30 gives z -30 for enemyface 1 and z 30
        // for enemyface -1.
        Vector3 ang = new Vector3(0, 0, angle * (-enemyface));
        RectTransform own = GetComponent<RectTransform>();
        own.eulerAngles = ang;
        Destroy(this.gameObject,0.8f) ;
    }

    //击中效果
    void ShowEffect(Collider2D collider ,bool isDestoryBullet = true)
    {
        // The effect is spawned at the hit collider's local position inside mapLayer, with the hit
        // sound.
        GameObject bulletEf = Instantiate(bulletEffect);
        bulletEf.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
        bulletEf.transform.localPosition = collider.transform.localPosition;
        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBaseHit, false);
        if (isDestoryBullet)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (fromPlayer)
        {
            //我发射的
            if (collider.tag == TankConstDefine.enemyTag)
            {
                EnemyTank enemy = collider.gameObject.GetComponent<EnemyTank>();
                // The bullet survives while its power exceeds the enemy's resistance, losing that
                // resistance each time: power 3 against resistance 1 passes with 2, then with 1,
                // then stops on the third hit. Damage is applied in every case.
                if (penetratePrower > enemy.resistance)     //对于某些坦克是可以穿过的
                {
                    ShowEffect(collider, false);
                    penetratePrower -= enemy.resistance;
                }
                else
                {
                    ShowEffect(collider);
                }
                enemy.hurt(level);
            }
            // A player bullet that touches an object with this name destroys it and keeps flying.
            if (collider.name == "Bullet_Nomall(Clone)")
            {
                ShowEffect(collider, false);
                Destroy(collider.gameObject);
            }

        }
        else
        {

            //敌人发射的
            switch (bulletType)
            {
                case BulletType.Normal:
                    if (collider.tag == TankConstDefine.playerTag)
                    {
                        PlayerAttack.instance.BeatBack(gameObject.transform.localPosition, 1);      //击退功能
                        PlayerInfo.instance.hurt(level);
                        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBaseHit, false);
                        ShowEffect(collider);
                    }
                    if (collider.tag == TankConstDefine.baseTag)
                    {
                        // BaseHp is held as text. It is read with getfloat, reduced by level and
                        // written back with a trailing "|".
                        TankGameCtrl.instance.BaseHp = TankGameCtrl.instance.getfloat(TankGameCtrl.instance.BaseHp) - level + "|";
                        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioBaseHit, false);
                        TankGameCtrl.instance.ToShowWarning("伙伴受到攻击,危险！！", 1);      //伙伴受到攻击提示
                        ShowEffect(collider);
                    }
                    break;
                // Cut and Bomb knock the player back harder and take a fixed 1 from the base
                // instead of level. They show no effect and are not destroyed here, so they can
                // hit several colliders until their timer ends.
                case BulletType.Cut:   //砍击敌人
                case BulletType.Bomb:  //炸弹爆炸影响
                    if (collider.tag == TankConstDefine.playerTag)
                    {
                        PlayerAttack.instance.BeatBack(gameObject.transform.localPosition, 3.5f);      //击退功能
                        PlayerInfo.instance.hurt(level);
                    }
                    if (collider.tag == TankConstDefine.baseTag)
                    {
                        TankGameCtrl.instance.BaseHp = TankGameCtrl.instance.getfloat(TankGameCtrl.instance.BaseHp) - 1 + "|";
                        TankGameCtrl.instance.ToShowWarning("伙伴受到攻击,危险！！", 1);//伙伴受到攻击提示
                    }
                    break;
                default:
                    break;
            }
        }

    }

}
