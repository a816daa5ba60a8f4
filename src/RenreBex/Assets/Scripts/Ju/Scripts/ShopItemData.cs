/*
 * Holds references to one shop row's name, price texts, icon and button.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ShopItemData : MonoBehaviour
{
    public Text nameTxt;

    public Text goumai;
    public Text maichu;
    public Text zhangfu;

    public Image wupinIcon;

    public Button bt;

}
