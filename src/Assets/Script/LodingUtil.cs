/*
 * Toggles its own GameObject on and off; callers show it while a server request is pending.
 */
using UnityEngine;

public class LodingUtil : MonoBehaviour {

	public void showLoding(){
		gameObject.SetActive (true);
	}

	public void closeLoding(){
		gameObject.SetActive (false);
	}


}
