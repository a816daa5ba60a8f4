using UnityEngine;

/// <summary>
/// 给物体一定时间后销毁,主要用于特效
/// </summary>
public class DestroyForTime : MonoBehaviour
{
    public float time = 2;//销毁倒计时
    // Use this for initialization
    void Start()
    {
        // time is read once in Start, so it must be set before the first frame.
        Destroy(this.gameObject,time);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
