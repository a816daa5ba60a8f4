/*
 * Shows the VIP info page. On enable it copies the VIP label, shows the description for the
 * current level, or level 1 for VIP 0, and fills the progress slider and next-level text the same
 * way the top-up panel does. vipClick is public and indexes vipLvInfos directly, so any level
 * passed in must be inside that list.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class VipDescription : MonoBehaviour {
    public UIUtilManager UM;
    public Text currentVipTxt;
    public Slider jdSlider;
    public Text titleTxt;
    public Text des;

    void OnEnable() {
        currentVipTxt.text = UM.vipText.text;

        int tIndex = UM.vipLevel;
        if (tIndex == 0) {
            tIndex = 1;
        }
        vipClick(tIndex);

        if (UM.vipLevel >= UserInfoJH.vipLvInfos.Count - 1) {
            jdSlider.maxValue = 1;
        }
        else {
            VipLvInfo nextVipLv = UserInfoJH.vipLvInfos[UM.vipLevel + 1];
            jdSlider.maxValue = nextVipLv.needRmb;
        }
        jdSlider.value = UM.chongzhiRMB;
        // Level 15 is fixed here, apart from the list bound used for the slider above.
        if (UM.vipLevel >= 15) {
            titleTxt.text = "您已经是尊贵的VIP顶级玩家";
        }
        else {
            titleTxt.text = "您当前VIP等级为VIP" + UM.vipLevel + ",再充值" + JhDataInfo.getNextVipNum(UM.vipLevel, UM.chongzhiRMB) + "元到达VIP" + (UM.vipLevel + 1);
        }
    }

    public void vipClick(int vipLevel) {
        Debug.Log(vipLevel);
        VipLvInfo nextVipLv = UserInfoJH.vipLvInfos[vipLevel];
        des.text = nextVipLv.des;
    }
}
