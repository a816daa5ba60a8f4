/*
 * Popup with two text fields whose closeHb destroys its own GameObject through AppGlobal.UM.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class HongBaoJh : MonoBehaviour
{
    public Text textHb;
    public Text zuanShiTxt;

    public void closeHb()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }

}
