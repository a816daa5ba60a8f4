/*
 * A pickup dropped on a grid cell. initProp records its type and cell, sizes and centres it, and
 * chooses its icon from the type's numeric value. getCollisionRect returns a box smaller than the
 * cell for pickup tests.
 */
using UnityEngine;
using UnityEngine.UI;

//炸弹人小游戏的道具：石头炸掉后掉落，玩家碰到后由BombGameCtrl按_type生效
public class BombProp : MonoBehaviour
{
    public Image showImg;

    [HideInInspector] public BombPropType _type = BombPropType.BombCount;
    [HideInInspector] public int row;
    [HideInInspector] public int col;

    private float gird_width;
    private float gird_height;

    public void initProp(BombPropType type, int row, int col, float w, float h, float mapH)
    {
        _type = type;
        this.row = row;
        this.col = col;
        gird_width = w;
        gird_height = h;
        GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        // Same centre formula as the other grid objects, so a prop lands exactly on the cell of
        // the stone it came from.
        transform.localPosition = new Vector3((col + 0.5f) * w, mapH - (row + 0.5f) * h, 0);
        //道具图标与界面上的提示一致：wupinicon2 炸弹数量，wupinicon3 爆炸范围，wupinicon4 加速
        showImg.overrideSprite = JhUtils.getWuPiIcon(((int) type).ToString(), true);
    }

    public Rect getCollisionRect()
    {
        Vector3 pos = transform.localPosition;
        // At 60% the player has to move well into the cell before the prop is picked up.
        float w = gird_width * 0.6f;
        float h = gird_height * 0.6f;
        return new Rect(pos.x - w / 2, pos.y - h / 2, w, h);
    }
}
