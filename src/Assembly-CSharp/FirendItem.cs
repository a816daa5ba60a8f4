/*
 * Holds Inspector-set references for one friend slot, which AddFriend fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirendItem : MonoBehaviour {
    public Text lv;

    public Text nickName;

    public Text vipIt;

    public Button headImg;

    public Button bt;

    public Image hasMsg;
}
