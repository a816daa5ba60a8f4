/*
 * Gates play behind a real-name check: the name must be 2 to 4 characters, IdCardCheck must accept
 * the ID number, and the age must be 18 or more. Passing stores 1 in PlayerPrefs under "idCard"
 * plus the user id and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class CheckIdCard : MonoBehaviour {
    public InputField nickNmae;
    public InputField IdNum;
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// 验证身份信息
    /// </summary>
    public void checkCard() {
        if (nickNmae.text.Length > 4 || nickNmae.text.Length < 2) {
            AppGlobal.UM.messageRect.showMessage("身份证格式不正确/未成年");
            return;
        }
        // A fresh checker per call, so age starts at 0 and only a passing number sets it.
        IdCardCheck idc = new IdCardCheck();
        if (!idc.CheckIDCard(IdNum.text)) {
            AppGlobal.UM.messageRect.showMessage("身份证格式不正确/未成年");
            return;
        }
        if (idc.age < 18) {
            AppGlobal.UM.messageRect.showMessage("未成年无法进行该游戏，请成年后再试，我们江湖再见！");
            return;
        }
        PlayerPrefs.SetInt("idCard" + AppGlobal.USER_ID, 1);
        Debug.LogError(PlayerPrefs.GetInt("idCard" + AppGlobal.USER_ID) + "idCard" + AppGlobal.USER_ID);
        AppGlobal.UM.messageRect.showMessage("验证成功");
        exit();
    }
    public void exit() {
        Destroy(gameObject);
    }
}
