/*
 * Passes hideWp calls on to the KaoGu instance held in dm.
 */
using UnityEngine;

public class Bao : MonoBehaviour {
	public KaoGu dm;
	public void hideWp()
	{
		dm.hideWp();
	}
}
