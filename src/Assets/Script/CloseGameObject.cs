/*
 * Hides UI objects, either at once or after a close animation. When the object has an Animator,
 * its "close" trigger is set and a 0.2-second coroutine deactivates it afterwards. closeGM also
 * plays the b_CLOSE clip first.
 */
using UnityEngine;
using System.Collections;

public class CloseGameObject : MonoBehaviour {

	public UIUtilManager UM;

	public void closeGmNotAnim (GameObject gm)
	{
		gm.SetActive (false);
	}

	public void closeGmDotAudio (GameObject gm)
	{
		Animator anim = gm.GetComponent<Animator >();
		if (anim != null) {
			Debug.Log("11");
			anim.SetTrigger ("close");
			// The coroutine is hosted by UM, so whether the delayed hide runs depends on UM's
			// object staying active, not on this component's object.
			UM.StartCoroutine (WaitAndPrint (0.2f,gm));
		} else {
			gm.SetActive (false);		
		}
	}

	public void closeGM (GameObject gm)
	{
		UM.playAudio (UM.audioManager.b_CLOSE);
		Animator anim = gm.GetComponent<Animator >();
		if (anim != null) {
			anim.SetTrigger ("close");
			UM.StartCoroutine (WaitAndPrint (0.2f,gm));
		} else {
			gm.SetActive (false);		
		}
	}

	IEnumerator WaitAndPrint (float waitTime,GameObject gm)
	{
		yield return new WaitForSeconds (waitTime);
		gm.SetActive (false);
	}

}
