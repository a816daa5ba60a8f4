/*
 * Drag-and-drop placement of an obstacle. Starting a drag creates a faint 280x280 placeholder
 * under the map's ObstacleLayer, and dragging moves it under the pointer. Ending the drag asks
 * TankGameCtrl to place a propType obstacle at the placeholder's local position, plays the
 * matching sound, then destroys the placeholder. OnBeginDrag must run first, because the other two
 * handlers use drag_icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// 拖拽木桩
/// </summary>
public class DragObstacleLeaf : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IDropHandler
{
    GameObject drag_icon;
    Vector3 pos;
    public PropType propType = PropType.StoneProp;  //石头类型
    public void OnBeginDrag(PointerEventData eventData)
    {

        drag_icon = new GameObject("icon");
        // The placeholder carries the stone tag for its whole life, whatever propType is.
        drag_icon.tag = TankConstDefine.StoneTag;
        drag_icon.transform.SetParent(TankGameCtrl.instance.mapLayer.transform.Find("ObstacleLayer"), false);
        RectTransform rt = drag_icon.AddComponent<RectTransform>();
        rt.pivot = new Vector2(0.5f, 0.5f);
        Image image = drag_icon.AddComponent<Image>();
        image.color = new Color(0.2f, 0.2f, 0.2f, 0.15f);
        image.rectTransform.sizeDelta = new Vector2(280,280);
    }

    public void OnDrag(PointerEventData eventData)
    {
        RectTransform rt = drag_icon.GetComponent<RectTransform>();
        // The pointer is projected onto the placeholder's own rect plane; the placeholder moves
        // only when that succeeds.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, Camera.main, out pos))
        {
            drag_icon.transform.position = pos;
        }

    }

    public void OnDrop(PointerEventData eventData)
    {

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The position is local to ObstacleLayer, because the placeholder was parented there.
        TankGameCtrl.instance.PlaceObstacle(drag_icon.transform.localPosition, propType);       //放置木桩
        // Any type other than StoneProp plays the leaf sound.
        if (propType == PropType.StoneProp)     //放置石头
        {
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioStone, false);
        }
        else
        {
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioLeaf, false);
        }
        if (drag_icon != null)
        {
            Destroy(drag_icon);
        }
    }
}
