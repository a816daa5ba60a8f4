/*
 * Moves an object rightward and, after it passes local x 665, respawns it at the left edge after a
 * random wait. init sets the start, and Update either moves the object or counts hideTime down.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EscortPersonl : MonoBehaviour
{
    float speed = 0;
    float hideTime = 0;
    bool isMoveing = false;
    int PersonNum;
    public void init( Vector2 bornPos,float moveSpeed,float bornTime,int num)
    {
        speed = moveSpeed;
        PersonNum = num;
        hideTime = bornTime;
        transform.localPosition = bornPos;
        if (bornTime <= 0)
        {
            isMoveing = true;
        }
        else
        {
            ReBorn();
        }
    }
    private void Update()
    {
        if (isMoveing)
        {
            // The factor 60 makes speed a per-frame step at 60 fps, so 0.02 moves 1.2 units per
            // second.
            transform.Translate(Vector2.right * speed * Time.deltaTime * 60);
        }
        if (transform.localPosition.x > 665)
        {
            ReBorn();
        }
        if (!isMoveing)
        {
            hideTime -= Time.deltaTime;
            if (hideTime <= 0)
            {
                isMoveing = true;
            }
        }
    }
    void ReBorn()
    {
        // The wait runs from 1 to PersonNum*2.5 seconds, so num 4 gives 1 to 10.
        hideTime = UnityEngine.Random.Range(1f, PersonNum * 2.5f);
        speed = UnityEngine.Random.Range(0.01f, 0.04f);
        transform.localPosition = new Vector2(-805, UnityEngine.Random.Range(-202, 105));
        isMoveing = false;
    }
}
