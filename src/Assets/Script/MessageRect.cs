/*
 * Shows a short message by setting the text and firing the Animator's "open" trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageRect : MonoBehaviour {

	Animator anim;
	public Text txt;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
	}

	public void showMessage(string msg){
		txt.text = msg;
		anim.SetTrigger ("open");
	}
}
