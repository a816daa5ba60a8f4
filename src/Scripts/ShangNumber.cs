using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 伤害数字的图片（物理、魔法、加血），MoveControl显示伤害时交给Shanghai
/// </summary>
public class ShangNumber : MonoBehaviour
{
    //物理暴击数字0-9
    public Sprite[] bjNumbers;
    //物理伤害数字0-9
    public Sprite[] shNumbers;
    //物理暴击
    public GameObject baojiGm;
    //魔法暴击数字0-9
    public Sprite[] mfbjNumbers;
    //魔法伤害数字0-9
    public Sprite[] mfshNumbers;
    //魔法暴击
    public GameObject mfBaoJiGm;
    //加血暴击
    public GameObject baojiGmJiaXue;
    //一个数字
    public Image numImg;
    //加血数字0-9
    public Sprite[] numbers;
}
