/*
 * Adds the default 80-point score each time the player or shield leaves this trigger.
 */
using UnityEngine;

public class FlyGetScoreLine : MonoBehaviour
{
    private void OnTriggerExit(Collider init)
    {
        if (init.name == "Player" || init.name == "fanghuzhao")
        {
            FlyPlayerController.Instance.AddScore();
        }
    }
}
