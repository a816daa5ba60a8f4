/*
 * While a pointer is held on this element, fills the description text and icon from the
 * UserInfoJH.Skills entry keyed by skid and shows the text's parent panel; releasing hides it.
 */
using System.Net.Sockets;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PKCanMoInfoDown : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
	public Text descriptionGm;
	public Image zhongzuImg;
	public string skid;
	public void OnPointerDown(PointerEventData eventData)
	{
		// A null skid or a key missing from UserInfoJH.Skills leaves the panel hidden.
		if(this.skid!=null)
		{
			if(!UserInfoJH.Skills.ContainsKey(this.skid))
			{
				return;
			}
			skillClick();
			this.descriptionGm.transform.parent.gameObject.SetActive(true);
		}
	}
	public void OnPointerUp(PointerEventData eventData)
	{
		// Hides unconditionally, even when pressing showed nothing.
		this.descriptionGm.transform.parent.gameObject.SetActive(false);
	}
    public void skillClick()
	{
		SkilsData sk=UserInfoJH.Skills[this.skid];
		// Loads the icon from the Resources folder "zhongzu/" plus the entry's zhongzu value.
		this.zhongzuImg.overrideSprite=Resources.Load<Sprite>("zhongzu/" +sk.zhongzu);
		this.descriptionGm.text= "<b><color=#FF9900>"+sk.name+"</color></b>("
		+"<color=#B3B3B3FF>"+sk.isZhuDong+"</color>)"
		+"<color=#0095FFFF> "+sk.mp+"mp </color>\n"
		+"<size=30><color=#33FF33>发动机率:"
		+"<color=#00FFD4FF>"+sk.jiLv+"%</color>\n"
		+"发动时机:"
		+"<color=#00FFD4FF>"+sk.shiji+"</color></color></size>\n"
		+"<size=28>\n"
		+sk.description+"</size>";
	}
}
