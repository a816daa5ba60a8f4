/*
 * Holds the UI references for one monster entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterExtItemModel : MonoBehaviour {
    public Image head;

    public Slider expSlider;

    public GameObject upLevelGm;

    public Text lv;

    public Text mName;
}
