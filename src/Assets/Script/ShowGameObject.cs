/*
 * Shows a UI object: plays the click sound, activates it, fires its "open" trigger if it has an
 * Animator, and enables UM.animPingBi for 0.2 seconds.
 */
using UnityEngine;

public class ShowGameObject : MonoBehaviour {

	public UIUtilManager UM;

	public void showGM (GameObject gm)
	{
		UM.playBtClickAudio ();
		gm.SetActive (true);
		Animator anim = gm.GetComponent<Animator >();
		if (anim != null) {
			anim.SetTrigger ("open");
		}

		UM.animPingBi.SetActive (true);
		Invoke ("closePb", 0.2f);
	}

	private void closePb ()
	{
		UM.animPingBi.SetActive (false);
	}

}
