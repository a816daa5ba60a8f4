/*
 * One cell of explosion flame. setRowAndCol records its cell and sizes it to the cell. The flame
 * carries a separate harm value for enemies and attackLevel for the player, and it exposes a hit
 * rectangle slightly smaller than the cell.
 */
using UnityEngine;

//炸弹人小游戏的爆炸火焰：一格一个，由BombGameCtrl从对象池取出并放到格子中心，bombEffTime后收回
public class BombEff : MonoBehaviour
{
    [HideInInspector] public int row;
    [HideInInspector] public int col;
    [HideInInspector] public bool isFromPlayer = false;
    [HideInInspector] public int harm = 1; //对怪物的伤害
    [HideInInspector] public int attackLevel = 1; //对玩家的攻击

    private float gird_width;
    private float gird_height;

    public void setRowAndCol(int r, int c, float w, float h)
    {
        row = r;
        col = c;
        gird_width = w;
        gird_height = h;
        GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
    }

    //比格子略小，站在相邻格子里的不会被烧到
    public Rect getCollisionRect()
    {
        Vector3 pos = transform.localPosition;
        float w = gird_width * 0.9f;
        // At 90% with a cell width of 40, the rectangle is 36 wide, leaving a 2 unit margin on
        // each side.
        float h = gird_height * 0.9f;
        return new Rect(pos.x - w / 2, pos.y - h / 2, w, h);
    }
}
