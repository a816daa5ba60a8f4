/*
 * Loads the HuoDongPanel prefab, instantiates it under dialog, and gives it this component and
 * huoDongNum.
 */
using UnityEngine;

public class ShowFuli : MonoBehaviour
{
    public Sprite goldSp;
    public GameObject CZJM;
    public Transform dialog;

    public void showFuliPanel(int huoDongNum = 0)
    {
        GameObject huoDongPanel = Resources.Load<GameObject>("dialog/HuoDongPanel");
        HuoDongCtrl huoDong = Instantiate(huoDongPanel).GetComponent<HuoDongCtrl>();
        huoDong.showFuli = this;
        // Passing false keeps the prefab's local layout. Being first sibling, it draws behind
        // dialog's other children.
        huoDong.transform.SetParent(dialog, false);
        huoDong.transform.SetAsFirstSibling();
        huoDong.huoDongNum = huoDongNum;
    }
}
