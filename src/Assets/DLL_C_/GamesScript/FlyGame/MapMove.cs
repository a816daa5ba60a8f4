/*
 * Scrolls one of two paired background segments left while the fly game runs, and moves it to 2585
 * units past its partner once it reaches x = -2092. Accelerate adds 80% of the requested boost,
 * and a coroutine takes that same amount off again after the keep time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapMove : MonoBehaviour
{
    public GameObject otherMap;
    public float speed = 5;
    public bool run = true;
    void Start()
    {
        StartCoroutine(RefreshPos());
    }

    void Update()
    {
        if (FlyPlayerController.Instance.gameStates == GameStates.Run)
        {
            transform.Translate(Vector3.left * speed * Time.deltaTime);
        }

        if (this.transform.localPosition.x <= -2092)
        {
            this.transform.localPosition = new Vector3(otherMap.transform.localPosition.x + 2585f, 0, 0);
        }
    }


    public void Accelerate(float AddSpeed, float KeepTime)
    {
        speed += AddSpeed * 0.8f;

        if (this.transform.localPosition.x > otherMap.transform.localPosition.x)
        {
            this.transform.localPosition = new Vector3(otherMap.transform.localPosition.x + 2585f, 0, 0);

        }

        // Passing the scaled amount lets overlapping boosts each remove only their own share.
        StartCoroutine(BackTime(AddSpeed * 0.8f, KeepTime));
    }

    IEnumerator BackTime(float addSpeed, float keepTime)
    {
        yield return new WaitForSeconds(keepTime);
        speed -= addSpeed;
    }

    IEnumerator RefreshPos()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // Every 0.5 s the right-hand segment is snapped back so the gap stays exactly 2585.
            if (this.transform.localPosition.x > otherMap.transform.localPosition.x)
            {
                this.transform.localPosition = new Vector3(otherMap.transform.localPosition.x + 2585f, 0, 0);

            }

        }
    }
}
