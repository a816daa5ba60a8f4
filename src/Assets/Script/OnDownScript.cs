/*
 * Shows needGm while the pointer is pressed and hides it on release, unless keepUp is set or
 * AppGlobal.UM.maoxianLevel equals 4.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnDownScript : MonoBehaviour,IPointerDownHandler , IPointerUpHandler
{
	public GameObject needGm;
    public bool keepUp;

	public void OnPointerDown (PointerEventData eventData)
	{
		needGm.SetActive (true);
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		if (AppGlobal.UM.maoxianLevel !=4)
		{
			if (keepUp) {
			} else {
				needGm.SetActive (false);		
			}
		}
	}

}
