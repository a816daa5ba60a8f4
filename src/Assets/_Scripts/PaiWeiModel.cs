/*
 * Holds inspector-assigned references for one ranked slot; PaiWei.initP fills them.
 */
using UnityEngine;
using UnityEngine.UI;
public class PaiWeiModel : MonoBehaviour
{
	public Image model;
	public Text moName;
	public Text lv;
	public Button modelButtn;
}
