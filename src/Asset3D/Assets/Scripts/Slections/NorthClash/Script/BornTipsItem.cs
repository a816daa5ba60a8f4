/*
 * A marker that tracks an enemy's local x at a fixed y of -5 and removes itself after 2.7 seconds,
 * or sooner once the enemy is gone.
 */
using UnityEngine;

public class BornTipsItem : MonoBehaviour
{
    Vector3 newPos=new Vector3(0,-5,0);
    public Transform enemyPos;
    void Start()
    {
        Destroy(this.gameObject,2.7f);
    }

    void Update()
    {
        if (enemyPos == null)
        {
            Destroy(this.gameObject);
            return;
        }
        newPos.x=enemyPos.localPosition.x;
        this.transform.localPosition = newPos;
    }
}
