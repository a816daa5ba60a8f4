/*
 * Moves a pickup along runSide while zigzagging between y -450 and 450. When the player touches it
 * during play, it applies its effect: a speed boost, 500 points, or a temporary grade boost
 * through the manager.
 */
using UnityEngine;

public enum PropsType
{
    Accelerate = 0,
    AddScore,
    AddSize
}

public class Eat_Props : MonoBehaviour {


    public PropsType propsType;

    public int propID = 0;

    public float speed;
    private int BevelUp = 1;
    public int runSide = 1;

    void Start()
    {

    }

    void Update()
    {
        if (Eat_Mananger.Instance.gameStates == GameStates.Run)
        {
            transform.Translate(Vector3.right * speed * Time.deltaTime * runSide);
            // Vertical direction flips at the ±450 bounds, giving the zigzag.
            if (transform.localPosition.y >= 450) { BevelUp = -1; }
            if (transform.localPosition.y <= -450) { BevelUp = 1; }
            transform.Translate(Vector3.up * (speed / 3.0f) * Time.deltaTime * BevelUp);
        }

        if (Mathf.Abs(transform.localPosition.x) > 1500|| Eat_Mananger.Instance.gameStates == GameStates.Stop)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D co)
    {
        if (co.name == "Player" && Eat_Mananger.Instance.gameStates == GameStates.Run)
        {
            switch (propsType)
            {
                case (PropsType.Accelerate):
                    AddPlayerSpeed(co.GetComponent<EatPlayer>());
                    break;
                case (PropsType.AddScore):
                    AddPlayerScore();
                    break;
                case (PropsType.AddSize):
                    AddPlayerSize();
                    break;
            }
            Destroy(gameObject, 0.1f);
        }
    }

    void AddPlayerSpeed(EatPlayer EP)
    {
        EP.AddSpeed(1.5f, 6f);
    }

    void AddPlayerScore()
    {
        // Half of this, 250, also goes to the total.
        Eat_Mananger.Instance.AddScore("500|");
    }

    void AddPlayerSize()
    {
        Eat_Mananger.Instance.PropsUpGrade();
    }
}
