/*
 * Shows the equipment catalogue for one grade. Awake finds the scroll content and requests grade
 * "1" at once. GetEquipsInfo stores the grade, shows the loading overlay and posts the encrypted
 * grade. Its reply handler destroys the whole panel on a network error or null JSON, and passes
 * the data to ResetList only when state is "1". ResetList retitles the panel, scales up the
 * matching left tab, clears the old entries and creates one button per item; each button opens
 * that item's details.
 */
using UnityEngine;
using DG.Tweening;
using LitJson;
using UnityEngine.UI;

public class EquipsHandBook : MonoBehaviour {

	private Transform content;
	private JsonData EquipsJD;
	public Button equipItem;
	private Text panelName;
	private string grade;
	public RectTransform[] LeftButtons;
	private void Awake()
	{
		content = transform.Find("Bg/scollView/content");
		GetEquipsInfo("1");
		panelName = transform.Find("Bg/PanelName").GetComponent<Text>();
	}

	public void GetEquipsInfo(string grade)
	{
		this.grade = grade;
		AppGlobal.UM.loding.showLoding();
		HtppUtil requestEquips = new HtppUtil();
		WWWForm getAllEquipsWF = new WWWForm();
		getAllEquipsWF.AddField("wpLevel",JHCodeUtil.Encrypt(grade,AppGlobal.MMKey));
		requestEquips.resultHandler += getAllEquipsInfo_resultHandler;
		requestEquips.post(AppGlobal.SERVER_IP + ServerAction.getZBTJ, getAllEquipsWF);
	}

	void getAllEquipsInfo_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) {
			Destroy(this.gameObject);
		} else {
			if (jd == null) {
				Destroy(this.gameObject);
				Debug.Log("json空的");
				return;
			}
			// Any state other than "1" leaves the panel and its current list unchanged.
			if (jd["state"].ToString() == "1") {
				ResetList(jd["data"]);
			}
		}
	}

	private void ResetList(JsonData data)
	{
		// A grade outside "1" to "6" leaves the previous title in place.
		switch (grade)
		{
		case "1":
			panelName.text = "C 装备图鉴";
			break;
		case "2":
			panelName.text = "B 装备图鉴";
			break;
		case "3":
			panelName.text = "A 装备图鉴";
			break;
		case "4":
			panelName.text = "S 装备图鉴";
			break;
		case "5":
			panelName.text = "SS 装备图鉴";
			break;
		case "6":
			panelName.text = "SSS 装备图鉴";
			break;
			
		}
		for (int i = 0; i < LeftButtons.Length; i++)
		{
			// Tabs follow grade order: grade "3" enlarges LeftButtons[2] and resets all the
			// others. A grade that is not numeric makes int.Parse throw.
			if (i == int.Parse(grade) - 1)
			{
				LeftButtons[i].DOScale(new Vector3(1.05f, 1.15f, 1), 0.3f);
			}
			else
			{
				LeftButtons[i].DOScale(new Vector3(1, 1, 1), 0.3f);
			}
		}
		// Destroy takes effect at the end of the frame, so childCount does not shrink while this
		// loop runs.
		for (int i = 0; i < content.childCount; i++) {
			Destroy(content.GetChild(i).gameObject);
		}
		for (int i = 0; i < data.Count; i++) {

			// id is a fresh local in each iteration, so each button's click closure keeps its own
			// item id.
			string id=data[i]["id"].ToString();
			string name=data[i]["name"].ToString();
			Button item=Instantiate(equipItem);
			item.transform.SetParent(content,false);
			item.transform.Find("img").GetComponent<Image>().overrideSprite=JhUtils.getWuPiIcon(id);
			Text txt=item.transform.Find("nameAndLevel").GetComponent<Text>();
			txt.alignment=TextAnchor.MiddleCenter;
			txt.text=name;
			item.onClick.AddListener(()=>{
				GameObject.Find("Window").transform.Find("zhuangBeiDes").GetComponent<ZhuangBeiDes>().openZbInfo(id);
			});
		}
	}

	public void DestoryPanel()
	{
		Destroy(this.gameObject);
	}
}
