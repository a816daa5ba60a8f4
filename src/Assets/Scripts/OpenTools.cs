/*
 * Toolbar control. toggle fires "close" or "open" on the Animator and flips isOpen, which starts
 * as open. openPaiHang opens the ranking panel only at adventure level 15 or above.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class OpenTools : MonoBehaviour
{
    public Animator anim;
    public GameObject paihangGm;

    //打开和关闭的状态
    private bool isOpen = true;

    public void openPaiHang()
    {
        if (AppGlobal.UM.maoxianLevel < 15)
        {
            AppGlobal.UM.messageRect.showMessage("冒险等级到15级，才可以查看排行数据");
            return;
        }
        AppGlobal.UM.setActiveForAnim(paihangGm, true, 0, true);
    }
    public void toggle()
    {

        if (isOpen)
        {
            anim.SetTrigger("close");
        }
        else
        {
            anim.SetTrigger("open");
        }
        isOpen = !isOpen;
    }



}
