/*
 * Starts Death when the player or shield touches it during Run. Once the game is in Pause and the
 * contacting object is below local x -422, it starts ToAgain to end the round.
 */
using UnityEngine;

public class FlyBarrier : MonoBehaviour
{
    private void OnTriggerEnter(Collider init)
    {

        if (init.name == "Player" || init.name == "fanghuzhao")
        {
            if (FlyPlayerController.Instance.gameStates == GameStates.Run)
            {
                StartCoroutine(FlyPlayerController.Instance.Death());
            }
        }

        // Death sets Pause before its first yield, so this check can already pass on the same
        // contact.
        if (init.name == "Player" || init.name == "fanghuzhao")
        {
            if (FlyPlayerController.Instance.gameStates == GameStates.Pause)
            {
                if (init.transform.localPosition.x < -422f)
                {
                    StartCoroutine(FlyPlayerController.Instance.ToAgain());
                }
            }
        }
    }
}
