/*
 * Holds inspector-assigned references for one slot: a model object, three texts and a button.
 */
using UnityEngine;
using UnityEngine.UI;
public class CkswModel : MonoBehaviour
{
	public GameObject model;
	public Text moName;
	public Text lv;
	public Button modelButtn;
	public Text moPinZhi;
}
