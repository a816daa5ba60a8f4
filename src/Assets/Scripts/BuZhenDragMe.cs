/*
 * Lets a player drag a monster from a selection slot onto a formation position. BuZhenDragMe sits
 * on each slot image. When a drag starts it builds a floating icon under the nearest Canvas, moves
 * it with the pointer, and destroys it when the drag ends or the slot is disabled. BuZhenDropMe
 * sits on each position. It reads the dragged slot's name as a slot index and its own name as a
 * position number, then asks the server to place that monster there. Finally it rebuilds the local
 * monster list and refreshes both BuZhenSelectMonster and PkPostion.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class BuZhenDragMe : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    private GameObject m_DraggingIcon;
    private RectTransform m_DraggingPlane;
    /// <summary>
    /// Set by BuZhenSelectMonster, which writes null for empty slots; a null value makes
    /// OnBeginDrag refuse to start a drag.
    /// </summary>
    [HideInInspector]
    public string currentGwId;//当前怪物id
    /// <summary>
    /// Compared with "1" when the drag icon is built; only in that case is byColor applied to the
    /// icon.
    /// </summary>
    public string isBy;
    public string byColor;
    [HideInInspector]
    public Sprite currentSprite;//当前拖动的图标
    public GameObject infoDlalog;//生物详细窗口

    /// <summary>
    /// Read by jici; it is reset to 0 each time a drag starts.
    /// </summary>
    private int jc = 0;
    /// <summary>
    /// When true the icon is placed on whatever RectTransform is under the pointer, otherwise on
    /// the Canvas plane.
    /// </summary>
    public bool dragOnSurfaces = true;
    /// <summary>
    /// 拖拽怪物 开始拖动
    /// </summary>
    /// <param name="eventData">事件信息</param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Below adventure level 11, starting a drag also closes the formation guide.
        if (AppGlobal.UM.maoxianLevel < 11)
        {
            AppGlobal.UM.newPlayerGuide.CloseBuZhenNewPlayer();
        }
        // A drag that already holds an icon ignores a second begin.
        if (m_DraggingIcon != null)
            return;
        infoDlalog.SetActive(false);
        if (currentGwId == null)
        {
            Debug.Log("该位置没有怪物");
            return;
        }
        // The icon is parented to the nearest Canvas on this object or its ancestors; without one
        // no drag starts.
        var canvas = FindInParents<Canvas>(gameObject);
        if (canvas == null)
            return;

        // We have clicked something that can be dragged.
        // What we want to do is create an icon for this.
        m_DraggingIcon = new GameObject("icon");

        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        // As the last sibling the icon draws above every other child of the Canvas.
        m_DraggingIcon.transform.SetAsLastSibling();


        var image = m_DraggingIcon.AddComponent<Image>();
        var group = m_DraggingIcon.AddComponent<CanvasGroup>();
        // With raycasts off the icon is never the object under the pointer, so the position below
        // it receives OnDrop and pointerEnter in SetDraggedPosition finds the surface rather than
        // the icon.
        group.blocksRaycasts = false;
        currentSprite = JhUtils.getMonseterModel(currentGwId);
        image.overrideSprite = currentSprite;
        image.preserveAspect = true;
        // Native size scaled by 0.8, e.g. a 200x250 sprite becomes 160x200, the same scaling
        // PkPostion.init gives placed monsters.
        image.SetNativeSize();
        image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.8f, image.rectTransform.sizeDelta.y * 0.8f);
        if (isBy == "1") {
            JhDataInfo.setByColor(byColor, image);
        }
        else {
            image.material = null;
        }

        if (dragOnSurfaces)
            m_DraggingPlane = transform as RectTransform;
        else
            m_DraggingPlane = canvas.transform as RectTransform;

        SetDraggedPosition(eventData);

        jc = 0;
        // Schedules jici to run once, 10 seconds after the drag starts.
        Invoke("jici", 10);
    }
    private void OnDisable() {
        // Without this, hiding the slot mid-drag would leave the icon on the Canvas; the null lets
        // the next OnBeginDrag proceed.
        if (m_DraggingIcon != null) {
            Destroy(m_DraggingIcon);
            m_DraggingIcon = null;
        }
    }

    private void jici() {
        // Removes the icon only when jc is above 10; otherwise it does nothing.
        if (jc > 10) {
            Destroy(m_DraggingIcon);
            m_DraggingIcon = null;
        }
    }


    /// <summary>
    /// 拖动怪物中
    /// </summary>
    /// <param name="data">数据</param>
    public void OnDrag(PointerEventData data)
    {
        if (m_DraggingIcon != null)
            SetDraggedPosition(data);
    }

    /// <summary>
    /// 设置怪物元件 跟随鼠标
    /// </summary>
    /// <param name="data">数据</param>
    private void SetDraggedPosition(PointerEventData data)
    {
        // The plane follows the surface under the pointer, so the icon also takes that surface's
        // rotation.
        if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        var rt = m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        // If the screen point cannot be projected onto the plane, the icon keeps its last
        // position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
            rt.rotation = m_DraggingPlane.rotation;
        }
    }

    /// <summary>
    /// 结束拖动
    /// </summary>
    /// <param name="eventData">事件</param>
    public void OnEndDrag(PointerEventData eventData)
    {
        // Unity's input module sends the drop to BuZhenDropMe.OnDrop before end-drag, so the icon
        // is only visual by this point.
        if (m_DraggingIcon != null)
        {
            Destroy(m_DraggingIcon);
            m_DraggingIcon = null;
        }
    }

    /// <summary>
    /// Returns the T on go itself or on its nearest ancestor, or null when go is null or none of
    /// them has one.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}

public class BuZhenDropMe : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{

    public Image containerImage;
    public Image receivingImage;
    private Color normalColor;
    public UIUtilManager UM;
    public BuZhenSelectMonster buZhenSelectMonster;
    public PkPostion pkPostion;

    public void OnEnable()
    { }
    public void OnDrop(PointerEventData data)
    {
        if (receivingImage == null)
            return;

        // Both names must parse as integers or int.Parse throws: the dragged slot's name is its
        // index on the current page, this object's name is the position number sent to the server.
        int tempIndex = int.Parse(data.pointerDrag.name);
        int dip = int.Parse(gameObject.transform.gameObject.name);
        string usmoid = buZhenSelectMonster.indexToUserMoId(tempIndex);
        // A null id means the slot index points past the last monster on the page, so nothing is
        // sent.
        if (usmoid == null)
            return;
        UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm www = new WWWForm();
        // Both fields are encrypted with AppGlobal.MMKey before posting.
        www.AddField("usGuaiWuId", JHCodeUtil.Encrypt(usmoid, AppGlobal.MMKey));
        www.AddField("postion", JHCodeUtil.Encrypt(dip + string.Empty, AppGlobal.MMKey));
        hu.resultHandler += pkDwon_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.addPkPostion, www);
    }

    private void pkDwon_resultHandler(WWW www, LitJson.JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
        }
        else
        {
            // Any reply with JSON replaces the whole local monster dictionary from mos, so
            // pkPostion values come from the server; both panels are then redrawn from it.
            UserInfoJH.userMonsters.Clear();
            for (int index = 0; index < jd["mos"].Count; index++)
            {
                Monsters monster = JHDataTools.getMonster(jd["mos"][index]);
                UserInfoJH.userMonsters.Add(monster.userMoId, monster);
            }
            buZhenSelectMonster.initSelectMos();
            pkPostion.init();
            UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (containerImage == null)
            return;
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (containerImage == null)
            return;
    }

    /// <summary>
    /// Returns the sprite of the BuZhenDragMe being dragged, or null when nothing is dragged or it
    /// has no sprite.
    /// </summary>
    Sprite GetDropSprite(PointerEventData data)
    {
        var originalObj = data.pointerDrag;
        if (originalObj == null)
            return null;

        var src = originalObj.GetComponent<BuZhenDragMe>().currentSprite;
        if (src == null)
            return null;

        return src;
    }

}
