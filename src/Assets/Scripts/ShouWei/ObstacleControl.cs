/*
 * Destroys any trigger-entering object named exactly Bullet_Nomall(Clone), Unity's name for an
 * instantiated copy of that prefab.
 */
using UnityEngine;

/// <summary>
/// 障碍物（石头、木桩）：挡住敌人的前进（见 EnemyTank），并挡下敌人射来的普通子弹
/// </summary>
public class ObstacleControl : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.name == "Bullet_Nomall(Clone)")
        {
            Destroy(collider.gameObject);
        }
    }
}
