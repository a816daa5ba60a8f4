/*
 * Fills the reward popup. Each setter writes one line of reward text and reveals that line's
 * parent row, so rows that are never set keep whatever state they already had.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class JiangLi : MonoBehaviour
{
    public Text expTxt;
    public Text jinbiTxt;
    public Text wpTxt;
    public Text mingWangTxt;
    public Text msgTxt;
    public Image wpImg;
    public void setWp(string wpId, string wpName, string wpCount)
    {
        wpImg.overrideSprite = JhUtils.getWuPiIcon(wpId, false);
        wpTxt.text = wpName + "×" + wpCount;
        wpTxt.transform.parent.gameObject.SetActive(true);
        string wpidd = wpId;
        // When the icon has a Button, its old listeners are replaced by one that opens the detail
        // view for this item id.
        Button b =  wpImg.GetComponent<Button>();
        if (b != null)
        {
            b.onClick.RemoveAllListeners();
            b.onClick.AddListener(() => 
            {
                AppGlobal.UM.zhuangBeiDes.openZbInfo(wpidd);
            });
        }
        
    }


    public void setExp(string exp)
    {
        expTxt.text = "生物经验+" + exp;
        expTxt.transform.parent.gameObject.SetActive(true);
    }
    public void setJinBi(string jinbi)
    {
        jinbiTxt.text = "金币+" + jinbi;
        jinbiTxt.transform.parent.gameObject.SetActive(true);
    }
    public void setMingWang(string mw)
    {
        mingWangTxt.text = "名望+"+mw;
        mingWangTxt.transform.parent.gameObject.SetActive(true);
    }

}
