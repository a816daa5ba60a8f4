/*
 * Spawns enemies and pickups for the flying game on timers and raises the difficulty over time.
 * InvokeRepeating drives the spawn wrappers, which call Born (reusing instances from a pool of 12
 * filled in Start) or BornProp (instantiating a copy). Both spawn only while FlyPlayerController
 * reports Run. ChangeSpeed raises difficultyLevel, shortens intervals down to their minimums and
 * adds to addSpeed, which every new spawn gets on top of its base speed; AgainIEC then reschedules
 * enemy spawns with the new intervals. RunBegin resets all of this through CleanAddSpeed before
 * scheduling the first spawns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EnemyBorn : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the spawner before their Start runs.
    /// </summary>
    public static EnemyBorn instance;

    public RectTransform enemy;
    public RectTransform reward;
    public RectTransform protect;
    public RectTransform accelerate;

    public List<RectTransform> enemyPool = new List<RectTransform>();

    /// <summary>
    /// Filled in Start; Born picks its sprite from here by enemy type.
    /// </summary>
    private Sprite[] enemySp = new Sprite[5];

    /// <summary>
    /// Extra speed added to each spawned object. ChangeSpeed raises it up to MaxAddSpeed, and
    /// EatAccelerate raises it temporarily.
    /// </summary>
    private float addSpeed;
    public float enemy1FirstBornTime;
    public float enemy2FirstBornTime = 8f;
    public float enemy3FirstBornTime = 15f;
    public float enemy4FirstBornTime = 16f;
    public float rewardFirstBornTime = 5f;
    public float protectFirstBornTime = 6f;
    public float accelerateFirstBornTime = 7f;
    public float enemy1IntervalTime = 5f;
    public float enemy2IntervalTime = 8f;
    public float enemy3IntervalTime = 14.5f;
    public float enemy4IntervalTime = 15.5f;
    public float rewardIntervalTime = 9f;
    public float protectIntervalTime = 12f;
    public float accelerateIntervalTime = 14f;

    /// <summary>
    /// Inspector interval values captured in Start, so CleanAddSpeed can restore them after
    /// ChangeSpeed has shortened them.
    /// </summary>
    private float firstEIT1;
    private float firstEIT2;
    private float firstEIT3;
    private float firstEIT4;
    private float firstRIT;
    private float firstPIT;
    private float firstAIT;

    public float EnemyLess1BornTime;
    public float EnemyLess2BornTime;
    public float EnemyLess3BornTime;
    public float EnemyLess4BornTime;
    public float Enemy1MinTime;
    public float Enemy2MinTime;
    public float Enemy3MinTime;
    public float Enemy4MinTime;
    public float EachAddSpeed;
    public float MaxAddSpeed;

    /// <summary>
    /// Starts at 1. Enemy type 3 joins above level 3 and type 4 above level 5, and level 5 exactly
    /// reschedules the pickups.
    /// </summary>
    private int difficultyLevel = 1;

    public MapMove map1;
    public MapMove map2;
    public float accelerateAddSpeed;
    public float accelerateKeepTime;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        firstEIT1 = enemy1IntervalTime;
        firstEIT2 = enemy2IntervalTime;
        firstEIT3 = enemy3IntervalTime;
        firstEIT4 = enemy4IntervalTime;
        firstRIT = rewardIntervalTime;
        firstPIT = protectIntervalTime;
        firstAIT = accelerateIntervalTime;
        // Pre-creates 12 inactive enemies under this spawner; Born takes its enemies from this
        // list.
        for (int i = 0; i < 12; i++)
        {
            RectTransform enemyPr = Instantiate(enemy);
            enemyPr.SetParent(transform, false);
            enemyPr.gameObject.SetActive(false);
            enemyPool.Add(enemyPr);
        }
        #region 敌人Sprite设置
        enemySp[0] = JhUtils.getMonseterModel("16");
        enemySp[1] = JhUtils.getMonseterModel("22");
        enemySp[2] = JhUtils.getMonseterModel("34");
        enemySp[3] = JhUtils.getMonseterModel("68");
        enemySp[4] = JhUtils.getMonseterModel("97");
        #endregion
    }

    RectTransform GetEnemyPr()
    {
        
        // Takes the first pooled enemy and removes it from the list; an empty pool makes the index
        // throw.
        RectTransform rt = enemyPool[0];
        enemyPool.RemoveAt(0);
        return rt;
    }

    public void RunBegin()
    {
        // Resetting first means ObjectFirstBorn schedules with the initial intervals. CancelInvoke
        // without a name also drops a pending EnemySpeedDown.
        CleanAddSpeed();
        CancelInvoke();
        StopAllCoroutines();
        ObjectFirstBorn();
    }

    /// <summary>
    /// Cancels only enemy spawns; the pickup timers keep running.
    /// </summary>
    public void StopIEC()
    {
        CancelInvoke("Enemy1Born");
        CancelInvoke("Enemy2Born");
        CancelInvoke("Enemy3Born");
        CancelInvoke("Enemy4Born");
    }
    public void AgainIEC()
    {
        StopIEC();//先进行一次全停止，然后调用重新运行的方法
        // InvokeRepeating keeps the interval it was started with, so changed interval fields take
        // effect only once spawns are rescheduled here.
        ObjectKeepBorn();
    }

    public void Born(RectTransform RT, int enemyType)
    {
        if (FlyPlayerController.Instance.gameStates == GameStates.Run)
        {
            // Float range for y; the int overload used for x returns -100 to 299.
            float randNumberY = Random.Range(-315f, 315f);
            float randNumberX = Random.Range(-100, 300);
            RectTransform newRT = GetEnemyPr();
            Image image = newRT.GetComponent<Image>();
            // Types 1, 3 and 4 start at x 0; type 2 replaces this with the random x.
            newRT.localPosition = new Vector3(0, randNumberY, 0);
            EnemyMove eMove = newRT.GetComponent<EnemyMove>();

            float randSprite;
            switch (enemyType)
            {
                case 1:
                    // The int overload gives 0 or 1, picking either sprite at equal odds.
                    randSprite = Random.Range(0, 2);
                    if (randSprite == 0)
                    {
                        image.overrideSprite = enemySp[0];
                    }
                    else
                    {
                        image.overrideSprite = enemySp[1];
                    }
                    eMove.enemyType = EnemyType.Enemy1;
                    eMove.Speed = 4.5f;
                    break;
                case 2://向Player靠近的一类怪
                    newRT.localPosition = new Vector3(randNumberX, randNumberY, 0);
                    image.overrideSprite = enemySp[2];
                    eMove.enemyType = EnemyType.Enemy2;
                    eMove.Speed = 4.2f;
                    break;
                case 3:
                    image.overrideSprite = enemySp[3];
                    eMove.enemyType = EnemyType.Enemy3;
                    eMove.Speed = 3.8f;
                    break;
                case 4:
                    image.overrideSprite = enemySp[4];
                    eMove.enemyType = EnemyType.Enemy4;
                    eMove.Speed = 3.6f;
                    break;
            }

            // Resets to the chosen sprite's native size, then scales to 80% before the collider is
            // fitted.
            image.SetNativeSize();
            image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.8f, image.rectTransform.sizeDelta.y * 0.8f);
            ChangeEnemyCollider(eMove, image);
            // Adds the difficulty speed on top of the type's base; for example, type 1 with
            // addSpeed 1 moves at 5.5.
            eMove.Speed += addSpeed;
            newRT.gameObject.SetActive(true);
        }
    }

    public void BornProp(RectTransform RT, int propType)
    {
        if (FlyPlayerController.Instance.gameStates == GameStates.Run)
        {
            float randNumberY = Random.Range(-315f, 315f);
            // Pickups are fresh copies of RT rather than pooled instances.
            RectTransform newRT = Instantiate(RT);
            newRT.SetParent(transform, false);
            newRT.localPosition = new Vector3(0, randNumberY, 0);
            EnemyMove eMove = newRT.GetComponent<EnemyMove>();
            Image image = newRT.GetComponentInChildren<Image>();
            switch (propType)
            {
                case 1:
                    image.overrideSprite = JhUtils.getWuPiIcon("1",false);
                    eMove.Speed = 4.2f;
                    eMove.addScore = "200|";
                    eMove.objectType = ObjectType.Reward;
                    break;
                case 2:
                    image.overrideSprite = JhUtils.getWuPiIcon("5", false); 
                    eMove.Speed = 4.0f;
                    eMove.addScore = "100|";
                    eMove.objectType = ObjectType.Protect;
                    break;
                case 3:
                    image.overrideSprite = JhUtils.getWuPiIcon("4", false);
                    eMove.Speed = 4.4f;
                    eMove.addScore = "100|";
                    eMove.objectType = ObjectType.Accelerate;
                    break;
            }

            eMove.Speed += addSpeed;
        }
    }

    void ChangeEnemyCollider(EnemyMove EM,Image img)
    {
        // Only objects whose objectType is Enemy get their 3D BoxCollider resized, to 70% of the
        // image width and 80% of its height.
        if (EM.objectType == ObjectType.Enemy)
        {
            EM.gameObject.GetComponent<BoxCollider>().size = new Vector3(img.rectTransform.sizeDelta.x*0.7f,img.rectTransform.sizeDelta.y*0.8f,10);
        }
    }

    public void ObjectFirstBorn()
    {
        // Only types 1 and 2 and the three pickups start here; types 3 and 4 are added by
        // ObjectKeepBorn once the difficulty allows.
        InvokeRepeating("Enemy1Born", enemy1FirstBornTime, enemy1IntervalTime);
        InvokeRepeating("Enemy2Born", enemy2FirstBornTime, enemy2IntervalTime);
        InvokeRepeating("RewardBorn", rewardFirstBornTime, rewardIntervalTime);
        InvokeRepeating("ProtectBorn", protectFirstBornTime, protectIntervalTime);
        InvokeRepeating("AccelerateBorn", accelerateFirstBornTime, accelerateIntervalTime);
    }

    public void ObjectKeepBorn()
    {
        // Each interval also serves as the first delay, so after rescheduling no spawn comes
        // sooner than one interval.
        InvokeRepeating("Enemy1Born", enemy1IntervalTime, enemy1IntervalTime);
        InvokeRepeating("Enemy2Born", enemy2IntervalTime, enemy2IntervalTime);
        if (difficultyLevel > 3)
        {
            InvokeRepeating("Enemy3Born", enemy3IntervalTime, enemy3IntervalTime);
        }
        if (difficultyLevel > 5)
        {
            InvokeRepeating("Enemy4Born", enemy4IntervalTime, enemy4IntervalTime);
        }
    }

    void Enemy1Born()
    {
        Born(enemy, 1);
    }

    void Enemy2Born()
    {
        Born(enemy, 2);
    }

    void Enemy3Born()
    {
        Born(enemy, 3);
    }

    void Enemy4Born()
    {
        Born(enemy, 4);
    }

    void RewardBorn()
    {
        BornProp(reward, 1);
    }

    void ProtectBorn()
    {
        BornProp(reward, 2);
    }

    void AccelerateBorn()
    {
        BornProp(reward, 3);
    }

    public void ChangeSpeed()
    {
        difficultyLevel++;
        
        enemy1IntervalTime -= EnemyLess1BornTime;
        enemy2IntervalTime -= EnemyLess2BornTime;
        
        if (difficultyLevel > 3)
        {
            enemy3IntervalTime -= EnemyLess3BornTime;
        }
        // At level 5 the pickups are rescheduled faster. With the default fields, reward spawns
        // after 4 s and then every 5 s, protect after 2 s and then every 6 s, and accelerate at
        // once and then every 6 s.
        if (difficultyLevel == 5)
        {
            CancelInvoke("RewardBorn");
            CancelInvoke("ProtectBorn");
            CancelInvoke("AccelerateBorn");
            InvokeRepeating("RewardBorn", rewardFirstBornTime-1f, rewardIntervalTime-4);
            InvokeRepeating("ProtectBorn", protectFirstBornTime-4f, protectIntervalTime-6);
            InvokeRepeating("AccelerateBorn", accelerateFirstBornTime-7f, accelerateIntervalTime-8f);
        }
        if (difficultyLevel > 5)
        {
            enemy4IntervalTime -= EnemyLess4BornTime;
        }

        // Clamps each interval so it never drops below its configured minimum.
        if (enemy1IntervalTime <= Enemy1MinTime)
        {
            enemy1IntervalTime = Enemy1MinTime;
        }
        if (enemy2IntervalTime <= Enemy2MinTime)
        {
            enemy2IntervalTime = Enemy2MinTime;
        }
        if (enemy3IntervalTime <= Enemy3MinTime)
        {
            enemy3IntervalTime = Enemy3MinTime;
        }
        if (enemy4IntervalTime <= Enemy4MinTime)
        {
            enemy4IntervalTime = Enemy4MinTime;
        }

        addSpeed += EachAddSpeed;

        if (addSpeed >= MaxAddSpeed)
        {
            addSpeed = MaxAddSpeed;
        }

        // Map speed rises by a third of the step and is not capped here.
        map1.speed += EachAddSpeed/3;
        map2.speed += EachAddSpeed/3;
    }

    public void CleanAddSpeed()
    {
        difficultyLevel = 1;
        addSpeed = 0;
        enemy1IntervalTime = firstEIT1;
        enemy2IntervalTime = firstEIT2;
        enemy3IntervalTime = firstEIT3;
        enemy4IntervalTime = firstEIT4;
        rewardIntervalTime = firstRIT;
        protectIntervalTime = firstPIT;
        accelerateIntervalTime = firstAIT;
    }

    int RandomNumber(int MaxNumber)
    {
        // The int overload excludes the maximum, so the result lies from 1 to MaxNumber - 1.
        int r=Random.Range(1, MaxNumber);
        return r;
    }

    public void EatAccelerate()
    {
        // Speeds up objects already spawned and, through addSpeed, any spawned during the boost;
        // EnemySpeedDown takes the same amount back after accelerateKeepTime.
        EnemyMove[] enemys = GetComponentsInChildren<EnemyMove>();
        for (int i = 0; i < enemys.Length; i++)
        {
            enemys[i].Speed += accelerateAddSpeed;
        }
        addSpeed += accelerateAddSpeed;
        map1.Accelerate(accelerateAddSpeed,accelerateKeepTime);
        map2.Accelerate(accelerateAddSpeed, accelerateKeepTime);
        Invoke("EnemySpeedDown", accelerateKeepTime);
    }

    void EnemySpeedDown()
    {
        // Objects spawned during the boost got the extra speed through addSpeed, so they lose it
        // here as well.
        EnemyMove[] enemys = GetComponentsInChildren<EnemyMove>();
        for (int i = 0; i < enemys.Length; i++)
        {
            enemys[i].Speed -= accelerateAddSpeed;
        }
        addSpeed -= accelerateAddSpeed;
    }
}
