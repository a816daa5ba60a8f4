/*
 * Holds the name, text and portrait fields for one line of dialogue.
 */
using UnityEngine;
using UnityEngine.UI;
public class TalkModel : MonoBehaviour
{
    // 角色名
    public Text nickName;
    // 说话内容
    public Text content;
    // 角色头像
    public Image imgModel;
}
