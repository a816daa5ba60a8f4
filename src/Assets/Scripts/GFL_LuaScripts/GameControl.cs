/*
 * Holds an OtherGameManager reference, hidden from the Inspector, and nothing else.
 */
using UnityEngine;

/// <summary>
/// 进化消除（Resources/Game/clearScene）
/// </summary>
public class GameControl : MonoBehaviour
{
    [HideInInspector]
    public OtherGameManager otherGameManager;
}
