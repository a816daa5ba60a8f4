/*
 * Shows a skill's name and icon, floats the label 60 units up over one second with an OutSine
 * ease, and destroys it after 1.2 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中释放技能时显示的技能名
/// </summary>
public class SKillName : MonoBehaviour
{
    public Text nameTxt;
    public Image icon;

    public void showSkNmae(string name, string skId)
    {
        nameTxt.text = name;
        icon.overrideSprite = JhUtils.getSkillIcon(skId);
        transform.DOLocalMoveY(transform.localPosition.y + 60, 1f).SetEase(Ease.OutSine);
        Destroy(gameObject, 1.2f);
    }
}
