/*
 * Defines the pickup kinds and how a pickup behaves: it bobs, pulses, drifts down, sorts itself
 * against enemies and bases, and applies its effect when the player touches it. The effect is
 * chosen by pType and sent to PlayerInfo, PlayerMove or TankGameCtrl. The parent object is then
 * destroyed and a sound plays. The parent is the object that moves and gets destroyed, so each
 * Prop needs one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
public enum PropType
{
    PenetrateBullet, //穿透炮弹
    ShotBullet,      //狙击炮弹
    MultipleBullet, //多重炮弹
    StoneProp,       //石头道具
    LeafProp,        //树木道具
    HpProp,          //生命增加道具
    SpeedProp,       //速度提升道具
    /// <summary>
    /// Handled by TankGameCtrl.BaseHpAdd rather than by the player.
    /// </summary>
    BaseHpProp
}

public class Prop : MonoBehaviour
{
    public PropType pType;
    public ImageType imageType = ImageType.New;

    private GameObject parent;

    public int imageId;

    void Start()
    {
        parent = transform.parent.gameObject;

        // Bobs endlessly 8 units up from the start position, one second each way. This tween moves
        // this object, while Update moves the parent.
        DOTween.To(
                () => transform.localPosition,
                (x) => transform.localPosition = x,
                new Vector3(transform.localPosition.x, transform.localPosition.y + 8, 0),
                1)
            .SetEase(Ease.InOutSine)
            .SetAutoKill(false)
            .SetLoops(-1, LoopType.Yoyo)
            .PlayForward();

        Image img = GetComponent<Image>();

        // After 4 s the image starts pulsing to dark grey and back, 0.3 s each way.
        img.DOColor(new Color(0.4f, 0.4f, 0.4f, 1.0f), 0.3f)
            .SetLoops(-1, LoopType.Yoyo)
            .SetDelay(4);
    }
    /// <summary>
    /// 道具 通过执行不同函数 来处理不同的道具
    /// </summary>
    /// <param name="collider2D"></param>
    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.tag == TankConstDefine.playerTag)
        {
            switch (pType)
            {
                case PropType.PenetrateBullet:
                    PlayerInfo.instance.GetPenetrateBullet();
                    break;
                case PropType.ShotBullet:
                    PlayerInfo.instance.GetShotBullet();
                    break;
                case PropType.MultipleBullet:
                    PlayerInfo.instance.GetMultipleBullet();
                    break;
                case PropType.StoneProp:
                    PlayerInfo.instance.StoneNum++;
                    break;
                case PropType.LeafProp:
                    PlayerInfo.instance.LeafNum++;
                    break;
                case PropType.HpProp:
                    // Heals 5 through the Hp setter, which caps health at initialHp.
                    PlayerInfo.instance.Hp += 5.0f;
                    TankGameCtrl.instance.ToShowWarning("<color=blue>守护者血量恢复！</color>",1.0f);
                    break;
                case PropType.SpeedProp:
                    PlayerMove.instance.PropAddSpeed();
                    break;
                case PropType.BaseHpProp:
                    TankGameCtrl.instance.BaseHpAdd(5.0f);
                    break;
                default:
                    break;
            }
            // Removes the parent, and this pickup along with it.
            Destroy(parent);
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioProp, false);
        }
    }
    private void OnTriggerStay2D(Collider2D collider)
    {

        if (collider.tag == TankConstDefine.enemyTag ||
            collider.tag == TankConstDefine.baseTag)
        {
            // Uses the same sorting as the player, but with a 2-unit margin and the parent's y
            // raised by 10.
            if ((collider.transform.localPosition.y - (transform.parent.localPosition.y + 10)) > 2f)
            {
                transform.parent.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if ((collider.transform.localPosition.y - (transform.parent.localPosition.y + 10)) < -2f)
            {
                transform.parent.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
    }
    void Update()
    {
        //道具自身的位置移动
        parent.transform.Translate(Vector2.down * Time.deltaTime);
        //销毁生成的道具对象
        if (parent.transform.localPosition.y < -870f)
        {
            // Once the parent drops below local y -870, it is removed without applying its effect.
            Destroy(parent);
        }
    }

}
