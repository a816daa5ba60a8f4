/*
 * Shield object that starts hidden; while it is active, the player's collider is off, so only the
 * shield registers hits.
 */
using UnityEngine;

public class FlyFangHuZhao : MonoBehaviour
{
    public GameObject Player;
    void Awake()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        Player.GetComponent<Collider>().enabled = false;
    }
    private void OnDisable()
    {
        Player.GetComponent<Collider>().enabled = true;
    }
}
