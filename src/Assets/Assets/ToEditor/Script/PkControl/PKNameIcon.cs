/*
 * Holds the icon Image and name Text shown beside a monster's health bar; it has no logic of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中怪物血条旁的种族图标和名字
/// </summary>
public class PKNameIcon : MonoBehaviour
{
    public Image icon;
    public Text nameTxt;
}
