/*
 * Drives a two-button confirmation dialog: openDialog fills in the texts, stores the callbacks and
 * plays the open animation, and each button runs its callback and then closes the dialog through
 * UIUtilManager.setActiveForAnim.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DialogisOK : MonoBehaviour {

	public delegate  void DialogDelegate ();

	public event DialogDelegate digClick;
	public event DialogDelegate cenClick;

	public Text titleTxt;
	public Text bt1Txt;
	public Text bt2Txt;
	public UIUtilManager UM;

	public void openDialog (string stitle, string bt1name, string bt2name, DialogDelegate result = null, DialogDelegate cenClick = null)
	{
		UM.setActiveForAnim (gameObject, true);
		titleTxt.text = stitle;
		bt1Txt.text = bt1name;
		bt2Txt.text = bt2name;
		// Plain assignment replaces the handlers from any earlier call, so only the latest
		// caller's callbacks fire.
		digClick = result;
		// The parameter hides the event of the same name, so the field needs the this prefix.
		this.cenClick = cenClick;
	}

	public void okClick ()
	{
		if (digClick != null) {
			digClick ();
		}
        UM.setActiveForAnim (gameObject, false);
    }

	public void noClick ()
	{
		if (cenClick != null) {
			cenClick ();
		}
        UM.setActiveForAnim (gameObject, false);
    }

}
