/*
 * Holds one buff's name, remaining count and position, builds a hidden icon object for it under a
 * given parent, and destroys both icon and itself once the count runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffData : MonoBehaviour {
	public string buffName="无";
	public int bfCcount=0;
	public int pkPostion=-1;
	public GameObject gmImg;
	void Start () {
	
	}
	public GameObject  initSkImg(string skId,Transform p){
		gmImg = new GameObject ("buff");
		gmImg.SetActive (false);
		gmImg.transform.SetParent (p,false);
		Image tempImg = gmImg.AddComponent<Image> ();
		tempImg.overrideSprite=JhUtils.getSkillIcon (skId);
		return gmImg;
	}
	public void init(){
	
	}
	/// <summary>
	/// Counts down before testing, so a count of 1 ends on this call and a count of 0 or less ends
	/// at once; the icon from initSkImg must exist, since deleteRes destroys it.
	/// </summary>
	public bool checkBuff(){
		bfCcount--;
		if (bfCcount<1) {
			deleteRes();
			return true;	
		}
		return false;
	}
	public void deleteRes(){		
		Destroy(gmImg.gameObject);
		Destroy(this.gameObject);
	}
}
