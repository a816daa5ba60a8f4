/*
 * Holds Inspector-assigned references for one list row: head image, texts, two buttons and an
 * icon, with no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharItem : MonoBehaviour {
    public Image head;

    public Text content;

    public Text nickName;

    public Text vipTxt;

    public Text timeTxt;

    public Text chengHaoText;

    public Text level;

    public Button btn;

    public Image wpIcon;

    public Button contentBtn;
}
