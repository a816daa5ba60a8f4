/*
 * Marks a trigger zone the player must not stay in: the warning image pulses endlessly toward
 * faint orange, appears when a player-tagged collider enters, and hides when it leaves. The
 * entering player's Rigidbody2D is cached on enter so that each stay step can set its velocity
 * straight down at 1 unit per second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TK_CollisionDetection : MonoBehaviour
{
    private Rigidbody2D PlayerRb2D;
    public Image warningImage;
    // Use this for initialization
    void Start()
    {
        warningImage.DOColor(new Color(1, 0.3529412f, 0, 0.1f), 0.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.tag == TankConstDefine.playerTag)
        {
            PlayerRb2D.velocity = Vector2.down * 1f;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == TankConstDefine.playerTag)
        {
            PlayerRb2D = collider.GetComponent<Rigidbody2D>();
            warningImage.gameObject.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.tag == TankConstDefine.playerTag)
        {
            warningImage.gameObject.SetActive(false);
        }
    }
}
