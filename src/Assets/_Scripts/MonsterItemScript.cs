/*
 * Holds the head image, name text, level text and isChuZhan object of one monster entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterItemScript : MonoBehaviour {
	public  Image headImg;
	public  Text nameTxt;
	public  Text levelTxt;
	public GameObject isChuZhan;
}
