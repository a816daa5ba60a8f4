/*
 * Drives one obstacle, pickup or projectile on the fly screen. While the game runs it slides the
 * object along its local right axis. On each enable it adds behaviour chosen from enemyType: a
 * vertical DOTween loop, a coroutine that spawns bullets, or a warning followed by a huozhu child.
 * Trigger contacts become calls on the FlyPlayerController singleton: death, score, shield or
 * speed-up. Defeated or off-screen enemies go back to EnemyBorn's pool through ReturnPool, and
 * bullets and non-enemy objects are destroyed instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Plugins;

public class EnemyMove : MonoBehaviour
{
    public EnemyType enemyType;
    public float Speed = 2f;
    public string addScore = "80|";

    //防止多次吃敌人
    private bool enemyIsAlive = true;
    /// <summary>
    /// Set only on objects MakeBullet spawns. Such bullets are destroyed rather than pooled, vanish
    /// without score when the attack or shield hits them, and skip EnemyAttack.
    /// </summary>
    private bool isBullet;

    #region   death
    //死亡特效
    public GameObject deathEffect;

    #endregion

    #region  bullet

    private GameObject bullet;

    #endregion

    #region    bighuoZhu

    private GameObject huoZhu;

    #endregion

    public ObjectType objectType;

    //声音片段
    public AudioClip audioYuJing;
    public AudioClip audioHuoZhu;
    public AudioClip audioZiDan;

    void Start()
    {
        Init();
    }
    /// <summary>
    /// On the first activation Unity calls OnEnable and then Start, so Init runs twice. It kills
    /// the previous tweens and coroutines first, so the second run replaces the first instead of
    /// stacking.
    /// </summary>
    private void OnEnable()
    {
        Init();
    }

    #region move

    private Sequence sq;
    private Tweener move2;
    #endregion

    private void Init()
    {
        //enemyIsAlive  是否能吃
        enemyIsAlive = true;
        //停止一切协程
        StopAllCoroutines();
        sq.Kill();
        move2.Kill();
        sq = DOTween.Sequence();
        switch (enemyType)
        {
            case EnemyType.Enemy1:
                {

                }
                break;
            case EnemyType.Enemy2:
                {
                    // Integer overload, so the result is 0 or 1. A 1 starts the loop upward to y
                    // 315 with 3.5 s legs, and a 0 starts it downward to y -330 with 3 s legs.
                    int random = (int)Random.Range(0, 2);
                    //上和下 1
                    if (random > 0)
                    {
                        move2 = transform.DOLocalMoveY(315, 3.5f).SetEase(Ease.Flash);
                        sq.Append(move2);
                        move2 = transform.DOLocalMoveY(-330, 3.5f).SetEase(Ease.Flash);
                        sq.Append(move2);
                        sq.SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Flash);
                    }
                    else
                    {
                        move2 = transform.DOLocalMoveY(-330, 3f).SetEase(Ease.Flash);
                        sq.Append(move2);
                        move2 = transform.DOLocalMoveY(315, 3f).SetEase(Ease.Flash);
                        sq.Append(move2);
                        sq.SetLoops(-1, LoopType.Yoyo);
                    }
                }
                break;
            case EnemyType.Enemy3:
                Fire();
                break;
            case EnemyType.Enemy4:
                BigFire();
                break;
        }
    }

    void Update()
    {
        //游戏在运行
        if (FlyPlayerController.Instance.gameStates == GameStates.Run)
        {
            if (enemyIsAlive)
            {
                transform.Translate(Vector3.right * Speed * Time.deltaTime);
            }
        }
        //超出最大范围或游戏结束时销毁
        if (transform.localPosition.x < -2274f || FlyPlayerController.Instance.gameStates == GameStates.Stop)
        {
            // Only pooled enemies are recycled; bullets and pickups have no pool slot and are
            // destroyed. Entering Stop clears every such object on its next frame.
            if (objectType == ObjectType.Enemy && isBullet == false)
            {
                ReturnPool();
            }
            else
            {
                Destroy(gameObject);
            }

        }
    }
    /// <summary>
    /// Each branch below matches one collider name with one objectType. Defeated enemies are
    /// ignored from here on while they fade.
    /// </summary>
    private void OnTriggerEnter(Collider init)
    {
        //防止重复吃，在协程中吃到东西后代码执行
        if (!enemyIsAlive)
        {
            return;
        }
        if (FlyPlayerController.Instance.gameStates == GameStates.Run)
        {
            //角色吃到障碍物
            if (init.name == "Player" && objectType == ObjectType.Enemy)
            {
                // Started on the controller, so the death sequence keeps running even if this
                // object is pooled or destroyed.
                FlyPlayerController.Instance.StartCoroutine(FlyPlayerController.Instance.Death());
                if (isBullet == false)
                {
                    EnemyAttack();
                }
            }
            //角色吃奖励
            if (init.name == "Player" || init.name == "fanghuzhao")
            {
                if (objectType == ObjectType.Reward)
                {
                    FlyPlayerController.Instance.AddScore(addScore);
                    Destroy(gameObject);
                }
            }
            //普通敌人被攻击
            if (init.name == "Attack" && objectType == ObjectType.Enemy && enemyType != EnemyType.Enemy4)
            {
                // Enemy4 is excluded above, so neither the attack nor the shield can defeat it. A
                // bullet hit here is simply removed with no score.
                if (isBullet == true)
                {
                    Destroy(gameObject);
                    return;
                }
                FlyPlayerController.Instance.AddScore(addScore);
                enemyIsAlive = false;
                EnemyDeath();
                StopAllCoroutines();
            }
            // The shield defeats ordinary enemies like the attack does but leaves their coroutines
            // running. MakeBullet still stops because enemyIsAlive is now false.
            if (init.name == "fanghuzhao" && objectType == ObjectType.Enemy && enemyType != EnemyType.Enemy4)
            {
                if (isBullet == true)
                {
                    Destroy(gameObject);
                    return;
                }
                FlyPlayerController.Instance.AddScore(addScore);
                enemyIsAlive = false;
                EnemyDeath();
            }
            //盾牌碰撞
            if (init.name == "Player" && objectType == ObjectType.Protect)
            {
                FlyPlayerController.Instance.GetProtect();
                FlyPlayerController.Instance.AddScore(addScore);
                Destroy(gameObject);
            }
            if (init.name == "fanghuzhao" && objectType == ObjectType.Protect)
            {
                // A shield pickup touched by the active shield restarts the shield at once through
                // UseProtect instead of going to the button.
                FlyPlayerController.Instance.UseProtect();
                FlyPlayerController.Instance.AddScore(addScore);
                Destroy(gameObject);
            }
            //加速
            if (init.name == "Player" || init.name == "fanghuzhao")
            {
                if (objectType == ObjectType.Accelerate)
                {
                    FlyPlayerController.Instance.Accelerate();
                    FlyPlayerController.Instance.AddScore(addScore);
                    Destroy(gameObject);
                }
            }
        }
    }
    private void EnemyDeath()
    {
        // The added Rigidbody lets physics throw the enemy up 4 and right 2 units per second,
        // since Update no longer moves it. ReturnPool removes the Rigidbody so a reused object
        // starts without one.
        Rigidbody rig = gameObject.AddComponent<Rigidbody>();
        //让敌人飞起来
        rig.velocity = Vector3.up * 4f;
        rig.velocity += Vector3.right * 2f;
        Image image = GetComponentInChildren<Image>();
        image.DOColor(new Color(1, 1, 1, 0), 1f);
        GameObject go = Instantiate(deathEffect);
        go.transform.SetParent(transform, false);
        go.transform.localPosition = new Vector3(0, 0, 0);
        //延迟销毁
        Invoke("ReturnPool", 1f);
    }

    /// <summary>
    /// Tweens and coroutines stop and enemyIsAlive clears before the object is listed in enemyPool
    /// and deactivated. Resetting enemyType means the spawner must set a type again for Init to add
    /// movement. The image alpha goes back to 1 after the fade in EnemyDeath.
    /// </summary>
    void ReturnPool()
    {
        StopAllCoroutines();
        sq.Kill();
        enemyIsAlive = false;
        enemyType = EnemyType.Enemy1;
        move2.Kill();
        Rigidbody rig = gameObject.GetComponent<Rigidbody>();
        if (rig != null)
        {
            Destroy(rig);
        }
        EnemyBorn.instance.enemyPool.Add(gameObject.GetComponent<RectTransform>());
        gameObject.SetActive(false);
        Image image = GetComponentInChildren<Image>();
        image.DOColor(new Color(1, 1, 1, 1f), 0.1f);
    }

    #region 子弹和霍猪
    public void Fire()
    {
        StartCoroutine(MakeBullet());
    }

    /// <summary>
    /// Loads the Fly/Bullet prefab once per coroutine and fires every 1.5 s while this enemy is
    /// alive. Leaving Run ends the loop for good; it does not resume when Run returns.
    /// </summary>
    IEnumerator MakeBullet()
    {
        bullet = Resources.Load("Fly/Bullet") as GameObject;
        RectTransform bull = bullet.GetComponent<RectTransform>();
        while (enemyIsAlive == true)
        {
            yield return new WaitForSeconds(1.5f);
            if (FlyPlayerController.Instance.gameStates != GameStates.Run)
            {
                yield break;
            }
            RectTransform Go = Instantiate(bull);
            Go.SetParent(transform.parent, false);
            Go.localPosition = new Vector3(transform.localPosition.x - 80, transform.localPosition.y, 0);
            EnemyMove EM = Go.GetComponent<EnemyMove>();
            // For example, a shooter with Speed 6 fires bullets at 6 + 2 = 8.
            EM.Speed = Speed + Speed / 3;
            EM.isBullet = true;

            FlyPlayerController.Instance.playAudio(audioZiDan);
        }
    }

    #endregion

    #region bigHuo
    /// <summary>
    /// 霍猪
    /// </summary>
    public void BigFire()
    {
        StartCoroutine(MakeHuoZhu());
    }

    IEnumerator MakeHuoZhu()
    {
        huoZhu = Resources.Load("Fly/huozhu") as GameObject;
        RectTransform HZ = huoZhu.GetComponent<RectTransform>();
        StartCoroutine(FireWarning());
        // The warning comes first, and the delay shrinks as Speed grows: Speed 4 gives 1 +
        // 10/5*0.5 = 2 s, Speed 14 gives 1 s, and Speed 24 gives 0.
        yield return new WaitForSeconds(1 + (14 - Speed) / 5 * 0.5f);
        RectTransform Go = Instantiate(HZ);
        Go.SetParent(transform, false);
        Go.localPosition = new Vector3(23, 0, 0);

        FlyPlayerController.Instance.playAudio(audioHuoZhu);
    }
    /// <summary>
    /// 预警出现
    /// </summary>
    /// <returns></returns>
    IEnumerator FireWarning()
    {
        GameObject warning = Resources.Load("Fly/warning") as GameObject;
        yield return new WaitForSeconds(0);
        RectTransform FW = warning.GetComponent<RectTransform>();
        RectTransform Go = Instantiate(FW);
        Go.SetParent(transform.parent, false);
        Go.localPosition = new Vector3(-808f, transform.localPosition.y, -20);
        Go.GetComponent<FlyWarning>().enemy = gameObject;

        FlyPlayerController.Instance.playAudio(audioYuJing);
    }
    #endregion

    private void EnemyAttack()
    {
        transform.DORotate(new Vector3(0, 180, 359), 0.5f, RotateMode.FastBeyond360);
    }
}
