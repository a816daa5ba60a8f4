/*
 * Holds the player's health, special-ammo counts and obstacle-prop counts in one shared instance,
 * and updates the matching UI whenever a value changes. Awake sets the instance and finds the
 * player image, health bar and attack buttons. The property setters write to those UI objects, so
 * they only work after Initialize has run. Pickups call the Get methods or the property setters.
 * hurt lowers health, reports death to TankGameCtrl and shows a timed hit effect. RefreshPlayer
 * resets health, speed and position and hides the player.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening.Plugins;

public class PlayerInfo: MonoBehaviour
{
    #region 变量
    /// <summary>
    /// Set in Awake, so other scripts reach whichever PlayerInfo woke last.
    /// </summary>
    public static PlayerInfo instance;

    /// <summary>
    /// PlayerMove ignores joystick input while this is false. This class only ever sets it to
    /// false, on death and in RefreshPlayer.
    /// </summary>
    public bool isAlive;

    private Image img;
    /// <summary>
    /// The image colour saved in Initialize, so goRed can restore it after the red tint.
    /// </summary>
    private Color original;

    /// <summary>
    /// Maximum health. The Hp setter caps health at this value and divides by it to size the bar.
    /// </summary>
    public float initialHp = 10;
    float hp = 10;
    Scrollbar hpBar;

    public float FireLevel = 1;//火力等级（射速）

    public BulletType bType;

    int multipleNum;//多重炮弹数量
    int penetrateNum;//穿透炮弹数量
    public int shotNum;//狙击炮弹数量

    public int stoneNum;
    public int leafNum;

    Transform attackPanel;

    GameObject penetrateBt;
    Text penetrateNumText;

    GameObject multipleBt;
    Text multipleNumText;

    GameObject shotBt;
    Text ShotNumText;
    #endregion
    #region get/set
    /// <summary>
    /// 玩家的生命值
    /// </summary>
    public float Hp
    {
        get
        {
            return hp;
        }
        set
        {
            hp = value;
            // Only the upper bound is clamped. Negative values pass through, and hurt relies on
            // that to detect death before it resets health to 0. Example: initialHp 10 and hp 8,
            // plus 5, gives 13, which is clamped to 10.
            if (hp >= initialHp)
            {
                hp = initialHp;
            }
            // The bar shows health as a fraction of the maximum, e.g. 4 of 10 gives 0.4.
            hpBar.size =  hp / initialHp;
        }
    }
    /// <summary>
    /// 多重炮弹的数量
    /// </summary>
    public int MultipleNum
    {
        get { return multipleNum; }
        set
        {
            multipleNum = value;
            // The stock is capped at 10. Any count above 0 shows the button with its number, and 0
            // or less hides it, so the button is visible exactly when this ammo is available.
            if (multipleNum >= 10)
            {
                multipleNum = 10;
            }
            if (multipleNum > 0)
            {
                multipleBt.SetActive(true);
                multipleNumText.text = multipleNum.ToString();
            }
            else
            {
                multipleBt.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 穿透炮弹的数量射击数
    /// </summary>
    public int PenetrateNum
    {
        get
        {
            return penetrateNum;
        }
        set
        {
            penetrateNum = value;
            // Uses the same cap of 10 and the same show/hide rule as MultipleNum, applied to the
            // penetrate button.
            if (penetrateNum >= 10)
            {
                penetrateNum = 10;
            }
            if (penetrateNum > 0)
            {
                penetrateBt.SetActive(true);
                penetrateNumText.text = penetrateNum.ToString();
            }
            else
            {
                penetrateBt.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 狙击炮弹的数量
    /// </summary>
    public int ShotNum
    {
        get { return shotNum; }
        set
        {
            shotNum = value;
            // Uses the same cap and show/hide rule, applied to the sniper button.
            if (shotNum >= 10)
            {
                shotNum = 10;
            }
            if (shotNum > 0)
            {
                shotBt.SetActive(true);
                ShotNumText.text = shotNum.ToString();
            }
            else
            {
                shotBt.SetActive(false);
            }
        }
    }

    public int StoneNum
    {
        get
        {
            return stoneNum;
        }
        set
        {
            stoneNum = value;
            // Not capped. Each change passes the new total to TankGameCtrl.GetStonePropNum.
            TankGameCtrl.instance.GetStonePropNum(stoneNum);
        }
    }
    public int LeafNum
    {
        get
        {
            return leafNum;
        }
        set
        {
            leafNum = value;
            // Not capped. Each change passes the new total to TankGameCtrl.GetLeafPropNum.
            TankGameCtrl.instance.GetLeafPropNum(leafNum);
        }
    }

    #endregion

    void Awake()
    {
        instance = this;
        Initialize();
    }

    /// <summary>
    /// Caches child objects by path. If a name does not match, Find returns null and the following
    /// GetComponent call throws.
    /// </summary>
    void Initialize()
    {
        img = transform.Find("PlayerImage").GetComponent<Image>();
        original = img.color;
        hpBar = transform.Find("PlayerImage/Slider").GetComponent<Scrollbar>();
        hp = initialHp;
        // Assigned through the setters, so TankGameCtrl receives the starting count of 2.
        // TankGameCtrl.instance must already be set at this point.
        LeafNum = 2;
        StoneNum = 2;
        hpBar.value = 0.5f;

        // The attack buttons live under TankGameCtrl's UI layer. The special-ammo setters fail if
        // called before these lookups.
        attackPanel = TankGameCtrl.instance.UILayer.transform.Find("AttackButton");

        penetrateBt = attackPanel.transform.Find("PenetrateShoot").gameObject;
        penetrateNumText = penetrateBt.transform.Find("Text").GetComponent<Text>();

        shotBt = attackPanel.transform.Find("ShotShoot").gameObject;
        ShotNumText = shotBt.transform.Find("Text").GetComponent<Text>();

        multipleBt = attackPanel.transform.Find("multiple").gameObject;
        multipleNumText = multipleBt.transform.Find("Text").GetComponent<Text>();

    }

    void Start()
    {
        // Picks the sprite from the head id in AppGlobal.UM, then halves its native size.
        img.overrideSprite = JhUtils.getMonseterModel(AppGlobal.UM.HeadId);
        img.SetNativeSize();

        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * 0.5f,img.rectTransform.sizeDelta.y * 0.5f);

        // The root rect matches the halved image, and the collider is 80% by 90% of it. Example: a
        // 200x100 native image gives a 100x50 rect and an 80x45 collider.
        this.gameObject.GetComponent<RectTransform>().sizeDelta = img.rectTransform.sizeDelta;

        this.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(img.rectTransform.sizeDelta.x * 0.8f,
            img.rectTransform.sizeDelta.y * 0.9f);

        // The image bobs endlessly between its current local position and (0, 3.5, 0), taking one
        // second each way.
        var tw1 = DOTween.To(() => img.gameObject.transform.localPosition, (x) =>
        {
            img.gameObject.transform.localPosition = x;
        }, new Vector3(0, 3.5f, 0), 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Subtracts the attack through the Hp setter. At 0 or below, health is forced to 0, the player
    /// is marked dead, and TankGameCtrl handles the death and plays its sound. The hit effect shows
    /// in either case and is switched off 1.2 seconds later.
    /// </summary>
    public void hurt(float attack)
    {
        Hp -= attack;
        StopCoroutine("goRed");
        if (Hp <= 0)
        {
            Hp = 0;
            isAlive = false;
            TankGameCtrl.instance.PlayerDeath();
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioPlayerDeath, true);
        }
        transform.Find("Hit").gameObject.SetActive(true);
        Invoke("CloseHitEffect", 1.2f);
    }
    void CloseHitEffect()
    {
        transform.Find("Hit").gameObject.SetActive(false);
    }

    IEnumerator goRed()
    {
        // Tints the image red over 0.25 s, then after 0.5 s snaps back to the colour saved in
        // Initialize.
        img.DOColor(Color.red, 0.25f);
        yield return new WaitForSeconds(0.5f);
        img.color = original;
    }

    /// <summary>
    /// 获得穿透炮弹
    /// </summary>
    public void GetPenetrateBullet()
    {
        // Goes through the property, so the cap of 10 and the button update both apply.
        PenetrateNum++;
    }

    /// <summary>
    /// 获得狙击炮弹
    /// </summary>
    public void GetShotBullet()
    {
        ShotNum++;
    }

    /// <summary>
    /// 获得多重炮弹
    /// </summary>
    public void GetMultipleBullet()
    {
        MultipleNum++;
    }

    /// <summary>
    /// Restores full health, hides the player, resets PlayerMove's speed and moves the player to
    /// (100, -390, 0). isAlive stays false, so joystick input is ignored until it is set elsewhere.
    /// </summary>
    public void RefreshPlayer()
    {
        Hp = initialHp;//回满血
        this.gameObject.SetActive(false);//隐藏自己
        PlayerMove.instance.ReductionSpeed();//重置速度
        transform.localPosition = new Vector3(100, -390, 0);//角色归位
        isAlive = false;
    }
}
