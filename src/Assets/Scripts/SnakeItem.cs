/*
 * One cell of the snake game on a 27-by-15 grid with 50-unit cells. GoWithDir moves it one cell in
 * s_dir, updating row and column and tweening the position. GoRandomPosition places it on a cell
 * no other listed item occupies. Reciprocal shows a countdown on the child named Time. Awake
 * caches components before any of these run.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SnakeItem : MonoBehaviour
{
    public Vector3 des;
    public Image img;
    public int s_row = 0;//y轴位置
    public int s_col = 0;//x轴位置
    public SnakeDir s_dir = SnakeDir.Right;
    public SnakeType s_type = SnakeType.None;
    private Text time;
    private int timer = 5;
    private void Awake()
    {
        // The tween target starts at the current position.
        des = transform.localPosition;
        img = GetComponent<Image>();
        time = transform.Find("Time").GetComponent<Text>();
    }

    void Start()
    {
        // Starts at a random scale of 0.85 to 1, then pulses by up to ±0.2 over 0.5 to 1 second,
        // back and forth forever.
        float rand = UnityEngine.Random.Range(0.85f, 1);
        float rand2=UnityEngine.Random.Range(-0.2f,0.2f);
        float rand1=UnityEngine.Random.Range(.5f,1);
        transform.localScale = new Vector3(rand,rand,rand);
        transform.DOScale(new Vector3(rand + rand2, rand + rand2, rand + rand2), rand1).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// 蛇的移动活动范围0~26列，0~14行
    /// </summary>
    public void GoWithDir(float speed)
    {
        switch (s_dir)
        {
            case SnakeDir.None:
                break;
            // Rows count downward while local y rises, so moving up lowers s_row.
            case SnakeDir.Up:
                des = transform.localPosition + new Vector3(0, 50, 0);
                s_row--;
                break;
            case SnakeDir.Down:
                des = transform.localPosition + new Vector3(0, -50, 0);
                s_row++;
                break;
            case SnakeDir.Left:
                des = transform.localPosition + new Vector3(-50, 0, 0);
                s_col--;
                // Faces the sprite left by turning 180 degrees around y, and turns the Time text
                // the same way so the two rotations cancel and it still reads normally.
                transform.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));
                time.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                break;
            case SnakeDir.Right:
                des = transform.localPosition + new Vector3(50, 0, 0);
                s_col++;
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                time.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;
        }

        // The tween takes speed plus 0.1 seconds.
        transform.DOLocalMove(des, speed + 0.1f ).SetEase(Ease.Flash);
    }

    /// <summary>
    /// 随机位置
    /// </summary>
    public void GoRandomPosition(List<SnakeItem> bodyList, List<SnakeItem> faecesList,List<SnakeItem> bombList, List<SnakeItem> changeList, List<SnakeItem> unKnownList)
    {
        int x;
        int y;
        Vector2 appleNow = new Vector2();
        do
        {
            // Integer Range excludes its maximum, giving columns 0 to 26 and rows 0 to 14. Draws
            // repeat until SameVec2 finds the cell free.
            x = UnityEngine.Random.Range(0, 27);
            y = UnityEngine.Random.Range(0, 15);
            appleNow.x = x;
            appleNow.y = y;
        } while (SameVec2(bodyList,faecesList, bombList, changeList, unKnownList, appleNow));

        s_row = y;
        s_col = x;
        // Cell to local position: column 0, row 0 becomes (25, 725), and column 26, row 14 becomes
        // (1325, 25).
        transform.localPosition = new Vector3(50 * x + 25, 750 - (1 + y) * 50 + 25, 0);

    }
    private bool SameVec2(List<SnakeItem> bodyList, List<SnakeItem> faecesList, List<SnakeItem> bombList, List<SnakeItem> changeList, List<SnakeItem> unKnownList, Vector2 appleNow)
    {
        if (ErgodicPlace(bodyList, appleNow))
        {
            return true;
        }else if (ErgodicPlace(faecesList, appleNow))
        {
            return true;
        }
        else if (ErgodicPlace(bombList, appleNow))
        {
            return true;
        }
        else if (ErgodicPlace(changeList, appleNow))
        {
            return true;
        }
        else if (ErgodicPlace(unKnownList, appleNow))
        {
            return true;
        }

        // The item's current cell is also rejected, so it always lands somewhere new.
        if (appleNow.x == s_col && appleNow.y == s_row)
        {
            return true;
        }
        return false;
    }

    private bool ErgodicPlace(List<SnakeItem> ergodicList, Vector2 appleNow)
    {
        for (int i = 0; i < ergodicList.Count; i++)
        {
            // Column and row are compared with the vector's components, which hold small whole
            // numbers, so equality is exact.
            if (ergodicList[i].s_col == appleNow.x && ergodicList[i].s_row == appleNow.y)
            {
                return true;
            }
        }
        return false;
    }
    private void ShowTime()
    {
        // The text is set before the decrement. After 5, 4, 3, 2 and 1 are shown, the call that
        // sets 0 also hides the label, five seconds after the start.
        time.text = timer.ToString();
        timer--;
        if (timer < 0)
        {
            StopReciprocal();
            time.gameObject.SetActive(false);
        }
    }

    public void Reciprocal()
    {
        timer = 5;
        time.gameObject.SetActive(true);
        // The first tick runs at once and then every second until ShowTime stops it.
        InvokeRepeating("ShowTime", 0, 1f);
    }

    public void StopReciprocal()
    {
        // Cancels every pending Invoke on this behaviour, not only ShowTime.
        CancelInvoke();
    }
}
