/*
 * Pushes the player back while it overlaps a wall trigger, adding 0.2 to its Rigidbody2D velocity
 * away from that wall's side on every physics step, so the push grows the longer it stays.
 */
using UnityEngine;

public class Eat_Wall : MonoBehaviour {

    public WallSide wallSide;
    void OnTriggerStay2D(Collider2D co)
    {
        if (co.name == "Player")
        {
            switch (wallSide)
            {
                case WallSide.Up:
                    co.GetComponent<Rigidbody2D>().velocity += Vector2.up*-0.2f;
                    break;
                case WallSide.Down:
                    co.GetComponent<Rigidbody2D>().velocity += Vector2.up*0.2f;
                    break;
                case WallSide.Left:
                    co.GetComponent<Rigidbody2D>().velocity += Vector2.right * 0.2f;
                    break;
                case WallSide.Right:
                    co.GetComponent<Rigidbody2D>().velocity += Vector2.left * 0.2f;
                    break;
            }
        }
    }
}
