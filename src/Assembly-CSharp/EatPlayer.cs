/*
 * Drives the player sprite in the eating game: joystick move events set a Rigidbody2D velocity and
 * the facing, and each frame the parent map layer is shifted against the player's world position
 * so the view follows it. Every size change is computed as sizeRatio times the stored native image
 * size, and the BoxCollider2D is kept at 80% of the displayed size. Being eaten reparents the
 * player to the enemy, pauses the game and shrinks the player until StopGame is called. Props
 * either grow the player for a while or add speed, and a delayed Invoke undoes each one. Start
 * must run first, since it caches img, nativeSize and the effect children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EatPlayer : MonoBehaviour
{
    public float initialSpeed;

    public float speed = 2;
    public int lookat = 1;
    private Eat_JoyStick js;

    Vector3 oldTankeDir = new Vector3(1, 0, 0);
    Vector3 tankeDir = new Vector3(1, 0, 0);
    Transform parentLayer;
    public float sizeRatio;
    bool isEattingByEnemy;
    GameObject speedEffect;
    GameObject sizeEffect;

    Transform mapLayer;

    public AudioClip audioDeath;
    public AudioClip audioClouding;

    private Image img;

    private Vector2 nativeSize;

	// Use this for initialization
	void Start ()
    {
        GetComponentInChildren<Image>().overrideSprite = JhUtils.getMonseterModel(AppGlobal.UM.HeadId);
        parentLayer=gameObject.transform.parent;
        initialSpeed = speed;
        // Must run before ReturnZero or any size coroutine, because it fills img and nativeSize,
        // which they rely on.
        ChangeImageSize();
        speedEffect = transform.Find("SpeedEffect").gameObject;
        sizeEffect = transform.Find("SizeEffect").gameObject;
        mapLayer = transform.parent;
        js = FindObjectOfType<Eat_JoyStick>();
        // Only the move event is subscribed, so nothing here clears the last velocity when the
        // stick stops sending events.
        js.OnJoyStickTouchMove += OnJoyStickMove;
    }
	
	// Update is called once per frame
	void Update ()
    {

        // While being eaten the player is a child of the enemy, so moving toward local zero at 3
        // units per frame pulls it onto the enemy's centre; map scrolling is skipped meanwhile.
        if (isEattingByEnemy)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, Vector3.zero, 3);
            return;
        }

        

        // Scrolls the map opposite to the player's world x. While the map is inside ±210 it moves
        // by 1.1 times that offset; past that range it moves by the plain offset, and only while
        // the player's own local x is inside ±210.
        if (mapLayer.localPosition.x <= 210 && mapLayer.localPosition.x >= -210)
        {
            mapLayer.localPosition = new Vector3(mapLayer.localPosition.x - transform.position.x * 1.1f, mapLayer.localPosition.y, 0);
        }
        else
        {
            if (transform.localPosition.x <= 210 && transform.localPosition.x >= -210)
            {
                mapLayer.localPosition = new Vector3(mapLayer.localPosition.x - transform.position.x, mapLayer.localPosition.y, 0);
            }
        }

        // Same scheme on y, with a ±170 range and a 1.2 factor.
        if (mapLayer.localPosition.y <= 170 && mapLayer.localPosition.y >= -170)
        {
            mapLayer.localPosition = new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y - transform.position.y*1.2f, 0);
        }
        else {
            if (transform.localPosition.y <= 170 && transform.localPosition.y >= -170)
            {
                mapLayer.localPosition = new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y - transform.position.y , 0);
            }
        }
	}

    void ChangeImageSize()
    {
        img = GetComponentInChildren<Image>();
        img.SetNativeSize();
        // Kept so later resizes scale from the native size instead of compounding. Example: native
        // 100x80 with sizeRatio 0.65 gives 65x52 and a 52x41.6 collider.
        nativeSize = img.rectTransform.sizeDelta;
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * sizeRatio, img.rectTransform.sizeDelta.y * sizeRatio);
        GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.8f, 10);
    }

    void ChangeDirection(int isRight)
    {
        // Flipping the x scale mirrors the sprite together with its children.
        GetComponent<RectTransform>().localScale = new Vector3(isRight, 1, 1);
    }

    void OnJoyStickMove(Vector2 vec)
    {
        if (Eat_Mananger.Instance.gameStates == GameStates.Run)
        {
            if (vec.x == 0 && vec.y == 0)
            {
                return;
            }

            // Blends halfway with the previous direction without renormalising: old (1,0) and
            // input (0,1) give (0.5,0.5), length about 0.71, so a sharp turn briefly slows the
            // player.
            tankeDir = Vector3.Lerp(oldTankeDir, Vector3.Normalize(vec), 0.5f);
            if (vec.x >= 0)
            {
                ChangeDirection(1);
                lookat = 1;
            }
            else
            {
                ChangeDirection(-1);
                lookat = -1;
            }


            GetComponent<Rigidbody2D>().velocity = new Vector2(tankeDir.x, tankeDir.y) * speed;


            oldTankeDir = tankeDir;
        }
    }

    public void ReturnZero()
    {
        transform.localPosition = Vector3.zero;
        GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        StopAllCoroutines();
        sizeRatio = 0.65f;
        isEattingByEnemy = false;
        speedEffect.SetActive(false);
        // Resets to the same 0.65 scale that RestoreSize shrinks back toward.
        img.rectTransform.sizeDelta = new Vector2(nativeSize.x*0.65f, nativeSize.y * 0.65f);
        GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.8f, 10);
    }

    void OnJoyStickEnd()
    {

    }

    public void IsEatting(GameObject enemy)
    {
        Eat_Mananger.Instance.playAudio(audioDeath, false);
        isEattingByEnemy = true;
        transform.SetParent(enemy.transform);
        Eat_Mananger.Instance.gameStates = GameStates.Pause;
        // Started by name so that it can also be stopped by name; shrinks toward 0.1.
        StartCoroutine("NarrowSize",0.1f);
        
        
    }

    IEnumerator NarrowSize(float changeSizeRatio)
    {
        // Steps down 0.03 every 0.04 s until at or below the target, so it stops slightly under
        // it: going from 0.65 to 0.1 takes 19 steps and ends near 0.08.
        while (changeSizeRatio < sizeRatio)
        {
            sizeRatio -= 0.03f;
            img.rectTransform.sizeDelta = new Vector2(nativeSize.x * sizeRatio, nativeSize.y * sizeRatio);
            GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.8f, 10);
            yield return new WaitForSeconds(0.04f);
        }
        sizeEffect.SetActive(false);
        // RestoreSize runs this coroutine too, so the game ends here only when the game is paused
        // and an eating is in progress.
        if (Eat_Mananger.Instance.gameStates == GameStates.Pause&& isEattingByEnemy)
        {
            StopCoroutine("EnlargeSize");
            transform.SetParent(parentLayer);
            Eat_Mananger.Instance.StopGame();
        }
        
    }

    void BackToEnemy()
    {
        
    }

    public void PropsAddSize()
    {
        StartCoroutine("EnlargeSize", 1.8f);
        sizeEffect.SetActive(true);
        // Growth from 0.65 takes 33 steps of 0.02 s, so it has finished well before RestoreSize
        // shrinks back toward 0.65.
        Invoke("RestoreSize",2.7f);
    }

    IEnumerator EnlargeSize(float changeSizeRatio)
    {
        while (changeSizeRatio > sizeRatio)
        {
            sizeRatio += 0.035f;
            img.rectTransform.sizeDelta = new Vector2(nativeSize.x * sizeRatio, nativeSize.y * sizeRatio);
            GetComponent<BoxCollider2D>().size = new Vector3(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.8f, 10);
            yield return new WaitForSeconds(0.02f);
        }

        // Snaps to the exact target, because the 0.035 steps overshoot it.
        sizeRatio = changeSizeRatio;
    }

    void RestoreSize()
    {
        StartCoroutine("NarrowSize", 0.65f);
    }

    public void AddSpeed(float prower,float keepTime)
    {
        speed += prower;
        speedEffect.SetActive(true);
        Eat_Mananger.Instance.playAudio(audioClouding, false);
        // RestoreSpeed sets speed back to initialSpeed rather than subtracting prower.
        Invoke("RestoreSpeed", keepTime);
    }

    void RestoreSpeed()
    {
        speed = initialSpeed;

        speedEffect.SetActive(false);
    }
}
