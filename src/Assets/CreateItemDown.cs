/*
 * Shows a tooltip for a cell icon once the pointer has been held on it for 0.6 seconds, and hides
 * it on release. Each press bumps clickCount and starts a delayed check carrying that count, so
 * the tooltip appears only if no later press happened and the pointer is still down. The tooltip
 * is placed 230 units above the matching image in cm.sourceImgs and takes that image's sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CreateItemDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Image dialog;
	public Image titleImg;
	public Text txt;
    public CreateMoester cm;
    public int index;
    int clickCount = 0;
    bool isOpen = false;
	/// <summary>
	/// Slot 0 of both arrays is never set; entries 1 to 7 are read as index+1, so index 0 shows
	/// entry 1.
	/// </summary>
	string[] infos = new string[8];
	string[] infosDes = new string[8];
	public CreateItemDown ()
	{
		infos [1] = "普通细胞";
		infos [2] = "兽族细胞";
		infos [3] = "亡灵细胞";
		infos [4] = "精灵细胞";
		infos [5] = "巨岩细胞";
		infos [6] = "娜加细胞";
		infos [7] = "龙族细胞";
		infosDes [1] = "普通的细胞";
		infosDes [2] = "兽族的细胞";
		infosDes [3] = "亡灵的细胞";
		infosDes [4] = "精灵的细胞";
		infosDes [5] = "巨岩的细胞";
		infosDes [6] = "娜加的细胞";
		infosDes [7] = "龙族的细胞";
	}
    public void OnPointerUp(PointerEventData eventData)
    {
		isOpen = false;
		dialog.gameObject.SetActive (false);
	}
	
    public void OnPointerDown(PointerEventData eventData)
    {
        isOpen = true;
		clickCount += 1;
		StartCoroutine(opend(clickCount));
    }
	IEnumerator opend(int num){
		yield return new WaitForSeconds(0.6f);
		if (clickCount == num && isOpen) {
			dialog.rectTransform.localPosition = new Vector2(cm.sourceImgs [index].rectTransform.localPosition.x,cm.sourceImgs [index].rectTransform.localPosition.y+230);
			titleImg.sprite = cm.sourceImgs [index].sprite;//把图标给小提示
			txt.text = infos [index+1]+"\n<color=green>"+infosDes [index+1]+"</color>";
			dialog.gameObject.SetActive (true);
			clickCount = 0;
		}

	}
}
