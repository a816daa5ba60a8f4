/*
 * Shows a damage or heal number built from digit images. setText chooses the digit sprites and the
 * crit badge from its two flags, then clones numImg once per digit in a row centered on this
 * object. Finally it floats the whole number up 100 units and destroys it after one second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 显示一次伤害（或加血）的数字，飘起后销毁
/// </summary>
public class Shanghai : MonoBehaviour
{
    public Sprite[] bjNumbers;
    public Sprite[] shNumbers;
    public GameObject baojiGm;
    public GameObject baojiGmJiaXue;
    public Image numImg;
    public Sprite[] numbers;

    /// <param name="value">数值</param>
    /// <param name="isBaoji">暴击</param>
    /// <param name="isShanghai">true伤害，false加血</param>
    public void setText(int value, bool isBaoji, bool isShanghai)
    {
        Sprite[] nums = numbers;
        GameObject bjGm = baojiGmJiaXue;
        if (isShanghai)
        {
            nums = isBaoji ? bjNumbers : shNumbers;
            bjGm = baojiGm;
        }
        if (isBaoji)
        {
            GameObject bj = Instantiate(bjGm);
            bj.transform.SetParent(transform, false);
            bj.SetActive(true);
        }
        // The sign is dropped, so -35 and 35 look the same.
        string str = Mathf.Abs(value).ToString();
        float w = numImg.rectTransform.sizeDelta.x;
        for (int i = 0; i < str.Length; i++)
        {
            Image num = Instantiate(numImg);
            num.transform.SetParent(transform, false);
            // Centers the row on x = 0: with three digits, i = 0, 1, 2 gives -w, 0 and w.
            num.transform.localPosition = new Vector3((i - (str.Length - 1) / 2f) * w, 0, 0);
            int n = str[i] - '0';
            // Without a sprite for this digit, the clone is left as copied from numImg.
            if (nums != null && n < nums.Length)
            {
                num.overrideSprite = nums[n];
            }
            num.gameObject.SetActive(true);
        }
        transform.DOLocalMoveY(transform.localPosition.y + 100, 0.8f).SetEase(Ease.OutSine);
        Destroy(gameObject, 1f);
    }
}
