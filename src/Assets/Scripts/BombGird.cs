/*
 * One cell of the minigame map. setWHRC sizes and places it at the centre of its row and column,
 * and getCollisionRect returns the full cell for blocking. ShowProp runs when the cell is blasted:
 * a breakable stone may drop a prop, and the object is then destroyed whatever its type.
 */
using UnityEngine;
using UnityEngine.UI;

//炸弹人小游戏地图上的一个格子：Wall是炸不掉的铁块，Gird是能炸掉的石头
public class BombGird : MonoBehaviour
{
    public Image showImg;

    [HideInInspector] public BombGirdType gird_type = BombGirdType.Gird;
    [HideInInspector] public int row;
    [HideInInspector] public int col;

    /// <summary>
    /// For example, with 3, Random.Range(0, 3) gives 0, 1 or 2, so one result in three drops a
    /// prop.
    /// </summary>
    public int propRate = 3; //石头被炸掉时，1/propRate的机会掉落道具

    private float gird_width;
    private float gird_height;

    //设置格子的宽高和行列；行从地图顶部往下数，列从左往右数，位置为格子中心
    public void setWHRC(float w, float h, int row, int col, float mapH)
    {
        gird_width = w;
        gird_height = h;
        this.row = row;
        this.col = col;
        GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        // Rows count down from mapH, so row 0 is the top row of the map.
        transform.localPosition = new Vector3((col + 0.5f) * w, mapH - (row + 0.5f) * h, 0);
    }

    public void setSprite(Sprite sp)
    {
        showImg.overrideSprite = sp;
    }

    public Rect getCollisionRect()
    {
        Vector3 pos = transform.localPosition;
        return new Rect(pos.x - gird_width / 2, pos.y - gird_height / 2, gird_width, gird_height);
    }

    //石头被炸掉（BombGameCtrl已把它移出列表）：按机会掉落道具，然后消失
    public void ShowProp()
    {
        if (gird_type == BombGirdType.Gird && Random.Range(0, propRate) == 0)
        {
            BombGameCtrl.instance.addProp(row, col);
        }

        // The object is destroyed whether or not a prop dropped.
        Destroy(gameObject);
    }
}
