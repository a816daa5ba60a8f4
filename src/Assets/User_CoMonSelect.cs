/*
 * A picker dialog for choosing one of the player's monsters. showComSelectUI resets the selection,
 * stores the callbacks and builds one button per monster in UserInfoJH.userMonsters; a button
 * moves the shared marker AppGlobal.UM.selectTf onto itself and records that monster's userMoId.
 * okClick hands the id, "-1" if none, to the ok callback without closing; noClick runs the no
 * callback and then closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CoMonSelectUI : MonoBehaviour
{
    public delegate void coMonSelcttOk(string id);
    public event coMonSelcttOk clickOk;
    public event UnityAction clickNo;
    public Text titleText;
    public PaiWeiModel seleItem;
    public Transform seleParent;
    string selectId = "-1";

    public void showComSelectUI(coMonSelcttOk ok = null, UnityAction no = null, string title = "请选择生物")
    {
        AppGlobal.UM.setActiveForAnim(gameObject, true);
        selectId = "-1";
        titleText.text = title;
        // Assignment replaces any earlier subscribers, so only the latest caller's callbacks run.
        clickOk = ok;
        clickNo = no;
        refreshUI();
    }
    public void okClick()
    {
        if (clickOk != null)
        {
            clickOk(selectId);
        }
        
    }
    public void noClick()
    {
        if (clickNo != null)
        {
            clickNo();

        }
        close();

    }
    public void close()
    {
        for (int i = 0; i < seleParent.childCount; i++)
        {
            Destroy(seleParent.GetChild(i).gameObject);
        }
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.destroyGm(this.gameObject);
    }
    public void refreshUI()
    {
        for (int i = 0; i < seleParent.childCount; i++)
        {
            Destroy(seleParent.GetChild(i).gameObject);
        }
        foreach (Monsters mx in UserInfoJH.userMonsters.Values)
        {

            PaiWeiModel pm = Instantiate<PaiWeiModel>(seleItem);
            pm.transform.SetParent(seleParent, false);
            pm.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon(mx.mid);
            pm.moName.text = mx.name + "\n(评分:"+mx.pingJia+")";
            pm.lv.text = "等\n级\n"+mx.level;
            // Copied into a local so each button's listener keeps its own monster's id.
            string usmid = mx.userMoId;
            pm.modelButtn.onClick.AddListener(() =>
            {
                AppGlobal.UM.selectTf.gameObject.SetActive(true);
                AppGlobal.UM.selectTf.position = pm.modelButtn.transform.position;
                selectId = usmid;
            });

        }
    }
}
