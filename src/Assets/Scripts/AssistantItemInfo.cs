/*
 * Data holder with no logic: sprite, name, grade, path, a delegate, a ResultEvent, a flag, integer
 * fields and a GameObject list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssistantItemInfo{
	public Sprite icon;
	public string Name;
	public int grade;
	public string path;
	public danTiaodelegate openDanTiaoEvt;
	public ResultEvent openRiChange;
	public bool isEvent;
	public int special;
	public int talkId;
	public List<GameObject> openGo = new List<GameObject>();

	public delegate void danTiaodelegate();
}
