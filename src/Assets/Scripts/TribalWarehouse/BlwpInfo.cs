/*
 * Item detail panel: show opens it through AppGlobal.UM.showGmScritp, loads the icon for wpid and
 * fills five texts with strings its caller has already formatted, and close hides it through
 * AppGlobal.UM.closeGmScritp.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 物品信息框
/// </summary>
public class BlwpInfo : MonoBehaviour
{
    public Image icon;
    public Text des;
    public Text _name;
    public Text pinZhi;
    public Text type;
    public Text gouJia;

    public void show(string wpid, string desc, string nam, string pinzhi, string typ, string gold)
    {
        AppGlobal.UM.showGmScritp.showGM(this.gameObject);
        icon.overrideSprite = JhUtils.getWuPiIcon(wpid);
        des.text = desc;
        _name.text = nam;
        pinZhi.text = pinzhi;
        type.text = typ;
        gouJia.text = gold;
    }

    public void close()
    {
        AppGlobal.UM.closeGmScritp.closeGM(this.gameObject);
    }

}
