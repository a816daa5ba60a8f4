/*
 * Shows a confirm dialog for an item or a monster. openDialog fills the matching panel, sets the
 * button labels, resets the quantity field to 1 and stores the confirm and cancel callbacks.
 * okClick passes the quantity text to the confirm callback and noClick calls the cancel callback.
 * Both then hide the dialog with animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class StoreDialog : MonoBehaviour
{
	public Image wpimg;
	public Text wpname;
	public Text wpdes;
	public Text wpgrade;
	public InputField inputNum;
	public Text wpType;
	public Text wpGold;
	public Text bt1Txt;
	public Text bt2Txt;
	public GameObject wpbg;
	public GameObject swbg;
	
	public Text liliangText;
	public Text moliText;
	public Text minjieText;
	public Text liaddText;
	public Text moaddText;
	public Text minaddText;
	public Image yixingImg;
	public Image modelImg;
	public Image zhongzuImg;
	/// <summary>
	/// Skill slots filled from a monster's Skills string; slot i holds the skill at position i+1.
	/// </summary>
	public List<PKCanMoInfoDown> skillDesDowns = new List<PKCanMoInfoDown> ();
	public Image swshadow;
	public Text swname;
	public Text grade;
	public Text swlv;
	
	public delegate void storeDialogDelegate (string count);
	
	public event storeDialogDelegate digClick;
	public event UnityEngine.Events.UnityAction cenClick;
	public void openDialog (string imgid, string name, string des, string grade, string wpType, string gold, string bt1name, string bt2name, bool show, string type, Monsters m, storeDialogDelegate result, UnityEngine.Events.UnityAction cancel = null)
	{
		AppGlobal.UM.setActiveForAnim (gameObject, true);
		// show decides whether the quantity field is visible; the field is reset to 1 either way.
		if (show) {
			inputNum.gameObject.SetActive (true);
		} else {
			inputNum.gameObject.SetActive (false);
		}
		// Only "wupin" and "monster" switch panels; any other type leaves both panels as they
		// were.
		if (type == "wupin") {
			wpbg.SetActive (true);
			swbg.SetActive (false);
			wpimg.overrideSprite = JhUtils.getWuPiIcon (imgid, false);
			wpname.text = name;
			wpdes.text = des;
			wpgrade.text = grade;
			this.wpType.text = wpType;
			wpGold.text = gold;
		} else if (type == "monster") {
			wpbg.SetActive (false);
			swbg.SetActive (true);
			modelImg.overrideSprite = JhUtils.getMonseterModel (imgid);
			modelImg.SetNativeSize ();
			swshadow.overrideSprite = modelImg.overrideSprite;
			swshadow.SetNativeSize ();
			swname.text = name;
			this.grade.text = JhDataInfo.getPingJia (m.pingJia);
			swlv.text = "Lv " + m.level;
			zhongzuImg.overrideSprite = Resources.Load <Sprite> ("zhongzu/" + m.zhongzu);
			// Any isBY other than "0" applies the colour and shows yixingImg.
			if (m.isBY != "0") {
				JhDataInfo.setByColor (m.byColor, modelImg);
				if (!yixingImg.gameObject.activeSelf) {
					yixingImg.gameObject.SetActive (true);
				}
			} else {
				modelImg.material = null;
				if (yixingImg.gameObject.activeSelf) {
					yixingImg.gameObject.SetActive (false);
				}
			}
			liliangText.text = "力量:" + m.liliang;
			moliText.text = "魔力:" + m.moli;
			minjieText.text = "敏捷:" + m.minjie;
			liaddText.text = "力量成长:" + m.liliangAdd;
			moaddText.text = "魔力成长:" + m.moliAdd;
			minaddText.text = "敏捷成长:" + m.minjieAdd;
			// All slots are cleared first, so a monster with fewer skills leaves no stale icons.
			for (int i = 0; i < skillDesDowns.Count; i++) {
				skillDesDowns [i].skid = null;
				skillDesDowns [i].transform.Find ("Image").GetComponent <Image> ().overrideSprite = AppGlobal.UM.defaultSkIcon;
			}
			// The part before the first '|' is skipped, and later parts are keys into
			// UserInfoJH.Skills, up to ten of them. For example, "x|a|b" fills slots 0 and 1.
			string[] sk = m.Skills.Split ('|');
			if (sk.Length > 1) {
				for (int i = 1; i < sk.Length; i++) {
					if (i > 10) {
						break;
					}

					skillDesDowns [i - 1].skid = UserInfoJH.Skills [sk [i]].id;
					skillDesDowns [i - 1].transform.Find ("Image").GetComponent <Image> ().overrideSprite = JhUtils.getSkillIcon (UserInfoJH.Skills [sk [i]].id);
				}
			}
		}


		bt1Txt.text = bt1name;
		bt2Txt.text = bt2name;
		inputNum.text = "1";
		// Plain assignment drops any handlers from an earlier open.
		digClick = result;
		cenClick = cancel;
	}
	
	
	public void okClick ()
	{
		if (digClick != null) {
			digClick (inputNum.text);
		}
		AppGlobal.UM.setActiveForAnim (gameObject, false);
	}
	
	public void noClick ()
	{
		if (cenClick != null) {
			cenClick ();
		}
		AppGlobal.UM.setActiveForAnim (gameObject, false);
	}



}
