/*
 * A bomb in the grid minigame. initBomb places it at a cell centre and arms it by setting
 * sureReadyBomb. Update then counts waitTime down each frame and calls startBomb when it reaches
 * zero. Other explosions can call setWaitTime or startBomb to set it off sooner. startBomb disarms
 * the bomb before handing it to BombGameCtrl, so each bomb goes off at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//炸弹人小游戏的炸弹：放下后倒计时爆炸，由BombGameCtrl.bombPos计算十字火焰
public class Bomb : MonoBehaviour
{
    public Image showImg; //炸弹形象
    public float bombTime = 2.5f; //放下到爆炸的时间

    /// <summary>
    /// The grid cell the bomb occupies, with rows counted from the top of the map. Enemies compare
    /// these values to find a bomb at a cell.
    /// </summary>
    [HideInInspector] public int row;
    [HideInInspector] public int col;
    [HideInInspector] public bool sureReadyBomb = false; //已放好、还没爆炸
    [HideInInspector] public bool isFromPlayer = false;
    [HideInInspector] public int harm = 1; //火焰对怪物的伤害

    //放下时还站在炸弹上的玩家和怪物，离开之前不被炸弹挡住
    [HideInInspector] public List<MonoBehaviour> cantCollisionObjs = new List<MonoBehaviour>();

    private float gird_width;
    private float gird_height;
    private float waitTime;
    private int dis; //爆炸范围（格）

    /// <summary>
    /// Must be called before the bomb can explode: until then sureReadyBomb is false and Update
    /// does nothing.
    /// </summary>
    public void initBomb(float w, float h, int row, int col, float mapH, int dis, int harm, bool isFromPlayer)
    {
        gird_width = w;
        gird_height = h;
        this.row = row;
        this.col = col;
        this.dis = dis;
        this.harm = harm;
        this.isFromPlayer = isFromPlayer;
        GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        // Cell centre in local space, with y measured up from the bottom. For example, with w = h
        // = 40, mapH = 400, row 2 and col 3 this gives (140, 300).
        transform.localPosition = new Vector3((col + 0.5f) * w, mapH - (row + 0.5f) * h, 0);
        waitTime = bombTime;
        sureReadyBomb = true;
    }

    void Update()
    {
        if (!sureReadyBomb)
        {
            return;
        }

        waitTime -= Time.deltaTime;
        if (waitTime <= 0)
        {
            startBomb();
        }
    }

    /// <summary>
    /// Blast range in cells, as passed to initBomb.
    /// </summary>
    public int fwDis()
    {
        return dis;
    }

    //被别的火焰波及时缩短等待时间（连环爆炸）
    public void setWaitTime(float time)
    {
        // Mathf.Min means a chain reaction can only bring the blast forward, never delay it.
        waitTime = Mathf.Min(waitTime, time);
    }

    //立即爆炸
    public void startBomb()
    {
        if (!sureReadyBomb)
        {
            return;
        }

        // The flag is cleared before bombPos runs, so if that call sets this bomb off again the
        // guard above returns at once.
        sureReadyBomb = false;
        AppGlobal.UM.playAudio(BombGameCtrl.instance.audio_Bomb);
        BombGameCtrl.instance.bombPos(this);
    }

    public Rect getCollisionRect()
    {
        Vector3 pos = transform.localPosition;
        // Covers the whole cell, unlike the smaller rectangles used for players and enemies.
        return new Rect(pos.x - gird_width / 2, pos.y - gird_height / 2, gird_width, gird_height);
    }
}
