/*
 * Holds one talent row's text fields, display name and data key.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemModel : MonoBehaviour
{
    public Text lvTxt;
    public Text expText;
    public Text desTxt;
    public string itemName;
    /// <summary>
    /// Key for this row's level in the talent data and its per-level bonus in "tianfu".
    /// </summary>
    public string itemFd;
}
