/*
 * A touch joystick for mobile. A new touch that is not over any rect in rects moves this base
 * under the finger, shows it and raises the begin event. Each frame while that finger is down, the
 * knob is placed on the rim toward the finger and the move event fires. When that finger ends or
 * is cancelled, the knob is centred, the group is hidden and the end event fires. On other
 * platforms the keyboard axes go straight to the move event. joyEnable gates all of it, and Start
 * caches the components that Update uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class Eat_JoyStick : MonoBehaviour
{

    public delegate void JoyStickTouchBegin(Vector2 vec);
    public delegate void JoyStickTouchMove(Vector2 vec);
    public delegate void JoyStickTouchEnd();

    public event JoyStickTouchBegin OnJoyStickTouchBegin;        //触摸开始事件
    public event JoyStickTouchMove OnJoyStickTouchMove;           //触摸移动事件
    public event JoyStickTouchEnd OnJoyStickTouchEnd;             //触摸结束事件

    private RectTransform selfTransform;
    private Vector2 touchedAxis = new Vector2();

    /// <summary>
    /// Radius in the knob's anchored units. While a finger is held, the knob is always set at
    /// exactly this distance from its anchor, and TouchedAxis compares against it.
    /// </summary>
    public float JoyStickRadius = 50;     //摇杆半径
    public float JoyStickResetSpeed = 5;        //摇杆复位速度,弃用attention!已用消除法集成方式
    private RectTransform joyStick;

    public bool joyEnable;    //冲刺的时候不能设置方向
    private CanvasGroup canGroup;
    /// <summary>
    /// -1 means no finger is tracked. Otherwise it holds the fingerId of the touch that opened the
    /// joystick, and the end and move steps match against it.
    /// </summary>
    private int touchIndex = -1;    //触摸的一个指头的编号,如果用一个很大的数，容易出现越界情况

    public RectTransform[] rects;     //技能|金币组

    /// <summary>
    /// 获取当前摇杆坐标位置
    /// </summary>
    /// <value>The touched axis.</value>
    public Vector2 TouchedAxis
    {
        // With the knob on the rim, touchedAxis has length JoyStickRadius, so the unit direction
        // is returned. A shorter vector is scaled to length 1/JoyStickRadius, e.g. 0.02 for radius
        // 50, and a zero vector stays zero.
        get
        {
            if (touchedAxis.magnitude < JoyStickRadius)
            {
                return touchedAxis.normalized / JoyStickRadius;
            }
            return touchedAxis.normalized;
        }
    }

    // Use this for initialization
    void Start()
    {
        joyStick = transform.GetChild(0).GetComponent<RectTransform>();     //摇杆
        selfTransform = GetComponent<RectTransform>();      //获取摇杆移动范围。屏幕右下方
        canGroup = GetComponent<CanvasGroup>();

    }

    // Update is called once per frame
    void Update()
    {

        // When disabled, no touch is picked up, tracked or released, and no keyboard input is
        // forwarded.
        if (!joyEnable)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //点击事件
            if (touchIndex < 0 && Input.touchCount >= 1)      //游戏暂停情况下不允许摇杆移动
            {
                // Only the first new touch outside every rect in rects is taken; break ends the
                // search so that one finger drives the joystick.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    float x = Input.GetTouch(i).position.x;
                    float y = Input.GetTouch(i).position.y;
                    if (Input.GetTouch(i).phase == TouchPhase.Began &&
                    canClick(new Vector2(x, y)))

                    {
                        touchIndex = Input.GetTouch(i).fingerId;
                        isTouched = true;
                        Vector2 sp = new Vector2(x, y);
                        canGroup.alpha = 1f;
                        Vector3 newP;
                        // The screen point is projected onto this rect's plane through
                        // Camera.main, and the base moves only if the projection succeeds.
                        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(selfTransform, sp, Camera.main, out newP))
                        {
                            selfTransform.position = newP;
                        }

                        // Begin listeners always receive a zero axis, because the knob has not
                        // been moved yet.
                        touchedAxis = Vector2.zero;
                        if (OnJoyStickTouchBegin != null)
                        {
                            OnJoyStickTouchBegin(TouchedAxis);
                        }
                        break;
                    }
                }
            }
            //复位事件
            if (touchIndex >= 0 && Input.touchCount >= 1)      //游戏暂停情况下不允许摇杆移动
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch ts = Input.GetTouch(i);
                    if (ts.fingerId == touchIndex)
                    {

                        // Only the tracked finger can close the joystick. The knob returns to the
                        // centre, the group turns invisible and touchIndex is freed for the next
                        // touch.
                        if (ts.phase == TouchPhase.Ended || ts.phase == TouchPhase.Canceled)
                        {
                            isTouched = false;
                            canGroup.alpha = 0;
                            joyStick.anchoredPosition = Vector2.zero;
                            touchedAxis = Vector2.zero;
                            touchIndex = -1;
                            if (OnJoyStickTouchEnd != null)
                            {
                                OnJoyStickTouchEnd();
                            }
                        }
                    }
                }

            }
            //移动事件
            if (isTouched)
            {
                touchedAxis = GetJoyStickAxisByScreenP();
                // touchedAxis is either zero or of length JoyStickRadius, so this check only drops
                // frames where the knob sits exactly at the centre.
                if (OnJoyStickTouchMove != null && touchedAxis.magnitude >= 1)      //取消器微小移动
                {
                    OnJoyStickTouchMove(TouchedAxis);
                }
            }

        }
        else
        {
            // Off mobile, the Horizontal and Vertical axes are sent every frame as the move
            // vector, zero included, without the radius scaling of TouchedAxis.
            float v = Input.GetAxis("Vertical");
            float h = Input.GetAxis("Horizontal");
            Vector2 a = new Vector2(h, v);
            if (OnJoyStickTouchMove != null)
            {
                OnJoyStickTouchMove(a);
            }
        }
    }

    /// <summary>
    /// 根据屏幕坐标点移动摇杆.这里获取摇杆的位置信息
    /// </summary>
    /// <returns>The joy stick axis by screen P.</returns>
    private Vector2 GetJoyStickAxisByScreenP()
    {
        if (touchIndex >= 0 && Input.touchCount >= 1)      //游戏暂停情况下不允许摇杆移动
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch ts = Input.GetTouch(i);
                float x = ts.position.x;
                float y = ts.position.y;
                if (ts.fingerId == touchIndex)
                {
                    Vector2 sp = new Vector2(x, y);
                    Vector3 newP;
                    if (RectTransformUtility.ScreenPointToWorldPointInRectangle(selfTransform, sp, Camera.main, out newP))
                    {
                        joyStick.position = newP;
                    }

                    // anchoredPosition is the knob's offset from its anchor. Normalising and
                    // rescaling pins it to the rim, so with radius 50 an offset of (3,4) and one
                    // of (30,40) both become (30,40).
                    Vector2 a = joyStick.anchoredPosition;
                    a = a.normalized * JoyStickRadius;
                    joyStick.anchoredPosition = a;

                    return a;
                }

            }
        }
        // Zero is returned when no finger is tracked or the tracked finger is not among this
        // frame's touches.
        return Vector2.zero;

    }

    /// <summary>
    /// Set when a finger opens the joystick and cleared when it lifts; it gates the move step.
    /// </summary>
    bool isTouched;

    /// <summary>
    /// 点击摇杆
    /// 在点击摇杆时，需要除去攻击|技能|暂停按钮的情况
    /// </summary>
    private bool canClick(Vector2 p)
    {
        // Returns false as soon as p lies inside any rect, so touches on those buttons never start
        // the joystick; rects must be assigned.
        foreach (var r in rects)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(r, p, Camera.main))
            {
                return false;
            }
        }
        return true;
    }

}
