/*
 * Huozhu hazard that starts Death on touching the Player collider during Run. Its capsule collider
 * turns off after 1 s, and the object destroys itself after 2.8 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyHuozhu : MonoBehaviour
{
    void Start()
    {
        //延迟销毁
        Destroy(gameObject, 2.8f);
        StartCoroutine(ChangeCollider());
    }

    private void OnTriggerEnter(Collider init)
    {
        //先防止按后退时应对碰撞死亡
        if (init.name == "Player" && FlyPlayerController.Instance.gameStates == GameStates.Run)
        {
            StartCoroutine(FlyPlayerController.Instance.Death());
        }
    }

    IEnumerator ChangeCollider()
    {
        yield return new WaitForSeconds(1f);
        GetComponent<CapsuleCollider>().enabled = false;
    }
    void Update()
    {
        // Moves 10/60 units each frame, independent of frame time.
        transform.Translate(Vector3.right * 10 / 60);
    }
}
