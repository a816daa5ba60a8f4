/*
 * Drives one spawned enemy. It moves toward its facing with a random wobble, settles contact with
 * the player by grade, and animates its size. Eat_Born calls GetAttribute right after
 * instantiating it, and this must come before Update, because movement, collision and resizing all
 * read EEA and the cached Image. After a level-up, ChangeSizeInRuning shrinks it to suit its new
 * grade gap.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Set once by the spawner; score is an "N|" string, and sizeRatio is later changed by the size
/// coroutines.
/// </summary>
[Serializable]
public class Eat_EnemyAttribute
{
    public float sizeRatio;//大小
    public string score;//得分
    public int Grade;//生物阶级
    public float Speed;
    public int runSide;//运动的方向
    public int lookSide;
}

public class Eat_EnemyControl : MonoBehaviour {

    bool isEatingByPlayer = false;//是否被玩家吞噬
    Vector3 randomDir;

    public Eat_EnemyAttribute EEA;

    Image img;
    Vector2 nativeSize;//生物图片原始大小


	void Start () {
        InvokeRepeating("RandomMove", 0.2f,3f);
	}

    /// <summary>
    /// Picks a new drift direction every 3 s; Update scales it by a fifth of the speed.
    /// </summary>
    void RandomMove()
    {
        randomDir = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-1.0f, 1.0f), 0);
    }

    void OnTriggerEnter2D(Collider2D co)
    {
        if (co.name == "Player" && Eat_Mananger.Instance.gameStates == GameStates.Run && isEatingByPlayer == false)
        {
            // Edible while its grade is below PKGrade + 2. Example with PKGrade 3: grades 3 and 4
            // are eaten and grade 5 eats the player. A size prop that lifts PKGrade to 6 makes
            // grades up to 7 edible.
            if (EEA.Grade-2 < Eat_Mananger.Instance.PKGrade)
            {
                Eat_Mananger.Instance.AddScore(EEA.score);
                IsEating(co.gameObject);
                // The 3 s delay leaves time to shrink and be pulled into the player before
                // removal.
                Destroy(gameObject, 3f);
            }
            else
            {
                co.GetComponent<EatPlayer>().IsEatting(gameObject);
            }
        }
    }

	void Update () {
        if (Eat_Mananger.Instance.gameStates == GameStates.Run && isEatingByPlayer == false) 
        {

            // Translate uses self space, which ignores the negative x scale, so lookSide alone
            // sets the direction.
            transform.Translate(Vector3.right * EEA.Speed * Time.deltaTime * EEA.lookSide);
            transform.Translate(randomDir * (EEA.Speed / 5.0f) * Time.deltaTime);
            if (Mathf.Abs(transform.localPosition.x) > 2300)
            {
                Destroy(gameObject);
            }
        }

        if (Eat_Mananger.Instance.gameStates == GameStates.Stop) { Destroy(gameObject); }
        

        if (isEatingByPlayer == true)
        {
            // Once IsEating reparents it, zero is the player's centre, so it is pulled in 3.5
            // units per frame.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition,Vector3.zero, 3.5f);
        }
    }


    void IsEating(GameObject player)
    {
        gameObject.transform.SetParent(player.transform);
        isEatingByPlayer = true;
        StartCoroutine("NarrowSize", 0.01f);
    }

    

    public void Initialization()
    {
        img = GetComponent<Image>();
        img.SetNativeSize();
        nativeSize = img.rectTransform.sizeDelta;
        // nativeSize keeps the unscaled size so later resizes multiply from it instead of
        // compounding; the collider covers 80% of the scaled image.
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x*EEA.sizeRatio,img.rectTransform.sizeDelta.y*EEA.sizeRatio);
        BoxCollider2D BC2D = gameObject.AddComponent<BoxCollider2D>();
        BC2D.size = new Vector3(Mathf.Abs(img.rectTransform.sizeDelta.x *0.8f), Mathf.Abs(img.rectTransform.sizeDelta.y*0.8f),10);
        BC2D.isTrigger = true;
        // Mirrors the image for enemies facing -x.
        gameObject.transform.localScale = new Vector3(EEA.lookSide, 1, 1);
    }

    public void GetAttribute(Eat_EnemyAttribute EEA)
    {
        this.EEA = EEA;
        Initialization();
    }

    /// <summary>
    /// 生物缩小效果
    /// </summary>
    IEnumerator NarrowSize(float changeSizeRatio)
    {
        // Shrinks by 0.02 every 0.04 s, then pins sizeRatio to the target; if the ratio is already
        // at or below it, nothing is redrawn.
        while (changeSizeRatio<EEA.sizeRatio)
        {
            EEA.sizeRatio-=0.02f;
            img.rectTransform.sizeDelta = new Vector2(nativeSize.x * EEA.sizeRatio, nativeSize.y * EEA.sizeRatio);
            GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.8f, 10);
            yield return new WaitForSeconds(0.04f);
        }
        EEA.sizeRatio = changeSizeRatio;
       
    }

    /// <summary>
    /// 生物放大效果
    /// </summary>
    IEnumerator EnlargeSize(float changeSizeRatio)
    {
        while (changeSizeRatio > EEA.sizeRatio)
        {
            EEA.sizeRatio+=0.02f;
            img.rectTransform.sizeDelta = new Vector2(nativeSize.x * EEA.sizeRatio, nativeSize.y * EEA.sizeRatio);
            GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.8f, 10);
            yield return new WaitForSeconds(0.1f);
        }
        EEA.sizeRatio = changeSizeRatio;
    }


    public void ChangeSizeInRuning()
    {
        // Enemies spawned at the previous grade carry an offset of 0 to 5, so after the one-step
        // rise the gap is -1 to 4. Each gap maps to a target from 0.1 to 1.8, and other gaps keep
        // their size.
        switch (EEA.Grade - Eat_Mananger.Instance.getInt(Eat_Mananger.Instance.PlayerGrade))
        {
            case -1:
                StartCoroutine("NarrowSize", 0.1f);
                break;
            case 0:
                StartCoroutine("NarrowSize", 0.3f);
                break;
            case 1:
                StartCoroutine("NarrowSize", 0.5f);
                break;
            case 2:
                StartCoroutine("NarrowSize", 0.9f);
                break;
            case 3:
                StartCoroutine("NarrowSize", 1.3f);
                break;
            case 4:
                StartCoroutine("NarrowSize", 1.8f);
                break;
        
        }
    }

}
