/*
 * Holds the UI references for one arena opponent slot.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class JinjiModel : MonoBehaviour
{
    public Button headBt;

    public Text paiMing;

    public Text nameTxt;

    public Text shiWuLian;

}
