/*
 * Fires the player's bullets along PlayerMove.instance.TankeDir every shootInteval seconds while
 * isShoot is set, the player is alive and the game runs. Bullet damage is scaled by PlayerInfo's
 * FireLevel. BeatBack pushes the player away from a hit point with a short DOTween move. Awake
 * stores the component in the static instance.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 守护者的攻击：按住射击按钮时朝移动方向连续发射子弹；被敌人击中时被击退
/// </summary>
public class PlayerAttack : MonoBehaviour
{
    public static PlayerAttack instance;

    public bool isShoot;                //射击按钮是否按下
    public GameObject bullet;           //子弹预制体
    public float shootInteval = 0.4f;   //射击间隔（秒）
    public float bulletSpeed = 10;      //子弹速度
    public float attack = 1;            //子弹基础伤害，乘以火力等级
    public float beatBackDistance = 20; //击退力度为1时被击退的距离

    private float shootTimer;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // The timer counts down even while not shooting, so a press after a pause fires at once.
        shootTimer -= Time.deltaTime;
        if (!isShoot || !PlayerInfo.instance.isAlive || TankGameCtrl.instance.gameStates != GameStates.Run)
        {
            return;
        }
        if (shootTimer <= 0)
        {
            shootTimer = shootInteval;
            Shoot();
        }
    }

    /// <summary>
    /// 从射击点朝坦克当前方向发射一颗子弹
    /// </summary>
    void Shoot()
    {
        Vector3 dir = Vector3.Normalize(PlayerMove.instance.TankeDir);
        GameObject go = Instantiate(bullet);
        go.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
        go.transform.position = PlayerMove.instance.shootPos.position;
        //子弹朝向飞行方向
        float angle = Vector3.Angle(Vector3.right, dir);
        // The angle is 0 to 180 from the right axis, so it is negated when aiming down: dir (0,-1)
        // gives -90.
        go.transform.eulerAngles = new Vector3(0, 0, dir.y < 0 ? -angle : angle);
        Bullet bul = go.GetComponent<Bullet>();
        bul.level = attack * PlayerInfo.instance.FireLevel;
        bul.setFromWhich(true);
        bul.setSpeed((Vector2)dir * bulletSpeed);
    }

    /// <summary>
    /// 击退：从被击中的位置向外推开
    /// </summary>
    /// <param name="pos">击中点（地图坐标）</param>
    /// <param name="force">击退力度</param>
    public void BeatBack(Vector3 pos, float force)
    {
        Vector3 dir = Vector3.Normalize(transform.localPosition - pos);
        // The push length is force times beatBackDistance, covered in 0.2 seconds; e.g. force 1.5
        // moves 30 units.
        transform.DOLocalMove(transform.localPosition + dir * force * beatBackDistance, 0.2f);
    }
}
