/*
 * Places a warning marker at the enemy's height on start, then destroys it once the fly game stops
 * or the enemy is more than 30 units left of it.
 */
using UnityEngine;

public class FlyWarning : MonoBehaviour
{
    public GameObject enemy;
    // Use this for initialization
    void Start()
    {
        // The enemy's y is copied once, so later vertical moves are not followed.
        this.gameObject.transform.localPosition = new Vector3(
            this.gameObject.transform.localPosition.x,
            enemy.transform.localPosition.y,
            -20
            );

    }


    // Update is called once per frame
    void Update()
    {
        if (FlyPlayerController.Instance.gameStates == GameStates.Stop)
        {
            Destroy(this.gameObject);
        }

        if (enemy.transform.localPosition.x < this.gameObject.transform.localPosition.x - 30)
        {
            Destroy(this.gameObject);
        }

    }
}
