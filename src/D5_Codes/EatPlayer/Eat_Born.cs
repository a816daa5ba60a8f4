/*
 * Spawns enemies and pickup props from one side on timers. BeginBorn sets up one InvokeRepeating
 * per enemy tier and per prop kind, and StopBorn cancels them. After each level-up, NextBornGrade
 * pauses spawning, reschedules it and shrinks enemies already running. Each enemy's
 * Eat_EnemyAttribute takes its Grade from the player grade plus a tier offset of 0 to 5, its
 * sprite from that grade, and its facing from bornSide.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Eat_Born : MonoBehaviour {

    public BornSide bornSide;
    public RectTransform enemy;
    public RectTransform accelerateProps;
    public RectTransform scoreProps;
    public RectTransform sizeProps;
    public Transform propsParent;
    public float minusTwoBornTime;
    public float minusTwoSizeRatio;
    public float minusTwoSpeed;

    public float minusOneBornTime;
    public float minusOneSizeRatio;
    public float minusOneSpeed;

    public float sameGradeBornTime;
    public float sameGradeSizeRatio;
    public float sameGradeSpeed;

    public float biggerOneBornTime;
    public float biggerOneSizeRatio;
    public float biggerOneSpeed;

    public float biggerTwoBornTime;
    public float biggerTwoSizeRatio;
    public float biggerTwoSpeed;

    public float biggerThreeBornTime;
    public float biggerThreeSizeRatio;
    public float biggerThreeSpeed;

    /// <summary>
    /// Subtracted from the periods of the three largest tiers and raised by 0.25 after each
    /// scheduling pass, capped at 9, so big enemies repeat sooner after every level-up; nothing in
    /// this class resets it.
    /// </summary>
    float lessBornTime = 2.0f;

    /// <summary>
    /// Scores use the manager's "N|" format, read back with its getInt.
    /// </summary>
    string minusTwoScore = "100|";
    string minusOneScore = "200|";
    string sameGradeScore = "250|";
    string biggerOneScore = "300|";
    string biggerTwoScore = "350|";
    string biggerThreeScore = "400|";

    /// <summary>
    /// CancelInvoke first so a repeated call replaces the schedules instead of stacking a second
    /// set.
    /// </summary>
    public void BeginBorn()
    {
        CancelInvoke();
        BornMananger();
    }

    public void StopBorn()
    {
        StopAllCoroutines();
        CancelInvoke();
    }

    /// <summary>
    /// The enemy sits at x 0 in this spawner's space at a random height in [-450, 450]. Its grade
    /// indexes modelList for the sprite, and GetAttribute then sizes it and adds its trigger
    /// collider.
    /// </summary>
    public void BornEnemy(Eat_EnemyAttribute EEA)
    {
        float pos_y = UnityEngine.Random.Range(-450f, 450f);
        RectTransform RT = Instantiate(enemy);
        RT.SetParent(transform, false);
        RT.localPosition = new Vector3(0,pos_y,0 );
        Eat_EnemyControl EEC = RT.GetComponent<Eat_EnemyControl>();
        Image img = RT.GetComponent<Image>();
        img.overrideSprite = Eat_Mananger.Instance.modelList[EEA.Grade];
        EEC.GetAttribute(EEA);
    }

    void BornGradeMinusTwo2()
    {
        BornEnemy(SetEEA(minusTwoSizeRatio, minusTwoSpeed, 0, minusTwoScore));
    }

    void BornGradeMinusOne2()
    {
        BornEnemy(SetEEA(minusOneSizeRatio, minusOneSpeed, 1, minusOneScore));
    }

    void BornsameGrade2()
    {
        BornEnemy(SetEEA(sameGradeSizeRatio, sameGradeSpeed, 2, sameGradeScore));
    }

    void BornGradebiggerOne2()
    {
        BornEnemy(SetEEA(biggerOneSizeRatio, biggerOneSpeed, 3, biggerOneScore));
    }

    void BornGradebiggerTwo2()
    {
        BornEnemy(SetEEA(biggerTwoSizeRatio, biggerTwoSpeed, 4, biggerTwoScore));
    }

    void BornGradebiggerThree2()
    {
        BornEnemy(SetEEA(biggerThreeSizeRatio, biggerThreeSpeed, 5, biggerThreeScore));
    }

    /// <summary>
    /// Delays and periods are drawn once per call, so each tier keeps one fixed interval until the
    /// next call. Example: with biggerOneBornTime 20 on the first call, the first spawn comes 15 to
    /// 18 s later and then every 13 to 23 s (20 ± 5 minus 2).
    /// </summary>
    void BornMananger()
    {
        InvokeRepeating("BornGradeMinusTwo2", RandomNumber(2, 4f), minusTwoBornTime + RandomNumber(-1, 1));
        InvokeRepeating("BornGradeMinusOne2", RandomNumber(2, 5f), minusOneBornTime + RandomNumber(-1.5f, 1.5f));
        InvokeRepeating("BornsameGrade2", RandomNumber(sameGradeBornTime-3, sameGradeBornTime-1), sameGradeBornTime + RandomNumber(-3f, 3f));
        InvokeRepeating("BornGradebiggerOne2", RandomNumber(biggerOneBornTime-5, biggerOneBornTime-2), biggerOneBornTime + RandomNumber(-5f, 5f)-lessBornTime);
        InvokeRepeating("BornGradebiggerTwo2", RandomNumber(biggerTwoBornTime - 6, biggerTwoBornTime - 3), biggerTwoBornTime + RandomNumber(-7.5f, 7.5f)-lessBornTime);
        InvokeRepeating("BornGradebiggerThree2", RandomNumber(biggerThreeBornTime - 7, biggerThreeBornTime - 4), biggerThreeBornTime + RandomNumber(-10f, 10f)-lessBornTime);

        // Prop periods grow by one second per player grade, read when this runs.
        InvokeRepeating("BornAccelerateProps2", 15f, 15 + Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade));
        InvokeRepeating("BornScoreProps2", 18f, 18 + Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade));
        InvokeRepeating("BornSizeProps2", 23f, 23 + Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade));
        lessBornTime += 0.25f;
        if (lessBornTime >= 9) { lessBornTime = 9; }
    }

    /// <summary>
    /// The grade is read at spawn time, so the same timer yields higher-grade enemies after a
    /// level-up; lookSide is 1 for the left spawner, -1 otherwise.
    /// </summary>
    Eat_EnemyAttribute SetEEA(float sizeRatio,float speed,int GradeRange,string score)
    {
        return new Eat_EnemyAttribute
        {
            sizeRatio = sizeRatio,
            Speed = speed,
            Grade = Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade) + GradeRange,
            score = score,
            runSide = 1,
            lookSide = bornSide == BornSide.Left ? 1 : -1
        };
    
    }

    float RandomNumber(float min, float max)
    {
        float temp = UnityEngine.Random.Range(min, max);
        return temp;
    }

    /// <summary>
    /// Spawning resumes 1.5 s later with fresh intervals, and running enemies shrink to fit their
    /// new grade gap.
    /// </summary>
    public void NextBornGrade()
    {
        StopBorn();
        Invoke("BeginBorn", 1.5f);
        ChagneSizeForRunningEnemy();
    }

    public void ChagneSizeForRunningEnemy()
    {
       Eat_EnemyControl[] EEC = transform.GetComponentsInChildren<Eat_EnemyControl>();
       for (int i = 0; i<EEC.Length;i++)
       {
           EEC[i].ChangeSizeInRuning();
       }
    }

    /// <summary>
    /// Accelerate props come only from the left spawner; score and size props come only from the
    /// right one.
    /// </summary>
    void BornAccelerateProps2()
    {
        if (bornSide == BornSide.Left)
        {
            BornProps(accelerateProps);
        }
    }

    void BornScoreProps2()
    {
        if (bornSide == BornSide.Right)
        {
            BornProps(scoreProps);
        }
    }

    void BornSizeProps2()
    {
        if (bornSide == BornSide.Right)
        {
            BornProps(sizeProps);
        }
    }

    /// <summary>
    /// Props go under propsParent at this spawner's x and a random height in [-400, 400]. The first
    /// child's image shows the icon for propID, and runSide sends left-spawned props toward +x and
    /// the rest toward -x.
    /// </summary>
    void BornProps(RectTransform RT)
    {
        float pos_y = UnityEngine.Random.Range(-400f, 400f);
        RectTransform RaT = Instantiate(RT);
        RaT.SetParent(propsParent, false);
        RaT.localPosition = new Vector3(transform.localPosition.x,pos_y, 0);
        Eat_Props EP = RaT.GetComponent<Eat_Props>();
        Image img = RaT.transform.GetChild(0).GetComponent<Image>();
        img.overrideSprite = JhUtils.getWuPiIcon(EP.propID.ToString(), false);
        if (bornSide == BornSide.Left) { RaT.GetComponent<Eat_Props>().runSide = 1; }
        else { RaT.GetComponent<Eat_Props>().runSide = -1; }
    }

}
