/*
 * Moves this object from the joystick's move events at speed units per second and shows a label;
 * the begin and end handlers are subscribed but empty.
 */
using UnityEngine;

public class JoyStickTest : MonoBehaviour
{
    private Eat_JoyStick js;
    public float speed = 2;

    // Use this for initialization
    void Start()
    {
        js = FindObjectOfType<Eat_JoyStick>();
        js.OnJoyStickTouchBegin += OnJoyStickBegin;
        js.OnJoyStickTouchMove += OnJoyStickMove;
        js.OnJoyStickTouchEnd += OnJoyStickEnd;
    }

    void OnJoyStickBegin(Vector2 vec)
    {
    }

    void OnJoyStickMove(Vector2 vec)
    {
        // Translate works in local space, so the step follows the object's rotation.
        transform.Translate(new Vector3(vec.x, vec.y, 0) * speed * Time.deltaTime);
    }

    void OnJoyStickEnd()
    {

    }

    void OnGUI()
    {
        GUI.Label(new Rect(30, 30, 200, 30), "3D模式下的虚拟摇杆测试");
    }
}
