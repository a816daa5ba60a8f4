/*
 * Holds an OtherGameManager reference, hidden from the Inspector, and nothing else.
 */
using UnityEngine;

/// <summary>
/// 兵器之争（Resources/Game/MonsterFight）
/// </summary>
public class MonsterGameCtrl : MonoBehaviour
{
    [HideInInspector]
    public OtherGameManager otherGameManager;
}
