/*
 * Keeps a string-keyed table of BuffData components on its GameObject.
 */
using UnityEngine;
using System.Collections.Generic;


public class BuffModel : MonoBehaviour {

	public Dictionary<string,BuffData> buffs=new Dictionary<string,BuffData>();
}
