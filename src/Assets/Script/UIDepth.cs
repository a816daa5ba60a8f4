/*
 * Sets draw order once, at Start. For UI it makes sure a Canvas exists and sets overrideSorting
 * and sortingOrder; otherwise it applies order to every Renderer on this object and its children.
 */
using UnityEngine;

/// <summary>
/// UI层级
/// </summary>
public class UIDepth : MonoBehaviour
{
	public int order = 0;

	public bool isUI = true;


	void Start ()
	{
		if (isUI) {

			Canvas canvas = GetComponent<Canvas> ();
			if (canvas == null) {
				canvas = gameObject.AddComponent<Canvas> ();
			}

			canvas.overrideSorting = true;
			canvas.sortingOrder = order;
		} else {
			Renderer[] rs= GetComponentsInChildren<Renderer> ();
			foreach (Renderer r in rs) {
				r.sortingOrder = order;
			}
		}
	}
}
