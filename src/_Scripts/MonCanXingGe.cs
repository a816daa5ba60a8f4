/*
 * Shows a description popup while this element is pressed: a press fills descriptionGm from
 * UserInfoJH.XingGes and shows its parent, and release hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
public class MonCanXingGe : MonoBehaviour,IPointerDownHandler,IPointerUpHandler{
	public Text descriptionGm;
	public string  xinggeId; 

	public void OnPointerDown(PointerEventData eventData)
	{
		// With no xinggeId a press does nothing, but release still hides the popup.
		if (xinggeId != null) {
			skillClick();
			descriptionGm.transform.parent.gameObject.SetActive(true);
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		descriptionGm.transform.parent.gameObject.SetActive(false);
	}

	public void skillClick(){
		Dictionary<string,string> sk = UserInfoJH.XingGes[xinggeId];
		descriptionGm.text= "【" + sk["xname"] + "】\n" + sk["des"];
	}
}
