/*
 * Forwards show and close requests for a GameObject to AppGlobal.UM's handlers.
 */
using UnityEngine;

public class JhGmData : MonoBehaviour {

	public void closeGm(GameObject gm){
		AppGlobal.UM.closeGmScritp.closeGM (gm);
	}

	public void showGm(GameObject gm){
		AppGlobal.UM.showGmScritp.showGM (gm);
	}
}
