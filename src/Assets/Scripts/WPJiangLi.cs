/*
 * Shows a reward popup for a list of item entries. Each entry is added to the user's items and
 * then drawn as a cloned icon with its name under wpParent. Disabling the popup destroys those
 * clones, so the next showing starts empty.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class WPJiangLi : MonoBehaviour {

    public Transform wpGmItem;
	public Transform wpParent;
	
	public void showWuPin(JsonData wpDatas){
		// A null or empty list returns before any sound is played or the popup is shown.
		if (wpDatas==null ||wpDatas.Count<1) {
			return;
		}
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_jiangLi);
		AppGlobal.UM.setActiveForAnim (this.gameObject, true);

		for (int i = 0; i < wpDatas.Count; i++) {
			JHDataTools.addUserWuPin(wpDatas[i]);
			Transform wp = Instantiate (wpGmItem);
			wp.SetParent (wpParent, false);
			string skIds = wpDatas [i] ["wupinId"].ToString ();
			wp.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon (skIds);
			wp.Find ("name").GetComponent<Text> ().text = wpDatas [i] ["name"].ToString ();
		}
	}	

	void OnDisable(){
		for (int i = 0; i < wpParent.childCount; i++) {
			Destroy (wpParent.GetChild(i).gameObject);
		}
	}
}
