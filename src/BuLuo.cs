/*
 * Entry panel that destroys itself when the level label is below 8, and on each enable shows the
 * view matching UM.blId.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class BuLuo: MonoBehaviour
{
	private UIUtilManager UM;

	public GameObject inbuluo;

	public GameObject notBuluo;

	private void Awake()
	{
        // UM is found by object name, and the level label must hold an integer or int.Parse
        // throws.
        this.UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
		if (int.Parse(this.UM.level.text) < 8)
		{
			this.UM.messageRect.showMessage("食物链到达8段后开启部落！");
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnEnable()
	{
        // "0" selects notBuluo and any other value inbuluo; neither view is hidden first.
        if (this.UM.blId == "0")
        {
            this.notBuluo.SetActive(true);
        }
        else
        {
            this.inbuluo.SetActive(true);
        }
	}

	public void closeGm(GameObject gm)
	{
		this.UM.closeGmScritp.closeGM(gm);
	}

	public void openGm(GameObject gm)
	{
		this.UM.showGmScritp.showGM(gm);
	}

	public void exit()
	{
		this.UM.destroyGm(base.gameObject);
	}
}
