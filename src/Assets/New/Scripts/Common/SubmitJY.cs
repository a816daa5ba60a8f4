/*
 * Both actions destroy the panel; submit shows a thank-you message first.
 */
using UnityEngine;
using UnityEngine.UI;
public class SubmitJY : MonoBehaviour {

    public void submit() {
        AppGlobal.UM.messageRect.showMessage("你的建议已经提交，感谢您宝贵的意见");
        Destroy(gameObject);
    }
    public void exit() {
        Destroy(gameObject);
    }
}
