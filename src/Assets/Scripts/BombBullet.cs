/*
 * A projectile fired by enemies in the grid minigame. initBullet sets its position, a direction in
 * cell units and a speed in cells per second, and starts it flying. Update then moves it by speed
 * × deltaTime cells along that direction, scaled by the cell width and height. getCollisionRect
 * lets the game controller test hits. BurstEffect leaves a short effect at the impact point and
 * destroys the bullet.
 */
using UnityEngine;
using UnityEngine.UI;

//炸弹人小游戏怪物的子弹：直线飞行，碰到石头、炸弹、墙或玩家时由BombGameCtrl调用BurstEffect
public class BombBullet : MonoBehaviour
{
    public Image showImg;

    [HideInInspector] public int attackLevel = 1;

    /// <summary>
    /// Each component is −1, 0 or 1, with +y pointing up the screen.
    /// </summary>
    private Vector3 dir = Vector3.zero; //飞行方向（格）
    private float speed; //每秒飞行的格数
    private float gird_width;
    private float gird_height;
    private bool isFly = false;

    public void initBullet(Vector3 pos, Vector3 dir, float speed, float w, float h, int attackLevel)
    {
        transform.localPosition = pos;
        this.dir = dir;
        this.speed = speed;
        this.attackLevel = attackLevel;
        gird_width = w;
        gird_height = h;
        // The bullet is drawn at 40% of a cell, the same size getCollisionRect uses.
        GetComponent<RectTransform>().sizeDelta = new Vector2(w * 0.4f, h * 0.4f);
        isFly = true;
    }

    void Update()
    {
        if (!isFly)
        {
            return;
        }

        float step = speed * Time.deltaTime;
        // Multiplying by the cell size turns cells per second into local units. For example, speed
        // 4, deltaTime 0.02 and width 40 gives 3.2 units per frame.
        transform.localPosition += new Vector3(dir.x * gird_width * step, dir.y * gird_height * step, 0);
    }

    public Rect getCollisionRect()
    {
        Vector3 pos = transform.localPosition;
        float w = gird_width * 0.4f;
        float h = gird_height * 0.4f;
        return new Rect(pos.x - w / 2, pos.y - h / 2, w, h);
    }

    //子弹爆开：在特效层放爆炸效果，子弹消失
    public void BurstEffect()
    {
        // Destroy takes effect at the end of the frame, so stopping flight first keeps the bullet
        // from moving again before it goes.
        isFly = false;
        GameObject eff = Instantiate(BombGameCtrl.instance.bulletBurstEffect);
        eff.transform.SetParent(BombGameCtrl.instance.effLayer, false);
        eff.transform.localPosition = transform.localPosition;
        // The effect is parented to the effect layer, not to the bullet, so it lives on after the
        // bullet is destroyed and removes itself after 0.5 s.
        Destroy(eff, 0.5f);
        Destroy(gameObject);
    }
}
