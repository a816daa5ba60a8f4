/*
 * Holds the tag strings that the trigger checks compare colliders against.
 */
using UnityEngine;

public class TankConstDefine {

    public static string StoneTag = "ObstacleStone";
    public static string LeafTag = "ObstacleLeaf";
    public static string febbrumTag = "Ferrum";
    public static string rectTag = "Rect";
    public static string playerTag = "Player";
    public static string enemyTag = "Enemy";
    public static string baseTag = "Base";

}
