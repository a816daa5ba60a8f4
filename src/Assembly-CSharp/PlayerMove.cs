/*
 * Moves the player from joystick input, scrolls the map to follow it, runs a timed speed boost,
 * and keeps the player drawn in front of or behind nearby enemies and bases. Awake subscribes to
 * the joystick's move event and caches the map layer, rigidbody, shoot point and speed tip from
 * TankGameCtrl, so TankGameCtrl.instance must exist before it runs. Each joystick event sets the
 * rigidbody's velocity. Update moves the map and, while a boost is active, counts it down until
 * ReductionSpeed restores the initial speed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class PlayerMove : MonoBehaviour
{
    #region 变量
    public static PlayerMove instance;

    private Transform speedTips;//移动速度提示
    private Text speedTipsText;//移动速度提示文字

    //玩家坦克移动方向
    Vector3 tankeDir = new Vector3(1, 0, 0);
    /// <summary>
    /// The last applied direction. Each input blends 30% of the way from it toward the new
    /// direction, which smooths turns.
    /// </summary>
    Vector3 oldTankeDir = new Vector3(1, 0, 0);

    /// <summary>
    /// Overwritten with initialSpeed in Awake.
    /// </summary>
    private float speed = 10;

    public float initialSpeed = 6;//初速度

    bool SpeedAdding;//是否移速buff中
    public float addSpeed = 3;//加速后的新增速度
    public float propSpeedKeepTiems = 5;//加速持续时间
    /// <summary>
    /// Counts down during a boost. It is reset to propSpeedKeepTiems when the boost ends or is
    /// picked up again.
    /// </summary>
    float propSpeedKeepTimer = 5;
    /// <summary>
    /// 射击点坐标
    /// </summary>
    public Transform shootPos;
    /// <summary>
    /// 玩家边距
    /// </summary>
    public float gap = 10;

    private Transform mapLayer;

    private Rigidbody2D playerRigidbody;

    bool isInJump;
    /// <summary>
    /// 是否在跳跃（IN 跳跃）
    /// </summary>
    public bool moveInJump
    {
        get
        {
            return isInJump;
        }
    }
    Eat_JoyStick js;

    #endregion
    void Awake()
    {
        instance = this;
        js = FindObjectOfType<Eat_JoyStick>();
        js.OnJoyStickTouchMove += OnJoyStickMove;
        mapLayer = TankGameCtrl.instance.mapLayer;
        playerRigidbody = GetComponent<Rigidbody2D>();
        shootPos = transform.Find("shootPos");
        speedTips = TankGameCtrl.instance.UILayer.transform.Find("PropSpeedTips");
        speedTipsText = speedTips.transform.Find("Text").GetComponent<Text>();
        speed = initialSpeed;
    }

    void Update()
    {
        //让地图动起来
        if ((mapLayer.localPosition.y <= 420) 
            && ( mapLayer.localPosition.y >= -420) 
            )
        {
            // While the map's local y is within ±420, it shifts opposite to the player's world y,
            // scaled by 1.2. Outside that range it keeps moving only while the player's local y is
            // within ±420. Example: a player world y of 2 moves the map down 2.4 units that frame.
            mapLayer.localPosition = new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y - this.transform.position.y * 1.2f);
        }
        else
        {
            if (this.transform.localPosition.y <= 420
             && this.transform.localPosition.y >= -420)
            {
                mapLayer.localPosition = new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y - this.transform.position.y * 1.2f);
            }
        }

        if (SpeedAdding)
        {
            SpeedControl();
        }
    }

    void SpeedControl()
    {
        propSpeedKeepTimer -= Time.deltaTime;
        // Shows the remaining seconds truncated plus one, e.g. 3.4 s shows 4. At 0 it ends the
        // boost, resets the timer and restores the initial speed.
        speedTipsText.text = ((int)propSpeedKeepTimer +1).ToString();
        if (propSpeedKeepTimer <= 0)
        {
            SpeedAdding = false;
            propSpeedKeepTimer = propSpeedKeepTiems;
            ReductionSpeed();
        }
    }
    
    private void OnTriggerStay2D(Collider2D collider)
    {
        // If the enemy is more than 7 units higher, the player moves to just after it among the
        // siblings, so the player draws on top. If the enemy is more than 7 units lower, the
        // player moves to just before it. Within 7 units the order is left unchanged.
        if (collider.tag == TankConstDefine.enemyTag)
        {
            if ((collider.transform.localPosition.y - this.transform.localPosition.y)
                > 7f)
            {
                this.transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if((collider.transform.localPosition.y - this.transform.localPosition.y) 
                < -7f)
            {
                this.transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
        // Bases use the same rule, with the player's y lowered by 33 before comparing.
        if (collider.tag == TankConstDefine.baseTag)
        {
            if ((collider.transform.localPosition.y - (this.transform.localPosition.y - 33.0f))
                > 7f)
            {
                this.transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if ((collider.transform.localPosition.y - (this.transform.localPosition.y - 33.0f))
                < -7f)
            {
                this.transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
    }

    /// <summary>
    /// 摇杆控制角色移动
    /// </summary>
    /// <param name="vec"></param>
    private void OnJoyStickMove(Vector2 vec)
    {
        // Input is ignored while the player is dead or the stick is centred.
        if (!PlayerInfo.instance.isAlive)
        {
            return;
        }
        if ((vec.x == 0) && (vec.y == 0))
        {
            return;
        }
        // Example: old direction (1,0) and input (0,1) give (0.7, 0.3). This is not normalized, so
        // speed is briefly lower during a turn.
        tankeDir = Vector3.Lerp(oldTankeDir, Vector3.Normalize(vec), 0.3f);
        // Pushing left mirrors the sprite horizontally.
        if (vec.x < 0)
        {
            GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }

        playerRigidbody.velocity = new Vector2(tankeDir.x, tankeDir.y) * speed;
        oldTankeDir = tankeDir;
    }

    public Vector3 TankeDir { 
        get 
        {
            return tankeDir;
        } 
    }

    /// <summary>
    /// 增加速度
    /// </summary>
    public void PropAddSpeed()
    {
        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioSpeed, false);
        // A pickup during an active boost only restarts the timer. Speed is added once, so boosts
        // do not stack.
        if (SpeedAdding)
        {
            propSpeedKeepTimer = propSpeedKeepTiems;
        }
        else
        {
            speed += addSpeed;
            speedTips.gameObject.SetActive(true);
            SpeedAdding = true;
        }
    }

    /// <summary>
    /// Also called from PlayerInfo.RefreshPlayer. It leaves SpeedAdding and the timer untouched.
    /// </summary>
    public void ReductionSpeed()
    {
        speed = initialSpeed;
        speedTips.gameObject.SetActive(false);
    }
}
